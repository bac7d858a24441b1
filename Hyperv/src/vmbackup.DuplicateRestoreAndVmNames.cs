/*
 * Supports restoring a Hyper-V virtual machine from a backup folder. It creates a VM under a
 * temporary name through PowerShell new-vm, using the generation and startup memory saved in the
 * backup INI. It registers that VM's removal for rollback and then attaches IDE controllers from
 * the table it is given. Other helpers read '#' or ch_6-separated lists from the INI to check for
 * duplicate disk paths and parent/child disk clashes, confirm that saved configuration files
 * exist, export a VM definition through WMI, and convert VM names between file-safe and %-encoded
 * forms. Most methods catch exceptions, log them through writetrace and fall back to a default
 * result instead of throwing.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Management;
using System.Management.Automation;
using System.Text;
using System.Text.RegularExpressions;

namespace Hyperv
{
    public partial class vmbackup
    {
        /// <summary>
        /// Adds up the byte lengths of the files directly in dInfo and, when includeSubDir is set,
        /// recurses into each subdirectory. Each recursive call has its own catch, so an unreadable
        /// subdirectory contributes whatever it managed to sum and the parent total goes on.
        /// </summary>
        static long DirectorySize(DirectoryInfo dInfo, bool includeSubDir)
        {
            // Enumerate all the files
            long totalSize = 0;  

            try
            {
                totalSize = dInfo.EnumerateFiles().Sum(file => file.Length);

                // If Subdirectories are to be included
                // Enumerate all sub-directories
                if (includeSubDir)
                {
                    totalSize += dInfo.EnumerateDirectories().Sum(dir => DirectorySize(dir, true));
                }
            }
            catch (Exception ex)
            {
                // An exception leaves totalSize at its value so far: 0 if listing the files
                // failed, or this folder's file total alone if listing the subdirectories failed.
                writetrace("Error in DirectorySize: " + ex.ToString());
            }
      
            return totalSize;
        }
        public void attachnewidecontroller(string inipath, string vmid, ref Hashtable controller)
        {
            try
            {
                writetrace("Entered attachnewidecontroller");
                // ID holds controller IDs joined by '#'. Empty pieces from leading, doubled or
                // trailing separators are dropped, so "0#1#" yields "0" and "1".
                string value = readini(inipath, "Attach_controller", "ID", "");
                if (!string.IsNullOrEmpty(value))
                {
                    foreach (string id in value.Split('#').Where(id => !string.IsNullOrEmpty(id)))
                    {
                        // Each ID maps, under Attach_disk, to a value whose colons are removed to
                        // form the name of the section that holds the disk's path key.
                        string str = readini(inipath, "Attach_disk", id, "").Replace(":", "");
                        string path = readini(inipath, str, "path", "");
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in attachnewidecontroller: " + ex.ToString());
            }
        }

        public void newvm_attach(string inipath, string oldvmid, string newvmid, Hashtable controller)
        {
            try
            {
                writetrace("Entered newvm_attach");
                string value = readini(inipath, "Attach_controller", "ID", "");
                if (!string.IsNullOrEmpty(value))
                {
                    foreach (string id in value.Split('#').Where(id => !string.IsNullOrEmpty(id)))
                    {
                        // The Hashtable indexer returns null for an ID that is not in controller,
                        // and ?. keeps that null, so an ID without a stored value is skipped
                        // rather than throwing.
                        string sh = controller[id]?.ToString();
                        if (!string.IsNullOrEmpty(sh))
                        {
                            attach_IDE_CONTROLLER_newvm(newvmid, id, sh);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in newvm_attach: " + ex.ToString());
            }
        }
        /// <summary>
        /// Creates a new VM under a unique temporary name with the generation and startup memory
        /// saved for vmid, then attaches the controllers in controller to it. Returns true only
        /// when the VM was created and no cancel was requested. A cancel runs
        /// rollbackManager.Rollback and returns false, and any exception is logged and yields
        /// false.
        /// </summary>
        public bool vm_duplicate_restore(string vmname, string vmid, string inipath, ref Hashtable controller)
        {
            bool check = false;
            try
            {
                writetrace("Entered vm_duplicate_restore");
                string vmid_guid = "";
                int gene = 1;
                // Default startup memory is 1 GiB, 1024 * 1024 * 1024 = 1073741824 bytes. A saved
                // MemoryStartup value is read as a 64-bit byte count.
                long mem = 1024L * 1024 * 1024;
                // Both values come from the section named by vmid. Missing values keep generation
                // 1 and the default memory, while non-numeric text makes Convert throw and the
                // method return false.
                string gen = readini(inipath, vmid, "Generation", "");
                string mem_startup = readini(inipath, vmid, "MemoryStartup", "");
                if (gen.Length > 0)
                {
                    gene = Convert.ToInt32(gen);
                }
                if (mem_startup.Length > 0)
                {
                    mem = Convert.ToInt64(mem_startup);
                }
                // Appending DateTime.Now.Ticks gives a name that differs per call: vmname "web"
                // becomes "web_" followed by the current tick count.
                string tempname = vmname + "_" + DateTime.Now.Ticks.ToString();
                using (PowerShell powershellInstance = PowerShell.Create())
                {
                    powershellInstance.AddCommand("new-vm");
                    powershellInstance.AddParameter("VMName", tempname);
                    powershellInstance.AddParameter("Generation", gene);
                    powershellInstance.AddParameter("MemoryStartup", mem);
                    // Only the first object returned by new-vm is used, because the loop breaks
                    // after it. If nothing is returned, vmid_guid stays empty and no controllers
                    // are attached.
                    foreach (PSObject vm_new in powershellInstance.Invoke())
                    {
                        vmid_guid = ((Guid)(vm_new.Properties["Id"].Value)).ToString();
                        writetrace("[Added Rollback] 17Remove, vmid_guid is " + vmid_guid);
                        // The lambda captures the tempname variable, not its current value, so if
                        // the rename below changes tempname, the rollback removes the VM under its
                        // new name.
                        rollbackManager.Register("17Remove: " + tempname + "," + vmid_guid, () => {
							remove_vm_new(vmid_guid, tempname);
						});
                       string new_vmname = string.Empty;
                        // When a VM with the same name already exists the new VM may be renamed,
                        // and tempname is updated only if a non-empty name comes back.
                        if (CheckVMWithSameNameExistsandRename(vmid_guid, tempname, ref new_vmname))
                        {
                            if (!string.IsNullOrEmpty(new_vmname))
                            {
                                tempname = new_vmname;
                            }
                        }
                        break;
                    }
                }
                writetrace(string.Format("Value of CancelFlag:: {0}", isCancelinProgress));
                // The cancel check runs after creation, so the removal just registered is part of
                // the rollback. The flag is set so that a cancel found only through
                // checkforRestorecancel is also recorded before Clear.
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
                else
                {
                    // An empty vmid_guid means new-vm returned no object, so nothing is attached
                    // and the result stays false.
                    if (vmid_guid.Length > 0)
                    {
                        newvm_attach(inipath, vmid, vmid_guid, controller);
                        check = true;
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error vm_duplicate_restore" + ex.ToString());
            }
            return check;
        }
        /// <summary>
        /// Returns true if path matches, ignoring case, one entry of the ch_6-separated
        /// Duplicate_parent list in the vmid section. A missing key or an exception gives false.
        /// </summary>
        public bool checkforduplicatepath(string inipath, string vmid, string path)
        {
            bool find = false;
            try
            {
                string duplicate_disks = readini(inipath, vmid, "Duplicate_parent", "");
                if (!string.IsNullOrEmpty(duplicate_disks))
                {
                    string[] str_dup = duplicate_disks.Split(ch_6).Where(id => !string.IsNullOrEmpty(id)).ToArray();
                    foreach (string strdup in str_dup)
                    {
                        if (string.Equals(strdup, path, StringComparison.OrdinalIgnoreCase))
                        {
                            find = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace(string.Format("Error checkforduplicatepath: {0}", ex));
            }
            return find;
        }
        /// <summary>
        /// Treats each disk entry as a key with a ch_6-separated list of children. Returns true
        /// when the same child appears twice across entries, or when a child matches some key. Both
        /// comparisons use getlastindexvhd of the lower-cased text.
        /// </summary>
        public static bool checking_for_childdup(Hashtable disk)
        {
            bool find = false;
            try
            {
                Hashtable hs = new Hashtable();
                foreach (DictionaryEntry disk_val in disk)
                {
                    // Trimming ch_6 removes separators at both ends, so an entry whose whole value
                    // equals its key, ignoring case, is skipped in this first pass.
                    string val = disk_val.Value.ToString().Trim(ch_6);
                    if (!string.Equals(disk_val.Key.ToString(), val, StringComparison.OrdinalIgnoreCase))
                    {
                        string[] str_dup = val.Split(ch_6).Where(id => !string.IsNullOrEmpty(id)).ToArray();
                        foreach (string strdup in str_dup)
                        {
                            try
                            {
                                string chk = getlastindexvhd(strdup.ToLower());
                                // Hashtable.Add throws on a key already present, which is how a
                                // repeated child is detected. For example, two entries that both
                                // list the same child set find on the second Add.
                                hs.Add(chk, chk);
                            }
                            catch
                            {
                                find = true;
                                break;
                            }
                        }
                        if (find)
                        {
                            break;
                        }
                    }
                }
                // The second pass runs only when no repeat was found and at least one child was
                // collected. It checks every key, including those skipped in the first pass.
                if (!find && hs.Count > 0)
                {
                    foreach (DictionaryEntry hash_v in disk)
                    {
                        // Keys are lower-cased here as the children are, so this match ignores
                        // case.
                        string val = getlastindexvhd(hash_v.Key.ToString().ToLower());
                        if (hs.ContainsKey(val))
                        {
                            find = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                writetrace(string.Format("Error checking_for_childdup: {0}", e));
            }
            return find;
        }

        /// <summary>
        /// Returns true when two keys give the same getlastindexvhd value, ignoring case, unless
        /// the later entry's value trimmed of ch_6 equals that value. In that case the flag is
        /// cleared and scanning continues.
        /// </summary>
        public static bool checkforduplicateparent_child(Hashtable paresnt_disk)
        {
            
            bool find = false;
            try
            {
                Hashtable hs = new Hashtable();
                foreach (DictionaryEntry disk_val in paresnt_disk)
                {
                    string parent = getlastindexvhd(disk_val.Key.ToString());
                    try
                    {
                        // A repeated lower-cased parent makes Add throw, which sends control to
                        // the catch that decides whether the repeat counts.
                        hs.Add(parent.ToLower(), parent.ToLower());
                    }
                    catch
                    {
                        find = true;
                        string val = disk_val.Value.ToString().Trim(ch_6);
                        // Example: if keys A and B both give P and B's value is P wrapped in ch_6,
                        // find is reset to false; any other value stops the loop with true.
                        if (!string.Equals(parent, val, StringComparison.OrdinalIgnoreCase))
                        {
                            break;
                        }
                        else
                        {
                            find = false;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                writetrace(string.Format("Error checkforduplicateparent_child: {0}", e));
            }
            return find;
        }
        /// <summary>
        /// Exports the definition of the VM with ID vmid to backupfolder through the WMI
        /// ExportSystemDefinition method in the virtualization v2 namespace, using the export
        /// setting data from GetConfigOnlyVirtualSystemExportSettingDataInstance. Returns the
        /// outcome of ValidateOutput, and any exception is logged and gives false.
        /// </summary>
        public bool exportsnapshot_new(string vm_name, string vmid, string backupfolder, string inipath)
        {
            try
            {
                ManagementScope scope = new ManagementScope(@"root\virtualization\v2");

                ManagementObject managementService = GetServiceObject(scope, "Msvm_VirtualSystemManagementService");
                ManagementObject managementObject = WmiUtilities.GetVirtualMachine(vmid, scope);

                ManagementObjectCollection relationships = managementObject.GetRelationships("Msvm_ReferencePointOfVirtualSystem");
                foreach (ManagementBaseObject managementBaseObject in relationships)
                {
                    string dependent = (string)((ManagementObject)managementBaseObject)["Dependent"];
                }

                (from ms in managementObject.GetRelated("Msvm_VirtualSystemExportSettingData",
                                                                       "Msvm_SystemExportSettingData", null, null, null, null,
                                                                       false, null)
                      .OfType<ManagementObject>()
                      select ms).FirstOrDefault<ManagementObject>();
                ManagementBaseObject methodParameters = managementService.GetMethodParameters("ExportSystemDefinition");
                // ComputerSystem takes the WMI object path of the VM, not its ID.
                methodParameters["ComputerSystem"] = managementObject.Path.Path;
                methodParameters["ExportDirectory"] = backupfolder;
                methodParameters["ExportSettingData"] = this.GetConfigOnlyVirtualSystemExportSettingDataInstance(scope);
                
                ManagementBaseObject outputParameters = managementService.InvokeMethod("ExportSystemDefinition",
                                                           methodParameters, null);

                // ValidateOutput takes a ReturnValue of 0 as done and waits for the job of a 4096;
                // its outcome is returned, and an exception returns false.
                bool exported = WmiUtilities.ValidateOutput(outputParameters, scope);
                methodParameters.Dispose();
                outputParameters.Dispose();
                managementObject.Dispose();
                managementService.Dispose();
                return exported;
            }
            catch (Exception e)
            {
                writetrace("Error exportsnapshot_new: " + e);
                return false;
            }
        }
        public bool check_for_virtualmachine(string backupfolder)
        {
            bool return_value = true;
            writetrace("check_for_virtualmachine");
            try
            {
                string config_backupfolder = Path.Combine(backupfolder, "configuration");
                string iniPath = Path.Combine(backupfolder, "backup.ini");
                string vmlist = readini(iniPath, "Config_dir", "Path_dir", "");
                if (!string.IsNullOrEmpty(vmlist))
                {
                    string[] config_files = vmlist.Split(new char[] { ch_6 }, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string file in config_files)
                    {
                        string vmid = readini(iniPath, file, "configfile", "");
                        if (!string.IsNullOrEmpty(vmid))
                        {
                            string[] strvm_files = vmid.Split(new char[] { ch_6 }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string strvm in strvm_files)
                            {
                                // For example, folder "X" and file "a.vmcx" are checked at
                                // backupfolder\configuration\X\a.vmcx.
                                string vm_file = Path.Combine(config_backupfolder, file, strvm);
                                if (!File.Exists(vm_file))
                                {
                                    writetrace("check_for_virtualmachine file does not exist: " + vm_file);
                                    return false;
                                }
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                writetrace(string.Format("check_for_virtualmachine error: {0}", ex));
            }
            return return_value;
        }
        /// <summary>
        /// Gives the same result as HyperVMachineNameEncode, including an empty string on failure.
        /// </summary>
        public string ConvertMachineNameForHyperV(string input)
        {
           return HyperVMachineNameEncode(input);
        }
        /// <summary>
        /// True if any '%' in input is followed by two or three digits, the form
        /// HyperVMachineNameEncode writes. For example, "a%58b" matches and "a%5b" does not.
        /// </summary>
        public bool IsEncodedForHyperV(string input)
        {
            return Regex.IsMatch(input, @"%\d{2,3}");
        }
        public string HyperVMachineNameEncode(string vmname)
        {
            writetrace("Entered HyperVMachineNameEncode for vm: " + vmname);
            try
            {
                StringBuilder output = new StringBuilder();
                foreach (char c in vmname)
                {
                    // Each of the nine listed characters is written as '%' plus its character code
                    // padded to at least two digits: ':' (58) becomes "%58" and '|' (124) becomes
                    // "%124". Other characters pass through unchanged.
                    if ("*:|\\/\"?<>".Contains(c))
                    {
                        output.AppendFormat("%{0:D2}", (int)c);
                    }
                    else
                    {
                        output.Append(c);
                    }
                }
                writetrace(string.Format("Return name for vm: {0}", output));
                // The result is trimmed of surrounding white space. A null name throws inside the
                // loop, so the method returns an empty string.
                return output.ToString().Trim();
            }
            catch (Exception e)
            {
                writetrace(string.Format("Exception HyperVMachineNameEncode for vm: {0} :: {1}", vmname, e));
                return string.Empty;
            }
        }
        public string HyperVMachineNameDecode(string vmname)
        {
            writetrace("Entered HyperVMachineNameDecode for vm: " + vmname);
            try
            {
                // Reverses the encoding by turning each '%' followed by two or three digits back
                // into the character with that code, so "a%58b" gives "a:b". A null name is logged
                // and returns an empty string.
                return Regex.Replace(vmname, @"%(\d{2,3})", match => ((char)(int.Parse(match.Groups[1].Value))).ToString());
            }
            catch (Exception e)
            {
                writetrace(string.Format("Exception HyperVMachineNameDecode for vm: {0} :: {1}", vmname, e));
                return string.Empty;
            }
        }
        /// <summary>
        /// Returns false for a null or empty name and for a name with any character from
        /// Path.GetInvalidFileNameChars or from ':', '/', '?', '*', '\' and '"'; otherwise it
        /// returns true.
        /// </summary>
        public bool isVMNameValidFilePath(string vmname)
        {
            writetrace("Entered isVMNameValidFilePath for vm: " + vmname);
            if (string.IsNullOrEmpty(vmname))
            {
                return false;
            }
            try
            {
                string invalid = new string(Path.GetInvalidFileNameChars()) + @":/?*\""";
                // Regex.Escape keeps characters such as '\' from being read as pattern syntax
                // inside the character class.
                Regex containsABadCharacter = new Regex("[" + Regex.Escape(invalid) + "]");
                return !containsABadCharacter.IsMatch(vmname);
            }
            catch (Exception e)
            {
                writetrace(string.Format("Exception isVMNameValidFilePath for vm: {0} :: {1}", vmname, e));
                return false;
            }
        }
        public string modifyVMNameToValidFilePath(string vmname)
        {
            writetrace("Entered modifyVMNameToValidFilePath for vm: " + vmname);
            if (string.IsNullOrEmpty(vmname))
            {
                return string.Empty;
            }
            // Surrounding white space and trailing dots are removed first. Then every invalid
            // character is dropped by splitting on those characters and joining the pieces, so "
            // my:vm. " becomes "my:vm" and then "myvm".
            string destinationname = vmname.Trim().TrimEnd('.');
            try
            {
                string invalid = new string(Path.GetInvalidFileNameChars()) + @":/?*\""";
                destinationname = string.Join("", destinationname.Split(invalid.ToCharArray()));
            }
            catch (Exception e)
            {
                // If the removal throws, the trimmed name is still returned.
                writetrace(string.Format("Exception modifyVMNameToValidFilePath for vm: {0} :: {1}", vmname, e));
            }
            writetrace("Return name for vm: " + destinationname);
            return destinationname;
        }
	}
}
