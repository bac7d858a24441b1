/*
 * Runs the disk backup of a virtual machine through an external command-line program, gathers
 * changed-block lists for incremental backups, and prepares the target virtual machine for a
 * restore. DoBackup picks vmdisk.exe or the streaming client executable from the first three
 * characters of the host version and builds its arguments. It then polls the child process once a
 * second for cancellation and judges success from the exit code and an optional status.txt,
 * reporting progress through flags on the shared VmwareSplit.Instance. GetIncrementalChanges pages
 * through the vSphere changed-block query and writes every changed area to a changefile.txt in the
 * folder of the matching executable. Get_Vm_For_Restore logs in to the vSphere SDK, then either
 * checks and maps an existing machine's disks or checks free space and creates a new machine,
 * logging out in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Text;
using System.Threading;
using System.Web.Services;
using System.Windows.Forms;
using Vim25Api;

namespace VmwareBackup
{
    public partial class VmwareStreamingClient
    {
        /// <summary>
        /// Returns true only when the child exits with code 0 and status.txt, if present, contains
        /// "success" and not "failure". When generateCompleteSplit is true, the single split
        /// numbered splitNum is produced again into the existing backup folder. Otherwise the
        /// folder is wiped and a full or incremental split backup is made. A versionvm shorter than
        /// three characters makes Substring throw, and the catch turns that into false.
        /// </summary>
        public bool DoBackup(string username, string password, string ipaddress, string backupapth, string vmdkpath
            , string vmxpath, string moref, BackupType backupType, string versionvm
            , string datastorename, long SplitSize, bool generateCompleteSplit, String splitNum, string evsdiskname, string vmdatacentername = null)
        {
            // Stays false unless a success path below sets it, so an exception or an unrecognised
            // status leaves the result as failure.
            bool backuped = false;
            try
            {                
                writetrace("FULLBackup operation Selected");
                // Only a fresh backup clears the old backup set; producing one split again must
                // keep the splits already in the folder.
                if (!generateCompleteSplit)
                {
                    Vmware.DeleteBackupsetfolder(backupapth);
                }
                // Recreates the folder after the delete; CreateDirectory does nothing when the
                // folder already exists, as in the single-split case.
                Directory.CreateDirectory(backupapth);
                //set signal
                VmwareSplit.Instance.isSplitOperationCompleted = false;
                // Both flags on the shared singleton are reset before anything runs, so code
                // reading them does not see results from an earlier run.
                VmwareSplit.Instance.isSplitGenerationFailed = false;
                // These stay empty for older hosts, whose command lines never append
                // OptionThumbPrint.
                string fullbackup = "";
                string OptionThumbPrint = "";
                string sThumbPrint = "";
                // Newer hosts are matched on the first three characters of the version: "6.7.0"
                // gives "6.7" and takes this branch, while "6.0.0" gives "6.0" and falls to the
                // vmdisk.exe branch. The same five-value test is repeated below and in
                // GetIncrementalChanges, and all of them must stay in step.
                if (versionvm.Substring(0, 3) == "6.5" || versionvm.Substring(0, 3) == "6.7" || versionvm.Substring(0, 3) == "7.0" || versionvm.Substring(0, 3) == "8.0" || versionvm.Substring(0, 3) == "9.0")
                {
                    writetrace(sThumbPrint + ":" + ipaddress);
                    #region GetThumbPrint
                    sThumbPrint = getThumbprint(ipaddress);
                    #endregion
                    writetrace(sThumbPrint + ":" + ipaddress + sThumbPrint);
                    // The thumbprint and the VM moref go into one option fragment, which only the
                    // newer-host command lines append.
                    OptionThumbPrint = " -thumb \"" + sThumbPrint + "\" -vm moref=" + moref;                     
                }

                // Older hosts: when vmdatacentername is given, the VM is located by its .vmx path
                // qualified with datacenter and datastore; otherwise only the host and disk path
                // are passed.
                if (versionvm.Substring(0, 3) != "6.5" && versionvm.Substring(0, 3) != "6.7" && versionvm.Substring(0, 3) != "7.0" && versionvm.Substring(0, 3) != "8.0" && versionvm.Substring(0, 3) != "9.0")
                {                                       
                    if (vmdatacentername != null)
                    {
                        string vmoption = "";
                        // Example: vmxpath "[ds1] web/web.vmx", datacenter "DC1" and datastore
                        // "ds1" give -vm "[ds1] web/web.vmx?dcPath=DC1&dsname=ds1".
                        vmoption = " -vm \"" + vmxpath + "?dcPath=" + vmdatacentername + "&dsname=" + datastorename + "\"";
                        if (!generateCompleteSplit)
                        {
                            if (backupType == BackupType.FULL)
                            {
                                // Full and incremental arguments differ only in the -inc switch
                                // after -split.
                                fullbackup = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"" + "******" + "\"" + vmoption + " -dumplocal \"" + backupapth + "\" -backup " + " -split -SplitSize " + SplitSize.ToString() + " \"" + vmdkpath + "\"";
                            }
                            else if (backupType == BackupType.INCREMENTAL)
                            {
                                fullbackup = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"" + "******" + "\"" + vmoption + " -dumplocal \"" + backupapth + "\" -backup " + " -split -inc -SplitSize " + SplitSize.ToString() + " \"" + vmdkpath + "\"";
                            }
                        }
                        else
                        {
                            // -dumpSpecifiedSplit with splitNum asks for one split to be produced
                            // again instead of a whole backup, so neither -backup nor -split is
                            // passed.
                            fullbackup = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"" + "******" + "\"" + vmoption + " -dumplocal \"" + backupapth + "\" -dumpSpecifiedSplit " + splitNum + " -SplitSize " + SplitSize.ToString() + " \"" + vmdkpath + "\"";
                        }
                        writetrace("command line arguments " + vmoption);
                    }
                    else
                    {
                        if (!generateCompleteSplit)
                        {
                            if (backupType == BackupType.FULL)
                            {
                                fullbackup = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"" + "******" + "\"" + " -dumplocal \"" + backupapth + "\" -backup " + " -split -SplitSize " + SplitSize.ToString() + " \"" + vmdkpath + "\"";
                            }
                            else if (backupType == BackupType.INCREMENTAL)
                            {
                                fullbackup = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"" + "******" + "\"" + " -dumplocal \"" + backupapth + "\" -backup " + " -split -inc -SplitSize " + SplitSize.ToString() + " \"" + vmdkpath + "\"";
                            }
                        }
                        else
                        {
                            fullbackup = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"" + "******" + "\"" + " -dumplocal \"" + backupapth + "\" -dumpSpecifiedSplit " + splitNum + " -SplitSize " + SplitSize.ToString() + " \"" + vmdkpath + "\"";
                        }
                    }
                }
                else
                {                    
                    // Newer hosts also get an -initex path pointing at the bin\config folder
                    // beside this assembly, plus the -evsfile name and the thumbprint option.
                    string path4 = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                    path4 += @"\bin\config";
                   
                    // Same three shapes as the older branch: full, incremental with -inc, or one
                    // split produced again.
                    if (!generateCompleteSplit)
                    {
                        if (backupType == BackupType.FULL)
                        {                        
                            fullbackup = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"" + "******" + "\"" + " -initex \"" + path4 + "\" -dumplocal \"" + backupapth + "\" -backup" + " -evsfile \"" + evsdiskname + "\"" + " -split -SplitSize " + SplitSize.ToString() + " " + OptionThumbPrint + " \"" + vmdkpath + "\"";
                        }
                        else if (backupType == BackupType.INCREMENTAL)
                        {
                            fullbackup = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"" + "******" + "\"" + " -initex \"" + path4 + "\" -dumplocal \"" + backupapth + "\" -backup" + " -evsfile \"" + evsdiskname + "\"" + " -split -inc -SplitSize " + SplitSize.ToString() + " " + OptionThumbPrint + " \"" + vmdkpath + "\"";
                        }
                    }
                    else
                    {
                        fullbackup = "-getallocatedblocks -host \"" + ipaddress + "\" -user \"" + username + "\" -password \"" + "******" + "\"" + " -initex \"" + path4 + "\" -dumplocal \"" + backupapth + "\" -dumpSpecifiedSplit " + splitNum + " -SplitSize " + SplitSize.ToString() + " " + OptionThumbPrint + " -evsfile \"" + evsdiskname + "\" \"" + vmdkpath + "\"";
                    }
                }
               writetrace("commandline operation for backup:: " +fullbackup);
                string path = Assembly.GetExecutingAssembly().Location;
                path = System.IO.Path.GetDirectoryName(path);
                // status.txt is always looked for in the "bin 6.5" folder, whichever executable
                // runs. Deleting it first keeps a result left by an earlier run from being read as
                // this run's outcome.
                string statusfilepathlocal = @path + @"\bin 6.5\" + "status.txt";
                if(System.IO.File.Exists(statusfilepathlocal))
                {
                    System.IO.File.Delete(statusfilepathlocal);
                }
                ProcessStartInfo StartInfo;
                // The executable follows the same version test as the arguments: vmdisk.exe under
                // bin for older hosts, VmwareStreamingClient.exe under "bin 6.5" for newer ones.
                if (versionvm.Substring(0, 3) != "6.5" && versionvm.Substring(0, 3) != "6.7" && versionvm.Substring(0, 3) != "7.0" && versionvm.Substring(0, 3) != "8.0" && versionvm.Substring(0, 3) != "9.0")
                {
                    writetrace("Executing version vmdisk.exe");
                    StreamWriter _streamWriter = new StreamWriter(path + @"\bin\psd.txt", false);
                    if(_streamWriter!=null)
                    {
                        _streamWriter.Write(password);
                        _streamWriter.Close();
                    }
                    StartInfo = new ProcessStartInfo(path + @"\bin\vmdisk.exe", fullbackup);
                }
                else
                {
                    writetrace("Executing VmwareStreamingClient");                    
                    StreamWriter _streamWriter = new StreamWriter(path + @"\bin 6.5\psd.txt", false);
                    if (_streamWriter != null)
                    {
                        _streamWriter.Write(password);
                        _streamWriter.Close();
                    }
                    StartInfo = new ProcessStartInfo(path + @"\bin 6.5\VmwareStreamingClient.exe", fullbackup);
                }
                // The child runs without a shell or window, and its standard output is not
                // captured, so the outcome comes only from the exit code and status.txt.
                StartInfo.UseShellExecute = false;
                StartInfo.ErrorDialog = false;
                StartInfo.CreateNoWindow = true;
                StartInfo.RedirectStandardOutput = false;
                StartInfo.Verb = "runas";
                // Process.Start returns once the child launches; the loop below is what waits for
                // it to finish.
                Process _process = Process.Start(StartInfo);                
                // Raised only after a successful launch, so code watching the singleton can see
                // that split generation is under way.
                VmwareSplit.Instance.isSplitStarted = true;
                writetrace("setting VmwareBackup.VmwareSplit.Instance.isSplitStarted in full backup block");
                // Polls until the child exits. A cancel request from checkforcancel or the shared
                // cancelSplitOp flag kills the child. Errors from the check or the kill are
                // swallowed so the wait goes on, and a killed child ends the loop through
                // HasExited.
                do
                {
                    try
                    {
                        if (checkforcancel("", false) || VmwareSplit.Instance.cancelSplitOp)
                        {
                            try
                            {
                                writetrace("Operation cancelled by the user/split upload failed");
                                _process.Kill();
                            }
                            catch
                            {
                            }
                        }
                    }
                    catch
                    {
                    }
                    // The one-second sleep sets how quickly a cancel request reaches the child.
                    Thread.Sleep(1000);
                }
                while (_process.HasExited == false);
                // Both psd.txt locations are checked after the child exits, since only the one
                // matching the version was written.
                if (System.IO.File.Exists(path + @"\bin\psd.txt"))
                {
                    System.IO.File.Delete(path + @"\bin\psd.txt");
                }
                if (System.IO.File.Exists(path + @"\bin 6.5\psd.txt"))
                {
                    System.IO.File.Delete(path + @"\bin 6.5\psd.txt");
                }
                //check ExitCode to be 0 inorder to decide backup success/Failure.
                if (_process.ExitCode != 0)
                {
                    // A non-zero exit code counts as failure whatever status.txt says, and marks
                    // split generation failed for code watching the singleton.
                    writetrace("VixDisk exe terminated abruptly exitcode::" + _process.ExitCode.ToString());
                    VmwareSplit.Instance.isSplitGenerationFailed = true;
                    backuped = false;
                }
                //if exitcode==0.checking the file whether it exists or not.
                else if (_process.ExitCode == 0)
                {                    
                    // With exit code 0, status.txt decides. "failure" is checked first, so text
                    // holding both words counts as failure. Text holding neither leaves backuped
                    // false while isSplitGenerationFailed keeps the false set at the start. With
                    // no status file, exit code 0 alone counts as success.
                    if (System.IO.File.Exists(statusfilepathlocal))
                    {
                        string filecontent = System.IO.File.ReadAllText(statusfilepathlocal, Encoding.ASCII);
                        if (filecontent.Contains("failure"))
                        {
                            writetrace("VixDisk exe terminated abruptly");
                            VmwareSplit.Instance.isSplitGenerationFailed = true;
                            backuped = false;
                        }
                        else if (filecontent.Contains("success"))
                        {
                            writetrace("VixDisk exe terminated smoothly");
                            VmwareSplit.Instance.isSplitGenerationFailed = false;
                            backuped = true;
                        }
                    }
                    else
                    {
                        writetrace("VixDisk exe terminated smoothly");
                        VmwareSplit.Instance.isSplitGenerationFailed = false;
                        backuped = true;
                    }
                }
                //reset signal
                VmwareSplit.Instance.isSplitGenerationCompleted = true;                
                // isSplitGenerationCompleted, set just above, is reached only when the child was
                // launched and waited for; an exception skips it.
                writetrace("split generation completed for ::" + vmdkpath);
            }
            catch (Exception ex)
            {
                // An exception from folder handling, process start, file writes or status reading
                // is traced and reported as false.
                writetrace("exception in Do backup::" + ex.ToString());
                backuped = false;
            }
            //reset signal
            VmwareSplit.Instance.isSplitOperationCompleted = true;
            // isSplitOperationCompleted has been set true on both the normal and the exception
            // path, so code polling the singleton sees the operation end even when the backup
            // failed.
            return backuped;
        }


        /// <summary>
        /// Writes the areas of one disk changed since the change ID previousCbtId to
        /// changefile.txt, one line per area: a tab, the start offset, a tab and the length.
        /// Returns true once queries have covered the whole capacity. nochangesFound comes back
        /// true only when no reply held any changed area. The folder holding the file follows the
        /// same version test as DoBackup.
        /// </summary>
        public bool GetIncrementalChanges(VmDiskData vmDiskData, int diskKey, Int64 diskCapacity, string previousCbtId, ref bool nochangesFound)
        {
            bool v = false;
            writetrace("entered GetIncrementalChanges");
            // Reset first so a caller reusing the variable never keeps an old result, even when an
            // exception ends the method early.
            nochangesFound = false;
            StreamWriter sw4 = null;
            try
            {
                string binfolderpath = Assembly.GetExecutingAssembly().Location;
                binfolderpath = Path.GetDirectoryName(binfolderpath);
                string sectorfiles = string.Empty;
                // Substring throws on a version shorter than three characters, and the catch then
                // returns false.
                string version = vmDiskData.vmVersion.Substring(0, 3);
                if (version != "6.5" && version != "6.7" && version != "7.0" && version != "8.0" && version != "9.0")
                {
                    sectorfiles = binfolderpath + "\\bin\\changefile.txt";
                }
                else
                {
                     sectorfiles = binfolderpath + "\\bin 6.5\\changefile.txt";
                }               
                //delete file if exists.
                if (File.Exists(sectorfiles))
                {
                    File.Delete(sectorfiles);
                }
                writetrace("Incremental operation started sectorfile::" + sectorfiles);
                //creating a file
                sw4 = new StreamWriter(sectorfiles, false);
                // Offset of the next query. Each reply covers startOffset through startOffset +
                // length, and the next call starts where that span ends.
                long start = 0;
                DiskChangeInfo diskChanges = null;
                // Remembers whether any earlier reply had changes, so a later empty reply cannot
                // turn nochangesFound back to true.
                bool changesSeen = false;
                // Example: capacity 100 GiB. The first reply covers 0 to 40 GiB with two areas,
                // and the second covers 40 to 100 GiB with none. Two lines are written, start
                // reaches 100 GiB, and the loop ends with nochangesFound false.
                do
                {
                    diskChanges = vmDiskData._service.QueryChangedDiskAreas(vmDiskData.entityreference, vmDiskData.snapshotreference, diskKey, start, previousCbtId);
                    // A reply without changed areas still moves start forward; in a do-while,
                    // continue jumps to the capacity test rather than past it.
                    if (diskChanges.changedArea == null)
                    {
                        writetrace("no changes found for disk key::" + diskKey.ToString());
                        nochangesFound = !changesSeen;
                        start = diskChanges.startOffset + diskChanges.length;
                        continue;
                    }
                    writetrace("new Incremental operation totallength" + ((long)diskChanges.changedArea.Length).ToString());
                    writetrace("start sector::" + diskChanges.startOffset.ToString());
                    writetrace("start length::" + diskChanges.length.ToString());
                    // Each area's start and length are written unchanged, in the order the reply
                    // lists them.
                    for (long i = 0; i < diskChanges.changedArea.Length; i++)
                    {
                        long aread_start = diskChanges.changedArea[i].start;
                        long area_length = diskChanges.changedArea[i].length;
                        if (sw4 != null)
                        {
                            sw4.WriteLine("\t" + aread_start.ToString() + "\t" + area_length.ToString());                            
                        }
                    }
                    //finished
                    nochangesFound = false;
                    changesSeen = true;
                    start = diskChanges.startOffset + diskChanges.length;
                }
                while (start < diskCapacity);
                writetrace("Incremental changes query operation completed");                
                if (sw4 != null)
                {
                    sw4.Close();
                }
                v = true;
            }
            catch (Exception ex)
            {
                // The writer is closed so the file is released, but lines written so far stay on
                // disk, and nochangesFound keeps whatever the last reply set.
                v = false;
                if (sw4 != null)
                {
                    sw4.Close();
                }
                writetrace("exception in GetIncremental Changes::" + ex.ToString());
            }
            return v;
        }

        /// <summary>
        /// Finds the virtual machine a restore will write into and returns its moref through Moref.
        /// An existing machine named NewVmName is used only if the settings allow overwriting and
        /// its disks pair one-to-one with backupDisks. Otherwise a new machine is created after
        /// size and datastore checks. On false, error carries a message for the user. mappedDisk
        /// receives backup-disk-key to target-disk-path pairs in the existing-machine case and is
        /// passed on to the creation call otherwise.
        /// </summary>
        public bool Get_Vm_For_Restore(string ipAdress, string userName, string password, string port, string Vmname, string iniFilePath, string NewVmName, ref string Moref, Dictionary<string, long> backupDisks, string datastoreName, ref string error, ref Dictionary<string,string> mappedDisk, StreamingRestoreSettings vmSettings,string targetHost="")
        {            
            Vim25Api.VimService vim25service = null;
            Vim25Api.ServiceContent serviceContent = null;
            try
            {
                writetrace("entered Get_Vm_For_Restore");
                ManagedObjectReference r;
                r = new ManagedObjectReference();
                ServicePointManager.ServerCertificateValidationCallback = new System.Net.Security.RemoteCertificateValidationCallback(AcceptAllCertifications);
                // Raises the number of connections ServicePointManager allows at once to one host;
                // this setting applies to the whole process.
                ServicePointManager.DefaultConnectionLimit = 99; 
                ServicePointManager.ServerCertificateValidationCallback = Delegate.Combine(ServicePointManager.ServerCertificateValidationCallback,
                                        new System.Net.Security.RemoteCertificateValidationCallback
                                        ((object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors sslPolicyErrors) =>
                {
                    return true;
                })) as System.Net.Security.RemoteCertificateValidationCallback;
                // Also process-wide: later HTTPS connections may negotiate TLS 1.0, 1.1 or 1.2.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                // The fixed ServiceInstance reference is the root object a vSphere SDK session
                // starts from; RetrieveServiceContent needs no login.
                r.type = "ServiceInstance";
                r.Value = "ServiceInstance";
                vim25service = new Vim25Api.VimService();
                // Timeout is in milliseconds, so 60000000 allows each SOAP call about 16.7 hours.
                vim25service.Timeout = 60000000;
                vim25service.Url = "https://" + ipAdress.Trim() + ":" + port.Trim() + "/sdk";
                // The cookie container keeps the session cookie from Login, so later calls on this
                // service run in that session.
                vim25service.CookieContainer = new System.Net.CookieContainer();
                serviceContent = vim25service.RetrieveServiceContent(r);
                string version = serviceContent.about.version;
                // When the endpoint reports itself as ESXi, the connected host is the target, so
                // targetHost is replaced by the address whatever the caller passed.
                if (serviceContent.about.name.ToLower().Contains("esxi"))
                {
                    targetHost = ipAdress;
                }
                // A failed login returns false with the exception text; the finally block still
                // tries to log out and only traces any error from that.
                try
                {
                    vim25service.Login(serviceContent.sessionManager, userName, password, null);
                }
                catch (Exception ex)
                {
                    error = ex.Message;
                    writetrace("error in connect reconnecting GetVMwaremachines" + ex.ToString());
                    return false;
                }
                Dictionary<string, VmInfoRestore> dic = new Dictionary<string, VmInfoRestore>();
                ManagedObjectReference hostref = null;
                // True means a machine named NewVmName was found, so it is reused instead of a new
                // one being created. hostref, as filled here, is what PowerOffVm receives below.
                if (CheckIfVmPresent(ref vim25service, ref serviceContent, ref dic, NewVmName, targetHost, ref hostref))
                {
                    if (vmSettings.overWriteExistingVM == false)
                    {
                        error = "Restoring to existing virtual machine is failed, as overwriting virtual machine is disabled";
                        return false;
                    }
                    //Vm with the same Name exists
                    VmInfoRestore vminfoRestore = null;
                    if (dic.TryGetValue(NewVmName, out vminfoRestore))
                    {
                        string pstate = vminfoRestore.powerstate;                        
                        // An empty power state is treated as off. Any value other than
                        // "poweredoff", compared in lower case, needs powerOffAndContinue to go
                        // on.
                        if (pstate.Length > 0 && pstate.ToLower().ToString() != "poweredoff")
                        {
                            writetrace(NewVmName + " is in " + pstate);
                            if (vmSettings.powerOffAndContinue == false)
                            {
                                error = "Restoring to powered on virtual machine failed";
                                return false;
                            }
                            PowerOffVm(ref vim25service, serviceContent, hostref);
                        }
                        // Checks run in order, and the first failure stops the restore: no
                        // backed-up disks, a different disk count, or a delta disk on the target.
                        if (backupDisks.Count == 0)
                        {
                            writetrace("Backedup disk count is zero ");
                            error = "Backedup disk count is zero ";
                            return false;
                        }
                        if (backupDisks.Count != vminfoRestore.disks.Count)
                        {
                            writetrace("Number of disks in the backedup virtual machine and selected virtual machines are not Matching");
                            error = "Number of disks in the backedup virtual machine and selected virtual machines are not Matching";                            
                            return false;                            
                        }
                        if (vminfoRestore.IsDeltaDiskPresent)
                        {
                            writetrace("Selected virtual machine has a delta disk, please try after consolidating the disk");
                            error = "Selected virtual machine has a delta disk, please try after consolidating the disk";
                            return false;
                        }
                        #region comparison
                        // Each backed-up disk is paired with a target disk of equal size whose
                        // path ends with the same file name, compared in lower case. Example: key
                        // "[ds1] web/web_1.vmdk" gives "web_1.vmdk", which matches a same-sized
                        // target "[ds2] web/WEB_1.vmdk". A key with no slash is compared whole. A
                        // matched disk is removed from the candidates, so two backups cannot map
                        // to one target.
                        foreach (KeyValuePair<string, long> entry in backupDisks)
                        {
                            string tempDiskName = entry.Key.Substring(entry.Key.LastIndexOf("/") + 1).ToLower();
                            DiskInfo tempDisk = vminfoRestore.disks.Find(item => { return (item.size == entry.Value) && item.diskPath.ToLower().EndsWith(tempDiskName); });                            
                            if (tempDisk != null)
                            {
                                mappedDisk.Add(entry.Key, tempDisk.diskPath);
                                vminfoRestore.disks.Remove(tempDisk);
                            }
                        }
                        #endregion
                        // Any unpaired disk fails the restore here, even though the counts matched
                        // above.
                        if (mappedDisk.Count != backupDisks.Count)
                        {
                            writetrace("Number of hardisks available on selected virtual machine is not matching with the number of hardisks on the backedup virtual machine.Please try restoring as new virtual machine");
                            error = "Number of hardisks available on selected virtual machine is not matching with the number of hardisks on the backedup virtual machine.Please try restoring as new virtual machine";
                            return false;
                        }
                        Moref = vminfoRestore.Moref;
                        return true;
                    }
                    else
                    {
                        writetrace("Selected virtual machine has not found,please try restoring as new virtual Machine");
                        error = "Selected virtual machine has not found,please try restoring as new virtual machine";
                        return false;
                    }
                }
                else
                {
                    writetrace("creating new vm ");
                    long totalBytes = 0;
                    if (backupDisks.Count == 0)
                    {
                        writetrace("backedup disk count is zero, please check");
                        error = "There are no haddisks found, please check";
                        return false;
                    }
                    // Example: disks of 40 GiB and 10 GiB sum to 50 GiB, which must not exceed the
                    // free space GetDataStoreFreeSpace reports for the datastore.
                    foreach (KeyValuePair<string, long> kvp in backupDisks)
                    {
                        totalBytes = totalBytes + kvp.Value;
                        writetrace(String.Format("disk {0} size is {1}", kvp.Key, kvp.Value));
                    }
                    if (totalBytes == 0)
                    {
                        writetrace("backedup disk size is zero, please check");
                        error = "Size of the backedup harddisks is zero, please select valid backup data";
                        return false;
                    }
                    writetrace(String.Format("Total disk size is {0}", totalBytes));
                    if (datastoreName == string.Empty)
                    {
                        writetrace("Unable to find the datastore to create the vm");
                        error = "Unable to find the datastore to create the virtual Machine,Please check the permissions and freespace";
                        return false;
                    }
                    ManagedObjectReference datastoreRef = null;
                    long datastoreFreeSpace = GetDataStoreFreeSpace(ref vim25service, ref serviceContent, datastoreName, targetHost, ref datastoreRef);
                    if (totalBytes > datastoreFreeSpace)
                    {
                        writetrace(String.Format("Freespace in selected datastore is less than the required size. available freespace is {0} and Required space is {1}", datastoreFreeSpace, totalBytes));
                        error = String.Format("Freespace in selected datastore is less than the required size. available freespace is {0} and Required space is {1}", datastoreFreeSpace, totalBytes);
                        return false;
                    }
                    // create_NewVm_SplitBackup reports failure with an empty moref rather than
                    // false; any error text it set is replaced below by a general message.
                    Moref = create_NewVm_SplitBackup(ref vim25service, ref serviceContent, NewVmName, Vmname, datastoreName, backupDisks, ref mappedDisk, ref error, iniFilePath, targetHost);
                    if (Moref == string.Empty)
                    {
                        error = "Unable to create new virtual machine";
                        return false;
                    }
                    else
                    {
                        
                        writetrace("new vm has created successFully::moref:" + Moref);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, including one from RetrieveServiceContent before login, is
                // returned as its message through error.
                writetrace("Exception in Create_Vm_splitBackup::" + ex.ToString());
                error = ex.Message;
                return false;
            }
            finally
            {
                // Runs after every return inside the try, including the early false returns, once
                // the service content has been retrieved. Logout errors are traced and never
                // change the method's result.
                try
                {
                    if ((vim25service != null) && (serviceContent != null))
                    {
                        vim25service.Logout(serviceContent.sessionManager);
                    }
                }
                catch (Exception ex3)
                {
                    writetrace("Error in Logout" + ex3.ToString());
                }
            }
        }
    }
}
