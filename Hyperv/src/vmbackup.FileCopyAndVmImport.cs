/*
 * Restores a Hyper-V virtual machine from a backup folder and imports it into Hyper-V. write_File
 * sends .vmcx, .vmgs and .vmrs files to write_File_config, which copies them with File.Copy; every
 * other file goes through hypervdisk.exe, and the copy status is then read from hyperop.txt next
 * to the running assembly. Each step that changes the host registers an undo action with the
 * shared static rollbackManager, and every cancellation check runs Rollback and then Clear. The
 * size helpers add up file sizes from lists in backup.ini, so callers can report progress. The
 * power_* methods run Import-VM or compare-VM asynchronously in a PowerShell runspace and poll
 * until it finishes, with some of them checking for cancellation, reporting progress and
 * registering removal of the imported VM.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Linq;
using System.Management.Automation;
using System.Management;
using System.Management.Automation.Runspaces;
using System.Threading;
using IDVirtualDiskConvert;
using System.Security.AccessControl;

namespace Hyperv
{
    public partial class vmbackup
    {
		/// <summary>
		/// Separator character, code 6, used to split the lists read from backup.ini. For example,
		/// "a" + ch_6 + "b" + ch_6 splits into "a", "b" and "", and the callers skip the empty
		/// entry.
		/// </summary>
		public static char ch_6 = (char)6;
		/// <summary>
		/// Per-instance cancel flag. Once a polling loop sets it, it stays true, so later loops and
		/// the output handling of the same instance also see the cancellation.
		/// </summary>
		public bool isCancelinProgress { get; set; }
		/// <summary>
		/// Static and shared by every vmbackup instance and every restore step. Undo actions pile
		/// up across calls until Clear is called, so a rollback in one step also undoes what
		/// earlier steps registered.
		/// </summary>
		public static HypervBackup.RollbackManager rollbackManager = new HypervBackup.RollbackManager();
		

		/// <summary>
		/// Restores one backed-up file to destination and returns true only when the copy reports
		/// success. Config files take the write_File_config path. Any other file is copied by
		/// hypervdisk.exe, and vmId is then granted full control of the result. Cancellation is
		/// checked before and after each copy, and a cancel rolls back everything registered so far
		/// and returns false.
		/// </summary>
		public static bool write_File(string source, string destination, string vmId)
        {
            bool bFlag = true;
			// Matches the extension without the dot and ignores case through ToLower, so "vm.VMCX"
			// takes this branch.
			if (source.ToLower().EndsWith("vmcx") ||
				source.ToLower().EndsWith("vmgs") ||
				source.ToLower().EndsWith("vmrs"))
			{
				if (checkforRestorecancel())
				{
					writetrace("Returning vm_restore for vmID: " + vmId + " >> Cancelled by User"); writerestoreresult("cancelled");
					rollbackManager.Rollback();
					if (rollbackManager.HasErrors)
					{
						writetrace(String.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
					}
					rollbackManager.Clear(false);
					return false;
				}
				bFlag= write_File_config(source, destination, vmId);
				if (checkforRestorecancel())
				{
					writetrace("Returning vm_restore for vmID: " + vmId + " >> Cancelled by User"); writerestoreresult("cancelled");
					rollbackManager.Rollback();
					if (rollbackManager.HasErrors)
					{
						writetrace(String.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
					}
					rollbackManager.Clear(false);
					return false;
				}
				return bFlag;
			}
            writetrace(" Write"+source);
            try
            {
				String str1 = "";
				bool bFlag1 = true;
				string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
				// A leftover status file from an earlier copy is deleted first. Otherwise its text
				// could be read below as the result of this copy.
				if (File.Exists(path + @"\hyperop.txt"))
				{
					writetrace("Deleted file before copy" + path + @"\hyperop.txt");
					File.Delete(path + @"\hyperop.txt");
				}

				// Both paths are put in double quotes so that paths containing spaces reach
				// hypervdisk.exe as single arguments.
				String fname = "MyCopy \"" + source + "\" \"" + destination + "\"";
				
				if (checkforRestorecancel())
				{
					writetrace("Returning vm_restore for vmID: " + vmId + " >> Cancelled by User"); writerestoreresult("cancelled");
					rollbackManager.Rollback();
					if (rollbackManager.HasErrors)
					{
						writetrace(String.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
					}
					rollbackManager.Clear(false);
					return false;
				}
				// The status checked below is read from hyperop.txt after this call returns.
				executeprocess_restore(path+"\\hypervdisk.exe", fname,destination);
				
				writetrace("Writefile " + fname);
				writetrace("[Added Rollback] 1File, Writefile " + fname);
				// The undo action is registered only after the copy is started, so the cancel
				// check that follows deletes the partly or fully written destination.
				rollbackManager.Register("1File: " + destination, () => { File.Delete(destination); });
                
				if (checkforRestorecancel())
				{
					writetrace("Returning vm_restore for vmID: " + vmId + " >> Cancelled by User"); writerestoreresult("cancelled");
					rollbackManager.Rollback();
					if (rollbackManager.HasErrors)
					{
						writetrace(String.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
					}
					rollbackManager.Clear(false);
					return false;
				}

				if (File.Exists(path + @"\hyperop.txt"))
				{
					str1 = File.ReadAllText(path + @"\hyperop.txt");

				}
				// Success means the status text contains "success" in any case. If hyperop.txt was
				// never written, str1 stays empty and the disk counts as failed. The permission
				// step still runs, and false is returned.
				if (str1.ToString().ToLower().Contains("success"))
				{
					writetrace("restore is Successfully completed for disk " + source);
				}
				else
				{
					bFlag = false;
					writetrace("restore failed for disk " + source + " to "+ destination + ", copy status: '" + str1 + "'");
				}

				try
				{
					if (bFlag1)
					{
						writetrace("enetered setacces permission:: " + vmId + " ");

						// Adds a FullControl allow rule for the account named by vmId to the
						// destination's ACL.
						FileSecurity fSecurity = File.GetAccessControl(destination);
						fSecurity.AddAccessRule(new FileSystemAccessRule(vmId, FileSystemRights.FullControl, AccessControlType.Allow));
						File.SetAccessControl(destination, fSecurity);
					}

				}
				catch (Exception ex)
				{
					// If editing the ACL directly throws, GrantVmAccessToFile is tried instead. An
					// exception from that call is caught by the outer handler, which makes the
					// method return false.
					GrantVmAccessToFile(vmId, destination);
					writetrace("Error in setacces" + ex.ToString());
				}

				return bFlag;
            }
            catch (Exception ex)
            {
				// Any exception here returns false. Undo actions that were already registered stay
				// in rollbackManager.
				writetrace("Eroror write_File" + ex.ToString());
            }
            return false;
        }
		/// <summary>
		/// Copies a VM configuration or state file, overwriting any existing destination, and
		/// registers its undo actions. It returns true once the copy succeeds, even if setting the
		/// ACL fails.
		/// </summary>
		public static bool write_File_config(string source, string destination, string vmId)
		{
			bool bFlag = true;
			try
			{
				bool bFlag1 = false;
				// Records whether the destination existed before the copy. Only a newly created
				// file gets the vmId access rule, so an overwritten file keeps the ACL it already
				// had.
				if (!File.Exists(destination))
				{
					bFlag1 = true;
				}
				string path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

				writetrace("[Added Rollback] 2File, Copying config file " + source + " :: to :: " + destination);
				File.Copy(source, destination, true);
				// Two undo actions are registered: deleting the copied file and stopping the vmms
				// service through net.exe.
				rollbackManager.Register("2File: " + destination, () => { File.Delete(destination); });
				rollbackManager.Register("Service Stop", () => { executecancel_restore("net.exe", "stop vmms", true); });

				try
				{
					if (bFlag1)
					{
						FileSecurity fSecurity1 = File.GetAccessControl(destination);
						fSecurity1.AddAccessRule(new FileSystemAccessRule(vmId, FileSystemRights.FullControl, AccessControlType.Allow));
						File.SetAccessControl(destination, fSecurity1);
					}
				}
				catch (Exception ex)
				{
					// An ACL failure is only logged and does not change the true result.
					writetrace("Error in write_File_config" + ex.ToString());
				}

				return bFlag;
			}
			catch (Exception ex)
			{
				writetrace("Eroror in write_File_config" + ex.ToString());
			}
			return false;
		}
		public long total_filesize_config(string backupfolder)
        {
            long size = 0;
            writetrace("Entered total_filesize_config");
            try
            {
                string configpath = Path.Combine(backupfolder, "configuration");
                string inipath = Path.Combine(backupfolder, "backup.ini");
                string configdirs = readini(inipath, "Config_dir", "Path_dir", "");
                if (!string.IsNullOrEmpty(configdirs))
                {
                    foreach (string configname in configdirs.Split(ch_6))
                    {
                        if (!string.IsNullOrEmpty(configname))
                        {
                            string filename = readini(inipath, configname, "configfile", "");
                            if (!string.IsNullOrEmpty(filename))
                            {
                                foreach (string fname in filename.Split(ch_6))
                                {
                                    if (!string.IsNullOrEmpty(fname))
                                    {
                                        string source = Path.Combine(configpath, configname, fname);
                                        if (File.Exists(source))
                                        {
                                            size += new FileInfo(source).Length;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace($"Error in total_filesize_config: {ex}");
            }

            return size;
        }



        /// <summary>
        /// Adds up the sizes of the entries in the Allvhds/list key of backup.ini, each one
        /// relative to backupfolder. In streaming mode each entry is treated as a directory, and
        /// all files under it are summed recursively. Otherwise each entry is one file. A missing
        /// file makes FileInfo.Length throw, and the catch then returns the partial sum.
        /// </summary>
        public long total_filesize_vhd(string backupfolder, bool isStreaming = false)
        {
            long size = 0;
            try
            {
                writetrace("Enetred total_filesize_vhd");
                string vhdnames = readini(backupfolder + @"\backup.ini", "Allvhds", "list", "");
                if (!string.IsNullOrEmpty(vhdnames))
                {
                    string[] vhdpath = vhdnames.Split(ch_6);
                    for (int i = 0; i < vhdpath.Length; i++)
                    {
                        if (!string.IsNullOrEmpty(vhdpath[i]))
                        {
                            string tempval = backupfolder + "\\" + vhdpath[i];

                            if (isStreaming)
                            {
                                DirectoryInfo d = new DirectoryInfo(tempval);
                                var streamSize = d.GetFiles("*", SearchOption.AllDirectories).Sum(f => f.Length);
                                size += streamSize;
                            }
                            else
                            {
                                FileInfo fi = new FileInfo(tempval);
                                size += fi.Length;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error total_filesize_vhd" + ex.ToString());
            }
            return size;
        }

		/// <summary>
		/// Asks Hyper-V through WMI to turn off the VM whose Msvm_ComputerSystem Name equals vmId.
		/// Only the first match is used, and the result is written to the console rather than the
		/// trace. Connect and query exceptions are not caught here.
		/// </summary>
		public static void ShutdownVMById(string vmId)
		{
			var scope = new ManagementScope(@"\\.\root\virtualization\v2");
			scope.Connect();

			// Escapes backslashes and single quotes for the WQL string literal, so "a'b" becomes
			// "a\'b" and a quote cannot end the literal early.
			string safeVmId = vmId?.Replace("\\", "\\\\").Replace("'", "\\'");
			var query = new ObjectQuery($"SELECT * FROM Msvm_ComputerSystem WHERE Name = '{safeVmId}'");
			var searcher = new ManagementObjectSearcher(scope, query);

			ManagementObject vm = searcher.Get().Cast<ManagementObject>().FirstOrDefault();
			if (vm != null)
			{
				ManagementBaseObject inParams = vm.GetMethodParameters("RequestStateChange");
				inParams["RequestedState"] = 3; // 3 = Off
				ManagementBaseObject result = vm.InvokeMethod("RequestStateChange", inParams, null);
				Console.WriteLine($"Shutdown result: {result?["ReturnValue"]}");
			}
			else
			{
				Console.WriteLine("VM not found.");
			}
		}

		/// <summary>
		/// Imports the VM from the config at path as a copy with a new ID. Disks go from vhdsource
		/// to vhddestination. While the import runs, the method writes progress and watches for
		/// cancellation. It returns true only when Import-VM returns a VM and no cancel happened.
		/// Error records are appended to erroroutput. On cancel it stops the pipeline but does not
		/// call Rollback itself.
		/// </summary>
		public bool power_vmrestore(string backupfolder, string vmid, string vmanme, string path, string vhdsource, string vhddestination, string VirtualMachinePath, ref string erroroutput, bool SameNameVMExist = false)
        {
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
					// A failure to set the execution policy is only logged, and the import still
					// goes ahead.
					try
					{
						RunspaceInvoke scriptInvoker = new RunspaceInvoke(runspace);
						scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
					}
					catch (Exception inex)
					{
						writetrace("Exception in runspace scriptInvoker " + inex.ToString());
					}
					using (PowerShell powerShellInstance = PowerShell.Create())
					{
						powerShellInstance.Runspace = runspace;
						powerShellInstance.AddCommand("Import-VM");
						powerShellInstance.AddParameter("Path", path);
						// -Copy together with -GenerateNewId copies the files and gives the
						// imported VM a new unique ID, instead of registering the backed-up files
						// in place.
						powerShellInstance.AddParameter("Copy");
						powerShellInstance.AddParameter("GenerateNewId"); 
						powerShellInstance.AddParameter("VhdSourcePath", vhdsource);
						powerShellInstance.AddParameter("vhddestination", vhddestination);
						powerShellInstance.AddParameter("VirtualMachinePath", VirtualMachinePath);
                        
                        var outputCollection = new PSDataCollection<PSObject>();
						powerShellInstance.Streams.Error.Clear(); 
						powerShellInstance.Streams.Warning.Clear();
						// start the command without blocking
						long startWriteBytes = GetCurrentProcessWriteBytes();
						writetrace("[Added Rollback] 3Directory, May need remove_vm with ID");
						// The write-byte baseline is taken just before the import starts, and
						// GetRestoreCopiedBytes gets it as its starting point.
						IAsyncResult async = powerShellInstance.BeginInvoke<PSObject, PSObject>(null, outputCollection);
						// Registered after BeginInvoke, so a later rollback deletes the whole disk
						// destination tree and then stops vmms.
						rollbackManager.Register("3Directory: " + vhddestination, () => { Directory.Delete(vhddestination, true); });
						rollbackManager.Register("Service Stop", () => { executecancel_restore("net.exe", "stop vmms", true); });
						string iblocalpath = get_iblocalpath();
						long lastReported = 0;
						long expectedTotalBytes = 0;
						// The expected total counts only .vhdx and .avhdx files directly in
						// vhdsource, matched case-sensitively. For example, a 40 GB .vhdx plus a 2
						// GB .avhdx gives 42 GB.
						DirectoryInfo dirInfo = new DirectoryInfo(vhdsource);
						foreach (FileInfo file in dirInfo.GetFiles())
						{
							if (file.Name.EndsWith(".vhdx") || file.Name.EndsWith(".avhdx"))
							{
								expectedTotalBytes += file.Length;
							}
						}
						writetrace("Waiting for pipeline to finish...");
						// Polls every 2 seconds. The progress file is rewritten only when the
						// copied-byte count changes.
						while (!async.IsCompleted)
						{
							writetrace("Waiting for pipeline to finish...");

							try
							{
								long bytesCopiedSoFar = GetRestoreCopiedBytes(startWriteBytes, expectedTotalBytes);

								if (bytesCopiedSoFar != lastReported)
								{
									lastReported = bytesCopiedSoFar;
									WriteProgressValue(iblocalpath + @"\IBCOMMON\HypervProgress.txt", bytesCopiedSoFar);
								}

								writetrace($"Value of CancelFlag:: {isCancelinProgress}");
                                // The flag is checked before the cancel file, so a cancel already
                                // recorded on this instance ends the wait at once. Setting the
                                // flag makes the output handling below return false.
                                if (isCancelinProgress || checkforRestorecancel())
                                {
                                    // stop the import and exit cleanly
                                    isCancelinProgress = true;
                                    writetrace("Returning vm_restore for vmname: " + vmanme + " >> Cancelled by User");
                                    writerestoreresult("cancelled");
                                    try
                                    {
                                        powerShellInstance.Stop();
                                    }
                                    catch (Exception ex2) {
                                        writetrace("Error stopping Import-VM on cancel: " + ex2.Message);
                                    }
                                    break;
                                }
							}
							catch (Exception ex)
							{
								// Exceptions from the progress or cancel checks are swallowed, so
								// one failed poll does not end the wait.
								;
							}
							Thread.Sleep(2000);

						}
						writetrace("completed  pipeline finish...");
                        // PowerShell error may related with network adapter errors
                        if (powerShellInstance.Streams.Error.Count > 0)
                        {
                            foreach (ErrorRecord errnew in powerShellInstance.Streams.Error)
                            {
                                writetrace("Error in power_restore" + errnew.ToString());
                                erroroutput = erroroutput + errnew.ToString();
                            }
                        }

                        bool powershellSuccess = false;
                        // Only the first output object is used. Its removal is registered before
                        // the rename, so a rollback removes the VM by its new ID and its name.
                        foreach (PSObject result in outputCollection)
                        {
                            writetrace($"Size of Collection::{outputCollection.Count}");
                            string newvmname = (string)result.Properties["Name"].Value;
                            Guid newid1 = (Guid)result.Properties["VMId"].Value;
                            string newid = newid1.ToString();
                            writetrace("[Added Rollback] 41Remove");
                            rollbackManager.Register(string.Format("41Remove: {0},{1}", newvmname, newid1), () => { remove_vm_new(newid1.ToString(), newvmname); });
                            string retname2 = string.Empty;
                            if (CheckVMWithSameNameExistsandRename(newid, newvmname, ref retname2) && !string.IsNullOrEmpty(retname2))
                            {
                                newvmname = retname2;
                            }
                            // When the import finished during a cancel, the VM exists and its
                            // removal is registered, but the method still reports failure.
                            if (isCancelinProgress)
                            {
                                break;
                            }
                            writetrace("Success + " + newvmname + "new ID:" + newid);
                            powershellSuccess = true;
                            break;
                        }

						return powershellSuccess;
					}

                }
            }
            catch (Exception inex)
            {
				writetrace("Error in power_vmrestore " + inex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Runs the same import, progress polling, cancellation and output handling as
        /// power_vmrestore. It shares the rollback registrations and the cancel flag.
        /// </summary>
        public bool power_vmrestore_Alternative(string backupfolder, string vmid, string vmanme, string path, string vhdsource, string vhddestination, string VirtualMachinePath, ref string erroroutput, bool SameNameVMExist = false)
        {
            try
            {
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
                    try
                    {
                        RunspaceInvoke scriptInvoker = new RunspaceInvoke(runspace);
                        scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
                    }
                    catch (Exception inex)
                    {
                        writetrace("Exception in runspace scriptInvoker " + inex.ToString());
                    }
                    using (PowerShell powerShellInstance = PowerShell.Create())
                    {
                        powerShellInstance.Runspace = runspace;
                        powerShellInstance.AddCommand("Import-VM");
                        powerShellInstance.AddParameter("Path", path);
                        powerShellInstance.AddParameter("Copy");
                        powerShellInstance.AddParameter("GenerateNewId");
                        powerShellInstance.AddParameter("VhdSourcePath", vhdsource);
                        powerShellInstance.AddParameter("vhddestination", vhddestination);
                        powerShellInstance.AddParameter("VirtualMachinePath", VirtualMachinePath);

                        var outputCollection = new PSDataCollection<PSObject>();
                        powerShellInstance.Streams.Error.Clear();
                        powerShellInstance.Streams.Warning.Clear();
                        // start the command without blocking
                        long startWriteBytes = GetCurrentProcessWriteBytes();
                        writetrace("[Added Rollback] 3Directory, May need remove_vm with ID");
                        // As in power_vmrestore, the disk-directory and vmms-stop undo actions are
                        // added right after the asynchronous import starts.
                        IAsyncResult async = powerShellInstance.BeginInvoke<PSObject, PSObject>(null, outputCollection);
                        rollbackManager.Register("3Directory: " + vhddestination, () => { Directory.Delete(vhddestination, true); });
                        rollbackManager.Register("Service Stop", () => { executecancel_restore("net.exe", "stop vmms", true); });
                        string iblocalpath = get_iblocalpath();
                        long lastReported = 0;
                        long expectedTotalBytes = 0;
                        DirectoryInfo dirInfo = new DirectoryInfo(vhdsource);
                        foreach (FileInfo file in dirInfo.GetFiles())
                        {
                            if (file.Name.EndsWith(".vhdx") || file.Name.EndsWith(".avhdx"))
                            {
                                expectedTotalBytes += file.Length;
                            }
                        }
                        writetrace("Waiting for pipeline to finish...");
                        while (!async.IsCompleted)
                        {
                            writetrace("Waiting for pipeline to finish...");

                            try
                            {
                                // Progress is measured against the baseline taken before
                                // BeginInvoke and against the .vhdx/.avhdx total of vhdsource.
                                long bytesCopiedSoFar = GetRestoreCopiedBytes(startWriteBytes, expectedTotalBytes);

                                if (bytesCopiedSoFar != lastReported)
                                {
                                    lastReported = bytesCopiedSoFar;
                                    WriteProgressValue(iblocalpath + @"\IBCOMMON\HypervProgress.txt", bytesCopiedSoFar);
                                }

                                writetrace($"Value of CancelFlag:: {isCancelinProgress}");
                                if (isCancelinProgress || checkforRestorecancel())
                                {
                                    // stop the import and exit cleanly
                                    isCancelinProgress = true;
                                    writetrace("Returning vm_restore for vmname: " + vmanme + " >> Cancelled by User");
                                    writerestoreresult("cancelled");
                                    try
                                    {
                                        powerShellInstance.Stop();
                                    }
                                    catch (Exception ex2)
                                    {
                                        writetrace("Error stopping Import-VM on cancel: " + ex2.Message);
                                    }
                                    break;
                                }
                            }
                            catch (Exception ex)
                            {
                                ;
                            }
                            Thread.Sleep(2000);

                        }
                        writetrace("completed  pipeline finish...");
                        // PowerShell error may related with network adapter errors
                        if (powerShellInstance.Streams.Error.Count > 0)
                        {
                            foreach (ErrorRecord errnew in powerShellInstance.Streams.Error)
                            {
                                writetrace("Error in power_restore" + errnew.ToString());
                                erroroutput = erroroutput + errnew.ToString();
                            }
                        }

                        bool powershellSuccess = false;
                        // The first imported VM decides the result, and the cancel flag turns it
                        // into false after its removal has been registered.
                        foreach (PSObject result in outputCollection)
                        {
                            writetrace($"Size of Collection::{outputCollection.Count}");
                            string newvmname = (string)result.Properties["Name"].Value;
                            Guid newid1 = (Guid)result.Properties["VMId"].Value;
                            string newid = newid1.ToString();
                            writetrace("[Added Rollback] 41Remove");
                            rollbackManager.Register(string.Format("41Remove: {0},{1}", newvmname, newid1), () => { remove_vm_new(newid1.ToString(), newvmname); });
                            string retname2 = string.Empty;
                            if (CheckVMWithSameNameExistsandRename(newid, newvmname, ref retname2) && !string.IsNullOrEmpty(retname2))
                            {
                                newvmname = retname2;
                            }
                            if (isCancelinProgress)
                            {
                                break;
                            }
                            writetrace("Success + " + newvmname + "new ID:" + newid);
                            powershellSuccess = true;
                            break;
                        }

                        return powershellSuccess;
                    }

                }
            }
            catch (Exception inex)
            {
                writetrace("Error in power_vmrestore " + inex.ToString());
            }
            return false;
        }
        //same config restore with same macs of nics
        public bool power_vmrestore_sameconfig(string path, ref string erroroutput)
        {

            try
            {
                writetrace("Enetered power_vmrestore_sameconfig" + path);
               
               
                using (Runspace runspace = RunspaceFactory.CreateRunspace())
                {
                    runspace.Open();
					try
					{
						RunspaceInvoke scriptInvoker = new RunspaceInvoke(runspace);
						scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
					}
					catch (Exception inex)
					{
						writetrace("Exception in runspace scriptInvoker " + inex.ToString());
					}
					using (PowerShell powerShellInstance = PowerShell.Create())
					{
						powerShellInstance.Runspace = runspace;
						powerShellInstance.AddCommand("Import-VM");
						powerShellInstance.AddParameter("Path", path);
						var outputCollection = new PSDataCollection<PSObject>();
						powerShellInstance.Streams.Error.Clear();
						powerShellInstance.Streams.Warning.Clear();
						// start the command without blocking
						IAsyncResult async = powerShellInstance.BeginInvoke<PSObject, PSObject>(null, outputCollection);

						writetrace("Waiting for pipeline to finish...");
						// This loop has no cancel check, so it waits until Import-VM finishes or
						// fails.
						while (!async.IsCompleted)
                        {
							Thread.Sleep(1000);
						}
						writetrace("completed  pipeline finish...");

						// PowerShell error may related with network adapter errors
						if (powerShellInstance.Streams.Error.Count > 0)
						{
							foreach (ErrorRecord errnew in powerShellInstance.Streams.Error)
							{
								writetrace("Error in power_restore_sameconf" + errnew.ToString());
								erroroutput = erroroutput + errnew.ToString();
							}
						}

						bool bSuccess = false;
						if (outputCollection != null && outputCollection.Count >= 0)
						{
							writetrace("OutputCollection size" + outputCollection.Count.ToString());
						}
						foreach (PSObject result in outputCollection)
						{
							writetrace($"Size of Collection::{outputCollection.Count}");
							// The new VM's name is read from the Name property, as in the copy
							// imports.
							string newvmname = (string)result.Properties["Name"].Value;
							Guid newid1 = (Guid)result.Properties["VMId"].Value;
							string newid = newid1.ToString();
							writetrace("[Added Rollback] 42Remove");
							rollbackManager.Register(string.Format("42Remove: {0},{1}", newvmname, newid1), () => { remove_vm_new(newid1.ToString(), newvmname); });
							string retname = string.Empty;
							if (CheckVMWithSameNameExistsandRename(newid, newvmname, ref retname) && !string.IsNullOrEmpty(retname))
                            {
								newvmname = retname;
                            }
							writetrace("Success + " + newvmname + "ID:" + newid);
							bSuccess = true;
							break;
						}
						return bSuccess;
					}

                }
            }
            catch (Exception inex)
            {
				writetrace("Error in power_vmrestore_sameconfig "+ inex.ToString());
				
			}
            return false;
        }

		/// <summary>
		/// Imports the VM as a copy with a new ID, the same way as power_vmrestore, and passes the
		/// new VM ID back through newid. Unlike power_vmrestore, a cancel here runs the rollback at
		/// once and returns false. A success registers removal of the imported VM.
		/// </summary>
		public bool power_vmrestore_newid(string backupfolder, string vmid, string vmanme, string path, string vhdsource, string vhddestination, string VirtualMachinePath, ref string newid, ref string erroroutput)
        {

			
			try
			{
				writetrace("Entered power_vmrestore_newid");
				
				using (Runspace runspace = RunspaceFactory.CreateRunspace())
				{
					runspace.Open();
					try
					{
						RunspaceInvoke scriptInvoker = new RunspaceInvoke(runspace);
						scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
					}
					catch (Exception inex)
					{
						writetrace("Exception in runspace scriptInvoker " + inex.ToString());
					}
					using (PowerShell powerShellInstance = PowerShell.Create())
					{
						powerShellInstance.Runspace = runspace;
						powerShellInstance.AddCommand("Import-VM");
						powerShellInstance.AddParameter("Path", path);
						powerShellInstance.AddParameter("Copy");
						powerShellInstance.AddParameter("GenerateNewId");
						powerShellInstance.AddParameter("VhdSourcePath", vhdsource);
						powerShellInstance.AddParameter("vhddestination", vhddestination);
						powerShellInstance.AddParameter("VirtualMachinePath", VirtualMachinePath);
						var outputCollection = new PSDataCollection<PSObject>();
						powerShellInstance.Streams.Error.Clear();
						powerShellInstance.Streams.Warning.Clear();
						// start the command without blocking
						IAsyncResult async = powerShellInstance.BeginInvoke<PSObject, PSObject>(null, outputCollection);

						writetrace("Waiting for pipeline to finish...");
						while (!async.IsCompleted)
                        {
							// Sleeps before each check, so cancellation is noticed within about a
							// second of the poll.
							Thread.Sleep(1000);
							writetrace($"Value of CancelFlag:: {isCancelinProgress}");
							if (isCancelinProgress || checkforRestorecancel())
							{
								isCancelinProgress = true;
								writetrace("Returning vm_restore for vmname: " + vmanme + " >> Cancelled by User");
								writerestoreresult("cancelled");
								// An exception from Stop or from the rollback is caught by the
								// outer handler, which returns false without calling Clear.
								powerShellInstance.Stop();
								rollbackManager.Rollback();
								if (rollbackManager.HasErrors)
								{
									writetrace(String.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
								}
								// Clear is passed true here, because the flag was set just above.
								rollbackManager.Clear(isCancelinProgress);
								return false;
							}
						}
						writetrace("Completed for pipeline finish");


						// PowerShell error may related with network adapter errors
						if (powerShellInstance.Streams.Error.Count > 0)
						{
							foreach (ErrorRecord errnew in powerShellInstance.Streams.Error)
							{
								writetrace("Error in power_restore_newid" + errnew.ToString());
								erroroutput = erroroutput + errnew.ToString();
							}
						}
						writetrace("erroroutput power_vmrestore_newid ::" + erroroutput);

						foreach (PSObject result in outputCollection)
						{
							writetrace($"Size of Collection::{outputCollection.Count}");
							// The name is read from VMName here, while the other import methods
							// read Name.
							string newvmname = (string)result.Properties["VMName"].Value;
							Guid newid1 = (Guid)result.Properties["VMId"].Value;
							// newid is set before the rename check, so the caller gets the GUID
							// even if the rename path throws.
							newid = newid1.ToString();
							writetrace("[Added Rollback] 4Remove");
							rollbackManager.Register(string.Format("4Remove: {0},{1}", newvmname, newid1), () => { remove_vm_new(newid1.ToString(), newvmname); });
							string retname1 = string.Empty;
							if (CheckVMWithSameNameExistsandRename(newid, newvmname, ref retname1) && !string.IsNullOrEmpty(retname1))
                            {
								newvmname = retname1;
                            }
							writetrace("Success + " + newvmname);
							return true;

						}
						return false;
					}

				}
			}
			catch (Exception inex)
			{
				writetrace("Error in power_vmrestore " + inex.ToString());
			}
			return false;
		}

		
		/// <summary>
		/// Runs compare-VM with the same copy parameters as the import, minus -GenerateNewId, to
		/// check the import without doing it. It returns true if any reported incompatibility has
		/// MessageID "33012", the case the traces treat as a network adapter problem. A cancel
		/// rolls back and returns false.
		/// </summary>
		public bool Get_netorkadaptererror(string backupfolder, string vmid, string vmanme, string path, string vhdsource, string vhddestination, string VirtualMachinePath, ref string error)
        {
			bool eflag = false;
			try
			{
				writetrace("Entered Get_netorkadaptererror ");
				using (Runspace runspace = RunspaceFactory.CreateRunspace())
				{
					runspace.Open();
					try
					{
						RunspaceInvoke scriptInvoker = new RunspaceInvoke(runspace);
						scriptInvoker.Invoke("Set-ExecutionPolicy RemoteSigned");
					}
					catch (Exception inex)
					{
						writetrace("Exception in runspace scriptInvoker " + inex.ToString());
					}
					using (PowerShell powerShellInstance = PowerShell.Create())

					{
						powerShellInstance.Runspace = runspace;
						powerShellInstance.AddCommand("compare-VM");
						powerShellInstance.AddParameter("Path", path);
						powerShellInstance.AddParameter("Copy");
						powerShellInstance.AddParameter("VhdSourcePath", vhdsource);
						powerShellInstance.AddParameter("vhddestination", vhddestination);
						powerShellInstance.AddParameter("VirtualMachinePath", VirtualMachinePath);

						var outputCollection = new PSDataCollection<PSObject>();

						powerShellInstance.Streams.Error.Clear();
						powerShellInstance.Streams.Warning.Clear();

						// start the command without blocking
						IAsyncResult async = powerShellInstance.BeginInvoke<PSObject, PSObject>(null, outputCollection);

						while (!async.IsCompleted)
						{
							Thread.Sleep(1000);
							writetrace($"Value of CancelFlag:: {isCancelinProgress}");
							if (isCancelinProgress || checkforRestorecancel())
							{
								isCancelinProgress = true;
								writetrace("Returning vm_restore for vmname: " + vmanme + " >> Cancelled by User");
								writerestoreresult("cancelled");
								powerShellInstance.Stop();
								// The PowerShell instance and the runspace are disposed here
								// before the early return, and the rollback then runs on the
								// shared manager.
								powerShellInstance.Dispose();
								runspace.Close();
								runspace.Dispose();
								rollbackManager.Rollback();
								if (rollbackManager.HasErrors)
								{
									writetrace(String.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
								}
								rollbackManager.Clear(isCancelinProgress);
								return false;
							}
						}
						
						// compare-VM errors go only to the console and are not added to the error
						// argument.
						foreach (ErrorRecord errnew in powerShellInstance.Streams.Error)
						{
							Console.WriteLine(errnew.ToString() + " -> error");
						}

						String patherr = "";
						foreach (PSObject result in outputCollection)
                        {
							PSPropertyInfo incompatibilities = result.Properties["Incompatibilities"];
							// Incompatibilities is expected to be an object array. A missing or
							// empty value counts as no incompatibility.
							object[] items = incompatibilities == null ? null : incompatibilities.Value as object[];
							if (items == null || items.Length == 0)
							{
								writetrace("Get_netorkadaptererror: compare-vm returned no incompatibilities for vmid: " + vmid);
							}
							else
							{
								foreach (object item in items)
								{
									// Items that are not PSObject are wrapped, so their .NET
									// properties can be listed the same way.
									foreach (PSPropertyInfo valuedictionaryitem in (item as PSObject ?? new PSObject(item)).Properties)
									{
										String key = valuedictionaryitem.Name;
										String dval = string.Empty;
										try
										{
											dval = valuedictionaryitem.Value == null ? string.Empty : valuedictionaryitem.Value.ToString();
										}
										catch (Exception)
										{
										}
										// The key is compared ignoring case, but the value must
										// match the text "33012" exactly.
										if (string.Equals(key, "MessageID", StringComparison.OrdinalIgnoreCase) && dval == "33012")
										{
											writetrace("found network adapter error");
											eflag = true;
										}
										// error is overwritten for every property, so after the
										// loop it holds only the last key::value pair. patherr
										// collects all pairs of the current item for the trace.
										error = key + "::" + dval + "\\n";
										patherr = patherr + error;
									}
									writetrace("Get_netorkadaptererror: incompatibility for vmid " + vmid + " >> " + patherr);
									patherr = string.Empty;
								}
							}
                        }
						if (!eflag)
						{
							writetrace("Get_netorkadaptererror: no network adapter (33012) incompatibility found, network adapter fallback will not be attempted for vmid: " + vmid);
						}
					}
					return eflag;

				}
			}
			catch (Exception inex)
			{
				writetrace("Entered Get_netorkadaptererror function error" + inex.ToString());
			}
			// If an exception happens after a match was found, the catch still returns true,
			// because eflag is kept.
			return eflag;
		}
	}
	
}
