/*
 * Restores backed-up disk files onto mapped destination paths for a Hyper-V restore, and wraps the
 * Hyper-V PowerShell cmdlets used around that restore. RestoreDiskFromMappedDisk finds each mapped
 * backup file inside the backup folder and prepares its destination: the folder, an empty .img
 * file, a new VHD/VHDX, or nothing when the formats already match. It then streams the bytes by
 * one of three copy paths, writing a running byte count to a progress file and polling for
 * cancellation. Each thing it creates is registered with the shared rollbackManager, and every
 * cancel path queues removal of a newly created VM, runs Rollback and clears the manager. The
 * helpers run Get-VM, Start-VM, Stop-VM, Get-VHD and checkpoint cmdlets, either on a runspace the
 * caller passes or on one they open and dispose themselves.
 */
using System;
using System.Linq;
using System.IO;
using IDVirtualDiskConvert;
using IDVirtualDiskConvert.Streams;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using HypervBackup;

namespace Hyperv
{
    public partial class vmbackup
    {   
        /// <summary>
        /// Restores every entry of mappedDisk, whose key is the backup disk file name and whose
        /// value is the destination path, using backupDiskData to look up the recorded byte size
        /// per file name. Of the ref parameters only errorRestoreDisk is written; it holds the
        /// reason whenever false is returned. Returns true only after every entry is copied and
        /// checked, so an empty mappedDisk returns true without touching the disk.
        /// </summary>
        public bool RestoreDiskFromMappedDisk(ref Dictionary<string, string> mappedDisk, Dictionary<string, long> backupDiskData,
                                            ref string bkpFolder, ref string errorRestoreDisk, ref bool OverWriteExistingVMs, ExpressCreateVMDetails currExpressCreateVMDetails)
        {
            bool flag = false;
            bool isVhdDisk = false;
            // Progress file under the local path's IBCOMMON folder; it is rewritten after every
            // copied chunk with the cumulative byte count.
            string configFile = get_iblocalpath();
            configFile = Path.Combine(configFile, @"IBCOMMON", @"HypervProgress.txt");

            // A cancel before any disk work still runs Rollback, which undoes whatever earlier
            // restore steps registered; for a restore to a new VM that is not an overwrite,
            // removal of that VM is queued first so Rollback deletes it too.
            if (isCancelinProgress || checkforRestorecancel())
            {
                if (currExpressCreateVMDetails.IsRestoreAsVM && !currExpressCreateVMDetails.IsOverWrite)
                {
                    rollbackManager.Register($"1Delete VM::" + currExpressCreateVMDetails.VMID_CreatedVM,
                            () => remove_vm_new(currExpressCreateVMDetails.VMID_CreatedVM, currExpressCreateVMDetails.CreatedVMName));
                }

                writetrace("Returning ExpressVMRestore >> Cancelled by User");

                // Sets the shared flag so any later check of isCancelinProgress sees the cancel
                // without calling checkforRestorecancel again.
                isCancelinProgress = true;
                errorRestoreDisk = "User cancelled the restore operation";
                writerestoreresult("cancelled");

                rollbackManager.Rollback();

                if (rollbackManager.HasErrors)
                    writetrace(string.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));

                rollbackManager.Clear(isCancelinProgress);

                return false;
            }

