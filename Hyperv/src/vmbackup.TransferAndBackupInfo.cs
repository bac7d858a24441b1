/*
 * Backs up Hyper-V virtual machines through three channels: it runs helper executables for disk
 * transfer and changed-block queries, calls WMI for checkpoints, reference points and VM settings,
 * and writes size estimates and configuration to text and INI files. SplitBackup streams one disk
 * through an external process and polls for cancellation. GetVhdxPathForFullTransfer picks that
 * disk from a parent/child chain. GetIncrementalChanges and its two helpers turn a helper's change
 * file into a count of distinct changed bytes. Static state ties the methods together: the abort
 * flag, the ndisknot_found flag that disk enumeration sets and validation reads, and the
 * backup_size_disk accumulator that getbackupsetsize fills after callers zero it.
 * WriteVmBackupIniInfo drives the private INI writers in a fixed order, and GetOriginalVMName
 * later reads back the name it stores.
 */
namespace Hyperv
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Management;
    using System.Management.Automation;
    using System.Reflection;
    using System.Security.Cryptography;
#region GlobalDeclarations
public partial class vmbackup
    {
        /// <summary>
        /// Streams one disk image to the backup folder by running elralia.exe with the
        /// "fulltransfer" verb and waiting for it. Returns true only when the process exits with
        /// code 0. Returns false on empty arguments, a missing executable, a failed start, a
        /// non-zero exit code, cancellation or any exception.
        /// </summary>
        public bool SplitBackup(string backupfolder, string vhdxPathForFullTransfer, string splitnum, string ParentDiskName = "")
        {
            // Both cancel flags are cleared on entry, so a cancellation left over from an earlier
            // split does not stop this one. Only the polling loop below sets them again.
            abort = false;
            // HyperVSplit.Instance is shared, so clearing its flag here also clears it for any
            // other code that reads it.
            HyperVSplit.Instance.cancelSplitOp = false;

            // Each required argument is checked before any file or process work. A whitespace-only
            // value counts as empty, and the method returns false without starting anything.
            if (string.IsNullOrWhiteSpace(backupfolder))
            {
                writetrace("[SplitBackup] Failed: Backup folder path is empty.");
                return false;
            }

            if (string.IsNullOrWhiteSpace(vhdxPathForFullTransfer))
            {
                writetrace("[SplitBackup] Failed: VHD/VHDX path is empty.");
                return false;
            }

            if (string.IsNullOrWhiteSpace(splitnum))
            {
                writetrace("[SplitBackup] Failed: Split number is empty.");
                return false;
            }

            // The executable is found next to the running assembly rather than through the current
            // directory, so the host's working directory has no effect on which file is launched.
            string executableFolder = Path.GetDirectoryName(
                Assembly.GetExecutingAssembly().Location);

            if (string.IsNullOrWhiteSpace(executableFolder))
            {
                writetrace("[SplitBackup] Failed: Unable to determine application folder.");
                return false;
            }

            string executablePath = Path.Combine(
                executableFolder,
                "elralia.exe");

            // A missing executable is reported as a plain false with a trace line, not as an
            // exception.
            if (!File.Exists(executablePath))
            {
                writetrace(
                    "[SplitBackup] Failed: elralia.exe was not found. Path: "
                    + executablePath);
                return false;
            }

            // The backslash expression doubles any trailing backslashes on the folder.
            // "D:\Backup\" has one trailing backslash, so one more is added and the argument
            // becomes "D:\Backup\\" inside quotes. Under the usual Windows argument parsing rules,
            // a single backslash before the closing quote would escape that quote. "D:\Backup" has
            // none and passes unchanged. A null ParentDiskName becomes an empty quoted argument,
            // so the split number always stays the fourth argument.
            string arguments = string.Format(
                "fulltransfer \"{0}\" \"{1}\" \"{2}\" \"{3}\"",
                backupfolder + new string('\\', backupfolder.Length - backupfolder.TrimEnd('\\').Length),
                vhdxPathForFullTransfer,
                ParentDiskName ?? string.Empty,
                splitnum);

            writetrace(
                "[SplitBackup] Starting full-transfer process. "
                + "BackupFolder: " + backupfolder
                + ", VhdxPath: " + vhdxPathForFullTransfer
                + ", ParentDiskName: " + ParentDiskName
                + ", SplitNumber: " + splitnum);

            writetrace(
                "[SplitBackup] Executable: " + executablePath
                + ", Arguments: " + arguments);

            try
            {
                // The shell is not used, no window or error dialog appears, and output is not
                // redirected. No pipe is left unread that could fill up and stall the child while
                // this method waits.
                ProcessStartInfo processStartInfo = new ProcessStartInfo
                {
                    FileName = executablePath,
                    Arguments = arguments,
                    WorkingDirectory = executableFolder,

                    UseShellExecute = false,
                    ErrorDialog = false,
                    CreateNoWindow = true,

                    RedirectStandardOutput = false,
                    RedirectStandardError = false
                };

                // The Process object is disposed when the block ends, on the success, failure and
                // cancellation returns alike.
                using (Process process = new Process())
                {
                    process.StartInfo = processStartInfo;

                    // A start failure from a bad or inaccessible executable normally surfaces as a
                    // Win32Exception, which the catch below handles. The false check covers the
                    // remaining case where no new process was started.
                    bool processStarted = process.Start();

                    if (!processStarted)
                    {
                        writetrace(
                            "[SplitBackup] Failed: elralia.exe could not be started.");
                        return false;
                    }

                    writetrace(
                        string.Format(
                            "[SplitBackup] Full-transfer process started. ProcessId: {0}",
                            process.Id));

                    // WaitForExit(1000) returns false after one second without an exit, so each
                    // pass through the loop is one cancellation check. A transfer that runs for
                    // about ten seconds is checked about ten times. Exit ends the loop and
                    // continues to the exit-code check.
                    while (!process.WaitForExit(1000))
                    {
                        bool cancellationRequested;

                        // When checkforcancel throws, the error is logged and treated as no
                        // cancellation, so a failing check never ends a running transfer.
                        try
                        {
                            cancellationRequested = checkforcancel();
                        }
                        catch (Exception ex)
                        {
                            writetrace(
                                "[SplitBackup] Error while checking cancellation status: "
                                + ex);

                            cancellationRequested = false;
                        }

                        if (!cancellationRequested)
                            continue;

                        // Both flags are set before the process is killed, so callers that read
                        // abort or HyperVSplit see the cancellation even if the kill fails.
                        abort = true;
                        HyperVSplit.Instance.cancelSplitOp = true;

                        writetrace(
                            "[SplitBackup] Cancellation requested. "
                            + string.Format(
                                "Terminating process. ProcessId: {0}",
                                process.Id));

                        try
                        {
                            // The process may have ended between the timed wait and this point.
                            // Kill on an exited process throws, so it is only attempted while the
                            // process is still running.
                            if (!process.HasExited)
                            {
                                process.Kill();
                                // The unbounded wait after Kill makes sure the child is gone
                                // before the Process object is disposed and the method reports
                                // failure.
                                process.WaitForExit();
                            }
                        }
                        catch (Exception ex)
                        {
                            writetrace(
                                "[SplitBackup] Failed to terminate process cleanly. "
                                + string.Format(
                                    "ProcessId: {0}, Error: {1}",
                                    process.Id,
                                    ex));
                        }

                        // A cancelled transfer always returns false, including when the kill
                        // attempt itself failed and was only logged.
                        return false;
                    }

                    // ExitCode is read only after WaitForExit has returned true. Reading it while
                    // the process is still running would throw InvalidOperationException.
                    int exitCode = process.ExitCode;

                    writetrace(
                        "[SplitBackup] Full-transfer process completed. "
                        + string.Format(
                            "ProcessId: {0}, ExitCode: {1}",
                            process.Id,
                            exitCode));

                    // Only exit code 0 counts as success. Any other code is logged and returned as
                    // false, whatever its value.
                    if (exitCode != 0)
                    {
                        writetrace(
                            "[SplitBackup] Failed: Full-transfer process returned "
                            + string.Format(
                                "a non-zero exit code. ExitCode: {0}",
                                exitCode));

                        return false;
                    }

                    writetrace(
                        "[SplitBackup] Successfully completed full transfer for split number: "
                        + splitnum);

                    return true;
                }
            }
            catch (Win32Exception ex)
            {
                // Reached when launching the executable fails at the operating-system level, for
                // example when the file cannot be run.
                writetrace(
                    "[SplitBackup] Failed to start elralia.exe. "
                    + string.Format(
                        "Executable: {0}, Error: {1}",
                        executablePath,
                        ex));

                return false;
            }
            catch (InvalidOperationException ex)
            {
                // Covers Process members used on an object in the wrong state, such as reading Id
                // or ExitCode when no process is associated with it.
                writetrace(
                    string.Format(
                        "[SplitBackup] Process operation failed. Error: {0}",
                        ex));

                return false;
            }
            catch (Exception ex)
            {
                // Any other exception is logged with the split number, so failures of separate
                // splits can be told apart in the trace.
                writetrace(
                    "[SplitBackup] Unexpected error while processing split "
                    + string.Format(
                        "{0}. Error: {1}",
                        splitnum,
                        ex));

                return false;
            }
        }
        /// <summary>
        /// Determines the VHD/VHDX path that should be used for the
        /// Hyper-V full transfer operation.
        ///
        /// The parent disk entry has the following format:
        ///
        ///Key   = Parent VHD/VHDX path
        ///Value = Child disk path, or Child 1 | Child 2 | Child N
        ///
        /// Parent and child entries are separated using pathSeparator.
        /// The last disk in the chain is the one that is returned.
        ///
        /// Example:
        ///     C:\VMs\Win10.vhdx | D:\Backup\Child-001.avhdx | D:\Backup\Child-002.avhdx
        ///
        /// In the above example, Child-002.avhdx is returned.
        /// </summary>
        /// <param name="disk">VM disk entry from the checkpoint snapshot.</param>
        /// <param name="pathSeparator">Separator used between disk paths.</param>
        /// <returns>
        /// The selected VHD/VHDX path. Returns an empty string when the path
        /// cannot be determined.
        /// </returns>
        public string GetVhdxPathForFullTransfer(Hashtable disk, char pathSeparator)
        {
            // The result stays empty when the table has no entries, so an empty Hashtable yields
            // an empty string without a trace line.
            string vhdxPathForFullTransfer = string.Empty;

            try
            {
                if (disk == null)
                {
                    writetrace(
                        "[HYPERVTRACE] Cannot determine the VHDX path because the disk entry is null.");
                    return string.Empty;
                }

                // Each entry overwrites the result. With more than one entry, the returned path
                // comes from the entry that Hashtable enumerates last, and that order is not the
                // insertion order.
                foreach (DictionaryEntry diskEntry in disk)
                {
                    if (diskEntry.Key == null)
                    {
                        writetrace(
                            "[HYPERVTRACE] Cannot determine the VHDX path because the disk entry key is null.");
                        return string.Empty;
                    }

                    // Keys are turned to strings with ToString, so any key type works as long as
                    // its text is the parent path.
                    string parentDiskPath = diskEntry.Key.ToString();

                    // A blank parent path stops the whole lookup and returns an empty string,
                    // discarding any path already chosen from an earlier entry.
                    if (string.IsNullOrWhiteSpace(parentDiskPath))
                    {
                        writetrace(
                            "[HYPERVTRACE] Cannot determine the VHDX path because the parent disk path is empty.");
                        return string.Empty;
                    }

                    // The parent is placed first in the chain, so it is the result when the entry
                    // has no distinct child list.
                    List<string> diskChain = new List<string>
                    {
                        parentDiskPath
                    };

                    // A null value becomes a null string here and is then treated the same as
                    // having no children.
                    string childDiskPaths = diskEntry.Value?.ToString();

                    // When the key and value are different, the value contains
                    // the changed child disk path or a separated list of child disks.
                    if (!string.IsNullOrWhiteSpace(childDiskPaths) &&
                        !string.Equals(
                            parentDiskPath,
                            childDiskPaths,
                            StringComparison.OrdinalIgnoreCase))
                    {
                        // With '|' as separator, the value "D:\A.avhdx | D:\B.avhdx" splits into
                        // "D:\A.avhdx " and " D:\B.avhdx". After trimming, the chain is parent, A,
                        // B, and B is selected.
                        string[] individualChildDiskPaths =
                            childDiskPaths.Split(
                                new[] { pathSeparator },
                                StringSplitOptions.RemoveEmptyEntries);

                        foreach (string childDiskPath in individualChildDiskPaths)
                        {
                            // Pieces that are only spaces around a separator are dropped after
                            // trimming, so "X | | Y" still gives a chain ending in Y.
                            string normalizedChildDiskPath = childDiskPath.Trim();

                            if (!string.IsNullOrWhiteSpace(normalizedChildDiskPath))
                            {
                                diskChain.Add(normalizedChildDiskPath);
                            }
                        }
                    }

                    // The final disk in the chain is selected for the transfer.
                    vhdxPathForFullTransfer = diskChain[diskChain.Count - 1];

                    writetrace(
                        "[HYPERVTRACE] VHDX path selected for full transfer: " +
                        vhdxPathForFullTransfer);
                }
            }
            catch (Exception ex)
            {
                // Any exception while reading the entries gives an empty string, which callers
                // receive the same way as an undeterminable path.
                writetrace(
                    string.Format(
                        "[HYPERVTRACE] Exception while checking disk entry: {0}",
                        ex));

                return string.Empty;
            }

            return vhdxPathForFullTransfer;
        }
        /// <summary>
        /// Asks hypervdisk.exe for the ranges of a disk that changed since the given change
        /// tracking id, then reads them from changefile.txt in the assembly folder. It returns true
        /// only when hyperop.txt holds "success" and the change file exists. In that case nchange
        /// tells whether no ranges were listed, and modifiedSize holds the merged byte count. A
        /// blank cbtId throws ArgumentNullException, and every other failure returns false. Both
        /// files sit at fixed names in the application folder, so each call depends on the files
        /// left by the helper it just ran.
        /// </summary>
        public static bool GetIncrementalChanges(
        string DiskPath,
        long capacity,
        string cbtId,
        ref bool nchange,
        ref long modifiedSize)
        {
            // modifiedSize is zeroed first, so each false return reports 0 bytes. nchange is left
            // untouched on those paths and keeps the caller's value.
            abort = false;
            modifiedSize = 0;

            if (string.IsNullOrWhiteSpace(cbtId))
            {
                // The check runs before the try block, so this exception reaches the caller
                // instead of being turned into a false result.
                throw new ArgumentNullException(nameof(cbtId));
            }

            try
            {
                string executableFolder = Path.GetDirectoryName(
                    Assembly.GetExecutingAssembly().Location);

                string changedBlocksFile = Path.Combine(
                    executableFolder,
                    "changefile.txt");

                string statusFile = Path.Combine(
                    executableFolder,
                    "hyperop.txt");

                // Remove stale output from a previous run.
                if (File.Exists(changedBlocksFile))
                {
                    File.Delete(changedBlocksFile);
                }

                // The argument string is built as verb, quoted disk path, unquoted cbtId, unquoted
                // capacity, then the quoted change-file path. A cbtId containing spaces would
                // therefore split into several arguments.
                string paramsExe =
                    "GetVirtualDiskInformation \"" +
                    DiskPath + "\" " +
                    cbtId + " " +
                    capacity + " \"" +
                    changedBlocksFile + "\"";

                writetrace("New ParamsExe:: " + paramsExe);

                // The status file is checked right after this call returns. Its result is only
                // meaningful if the helper has finished writing hyperop.txt by then.
                executeprocess(
                    Path.Combine(
                        executableFolder,
                        "hypervdisk.exe"),
                    paramsExe);

                if (!File.Exists(statusFile))
                {
                    writetrace("Status file not found: hyperop.txt");
                    return false;
                }

                // The status text is trimmed and lower-cased before comparison, so "Success"
                // followed by a newline is accepted. Any other content is a failure.
                string batchResult = File
                    .ReadAllText(statusFile)
                    .Trim()
                    .ToLower();

                if (batchResult != "success")
                {
                    writetrace(
                        "GetVirtualDiskInformation for vhd/vhdx status::" +
                        DiskPath + "::failure");

                    return false;
                }

                writetrace(
                    "GetVirtualDiskInformation for vhd/vhdx status::" +
                    DiskPath + "::success");

                // The stale change file was deleted before the helper ran, so a change file found
                // here came from this run.
                if (!File.Exists(changedBlocksFile))
                {
                    writetrace("Change file not found: changefile.txt");
                    return false;
                }

                writetrace("Entered INCBackup changefile " + changedBlocksFile);

                // Lines that fail to parse are skipped inside ReadChangeFile, so a partly
                // malformed file still gives the ranges it could read.
                List<ChangeData> lstChanges =
                    ReadChangeFile(changedBlocksFile);

                // nchange is true when no range was parsed, which includes a change file whose
                // lines were all malformed.
                nchange = lstChanges.Count == 0;

                if (!nchange)
                {
                    // The size is only computed when ranges exist. Otherwise modifiedSize keeps
                    // the 0 set on entry.
                    modifiedSize = GetUniqueModifiedSize(lstChanges);
                }

                return true;
            }
            catch (Exception ex)
            {
                writetrace(
                    "exception in GetIncrementalChanges Function hyperv " +
                    ex.Message);

                return false;
            }
        }
        /// <summary>
        /// Returns how many bytes the given ranges cover, counting each byte once. Ranges are
        /// sorted by start and merged when they overlap or touch. For (0,100), (50,100), (200,10):
        /// the first two merge to [0,150), the third is separate, and the total is 150 + 10 = 160.
        /// For (0,100) and (100,50): they touch at 100, merge to [0,150), and give 150. A null or
        /// empty list gives 0.
        /// </summary>
        private static long GetUniqueModifiedSize(List<ChangeData> changes)
        {
            // Ranges with zero or negative length are dropped before sorting, so they never
            // stretch a region or add bytes.
            if (changes == null || changes.Count == 0)
            {
                return 0;
            }

            // Sort the changes by their starting byte offset.
            List<ChangeData> orderedChanges = changes
                .Where(x => x.Length > 0)
                .OrderBy(x => x.Start)
                .ToList();

            // When every range had a non-positive length, nothing is left to measure and the
            // result is 0.
            if (orderedChanges.Count == 0)
            {
                return 0;
            }

            long totalUniqueBytes = 0;

            // Each region is kept as a half-open interval: start included, end excluded. The end
            // is start plus length, so the region's size is end minus start.
            long currentStart = orderedChanges[0].Start;
            long currentEnd = orderedChanges[0].Start + orderedChanges[0].Length;

            // Because the ranges are sorted by start, a later range can only extend the current
            // region to the right or begin a new region after a gap.
            for (int i = 1; i < orderedChanges.Count; i++)
            {
                long nextStart = orderedChanges[i].Start;
                long nextEnd = orderedChanges[i].Start + orderedChanges[i].Length;

                // If the next change overlaps or touches the current one,
                // merge them together.
                if (nextStart <= currentEnd)
                {
                    // A range that lies entirely inside the current region leaves the end
                    // unchanged, so nested ranges add nothing.
                    if (nextEnd > currentEnd)
                    {
                        currentEnd = nextEnd;
                    }
                }
                else
                {
                    // Save the bytes from the finished region.
                    totalUniqueBytes += (currentEnd - currentStart);

                    // Start a new region.
                    currentStart = nextStart;
                    currentEnd = nextEnd;
                }
            }

            // Add the final region.
            totalUniqueBytes += (currentEnd - currentStart);

            // The last open region is added after the loop, because the loop only adds a region
            // when the next one begins.
            return totalUniqueBytes;
        }
        /// <summary>
        /// Reads the change file into ranges, one per line, as start and length separated by spaces
        /// or tabs. The line "1048576 65536" becomes Start 1048576 and Length 65536. Blank lines
        /// are skipped silently. A line with more or fewer than two tokens, or with a token that is
        /// not a whole number, is logged and skipped. The caller checks that the file exists first,
        /// because ReadAllLines throws on a missing file.
        /// </summary>
        private static List<ChangeData> ReadChangeFile(string filePath)
        {
            List<ChangeData> lstChanges = new List<ChangeData>();

            string[] fileLines = File.ReadAllLines(filePath);

            foreach (string line in fileLines)
            {
                if (string.IsNullOrWhiteSpace(line))
                {
                    continue;
                }

                // Repeated separators are merged by RemoveEmptyEntries, so "10   20" and "10\t20"
                // both give two tokens.
                string[] values = line.Split(
                    new[] { ' ', '\t' },
                    StringSplitOptions.RemoveEmptyEntries);

                if (values.Length != 2)
                {
                    writetrace("Invalid format in line: " + line);
                    continue;
                }

                // The single-argument TryParse accepts an optional sign and surrounding
                // whitespace, but no thousands separators or hex. "1,000" is rejected, while a
                // negative length parses and is later dropped by GetUniqueModifiedSize.
                if (long.TryParse(values[0], out long start) &&
                    long.TryParse(values[1], out long length))
                {
                    ChangeData change = new ChangeData
                    {
                        Start = start,
                        Length = length
                    };

                    lstChanges.Add(change);
                }
                else
                {
                    writetrace("Unable to parse line: " + line);
                }
            }

            return lstChanges;
        }
        /// <summary>
        /// Adds the estimated space each listed VM needs onto totalMachinesSize, then writes the
        /// running total to HypervTotalSize.txt under the IBCOMMON folder of the local path. A FULL
        /// backup adds the whole backup-set size. An INCREMENTAL backup adds the set size minus the
        /// files already in the VM's backup folder, never less than zero. Other backup types add
        /// nothing. Because the total is passed by ref, the sizes are added to whatever the caller
        /// passed in.
        /// </summary>
        public void GetBackupTotalSize
        (
          List<string> hypervMachines,
          string backupfolder,
          ref long totalMachinesSize,
          bool isStreaming,
          BackupType backupType
        )
        {
            try
            {
                // A null or empty list returns at once, and the size file is not written in that
                // case.
                if (hypervMachines == null || hypervMachines.Count == 0)
                {
                    return;
                }

                foreach (string item in hypervMachines)
                {
                    // Entries are fields separated by U+0008. For "Web01", "x" and "id1" joined
                    // that way, the name is "Web01" and the id is "id1", and the middle field is
                    // ignored. Entries with fewer than three fields are skipped.
                    string[] values = item.Split('\u0008');

                    if (values.Length < 3)
                        continue;

                    string machineName = values[0];
                    string machineId = values[2];

                    writetrace($"Calculating size for {machineName} ({machineId})");

                    // The backup folder of a VM is the backup root, then the converted name and
                    // the id joined by an underscore, with a trailing backslash. The incremental
                    // branch measures the files in this folder.
                    string machinePath =
                        backupfolder + "\\" +
                        ConvertMachineNameForHyperV(machineName) + "_" + machineId + "\\";

                    Hashtable diskCollection = new Hashtable();

                    // Fills diskCollection with the VM's disks. The resulting table is the input
                    // for the size calculation below.
                    GetVMMachinesvhdrecursive(
                        machineName,
                        machineId,
                        ref diskCollection
                    );

                    // Clone makes a shallow copy, so getbackupsetsize works on its own table while
                    // keys and values are the same objects.
                    Hashtable clonedDiskCollection =
                        (Hashtable)diskCollection.Clone();

                    if (backupType == BackupType.FULL)
                    {
                        // backup_size_disk is the shared accumulator that getbackupsetsize fills.
                        // It is zeroed before each VM so that only this VM's disks are counted.
                        backup_size_disk = 0;

                        getbackupsetsize(clonedDiskCollection);

                        totalMachinesSize += backup_size_disk;
                    }
                    else if (backupType == BackupType.INCREMENTAL)
                    {
                        backup_size_disk = 0;

                        getbackupsetsize(clonedDiskCollection);

                        long usedSpace = total_filesize_vhd(
                            machinePath,
                            isStreaming
                        );

                        // The Math.Max floor keeps a large existing folder from lowering the
                        // total. A 50 GB set with 60 GB already stored adds 0, not -10 GB.
                        long requiredSpace =
                            Math.Max(0, backup_size_disk - usedSpace);

                        totalMachinesSize += requiredSpace;
                    }
                }

                // Store the calculated size in a file.
                File.WriteAllText(
                    Path.Combine(
                        get_iblocalpath(),
                        "IBCOMMON",
                        "HypervTotalSize.txt"
                    ),
                    totalMachinesSize.ToString()
                );
            }
            catch (Exception ex)
            {
                writetrace(
                    $"Error in GetBackupTotalSize: {ex}"
                );
            }
        }
        /// <summary>
        /// Records each IDE or SCSI resource of the VM in the settings file, then asks Hyper-V for
        /// a checkpoint named BRIVEDOR_&lt;name&gt; - (&lt;start time&gt;). When the job reports
        /// its settings, their ElementName is returned through snapshotname. Errors are logged, not
        /// thrown.
        /// </summary>
        public static void CreateSnapshot_list(string vmName,string inipath,ref string snapshotname)
        {
           // Any exception during enumeration, checkpoint creation or job inspection lands in the
           // catch below and is only logged. snapshotname then keeps whatever value it had.
           try
           {
           string ElementName = string.Empty;
           writetrace("Entered CreateSnapshot_list");
            // The scope is the Hyper-V WMI namespace on the local machine, so only local VMs can
            // be reached.
            ManagementScope scope = new ManagementScope("root\\virtualization\\v2");
            // Get the Msvm_VMSnapshotService object path (there should be only 1)
            ManagementObject snapshotSnapshotService = WmiUtilities.GetVirtualMachineSnapshotService(scope);
            ManagementBaseObject snapshotInParams = snapshotSnapshotService.GetMethodParameters("CreateSnapshot");
            ManagementObject virtualMachine = WmiUtilities.GetVirtualMachine(vmName, scope);
            // Get the disk resources from the Msvm_VirtualSystemSettingData object
            ManagementObjectCollection resources = WmiUtilities.GetVirtualSystemSettingData(virtualMachine).GetRelated("Msvm_ResourceAllocationSettingData");
            // Only resources whose Caption contains "ide" or "scsi", in any letter case, are
            // recorded. Each is written under the VM's name as section, with the caption as key,
            // and the element name, instance id, resource type and subtype joined by ch_6 as
            // value.
            foreach (ManagementObject resource in resources)
            {
                string caption = (string)resource["Caption"];
                string elementname = (string)resource["ElementName"];
                ushort resourcetype = (ushort)resource["ResourceType"];
                string resourcesubtype = (string)resource["ResourceSubType"];
                string instanceid = (string)resource["InstanceID"];

                if(caption.ToLower().Contains("ide") || caption.ToLower().Contains("scsi"))
                writeini(inipath, vmName, caption,elementname + ch_6 +  instanceid + ch_6 + resourcetype + ch_6 + resourcesubtype);

            }
            // Create an dummy instance of a snapshot setting data
            ManagementObject snapshotSettingData = null;
   
            // The settings are created as an unsaved instance of the class and sent later as
            // embedded text. No checkpoint exists until CreateSnapshot is invoked.
            snapshotSettingData = new ManagementClass(scope, new ManagementPath("Msvm_VirtualSystemSnapshotSettingData"), null).CreateInstance();
            if (snapshotSettingData != null)
            {
                snapshotSettingData["ConsistencyLevel"] = 2;
                snapshotSettingData["IgnoreNonSnapshottableDisks"] = true;
             
                string pvmelementname = (string)virtualMachine["ElementName"];
                // The time is formatted as day-month-year with 24-hour time. The name is the fixed
                // prefix, the VM's display name and " - (" + time + ")". The same string is used
                // as the description and as the custom name for RenameSnapshot.
                string dataTimeBackupStarted = DateTime.Now.ToString("dd-MM-yyyy - HH:mm:ss");
                ElementName = "BRIVEDOR_" + pvmelementname + " - (" + dataTimeBackupStarted + ")";
                snapshotSettingData["ElementName"] = ElementName;
                snapshotSettingData["Description"] = ElementName;
               
                              
            }
            snapshotSettingData.GetText(TextFormat.CimDtd20).ToString();
              writetrace("PS:: snapShotData: " + snapshotSettingData.ToString());
              // The VM is passed by its WMI path, and the settings as CIM-DTD 2.0 text, which is
              // the form the method takes for its embedded argument.
              snapshotInParams["AffectedSystem"] = virtualMachine.Path.Path;
              snapshotInParams["SnapshotSettings"] = snapshotSettingData.GetText(TextFormat.CimDtd20);
              snapshotInParams["SnapshotType"] = 32768;

               snapshotInParams.ToString();
              writetrace("PS:: inParams: "+ snapshotInParams.ToString());
            // Invoke the CreateSnapshot method
            ManagementBaseObject output = snapshotSnapshotService.InvokeMethod("CreateSnapshot", snapshotInParams, null);

            // Verify the result that the create actually started
            if ((uint)output["ReturnValue"] == 4096)
            {
                // Settings are read only when ReturnValue is 4096 and ValidateOutput accepts the
                // returned job. When ReturnValue is 7, only a console line is printed, and any
                // other value is logged as failure. In those branches snapshotname is not set.
                if (WmiUtilities.ValidateOutput(output, scope))
                {
                    // Successfully created the snapshot
                    // Rename the snapshot to custom name
                    bool renameResult = RenameSnapshot(vmName, ElementName);
                    writetrace(String.Format("snapshot created with custom name: {0}", renameResult));                    // Get snapshot related VM setting data object
                    // The job is opened from the path string in the output. Its related
                    // Msvm_VirtualSystemSettingData objects are the settings of the checkpoint
                    // that was just made.
                    ManagementObject job = new ManagementObject((string)output["Job"]);
                    ManagementObjectCollection settingDataCollection = job.GetRelated("Msvm_VirtualSystemSettingData");

    
                    // The break only leaves the property loop. When several setting objects are
                    // related, snapshotname ends up with the ElementName of the last one
                    // enumerated.
                    foreach (ManagementObject settingData in settingDataCollection)
                    {
                            foreach (PropertyData property in settingData.Properties)
                            {
                                if (property.Name.ToLower().ToString() == "elementname")
                                {
                                    string Snapshotname = (string)settingData["ElementName"];
                                    snapshotname = Snapshotname;
                                    writetrace("snapshot created successfully + elementname" +  Snapshotname);
                                    break;
                                }
                                 else   if (property.Name == "VirtualSystemIdentifier")
                                    {
                                        string vsid= (string)settingData["VirtualSystemIdentifier"];
                                        writetrace("snapshot created successfully + vid" + vsid);

                                    }
                            }
                    }
                    // Successfully created the snapshot
                  writetrace("Snapshot was created successfully.");
                }
                else
                {
                   writetrace("Failed to create snapshot VM");
                }
            }
            else if ((uint)output["ReturnValue"] == 7)
            {
                Console.WriteLine("Snapshot was created successfully.");
            }
            else
            {
                writetrace("Create virtual system snapshot failed");
            }
            // The WMI objects are disposed only at the end of the normal path. A thrown exception
            // goes straight to the catch and skips these calls.
            snapshotInParams.Dispose();
            output.Dispose();
            virtualMachine.Dispose();
            snapshotSnapshotService.Dispose();
           }
           catch(Exception e1)
           {
             writetrace("Create virtual system snapshot faied 1" + e1.ToString());  
           }

        }

        /// <summary>
        /// Reads back the Name key of the VMDET section, which WriteVmBackupIniInfo stores when it
        /// writes the configuration. A blank path, a missing file and any read exception all return
        /// an empty string.
        /// </summary>
        public string GetOriginalVMName(string iniFilePath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(iniFilePath) ||
                    !File.Exists(iniFilePath))
                {
                    return string.Empty;
                }

                return ReadIniFile(
                    iniFilePath,
                    "VMDET",
                    "Name");
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Looks through the settings related to the snapshot service for the one whose ElementName
        /// and VirtualSystemIdentifier match the arguments, ignoring letter case. Each match is
        /// converted to a reference point, the non-empty ResilientChangeTrackingIdentifiers are
        /// collected, and the reference point is then destroyed. The returned list is empty when
        /// nothing matched or conversion failed. An exception ends the scan and returns the ids
        /// gathered so far.
        /// </summary>
        public  static  List<string> convert_referencepoint(string element,string vid)
        {
            List<string> lst_element = new List<string>();
            try
            {
            writetrace("Enetered convert_referencepoint element :: "+element);
            writetrace("Enetered convert_referencepoint vid "+vid);
            ManagementScope msScope = new ManagementScope("root\\virtualization\\v2");
            // Get the Msvm_VMSnapshotService object path (there should be only 1)
            ManagementObject snapshotSnapshotService = WmiUtilities.GetVirtualMachineSnapshotService(msScope);

                // The class name is written in mixed case here. WMI class names are not
                // case-sensitive, so this still matches Msvm_VirtualSystemSettingData.
                ManagementObjectCollection CollectionSnapShots = snapshotSnapshotService.GetRelated("Msvm_VirtualSystemsettingData");
                foreach (ManagementObject settingData in CollectionSnapShots)
                {
                    string elementname = (string)settingData["ElementName"];
                    ManagementObject referencesnap = null;
                    string vid_snap = "";
                    vid_snap = (string)settingData["VirtualSystemIdentifier"];
                    // Both sides are lower-cased before comparison. A setting whose ElementName or
                    // identifier is null throws here, and the catch ends the whole scan.
                    if (element.ToLower().ToString() == elementname.ToLower().ToString() && vid_snap.ToLower().ToString() == vid.ToLower().ToString())
                    {
                        writetrace("Getting MethodParameters for ConvertToReferencePoint");
                    // AffectedSnapshot receives the matching settings object itself, and WMI
                    // passes it as a reference to that checkpoint.
                    ManagementBaseObject inParams_resilent = snapshotSnapshotService.GetMethodParameters("ConvertToReferencePoint");
                        inParams_resilent["AffectedSnapshot"] = settingData;
                        ManagementBaseObject SnapshotOutPut = snapshotSnapshotService.InvokeMethod("ConvertToReferencePoint", inParams_resilent, null);
                        writetrace(string.Format("Job return value : {0}", (uint)SnapshotOutPut["ReturnValue"]));
                        // Ids are collected only when ReturnValue is 4096 and ValidateOutput
                        // accepts the job. When the value is 0, success is logged but no reference
                        // point is read, so nothing is collected or destroyed.
                        if ((uint)SnapshotOutPut["ReturnValue"] == 4096)
                        {
                            writetrace("convert_referencepoint is returned 4096");
                            if (WmiUtilities.ValidateOutput(SnapshotOutPut, msScope))
                            {

                                
                                ManagementObject job = new ManagementObject((string)SnapshotOutPut["Job"]);
                                writetrace("convert_referencepoint Job was success");
                                ManagementObjectCollection coll_referencepoint = job.GetRelated("Msvm_VirtualSystemReferencePoint");
                                foreach(ManagementBaseObject referencepoint in coll_referencepoint)
                                {
                                    // referencesnap keeps the last reference point enumerated, so
                                    // only that one is destroyed after the loop. It is declared
                                    // inside the outer loop, which resets it to null for each
                                    // setting.
                                    referencesnap = (ManagementObject)referencepoint;
                                    String[] Resilencechangeid_arr = (String[])referencesnap["ResilientChangeTrackingIdentifiers"];
                                    for(int item=0;item< Resilencechangeid_arr.Length;item++)
                                    {

                                        // Empty identifiers are skipped, so the list holds only
                                        // non-empty strings, in the order WMI returned them.
                                        if(Resilencechangeid_arr[item].Length > 0)
                                        { 
                                    writetrace("Entered resilence_changeid element " + element);
                                    lst_element.Add(Resilencechangeid_arr[item]);
                                    writetrace("Enetered resilence_changeid vid " + Resilencechangeid_arr[item]);
                                        }
                                   }




                                }

                            }

                            else
                            {
                                writetrace("PS::Refer Validate Output Error Message for convert_referencepoint");

                            }
                        }
                        else if ((uint)SnapshotOutPut["ReturnValue"] == 0)
                        {
                           writetrace("PS::convert_referencepoint JOB success");

                        }
                        else
                        {
                           writetrace("PS::convert_referencepoint JOB failure");
                        }

                        if (referencesnap != null)
                        {
                            writetrace("Entered destroy_referencepoint element " + element);
                            writetrace("Entered destroy_referencepoint  " + referencesnap);
                            // The reference point is destroyed after its ids have been copied into
                            // the list, so the returned strings are not affected. The destroy
                            // result is only logged.
                            bool destroyresult = destroy_referencepoint(referencesnap);
                            writetrace(string.Format("PS::destroy_referencepoint result:{0}", destroyresult));

                        }
                    }

                }


            
           
            }
           
             catch(Exception e)
            {
             writetrace("Error in convert_referencepoint  " + e.ToString());

                }
            // The list is returned on every path, including after an exception, so callers cannot
            // tell an empty result from a failure.
            return lst_element;

        }
        /// <summary>
        /// Overload that decides full or incremental per VM from getFull_IncStatus, which reads
        /// Hypervbackup.ini in the VM's backup folder. It also merges paths from GetVMMachines_Path
        /// and creates the folder when it is missing. "FULLBACKUP" adds the set size. "INCBACKUP"
        /// adds the set size minus the existing folder size, without a floor, so a larger folder
        /// lowers the total. Any other status adds nothing. The total is written to
        /// HypervTotalSize.txt after the loop.
        /// </summary>
        public  void GetBackupTotalSize(List<string> hypervMachines, string backupfolder, ref long totalMachinesSize)
        {
            try
            {
                if (hypervMachines != null && hypervMachines.Count > 0)
                {
                    foreach (string item in hypervMachines)
                    {
                        string MachineName = string.Empty;
                        string MachineId = string.Empty;
                        string[] arr = item.Split('\u0008');
                        // Unlike the other overload, an entry with fewer than three fields is
                        // still processed, with an empty name and id.
                        if (arr.Length >= 3)
                        {
                            MachineName = arr[0];
                            MachineId = arr[2];
                        }

                        writetrace("Entered GetBackupTotalSize for vmname " + MachineName);
                        writetrace("Entered GetBackupTotalSize for vmid " + MachineId);
                        // Convert.ToString turns a null backup folder into an empty string, so the
                        // path then starts with a backslash instead of failing.
                        string Machinepath = Convert.ToString(backupfolder) + "\\" + ConvertMachineNameForHyperV(MachineName) + "_" + MachineId + "\\";
                        writetrace("Machinepath after validation is " + Machinepath);
                        string full_inc = "";
                        string lastbackup = "";
                        string snapshotstype = "";
                        string machinepath = Machinepath;
                        Hashtable discollection = new Hashtable();
                        string backupstatusini = machinepath + "\\Hypervbackup.ini";
                        // The flag is cleared before enumeration so that it reflects only this
                        // VM's disks when getFull_IncStatus and later steps read it.
                        ndisknot_found = false;
                        GetVMMachinesvhdrecursive(MachineName, MachineId, ref discollection);
                        writetrace(string.Format("discollection count1 : {0}", discollection.Count));
                        // GetVMMachines_Path adds to the same table that GetVMMachinesvhdrecursive
                        // filled, so the size is calculated on both sets of entries combined.
                        GetVMMachines_Path(@"\root\virtualization\v2", MachineId, ref discollection);
                        // The folder is created before the status check, so the INI path and the
                        // folder-size read point at a directory that exists.
                        if (!Directory.Exists(machinepath))
                        {
                            Directory.CreateDirectory(machinepath);
                        }


                        Hashtable disvhdcollmachines = new Hashtable();
                        disvhdcollmachines = (Hashtable)discollection.Clone();
                        writetrace(string.Format("discollection count2 : {0}", discollection.Count));

                        // getFull_IncStatus fills full_inc, lastbackup and snapshotstype through
                        // ref. Only full_inc is used to choose the size branch.
                        getFull_IncStatus(MachineName, MachineId, backupstatusini, MachineId, ref full_inc, ref lastbackup, disvhdcollmachines, machinepath, ref snapshotstype);
                        if (full_inc == "FULLBACKUP")
                        {
                            backup_size_disk = 0;
                            getbackupsetsize(disvhdcollmachines);

                            totalMachinesSize = totalMachinesSize + backup_size_disk;
                        }

                        else if (full_inc == "INCBACKUP")
                        {
                            // The shared accumulator is zeroed before each VM so that
                            // getbackupsetsize counts only this VM's disks.
                            backup_size_disk = 0;

                            getbackupsetsize(disvhdcollmachines);
                            long dchangesize = 0;

                            try
                            {
                                writetrace("calculating backupfolder directory size");
                                DirectoryInfo dInfo = new DirectoryInfo(Machinepath);
                                dchangesize = total_filesize_vhd(Machinepath,false);
                            }
                            catch (Exception e)
                            {
                                writetrace("Error in directory dInfo" + e.ToString());
                                // This return leaves the whole method. The remaining VMs are not
                                // counted and the size file is not written, while
                                // totalMachinesSize keeps the partial sum.
                                return;
                            }

                            writetrace("Total backupset folder size " + Convert.ToString(dchangesize));

                            long requiredspace = 0;
                            try
                            {
                                // For a 50 GB set and a 60 GB folder, -10 GB is added, so the
                                // total can go down.
                                requiredspace = backup_size_disk - dchangesize;
                                totalMachinesSize = totalMachinesSize + requiredspace;
                                writetrace("requiredspace in INCbackup" + Convert.ToString(requiredspace));

                            }
                            catch (Exception e)
                            {
                                writetrace("error in requiredspace" + e.ToString());
                            }


                        }

                    writetrace("calculate size : " + totalMachinesSize.ToString());
                    }
                }


                // The total is written once after all VMs. A failure anywhere above reaches the
                // outer catch and skips this write.
                File.WriteAllText(get_iblocalpath() + "\\IBCOMMON\\HypervTotalSize.txt", totalMachinesSize.ToString());
            }
            catch(Exception e1)
            {
                writetrace("Error in TotalSize function" + e1.ToString());
            }

        }
        /// <summary>
        /// Writes a VM's configuration into the INI file. That covers identity and configuration
        /// version, disk validation flags, processors, memory, firmware, disk layout, boot order
        /// and the disk chain, followed by BACKUP_METADATA. error starts empty and gathers warnings
        /// from each writer. A non-empty error after a full run is stored as ConfigurationWarnings.
        /// When any step throws, error holds the exception message and ConfigurationExportCompleted
        /// is set to false. A blank argument sets error and returns before anything is written.
        /// </summary>
        public static void WriteVmBackupIniInfo(
        string vmName,
        string vmId,
        string iniPath,
        ref string error)
        {
            error = string.Empty;

            if (string.IsNullOrWhiteSpace(vmName))
            {
                error = "VM name cannot be empty.";
                return;
            }

            if (string.IsNullOrWhiteSpace(vmId))
            {
                error = "VM ID cannot be empty.";
                return;
            }

            if (string.IsNullOrWhiteSpace(iniPath))
            {
                error = "INI path cannot be empty.";
                return;
            }

            try
            {
                writetrace(
                    "[WriteVmBackupIniInfo] Entered. VM=" +
                    vmName +
                    ", VMID=" +
                    vmId);

                Hashtable diskCollection = new Hashtable();

                // The flag is cleared before enumeration. WriteVmValidationInformation later turns
                // it into the Disk_error key and a warning.
                ndisknot_found = false;

                GetVMMachinesvhdrecursive(
                    vmName,
                    vmId,
                    ref diskCollection);

                // Paths from GetVMMachines_Path are added to the same table, so the validation,
                // layout and chain writers see both sets of disks.
                GetVMMachines_Path(
                    @"\root\virtualization\v2",
                    vmId,
                    ref diskCollection);

                // One shallow copy is shared by the validation, layout and chain writers, so they
                // all work from the same disk set.
                Hashtable clonedDiskCollection =
                    (Hashtable)diskCollection.Clone();

                // The using blocks dispose the VM and settings objects once all writers are done.
                // A VM id with no match throws ManagementException, which the outer catch records.
                using (var scopeHolder =
                       new ManagementScopeHolder())
                using (ManagementObject virtualMachine =
                       GetVirtualMachineById(scopeHolder.Scope, vmId))
                using (ManagementObject vmSettings =
                       GetActiveVirtualMachineSettings(virtualMachine))
                {
                    // VMDET/Name is the value GetOriginalVMName reads back later.
                    WriteIni(iniPath, "VMDET", "Name", vmName);
                    WriteIni(iniPath, "VMDET", "VID", vmId);
                    WriteIni(iniPath, "VMDET",
                        "Configversion", GetWmiString(vmSettings, "Version"));

                    WriteVmValidationInformation(
                        iniPath,
                        vmId,
                        clonedDiskCollection,
                        ref error);

                    WriteProcessorInformation(iniPath, vmSettings, ref error);
                    WriteMemoryInformation(iniPath, vmSettings, ref error);
                    WriteFirmwareInformation(iniPath, vmSettings, ref error);

                    // The layout is computed once and passed to both the layout writer and the
                    // boot-order writer, so the boot order refers to the same disk list that was
                    // written.
                    List<HyperVDiskLayout> diskLayouts =
                        GetHardDiskLayout(vmName, clonedDiskCollection, ref error);

                    WriteHardDiskLayout(iniPath, diskLayouts);

                    WriteBootOrderInformation(
                        scopeHolder.Scope,
                        vmName,
                        iniPath,
                        vmSettings,
                        diskLayouts,
                        ref error);

                    WriteVmDiskChainInformation(
                        iniPath,
                        vmId,
                        clonedDiskCollection);
                }

                // These keys are written only after every writer returned without throwing. "true"
                // therefore means the export ran to the end, possibly with warnings.
                WriteIni(iniPath, "BACKUP_METADATA", "SchemaVersion", "5");
                WriteIni(iniPath, "BACKUP_METADATA", "ConfigurationExportCompleted", "true");

                // Warnings do not fail the export. They are stored next to the completion flag so
                // the two can be read together.
                if (!string.IsNullOrWhiteSpace(error))
                {
                    WriteIni(iniPath, "BACKUP_METADATA", "ConfigurationWarnings", error);
                }

                writetrace(
                    "[WriteVmBackupIniInfo] Completed. INI=" +
                    iniPath +
                    ", Warning=" +
                    error);
            }
            catch (Exception ex)
            {
                error = ex.Message;
                // Writing the failure markers may itself fail, for example when the INI path is
                // what caused the error. That second error is swallowed so that error keeps the
                // first message.
                try
                {
                    WriteIni(iniPath, "BACKUP_METADATA", "ConfigurationExportCompleted", "false");
                    WriteIni(iniPath, "BACKUP_METADATA", "ConfigurationExportError", ex.Message);
                }
                catch { }
                writetrace("[WriteVmBackupIniInfo] Error: " + ex);
            }
        }

        /// <summary>
        /// Finds the Msvm_ComputerSystem whose Name equals the id, using a WQL query in which
        /// EscapeWqlString prepares the id for the quoted literal. The first match is opened again
        /// in the given scope and loaded with Get. That new object belongs to the caller, while
        /// each search result is disposed in the finally block. When nothing matches, a
        /// ManagementException is thrown.
        /// </summary>
        private static ManagementObject GetVirtualMachineById(
            ManagementScope scope,
            string vmId)
        {
            string query =
                "SELECT * FROM Msvm_ComputerSystem WHERE Name = '" +
                EscapeWqlString(vmId) +
                "'";

            using (ManagementObjectSearcher searcher =
                   new ManagementObjectSearcher(scope, new ObjectQuery(query)))
            using (ManagementObjectCollection results = searcher.Get())
            {
                foreach (ManagementObject result in results)
                {
                    try
                    {
                        ManagementObject virtualMachine =
                            new ManagementObject(
                                scope,
                                result.Path,
                                null);

                        // Get loads the object's properties from WMI now, so later property reads
                        // on the returned object do not need another lookup.
                        virtualMachine.Get();
                        return virtualMachine;
                    }
                    finally
                    {
                        // The finally block disposes the search result even on the return path.
                        // The caller keeps only the separate object created above.
                        result.Dispose();
                    }
                }
            }

            throw new ManagementException(
                "VM not found. VM ID: " + vmId);
        }

        /// <summary>
        /// Returns the VM's realized settings, found through the Msvm_SettingsDefineState
        /// association and a VirtualSystemType of "Microsoft:Hyper-V:System:Realized", compared
        /// without regard to letter case. Settings of any other type are skipped. The match is
        /// returned as a fresh object bound to the VM's scope. When no realized settings exist, a
        /// ManagementException is thrown.
        /// </summary>
        private static ManagementObject GetActiveVirtualMachineSettings(
            ManagementObject virtualMachine)
        {
            using (ManagementObjectCollection settingsCollection =
                   virtualMachine.GetRelated(
                       "Msvm_VirtualSystemSettingData",
                       "Msvm_SettingsDefineState",
                       null,
                       null,
                       null,
                       null,
                       false,
                       null))
            {
                foreach (ManagementObject settings in settingsCollection)
                {
                    try
                    {
                        if (!string.Equals(
                                GetWmiString(
                                    settings,
                                    "VirtualSystemType"),
                                "Microsoft:Hyper-V:System:Realized",
                                StringComparison.OrdinalIgnoreCase))
                        {
                            // continue inside the try block still runs the finally block, so
                            // skipped settings objects are disposed as well.
                            continue;
                        }

                        ManagementObject result =
                            new ManagementObject(
                                virtualMachine.Scope,
                                settings.Path,
                                null);

                        result.Get();
                        return result;
                    }
                    finally
                    {
                        settings.Dispose();
                    }
                }
            }

            throw new ManagementException(
                "Active/realized VM settings could not be found.");
        }

        /// <summary>
        /// Writes three flags under a section named by the VM id: duplicate child names, duplicate
        /// parent/child entries, and whether any disk was missing. Each flag that is true also
        /// appends a warning. ndisknot_found must already have been set by the disk enumeration
        /// that ran before this call.
        /// </summary>
        private static void WriteVmValidationInformation(
         string iniPath,
         string vmId,
         Hashtable diskCollection,
         ref string error)
        {
            bool duplicateChildName =
                checking_for_childdup(diskCollection);

            bool duplicateChildSnapshot =
                checkforduplicateparent_child(diskCollection);

            WriteIni(iniPath, vmId, "Multiple_name_vhd",
                BoolToIni(duplicateChildName));

            WriteIni(iniPath, vmId, "Duplicate_Child_snap",
                BoolToIni(duplicateChildSnapshot));

            WriteIni(iniPath, vmId, "Disk_error",
                BoolToIni(ndisknot_found));

            if (duplicateChildName)
            {
                AppendWarning(ref error,
                    "Duplicate VHD child name found.");
            }

            if (duplicateChildSnapshot)
            {
                AppendWarning(ref error,
                    "Duplicate child snapshot found.");
            }

            if (ndisknot_found)
            {
                AppendWarning(ref error,
                    "One or more VM disks could not be found.");
            }
        }

        /// <summary>
        /// Reads VirtualQuantity from the first related processor settings and writes it as
        /// VMDET/ProcessorCount. When the settings are missing, or the value is null, not a whole
        /// number, or zero, a warning is added and no key is written. A value of 4 is written as
        /// "4".
        /// </summary>
        private static void WriteProcessorInformation(
            string iniPath,
            ManagementObject vmSettings,
            ref string error)
        {
            using (ManagementObject processorSettings =
                   GetFirstRelatedObject(
                       vmSettings,
                       "Msvm_ProcessorSettingData",
                       "Msvm_VirtualSystemSettingDataComponent"))
            {
                // A using block accepts a null resource and simply skips disposal, so this null
                // check is what guards against a missing processor object.
                if (processorSettings == null)
                {
                    AppendWarning(ref error,
                        "Processor count could not be read.");
                    return;
                }

                object processorCount =
                    GetWmiValue(
                        processorSettings,
                        "VirtualQuantity");

                // The value is converted to text and parsed with the invariant culture, so the
                // result does not depend on the machine's regional settings.
                if (processorCount == null ||
                    !ulong.TryParse(
                        Convert.ToString(
                            processorCount,
                            CultureInfo.InvariantCulture),
                        NumberStyles.Integer,
                        CultureInfo.InvariantCulture,
                        out ulong parsedCount) ||
                    parsedCount == 0)
                {
                    AppendWarning(ref error,
                        "Processor count returned an invalid value.");
                    return;
                }

                WriteIni(
                    iniPath,
                    "VMDET",
                    "ProcessorCount",
                    parsedCount.ToString(
                        CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Writes the memory settings from the first related memory object under the MEMORY
        /// section. Startup memory is written when present and adds a warning when blank.
        /// DynamicMemoryEnabled is always written after normalization, even when blank. Minimum and
        /// maximum are written only when they have a value. All values are stored as WMI returns
        /// them, without unit conversion.
        /// </summary>
        private static void WriteMemoryInformation(
            string iniPath,
            ManagementObject vmSettings,
            ref string error)
        {
            using (ManagementObject memorySettings =
                   GetFirstRelatedObject(
                       vmSettings,
                       "Msvm_MemorySettingData",
                       "Msvm_VirtualSystemSettingDataComponent"))
            {
                if (memorySettings == null)
                {
                    AppendWarning(ref error,
                        "Memory settings could not be read.");
                    return;
                }

                string startupMemory =
                    GetWmiString(
                        memorySettings,
                        "VirtualQuantity");

                string minimumMemory =
                    GetWmiString(
                        memorySettings,
                        "Reservation");

                string maximumMemory =
                    GetWmiString(
                        memorySettings,
                        "Limit");

                string dynamicMemoryEnabled =
                    GetWmiString(
                        memorySettings,
                        "DynamicMemoryEnabled");

                // Only a missing startup value counts as a warning. Missing minimum or maximum
                // values are simply left out.
                if (string.IsNullOrWhiteSpace(startupMemory))
                {
                    AppendWarning(ref error,
                        "Startup memory could not be read.");
                }
                else
                {
                    WriteIni(
                        iniPath,
                        "MEMORY",
                        "StartupMemoryMB",
                        startupMemory);
                }

                WriteIni(
                    iniPath,
                    "MEMORY",
                    "DynamicMemoryEnabled",
                    NormalizeBooleanString(dynamicMemoryEnabled));

                if (!string.IsNullOrWhiteSpace(minimumMemory))
                {
                    WriteIni(
                        iniPath,
                        "MEMORY",
                        "MinimumMemoryMB",
                        minimumMemory);
                }

                if (!string.IsNullOrWhiteSpace(maximumMemory))
                {
                    WriteIni(
                        iniPath,
                        "MEMORY",
                        "MaximumMemoryMB",
                        maximumMemory);
                }
            }
        }
    }
#endregion



}