            try
            {
                foreach (var item in mappedDisk)
                {
                    #region check existing disk to use it
                    // Checked once per mapped disk, so a cancel between disks also undoes the
                    // disks restored in earlier iterations, whose rollback actions are still
                    // registered.
                    if (isCancelinProgress || checkforRestorecancel())
                    {
                        if (currExpressCreateVMDetails.IsRestoreAsVM && !currExpressCreateVMDetails.IsOverWrite)
                        {
                            rollbackManager.Register($"2Delete VM::" + currExpressCreateVMDetails.VMID_CreatedVM,
                                    () => remove_vm_new(currExpressCreateVMDetails.VMID_CreatedVM, currExpressCreateVMDetails.CreatedVMName));
                        }

                        writetrace("Returning ExpressVMRestore >> Cancelled by User");

                        isCancelinProgress = true;
                        errorRestoreDisk = "User cancelled the restore operation";
                        writerestoreresult("cancelled");

                        rollbackManager.Rollback();

                        if (rollbackManager.HasErrors)
                            writetrace(string.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));

                        rollbackManager.Clear(isCancelinProgress);

                        return false;
                    }
                    DirectoryInfo d = new DirectoryInfo(bkpFolder);
                    // item.Key is used as a search pattern across all subfolders, so the same file
                    // name stored in two subfolders yields two candidates.
                    FileInfo[] Files = d.EnumerateFiles(item.Key, SearchOption.AllDirectories).ToArray();

                    // foundSize stays 0 when no size was recorded for the key; 0 later disables
                    // the byte-count check and is passed as the size when a new VHD/VHDX is
                    // created.
                    if (!backupDiskData.TryGetValue(item.Key, out long foundSize))
                        foundSize = 0;

                    if (Files.Length != 1)
                    {
                        // Keeps only candidates whose length equals the size recorded for their
                        // own name. Example: two disk.vhdx files of 40 GB and 38 GB with 40 GB
                        // recorded leaves the 40 GB file. With zero candidates at the start, the
                        // filter still yields zero, giving the not-found message.
                        Files = Files.Where(fi => backupDiskData.TryGetValue(fi.Name, out long recordedValue) && fi.Length == recordedValue).ToArray();

                        if (Files.Length != 1)
                        {
                            errorRestoreDisk = (Files.Length == 0)
                                ? $"Disk Mapping failure: Disk not found {item.Key} that matches the criteria {foundSize}, please check the disks details"
                                : $"Disk Mapping failure: Multiple Disk found {item.Key} that matches the criteria {foundSize}, please check the disks details";
                                
                            return false;
                        }
                    }

                    // Exactly one candidate remains at this point, so FirstOrDefault returns it.
                    FileInfo foundFile = Files.FirstOrDefault();
                    #endregion check existing disk to use it

                    try
                    {
                        #region restore disk
                        // Rechecked because the file can disappear between the directory listing
                        // and the copy.
                        if (File.Exists(foundFile.FullName))
                        {
                            string DestinationDiskPath;
                            bool isCancelled = false;
                            // The destination is looked up by the found file's actual name, not
                            // item.Key; if that name has no entry, DestinationDiskPath stays null,
                            // the next line throws, and the catch below reports it as a restore
                            // failure.
                            mappedDisk.TryGetValue(foundFile.Name, out DestinationDiskPath);
                            // The extension is lowercased first, so ".VHDX" also counts as a
                            // virtual disk destination.
                            isVhdDisk = new[] { ".vhd", ".vhdx" }.Contains(
                                            Path.GetExtension(DestinationDiskPath).ToLowerInvariant());

                            // backup and restore formats match: vhd->vhd, vhdx->vhdx
                            bool formatsMatch = isVhdDisk
                                && string.Equals(Path.GetExtension(foundFile.Name), Path.GetExtension(DestinationDiskPath), StringComparison.OrdinalIgnoreCase);

                            // Only a folder that did not exist is registered for recursive
                            // deletion, so rollback never removes a folder that was already there.
                            string destinationDiskFolder = Path.GetDirectoryName(DestinationDiskPath);
                            if (!Directory.Exists(destinationDiskFolder))
                            {
                                Directory.CreateDirectory(destinationDiskFolder);
                                rollbackManager.Register("1Folder: " + destinationDiskFolder, () => Directory.Delete(destinationDiskFolder, true));
                            }

                            // capture the source disk's virtual size before the restore; it is used below
                            // to verify the restored disk is a valid, complete copy.
                            long sourceDiskSize = -1;
                            // The source capacity is read only for matching formats, because only
                            // that copy path verifies the restored capacity afterwards; a .vhd
                            // source gets no signature check.
                            if (formatsMatch)
                            {
                                // confirm the backup disk really is a vhdx disk before copying it
                                if (Path.GetExtension(DestinationDiskPath).ToLowerInvariant() == ".vhdx")
                                {
                                    // Reads the first 8 bytes of the backup file; a file shorter
                                    // than 8 bytes or with a different signature fails here before
                                    // anything is written to the destination.
                                    byte[] signatureBuffer = new byte[8];
                                    int signatureRead = 0;
                                    using (FileStream signatureStream = new FileStream(foundFile.FullName, FileMode.Open, FileAccess.Read, FileShare.Read))
                                        signatureRead = signatureStream.Read(signatureBuffer, 0, signatureBuffer.Length);
                                
                                    if (signatureRead != 8 || System.Text.Encoding.ASCII.GetString(signatureBuffer) != "vhdxfile")
                                    { 
                                        writetrace("[RestoreDisk] Source is not a vhdx file (signature check failed): " + foundFile.FullName);
                                        errorRestoreDisk = "Restoring Disk failed " + foundFile.Name + ": the backup disk is not a valid vhdx file";
                                        return false;
                                    }
                                }
                                // GetVirtualDiskCapacity is called with -1; a non-positive result
                                // later disables the source-to-restored comparison and leaves only
                                // the positive-size check.
                                sourceDiskSize = GetVirtualDiskCapacity(foundFile.FullName, -1);
                            }

                            // For matching formats no empty disk is made, because the copy below
                            // creates the file with FileMode.Create. Deletion is registered only
                            // when the file is new; an existing file is truncated and overwritten
                            // with nothing registered.
                            if (formatsMatch && !File.Exists(DestinationDiskPath))
                            {
                                rollbackManager.Register(
                                        "2DiskDelete: " + DestinationDiskPath,
                                        () => File.Delete(DestinationDiskPath));
                            }
                            else if (!File.Exists(DestinationDiskPath))
                            {
                                // This extension test is case-sensitive, so a ".IMG" destination
                                // falls through to the unsupported-format branch.
                                if (Path.GetExtension(DestinationDiskPath) == ".img")
                                {
                                    // The empty file is created and its handle closed at once,
                                    // because the raw copy below opens it with FileMode.Open,
                                    // which requires the file to exist.
                                    File.Create(DestinationDiskPath).Dispose();

                                    if (!File.Exists(DestinationDiskPath))
                                    {
                                        writetrace("Failed to create disk: " + DestinationDiskPath);
                                        errorRestoreDisk = "Disk Mapping failure, Please check the disks details";
                                        return false;
                                    }

                                    rollbackManager.Register(
                                            "1DiskDelete: " + DestinationDiskPath,
                                            () => File.Delete(DestinationDiskPath));
                                }
                                else if (isVhdDisk)
                                {
                                    // The new virtual disk is sized from foundSize, the recorded
                                    // byte size of the backup file, and the conversion path below
                                    // writes into it.
                                    if (!CreateEmptyHyperVDiskByFileExtension(DestinationDiskPath, foundSize))
                                    {
                                        writetrace("Failed to create disk: " + DestinationDiskPath);
                                        errorRestoreDisk = "Disk Mapping failure, Please check the disks details";
                                        return false;
                                    }

                                    // With IsOverWrite set, the freshly created disk is not queued
                                    // for deletion, so a later cancel leaves it in place.
                                    if (!currExpressCreateVMDetails.IsOverWrite)
                                    {
                                        rollbackManager.Register(
                                            "2DiskDelete: " + DestinationDiskPath,
                                            () => File.Delete(DestinationDiskPath));
                                    }

                                }
                                else
                                {
                                    writetrace("Unsupported Disk Restore Format: " + DestinationDiskPath);
                                    errorRestoreDisk = "Unsupported Disk Restore Format: " + DestinationDiskPath;
                                    return false;
                                }
                            }

                            // This cancel check runs after the destination is prepared, so the
                            // folder and disk registrations made just above are included in the
                            // rollback.
                            if (isCancelinProgress || checkforRestorecancel())
                            {
                                //Restore To New VM Case : Delete new VM as user cancelled the operation while disk converion
                                if (currExpressCreateVMDetails.IsRestoreAsVM && !currExpressCreateVMDetails.IsOverWrite)
                                {
                                    rollbackManager.Register($"3Delete VM::" + currExpressCreateVMDetails.VMID_CreatedVM,
                                                                            () => remove_vm_new(currExpressCreateVMDetails.VMID_CreatedVM, currExpressCreateVMDetails.CreatedVMName));
                                }

                                writetrace("Returning ExpressVMRestore >> Cancelled by User");

                                isCancelinProgress = true;
                                errorRestoreDisk = "User cancelled the restore operation";
                                writerestoreresult("cancelled");

                                rollbackManager.Rollback();
                                if (rollbackManager.HasErrors)
                                    writetrace(string.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
                                rollbackManager.Clear(isCancelinProgress);

                                return false;
                            }
                            // copiedLength and chunksum both grow by each chunk's byte count;
                            // chunksum is the value written to the progress file and compared with
                            // foundSize at the end.
                            long copiedLength = 0, chunksum = 0;
                            var expectedTotal = foundSize;
                            var stopwatch = Stopwatch.StartNew();

                            writetrace(string.Format("[RestoreDisk] Start: Source={0}, Destination={1}, Size={2}", foundFile.FullName, DestinationDiskPath, foundSize));

                            // open the destination VHD/VHDX for read-write when the formats differ, so the
                            // backup data is written through the virtual disk.
                            VirtualDisk destinationVirtualDisk = null;
                            // Conversion happens only when the destination is a VHD/VHDX whose
                            // extension differs from the backup file's, for example a .vhd backup
                            // restored to a .vhdx or an .img backup restored to a .vhd. That disk
                            // is opened before the source file.
                            if (isVhdDisk && !formatsMatch)
                            {
                                if (Path.GetExtension(DestinationDiskPath).ToLowerInvariant() == ".vhdx")
                                    destinationVirtualDisk = new IDVirtualDiskConvert.Vhdx.Disk(DestinationDiskPath, FileAccess.ReadWrite);
                                else
                                    destinationVirtualDisk = new IDVirtualDiskConvert.Vhd.Disk(DestinationDiskPath, FileAccess.ReadWrite);
                            }

                            using (FileStream stream = File.Open(foundFile.FullName, FileMode.Open, FileAccess.Read))
                            {
                                // The 32 KB buffer serves the two non-matching paths; the matching
                                // path uses its own MemoryinMB-sized buffer.
                                byte[] buffer = new byte[32768];
                                int bytesRead = 0;
                                if (formatsMatch)
                                {
                                    // Restore the backup disk by copying its bytes straight to the destination
                                    // VHD(X). The backup and destination are the same format, so the file is
                                    // already the disk in its target format.
                                    byte[] bufferRaw = new byte[MemoryinMB];
                                    // FileMode.Create truncates any existing destination, and
                                    // FileShare.None keeps other processes from opening it during
                                    // the copy.
                                    using (var dest = new FileStream(DestinationDiskPath, FileMode.Create, FileAccess.Write, FileShare.None))
                                    {
                                        while ((bytesRead = stream.Read(bufferRaw, 0, bufferRaw.Length)) > 0)
                                        {
                                            copiedLength += bytesRead;
                                            dest.Write(bufferRaw, 0, bytesRead);
                                            chunksum += bytesRead;
                                            expectedTotal -= bytesRead;
                                            // The progress file is recreated for every chunk, so
                                            // it only ever holds the latest cumulative count.
                                            try
                                            {
                                                using (FileStream fs = new FileStream(configFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                                                using (StreamWriter w = new StreamWriter(fs))
                                                    w.WriteLine(chunksum);
                                            }
                                            catch (IOException) { }

                                            // A cancel stops the loop with the partial file left
                                            // on disk; the cancel block after the copy handles
                                            // rollback.
                                            if (isCancelinProgress || checkforRestorecancel())
                                            {
                                                isCancelled = true;
                                                break;
                                            }
                                        }
                                        // Flush(true) pushes the data to disk before the capacity
                                        // check reopens the file.
                                        dest.Flush(true);
                                    }

                                    // the new VM must be able to access the restored disk
                                    if (!isCancelled && !string.IsNullOrEmpty(currExpressCreateVMDetails.VMID_CreatedVM))
                                        GrantVmAccessToFile(currExpressCreateVMDetails.VMID_CreatedVM, DestinationDiskPath);

                                    // verify the restored disk is a valid, complete copy of the backup disk
                                    if (!isCancelled)
                                    {
                                        // Example: a source capacity of 64 GB and a restored
                                        // capacity of 64 GB passes; a restored capacity of 0 or -1
                                        // always fails; a source capacity of -1 skips the equality
                                        // test, so only a positive restored capacity is required.
                                        long restoredDiskSize = GetVirtualDiskCapacity(DestinationDiskPath, -1);
                                        writetrace(string.Format("[RestoreDisk] Verified {0}: SourceVirtualSize={1}, RestoredVirtualSize={2}, RestoredFileSize={3}",
                                            foundFile.Name, sourceDiskSize, restoredDiskSize, new FileInfo(DestinationDiskPath).Length));
                                        if (restoredDiskSize <= 0 || (sourceDiskSize > 0 && restoredDiskSize != sourceDiskSize))
                                        {
                                            errorRestoreDisk = "Restoring Disk failed " + foundFile.Name + ": the restored disk is not a valid copy of the backup disk";
                                            return false;
                                        }
                                    }
                                }
                                else if (isVhdDisk)
                                {
                                    // write the data through the destination virtual disk
                                    using (VirtualDisk virtualDisk = destinationVirtualDisk)
                                    using (SparseStream destinationStream = virtualDisk.Content)
                                    {
                                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                                        {
                                            copiedLength += bytesRead;
                                            destinationStream.Write(buffer, 0, bytesRead);
                                            chunksum += bytesRead;
                                            expectedTotal -= bytesRead;
                                            // Example: after three full 32768-byte chunks the
                                            // progress file holds 98304.
                                            try
                                            {
                                                using (FileStream fs = new FileStream(configFile, FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                                                using (StreamWriter w = new StreamWriter(fs))
                                                    w.WriteLine(chunksum);
                                            }
                                            catch (IOException) { }

                                            if (isCancelinProgress || checkforRestorecancel())
                                            {
                                                isCancelled = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // retries protect against a transient conflict while writing the progress file
                                    using (FileStream Destinationstream = File.Open(DestinationDiskPath, FileMode.Open, FileAccess.ReadWrite))
                                    {
                                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                                        {
                                            copiedLength += bytesRead;
                                            Destinationstream.Write(buffer, 0, bytesRead);
                                            chunksum += bytesRead;
                                            expectedTotal -= bytesRead;

                                            // Up to three attempts with 50 ms between them.
                                            // Cancellation is checked only after a successful
                                            // write, so when all three attempts fail, that chunk
                                            // skips the cancel check and copying continues.
                                            int writeRetry = 3;
                                            while (writeRetry > 0)
                                            {
                                                try
                                                {
                                                    using (FileStream fs = new FileStream(configFile,
                                                            FileMode.Create, FileAccess.Write, FileShare.ReadWrite))
                                                    using (StreamWriter w = new StreamWriter(fs))
                                                    {
                                                        w.WriteLine(chunksum);
                                                        w.Flush();
                                                        fs.Flush(true);
                                                    }

                                                    if (isCancelinProgress || checkforRestorecancel())
                                                        isCancelled = true;

                                                    break;
                                                }
                                                catch (IOException)
                                                {
                                                    writeRetry--;
                                                    if (writeRetry > 0)
                                                        System.Threading.Thread.Sleep(50);
                                                }
                                            }
                                            if (isCancelled) break;
                                        }
                                    }
                                }
                            }
                    #endregion restore disk

                            // user cancelled
                            if (isCancelinProgress || checkforRestorecancel())
                            {
                                #region cancel restore
                                //Restore To New VM Case : Delete new VM as user cancelled the operation while disk converion                        
                                if (currExpressCreateVMDetails.IsRestoreAsVM && !currExpressCreateVMDetails.IsOverWrite)
                                {
                                    rollbackManager.Register($"4Delete VM::" + currExpressCreateVMDetails.VMID_CreatedVM,
                                                                () => remove_vm_new(currExpressCreateVMDetails.VMID_CreatedVM, currExpressCreateVMDetails.CreatedVMName));
                                }

                                writetrace("Returning ExpressVMRestore >> Cancelled by User");

                                isCancelinProgress = true;
                                errorRestoreDisk = "User cancelled the restore operation";
                                writerestoreresult("cancelled");

                                rollbackManager.Rollback();
                                if (rollbackManager.HasErrors)
                                    writetrace(string.Format("Error while rolling back:: {0}", rollbackManager.RollbackErrors));
                                rollbackManager.Clear(isCancelinProgress);

                                return false;
                                #endregion cancel restore
                            }

                            writetrace(string.Format("[RestoreDisk] Copied {0} of {1} bytes to {2} in {3:F0}s", chunksum, foundSize, DestinationDiskPath, stopwatch.Elapsed.TotalSeconds));

                            // Example: with foundSize 1073741824 and chunksum 1073709056 the
                            // restore fails; with foundSize 0 the check is skipped. This failure
                            // path, like the other non-cancel failures, does not call Rollback, so
                            // the registered actions stay in rollbackManager.
                            if (foundSize > 0 && chunksum != foundSize)
                            {
                                writetrace(string.Format("Restored size mismatch for {0}: written {1}, expected {2}", foundFile.Name, chunksum, foundSize));
                                errorRestoreDisk = string.Format("Restoring Disk failed {0}: restored {1} bytes but the backup disk is {2} bytes", foundFile.Name, chunksum, foundSize);
                                return false;
                            }
                        }
                        else
                        {
                            // Reached when the file was removed after the directory listing found
                            // it.
                            writetrace("Source disk not found: " + foundFile.FullName);
                            errorRestoreDisk = "Source disk not found: " + foundFile.FullName;
                            return false;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Errors inside one disk's restore are reported with that disk's file
                        // name, and the remaining mapped disks are not attempted.
                        writetrace("Exception in RestoreDiskFromMappedDisk: " + ex.Message);
                        errorRestoreDisk = "Restoring Disk failed " + foundFile.Name + ": " + ex.Message;
                        flag = false;
                        return flag;
                    }
                }

                // Set only after the loop finishes, so every mapped disk has been copied and
                // passed its checks.
                flag = true;
            }
            catch (Exception ex)
            {
                // Covers errors outside the per-disk try, such as a missing bkpFolder making
                // EnumerateFiles throw DirectoryNotFoundException.
                writetrace("Error while restoring disk:" + ex.Message);
                errorRestoreDisk = "Error while restoring disk:" + ex.Message;
                flag = false;
            }
            return flag;
        }

        #region restore disk from mapped disks
        /// <summary>
        /// Runs Get-VM by name on the caller's open runspace and returns the first result, or null
        /// when the command returns nothing.
        /// </summary>
        private PSObject GetVM(Runspace runspace, string vmName)
        {
            using (var ps = PowerShell.Create())
            {
                ps.Runspace = runspace;
                ps.AddCommand("Get-VM").AddParameter("Name", vmName);
                return ps.Invoke().FirstOrDefault();
            }
        }

        /// <summary>
        /// Same as GetVM, but matches the VM by its ID instead of its name.
        /// </summary>
        private PSObject GetVMbyVMID(Runspace runspace , string vmId)
        {
            using (var ps = PowerShell.Create())
            {
                ps.Runspace = runspace;
                ps.AddCommand("Get-VM").AddParameter("ID", vmId);
                return ps.Invoke().FirstOrDefault();
            }
        }

        /// <summary>
        /// Opens a private runspace for a single Get-VM by ID and disposes it in finally whatever
        /// the outcome. Returns null when the query throws or finds no VM.
        /// </summary>
        public PSObject CreateRunspaceandQueryVM(string vmId)
        {
            Runspace runspace = null;
            PSObject vmdetails_obj = null;
            try
            { 
                runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();

                vmdetails_obj = GetVMbyVMID(runspace, vmId); 

                return vmdetails_obj;
                
            }
            catch(Exception e)
            {
                writetrace("exception while getting VMdetails object :" + e.Message);
                return vmdetails_obj;
            }
            finally
            {
                if (runspace != null)
                    runspace.Dispose();
            }
        }
        /// <summary>
        /// Select-Object narrows the output to the State property, so the result is a state name
        /// such as "Running" or "Off", or null when Get-VM yields no object.
        /// </summary>
        private string GetVMState(Runspace runspace, string vmName)
        {
            using (var ps = PowerShell.Create())
            {
                ps.Runspace = runspace;
                ps.AddCommand("Get-VM").
                    AddParameter("Name", vmName).
                    AddCommand("Select-Object").
                    AddParameter("Property", "State");

                var psobj = ps.Invoke().FirstOrDefault();
                return psobj == null ? null : psobj.Properties["State"].Value.ToString();
            }
        }

        /// <summary>
        /// Force-stops the VM by name on the caller's runspace, then polls GetVMState until it
        /// reports Off or OffCritical.
        /// </summary>
        private void VmTurnedOff(Runspace runspace, string vmName)
        {
            try
            {
                writetrace("Entered VmTurnedOff");

                using (var ps = PowerShell.Create())
                {
                    ps.Runspace = runspace;
                    ps.AddCommand("Stop-VM").
                        AddParameter("Name", vmName).
                        AddParameter("Force", true);
                    ps.Invoke();

                    if (ps.HadErrors)
                    {
                        var err = ps.Streams.Error.FirstOrDefault();
                        throw new InvalidOperationException("Failed to stop VM '" + vmName + "': " + (err != null ? err.ToString() : null));
                    }
                }

                // The start time is captured here; the loop polls every 2 seconds for up to 120
                // seconds, about 60 polls.
                var deadline = DateTime.UtcNow;
                while ((DateTime.UtcNow - deadline).TotalSeconds < 120)
                {
                    var state = GetVMState(runspace, vmName);
                    if (string.Equals(state, "Off", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(state, "OffCritical", StringComparison.OrdinalIgnoreCase))
                        return;
                    Thread.Sleep(2000);
                }
                throw new TimeoutException("Timed out waiting for VM '" + vmName + "' to turn off.");
            }
            catch (Exception ex)
            {
                // Stop errors and the timeout end up here and are only logged. The method returns
                // normally in every case, so a caller that needs the VM off must check its state
                // itself.
                writetrace("exception while turing off the vm :" + ex.Message);
            }
        }

        /// <summary>
        /// Starts a VM by name and waits for it to run.
        /// Returns true once the VM is running.
        /// </summary>
        public bool EnsureVmTurnedOn(string vmName)
        {
            Runspace runspace = null;
            try
            {
                // Opens its own runspace, disposed in finally, so callers need none. "Running" or
                // "On" counts as started. A start error, the 120-second timeout or any exception
                // is logged, and the method returns false.
                runspace = RunspaceFactory.CreateRunspace();
                runspace.Open();

                using (var ps = PowerShell.Create())
                {
                    ps.Runspace = runspace;
                    ps.AddCommand("Start-VM").AddParameter("Name", vmName);
                    ps.Invoke();

                    if (ps.HadErrors)
                    {
                        var err = ps.Streams.Error.FirstOrDefault();
                        throw new InvalidOperationException("Failed to start VM '" + vmName + "': " + (err != null ? err.ToString() : null));
                    }
                }

                var deadline = DateTime.UtcNow;
                while ((DateTime.UtcNow - deadline).TotalSeconds < 120)
                {
                    var state = GetVMState(runspace, vmName);
                    if (string.Equals(state, "Running", StringComparison.OrdinalIgnoreCase) ||
                        string.Equals(state, "On", StringComparison.OrdinalIgnoreCase))
                        return true;
                    Thread.Sleep(2000);
                }
                throw new TimeoutException("Timed out waiting for VM '" + vmName + "' to start.");
            }
            catch (Exception ex)
            {
                writetrace("exception while turing on the vm :" + ex.Message);
            }
            finally
            {
                if (runspace != null)
                    runspace.Dispose();
            }
            return false;
        }

        /// <summary>
        /// Static, and uses only its own PowerShell instance. It sorts the host's supported
        /// configuration versions in descending order and returns the first one as a string. It
        /// returns an empty string when the command gives no output or throws.
        /// </summary>
        public static string GetHostSupportedVersions(Runspace runspace)
        {
            try
            {
                using (var ps = PowerShell.Create())
                {
                    ps.AddScript("Get-VMHostSupportedVersion | Sort-Object Version -Descending | Select-Object -First 1");
                    foreach (var obj in ps.Invoke())
                    {
                        var maxSupportedVersion = obj.Members["Version"].Value;
                        writetrace("Max Supported VM Config Version: " + maxSupportedVersion);
                        return maxSupportedVersion.ToString();
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error getting host supported versions: " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Builds one entry per disk attached to the named VM from Get-VHD output, with Size taken
        /// from the Get-VHD Size property. If an exception occurs, it is logged and the entries
        /// collected so far are returned.
        /// </summary>
        private List<HyperVDiskInfo> GetVMDiskInfo(Runspace runspace , string vmName)
        {
            List<HyperVDiskInfo> diskInfos = new List<HyperVDiskInfo>();
            try
            {
                using (var ps = PowerShell.Create())
                {
                    ps.Runspace = runspace;
                    ps.AddCommand("Get-VMHardDiskDrive").
                        AddParameter("VMName", vmName).
                        AddCommand("Get-VHD");

                    foreach (PSObject psobj in ps.Invoke())
                    {
                        writetrace(string.Format("Associated VHD Query Path:: {0} , Size:: {1}, type:: {2}", psobj.Properties["Path"].Value?.ToString(),
                                                                                                                psobj.Properties["Size"].Value,
                                                                                                                psobj.Properties["VhdFormat"].Value?.ToString()));
                        string base_disk_path = string.Empty;

                        // An extension containing "avhd" matches both .avhd and .avhdx
                        // differencing disks. Their path is replaced by the base disk at the end
                        // of the parent chain, so a checkpointed disk is reported under its root
                        // file.
                        if (Path.GetExtension(psobj.Properties["Path"].Value?.ToString().ToLower()).Contains("avhd"))
                            base_disk_path = GetBaseDisk(psobj.Properties["Path"].Value?.ToString());
                        else
                            base_disk_path = psobj.Properties["Path"].Value?.ToString();

                        // Falls back to the path Get-VHD reported when GetBaseDisk returns null,
                        // for example when the chain lookup failed.
                        base_disk_path = string.IsNullOrEmpty(base_disk_path) ? psobj.Properties["Path"].Value?.ToString() : base_disk_path;

                        writetrace(string.Format("Associated VHD Query Base Path:: {0} , Size:: {1}, type:: {2}", base_disk_path,
                                                                                                                    psobj.Properties["Size"].Value,
                                                                                                                    psobj.Properties["VhdFormat"].Value?.ToString()));

                        diskInfos.Add(new HyperVDiskInfo
                        {
                            Path = base_disk_path,
                            Size = Convert.ToInt64(psobj.Properties["Size"].Value),
                            Type = psobj.Properties["VhdFormat"].Value?.ToString()
                        });

                    }
                }
            }
            catch (Exception ex) 
            {
                writetrace("Associated VHD Disk Info exception:: " + ex.Message);
            }
            return diskInfos;
        }

        /// <summary>
        /// For Differential (AVHDX) disks, finds the base disk by walking the ParentPath chain.
        /// </summary>
        public string GetBaseDisk(string avhdxPath)
        {
            // Follows ParentPath with repeated Get-VHD calls until a disk has no parent. Example:
            // a.avhdx with parent b.avhdx with parent base.vhdx (no parent) returns base.vhdx.
            // Returns null when Get-VHD returns nothing or throws.
            try
            {
                using (var ps = PowerShell.Create())
                {
                    string currentPath = avhdxPath;

                    while (true)
                    {
                        // The command list is cleared on each pass so the same PowerShell instance
                        // runs one fresh Get-VHD for the current path.
                        ps.Commands.Clear();
                        ps.AddCommand("Get-VHD")
                          .AddParameter("Path", currentPath);

                        var result = ps.Invoke();

                        if (result.Count == 0)
                            return null;

                        string parentPath = result[0].Properties["ParentPath"].Value?.ToString();

                        if (string.IsNullOrEmpty(parentPath))
                            return currentPath;

                        currentPath = parentPath;
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Associated  Base VHD Disk Info exception:: " + ex.Message);
                return null;
            }
        }
        /// <summary>
        /// Pipes Get-VMCheckpoint into Remove-VMCheckpoint. A null or empty checkpointType removes
        /// all checkpoints; otherwise only that SnapshotType is removed. Returns true only when
        /// deletion reported no errors and the merge wait confirmed completion.
        /// </summary>
        private bool DeleteExistingSnapshotsPreRestore(Runspace runspace, string vmName, string checkpointType = null)
        {
            try
            {
                using (var ps = PowerShell.Create())
                {
                    ps.Runspace = runspace;

                    ps.AddCommand("Get-VMCheckpoint")
                      .AddParameter("VMName", vmName);
                    if (!string.IsNullOrEmpty(checkpointType))
                    {
                        // AddParameter attaches to the most recently added command, so
                        // SnapshotType must be added here, before Remove-VMCheckpoint joins the
                        // pipeline.
                        ps.AddParameter("SnapshotType", checkpointType);
                    }
                    ps.AddCommand("Remove-VMCheckpoint")
                      .AddParameter("Confirm", false);

                    ps.Invoke();

                    // Any error record from the pipeline returns false at once, without waiting
                    // for merges.
                    if (ps.Streams.Error.Count > 0)
                    {
                        foreach (var err in ps.Streams.Error)
                        {
                            writetrace(string.Format("Error deleting checkpoints: {0}", err));
                        }
                        return false;
                    }

                    bool isDiskMerged = ConfirmDisksMergeOnSnapDeletion(runspace, vmName);
                    writetrace(string.IsNullOrEmpty(checkpointType)
                        ? string.Format("All checkpoints deleted for VM '{0}'. Merge confirmed: {1}", vmName, isDiskMerged)
                        : string.Format("Checkpoints of type '{0}' deleted for VM '{1}'. Merge confirmed: {2}", checkpointType, vmName, isDiskMerged));
                    return isDiskMerged;
                }
            }
            catch (Exception ex)
            {
                writetrace("Exception deleting checkpoints: " + ex.Message);
                return false;
            }
        }
        /// <summary>
        /// Polls the VM's attached disks until none is an .avhd/.avhdx differencing disk, which
        /// here means the merge after checkpoint deletion has finished. Returns false on five
        /// consecutive failed queries, on a user cancel or after two hours; a VM with no attached
        /// disks returns true on the first poll.
        /// </summary>
        private bool ConfirmDisksMergeOnSnapDeletion(Runspace runspace, string vmName)
        {
            TimeSpan overallTimeout = TimeSpan.FromHours(2);
            Stopwatch overallStopwatch = Stopwatch.StartNew();
            int failedQueries = 0;
            // start with 1 sec and increase upto 10 secs
            int pollDelaySeconds = 1;

            while (true)
            {
                bool hasMergingDisks = false;

                // query VM disks and identify any disks still in the merge state.
                try
                {
                    using (var ps = PowerShell.Create())
                    {
                        ps.Runspace = runspace;
                        ps.AddCommand("Get-VM")
                          .AddParameter("Name", vmName)
                          .AddCommand("Get-VMHardDiskDrive");

                        var diskDrives = ps.Invoke();

                        if (ps.HadErrors)
                        {
                            foreach (var err in ps.Streams.Error)
                                writetrace(string.Format("Error querying disks while waiting for merge. VM '{0}': {1}", vmName, err));
                            throw new InvalidOperationException("Get-VMHardDiskDrive reported errors.");
                        }

                        // Reset after each successful query, so only five failures in a row end
                        // the wait.
                        failedQueries = 0;
                        foreach (var drive in diskDrives)
                        {
                            // Drives without a path are skipped and do not count as merging.
                            string path = drive.Properties["Path"]?.Value?.ToString();
                            if (string.IsNullOrEmpty(path))
                                continue;

                            // Differential AVHD/AVHDX disks still in use → merge pending
                            if (path.EndsWith(".avhdx", StringComparison.OrdinalIgnoreCase) ||
                                path.EndsWith(".avhd", StringComparison.OrdinalIgnoreCase))
                            {
                                hasMergingDisks = true;
                                LogMergeProgress(runspace, path);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    failedQueries++;
                    writetrace(string.Format("Exception while tracking the merge progress (attempt {0}/{1}). VM '{2}'::{3}",
                        failedQueries, 5, vmName, ex.Message));
                    // On the fifth consecutive failure the wait gives up; earlier failures count
                    // as still merging so polling continues.
                    if (failedQueries >= 5)
                    {
                        writetrace("Unable to confirm disk merge for VM '" + vmName + "'.");
                        return false;
                    }
                    // treat an untrackable state as still in progress
                    hasMergingDisks = true;
                }

                // no differential disks left, we are done
                if (!hasMergingDisks)
                {
                    writetrace(string.Format("All merges complete for VM '{0}'. Waited {1:F0}s.", vmName, overallStopwatch.Elapsed.TotalSeconds));
                    return true;
                }

                // short circuit on user cancel
                if (checkforRestorecancel())
                {
                    writetrace("Restore cancelled while waiting for disk merge. VM '" + vmName + "'.");
                    return false;
                }

                // not merged yet, check the overall timeout
                if (overallStopwatch.Elapsed > overallTimeout)
                {
                    writetrace(string.Format("Timed out after {0:F0} minutes waiting for disk merge. VM '{1}'.", overallTimeout.TotalMinutes, vmName));
                    return false;
                }

                System.Threading.Thread.Sleep(TimeSpan.FromSeconds(pollDelaySeconds));
                // The delay doubles after each wait and is capped at 10 seconds: 1, 2, 4, 8, 10,
                // 10 and so on.
                pollDelaySeconds = Math.Min(pollDelaySeconds * 2, 10);
            }
        }
        #endregion
    }

}
