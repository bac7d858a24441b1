using IDVirtualDiskConvert;
using IDVirtualDiskConvert.Convertors;
using IDVirtualDiskConvert.Streams;
using IDVirtualDiskConvert.Vhd;
using IDVirtualDiskConvert.Vhdx;

using System;
using System.Text;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using System.IO;
using System.Security.Cryptography;
using System.Linq;
using System.Diagnostics;
using System.Management;
using System.Runtime.CompilerServices;
using System.Threading;



namespace elralia
{
    /// <summary>
    /// State lives in static fields shared by all commands. RestoreMultiDiskSplits overwrites
    /// several of them for each disk it restores, so any method that reads these fields sees
    /// whatever the last command or loop iteration assigned.
    /// </summary>
    internal class Program
    {

        /// <summary>
        /// Set only by the split command when args[4] equals "inc", compared case-insensitively.
        /// Any other value in that position leaves a full split.
        /// </summary>
        private static bool IsIncremental = false;
        private static string InputFilePath = string.Empty;
        private static string OutputFolderPath = string.Empty;
        /// <summary>
        /// Assigned only by RestoreMultiDiskSplits. RestoreSplits uses it both as the file to
        /// create and to find the parent folder it must make sure exists.
        /// </summary>
        private static string TargetDiskDestinationPath = string.Empty;
        /// <summary>
        /// Kept as the raw text of args[5]. SplitHyperVContentIntoFixedChunksCore replaces the
        /// processor-count default with it only when it parses to a positive number, so "0", "-2"
        /// and "abc" all keep the default.
        /// </summary>
        private static string LimitParallel = string.Empty;
        /// <summary>
        /// Prefix of every final chunk name, &lt;InputBaseName&gt;_NNNN. The split commands take it
        /// from args[3], while RestoreSplits recomputes it from the destination file name of the
        /// disk being restored.
        /// </summary>
        private static string InputBaseName = string.Empty;
        private static string SpecificChunkNumber = string.Empty;
        private static Stopwatch Stopwatchmain = new Stopwatch();
        /// <summary>
        /// Stays null when the parent cannot be resolved or fails the start-time check.
        /// WatchParentProcessAsync returns at once in that case, so the watchdog is effectively
        /// off.
        /// </summary>
        private static Process ParentProcess = null;
        private static int ParentProcessId = 0;
        /// <summary>
        /// Resolved lazily inside writetrace under traceLock and then cached, so GetIBLocalPath is
        /// consulted only until it yields a value and the fallback folder is taken.
        /// </summary>
        private static string iblocalpath = string.Empty;
        private static readonly object traceLock = new object();
        /// <summary>
        /// Captured once at type initialisation so each trace line can carry the process id without
        /// a Process lookup per call. This lets several instances that append to the same trace
        /// file be told apart.
        /// </summary>
        private static readonly int traceProcessId = Process.GetCurrentProcess().Id;

        /// <summary>
        /// 512 MiB is 536,870,912 bytes. Chunk i covers disk bytes [i * ChunkSize, (i + 1) *
        /// ChunkSize), and restore writes chunk i back at the same offset. Split and restore must
        /// therefore agree on this value.
        /// </summary>
        private const long ChunkSize = 512L * 1024 * 1024; // 512 MB
        /// <summary>
        /// Used as the FileStream buffer size and as the copy buffer in full splits and restore. A
        /// full 512 MiB chunk is copied in at most 128 passes of 4 MiB.
        /// </summary>
        private const int TransferBufferSize = 4 * 1024 * 1024; // 4MB native I/O buffer
        private const string quote = "\"";
        /// <summary>
        /// The watchdog polls the parent every 5 seconds. Chunk work may therefore keep running for
        /// up to that long after the parent has gone.
        /// </summary>
        private const int ParentCheckIntervalMs = 5000;

        /// <summary>
        /// Exit code 1 is returned only for usage errors, an unparsable chunk index, and a failed
        /// fulltransfer. Any other path returns 0, including an exception caught here, so split
        /// success has to be read from the hyperop.txt file that DoHyperVBackup writes.
        /// </summary>
        static async Task<int> Main(string[] args)
        {
            Stopwatchmain.Start();
            writetrace("Process started. Args: " +
                           (args == null
                               ? "<none>"
                               : string.Join(" ", args.Select(a => "\"" + a + "\""))));

            if (args == null || args.Length < 1)
            {
                writetrace("Usage:");
                writetrace("  For single-disk or multi-disk backup: split <outputFolder> <machineName> [inc] [parallelDegree]");
                writetrace("  For single-disk restore: restore <splitFolder> <targetDiskPath>");
                writetrace("  For multi-disk restore: restoremulti <inputFolder> <destinationFolder>");
                return 1;
            }

            // Trimming and lowering make the command match case-insensitively, so "Split" and "
            // RESTORE" are accepted.
            string command = args[0].Trim().ToLower();

            try
            {
                // Positions are split, output folder, disk path, base name, then optional "inc"
                // and optional parallel degree. The degree is read only from args[5], so passing
                // one requires some value in args[4]. For example, "split D:\out E:\d.vhdx vm1
                // full 4" runs a full split with degree 4.
                if (command == "split")
                {
                    // Minimum: split <outputFolder> <inputDisk> <inputBaseName>
                    if (args.Length < 4)
                    {
                        writetrace("Usage: split <outputFolder> <machineName> [inc] [parallelDegree]");
                        return 1;
                    }

                    OutputFolderPath = args[1];
                    InputFilePath = args[2];
                    InputBaseName = args[3];

                    if (args.Length > 4 && args[4].ToLower() == "inc")
                    {
                        IsIncremental = true;
                    }

                    if (args.Length > 5)
                    {
                        LimitParallel = args[5];
                    }

                    // Must run before the split starts, because the watchdog started inside the
                    // core split reads ParentProcess only once. Fulltransfer and restore never
                    // resolve a parent.
                    ResolveParentProcess();

                    await DoHyperVBackup(OutputFolderPath, InputFilePath, IsIncremental, LimitParallel);
                }
                else if (command == "restore")
                {
                    // Restore mode:
                    //   restore <parentSplitFolder> <destinationFolder>
                    if (args.Length < 3)
                    {
                        writetrace("Usage: restore <ParentSplitFolder> <destinationFolder>");
                        return 1;
                    }

                    // The first argument is a parent folder whose subfolders each hold one disk's
                    // chunk files. The second is the folder in which the rebuilt disk images are
                    // created.
                    string parentSplitFolder = args[1];
                    string destinationFolder = args[2];

                    // Always call multi-disk restore
                    RestoreMultiDiskSplits(parentSplitFolder, destinationFolder);
                }
                else if (command == "fulltransfer")
                {
                    // Usage:
                    // fulltransfer <outputFolder> <inputDisk> <inputBaseName> <chunkIndex>
                    if (args.Length < 5)
                    {
                        writetrace("Usage: fulltransfer <outputFolder> <inputDiskPath> <inputBaseName> <chunkIndex>");
                        return 1;
                    }

                    OutputFolderPath = args[1];
                    InputFilePath = args[2];
                    InputBaseName = args[3];
                    SpecificChunkNumber = args[4];

                    // Only the number format is checked here. A negative index or one past the
                    // disk's last chunk is rejected later by GenerateSpecificFullChunkAsync, which
                    // also logs the valid range.
                    if (!long.TryParse(SpecificChunkNumber, out long requestedChunkIndex))
                    {
                        writetrace($"Invalid specific chunk number: {SpecificChunkNumber}");
                        writetrace($"Invalid chunk index.");
                        return 1;
                    }

                    // A false result means the chunk file was not produced. It maps to exit code
                    // 1, unlike the split and restore paths.
                    if (!await GenerateSpecificFullChunkAsync(InputFilePath, OutputFolderPath, requestedChunkIndex))
                    {
                        return 1;
                    }
                }
                else
                {
                    writetrace("Unknown command.");
                    return 1;
                }
            }
            catch (Exception ex)
            {
                writetrace($"Fatal error in Main: " + ex);
            }
            Stopwatchmain.Stop();
            writetrace($"Elapsed Time: {Stopwatchmain.Elapsed.TotalSeconds} s");
            return 0;
        }


        /// <summary>
        /// Stream.Read may return fewer bytes than asked for even before the end of the stream, so
        /// this keeps reading until count bytes arrive or a read returns 0. A result below count
        /// therefore means the stream ended, and callers treat that as a short read. For example,
        /// asking for 32,768 bytes with 10,000 left returns 10,000.
        /// </summary>
        private static int ReadExactlyOrUntilEnd(Stream stream, byte[] buffer, int offset, int count)
        {
            int totalRead = 0;
            while (totalRead < count)
            {
                int read = stream.Read(buffer, offset + totalRead, count - totalRead);
                if (read == 0)
                {
                    break;
                }

                totalRead += read;
            }

            return totalRead;
        }

        /// <summary>
        /// Computes an exclusive end offset that saturates at long.MaxValue instead of wrapping
        /// negative. A zero or negative length returns start itself, so such an empty range fails
        /// every "end &gt; chunkStart" overlap test that callers apply.
        /// </summary>
        private static long SafeEndOffset(long start, long length)
        {
            if (length <= 0)
            {
                return start;
            }

            if (start > long.MaxValue - length)
            {
                return long.MaxValue;
            }

            return start + length;
        }

        /// <summary>
        /// Looks for changefile.txt in the executable's folder. A missing file is only logged and
        /// yields an empty list, which DoHyperVBackup treats as "no changes" and answers by
        /// skipping the incremental split. Format errors from ReadChangeFile are not caught here.
        /// </summary>
        private static List<ChangeData> GetChangeFileData()
        {
            List<ChangeData> changeDatas = new List<ChangeData>();

            string changeFilePath = Path.Combine(
                Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "",
                "changefile.txt"
            );

            if (File.Exists(changeFilePath))
            {
                writetrace($"Reading change file: {changeFilePath}");
                changeDatas = ReadChangeFile(changeFilePath);
            }
            else
            {
                writetrace("Error in GetChangeFileData :: changefile doesnot exist ");
            }

            return changeDatas;
        }

        /// <summary>
        /// Each non-blank line must hold exactly two decimal numbers, start and length, separated
        /// by spaces or tabs; for example, "1048576 65536" becomes Start 1 MiB, Length 64 KiB. Any
        /// malformed line throws InvalidDataException naming the 1-based line, so one bad line
        /// fails the whole read and no partial list is returned.
        /// </summary>
        private static List<ChangeData> ReadChangeFile(string filePath)
        {
            List<ChangeData> changes = new List<ChangeData>();
            string[] lines = File.ReadAllLines(filePath);

            for (int i = 0; i < lines.Length; i++)
            {
                string rawLine = lines[i];
                int lineNumber = i + 1;

                if (string.IsNullOrWhiteSpace(rawLine))
                {
                    continue;
                }

                string[] parts = rawLine.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (parts.Length != 2)
                {
                    throw new InvalidDataException(
                        $"Invalid change file format. File={filePath}, Line={lineNumber}, Content=[{rawLine}]");
                }

                // The digit-only check rejects text that long.TryParse would still accept, such as
                // "-1", "+5" or surrounding whitespace inside a field. TryParse remains necessary
                // to reject digit strings larger than long.MaxValue.
                if (!IsUnsignedDecimal(parts[0]) || !IsUnsignedDecimal(parts[1]) ||
                    !long.TryParse(parts[0], out long start) || !long.TryParse(parts[1], out long length))
                {
                    throw new InvalidDataException(
                        $"Unable to parse change file line. File={filePath}, Line={lineNumber}, Content=[{rawLine}]");
                }

                // A zero-length change covers no bytes and would map to no chunk, so it is logged
                // and dropped rather than treated as an error.
                if (length == 0)
                {
                    writetrace($"Skipping zero-length change. File={filePath}, Line={lineNumber}, Offset={start}");
                    continue;
                }

                // Rejecting start + length past long.MaxValue lets GetUsedSectorAndSplitIndexMap
                // and the split methods add the two values without wrapping to a negative end.
                if (start > long.MaxValue - length)
                {
                    throw new InvalidDataException(
                        $"Change range overflows. File={filePath}, Line={lineNumber}, Offset={start}, Length={length}");
                }

                changes.Add(new ChangeData
                {
                    Start = start,
                    Length = length
                });
            }

            return changes;
        }

        /// <summary>
        /// Accepts only the ASCII digits 0 to 9, so signs, spaces, and non-ASCII digits all fail,
        /// as do null and empty strings.
        /// </summary>
        private static bool IsUnsignedDecimal(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            foreach (char ch in value)
            {
                if (ch < '0' || ch > '9')
                {
                    return false;
                }
            }

            return true;
        }


        /// <summary>
        /// Full-split entry point, which runs the shared core with its defaults of non-incremental
        /// mode and no change list.
        /// </summary>
        static async Task<bool> SplitHyperVContentIntoFixedChunks(string inputFilePath, string outputFolderPath, string parallelDegree)
        {
            return await SplitHyperVContentIntoFixedChunksCore(inputFilePath, outputFolderPath, parallelDegree);
        }

        /// <summary>
        /// Incremental entry point, which passes the parsed change ranges to the shared core as the
        /// set of data to copy.
        /// </summary>
        static async Task<bool> SplitHyperVContentIntoFixedChunksIncremental(string inputFilePath,
                                                                               string outputFolderPath,
                                                                               string parallelDegree,
                                                                               List<ChangeData> changeDatas)
        {
            return await SplitHyperVContentIntoFixedChunksCore(inputFilePath, outputFolderPath, parallelDegree,
                                                               isIncremental: true, incrementalChanges: changeDatas);
        }

        /// <summary>
        /// Returns true only when every chunk task finishes, meaning each file was written, renamed
        /// and then deleted by the consumer. Missing input, an unsupported extension or null
        /// changes return false before any task starts. Any exception, including cancellation by a
        /// failing chunk or by the watchdog, is caught here, cancels the rest, and returns false.
        /// </summary>
        static async Task<bool> SplitHyperVContentIntoFixedChunksCore(string inputFilePath,
                                                                       string outputFolderPath,
                                                                       string parallelDegree,
                                                                       bool isIncremental = false,
                                                                       List<ChangeData> incrementalChanges = null)
        {
            bool iseventProcessSuccess = false;
            CancellationTokenSource cts = new CancellationTokenSource();
            CancellationTokenSource watchdogStop = null;
            SemaphoreSlim diskChunkSemaphore = null;
            try
            {
                writetrace(isIncremental ? "Incremental Backup Operation Selected for Hyper-V" : "Full Backup Operation Selected for Hyper-V");

                if (!File.Exists(inputFilePath))
                {
                    writetrace("Error: VHDX/VHD file does not exist. " + inputFilePath);
                    return false;
                }

                if (!Directory.Exists(outputFolderPath))
                {
                    Directory.CreateDirectory(outputFolderPath);
                }
                writetrace("outputFolderPath : " + outputFolderPath);
                writetrace("inputFilePath : " + inputFilePath);
                writetrace("InputBaseName: " + InputBaseName);


                ParallelOptions parallelOptions = new ParallelOptions
                {
                    MaxDegreeOfParallelism = Environment.ProcessorCount
                };
                if (!string.IsNullOrEmpty(parallelDegree) && long.TryParse(parallelDegree, out long degree) && degree > 0)
                {
                    parallelOptions.MaxDegreeOfParallelism = (int)degree;
                }
                writetrace($"Parallel Options: {parallelOptions.MaxDegreeOfParallelism}");

                // Both flags are reset before a run. isSplitGenerationCompleted is set on success
                // and isSplitGenerationFailed on exception, so after a run exactly one of the
                // three reflects the outcome.
                HyperVSplit.Instance.isSplitOperationCompleted = false;
                HyperVSplit.Instance.isSplitGenerationFailed = false;

                Dictionary<long, List<ChangeData>> usedSectors = null;
                Dictionary<long, List<ChangeData>> intersectingChunks = null;

                string ext = Path.GetExtension(inputFilePath).ToLowerInvariant();
                VirtualDisk vhdxDisk = null;

                // The extension decides the reader: .vhd and .avhd use the Vhd disk, .vhdx and
                // .avhdx the Vhdx disk, and anything else stops the split. The same mapping is
                // repeated in GenerateSpecificFullChunkAsync and CreateNewStreamForThread.
                if (ext == ".vhd" || ext == ".avhd")
                {
                    vhdxDisk = new IDVirtualDiskConvert.Vhd.Disk(inputFilePath, FileAccess.Read);
                }
                else if (ext == ".vhdx" || ext == ".avhdx")
                {
                    vhdxDisk = new IDVirtualDiskConvert.Vhdx.Disk(inputFilePath, FileAccess.Read);
                }
                else
                {
                    writetrace("Extension of file: " + inputFilePath + " is " + ext + " which is not supported ");
                    return false;
                }

                using (SparseStream vhdxContent = vhdxDisk.Content)
                {
                    if (!isIncremental)
                    {
                        // In full mode the disk's own extents, sorted by start, decide which
                        // chunks carry data. Each map value holds those extents clipped to that
                        // chunk's byte range.
                        usedSectors = GetUsedSectorAndSplitIndexMap(vhdxContent.Extents.OrderBy(e => e.Start).ToList(), e => e.Start, e => e.Length);
                    }
                    else
                    {
                        if (incrementalChanges == null)
                        {
                            writetrace("ERROR: Incremental changes are null in incremental mode!");
                            return false;
                        }

                        intersectingChunks = GetUsedSectorAndSplitIndexMap(vhdxContent.Extents.OrderBy(e => e.Start).ToList(), e => e.Start, e => e.Length);
                        // In incremental mode the change ranges decide which chunks are written.
                        // The disk extents map above is used only to build the emptySplits list.
                        usedSectors = GetUsedSectorAndSplitIndexMap(incrementalChanges, c => c.Start, c => c.Length);
                    }

                    writetrace($"UsedSectorChunkIndex count: {usedSectors.Count}");
                    // The capacity in bytes is written as plain text. RestoreSplits reads it back
                    // to size the empty disk it creates.
                    File.WriteAllText(Path.Combine(outputFolderPath, "DiskSize.txt"), vhdxDisk.Capacity.ToString());

                    // Ceiling division, so a partial final chunk still counts. For example, a
                    // capacity of 1,073,741,825 bytes gives (1,073,741,825 + 536,870,911) /
                    // 536,870,912 = 3 chunks, the last holding one byte of real data.
                    long totalRealChunks = (vhdxDisk.Capacity + ChunkSize - 1) / ChunkSize;
                    writetrace($"Total Chunks: {totalRealChunks}");

                    // Enumerable.Range takes an int count, so the chunk count is narrowed here.
                    // Indices are then widened back to long to match the map keys.
                    var allChunks = Enumerable.Range(0, (int)totalRealChunks).Select(x => (long)x);

                    // emptyChunks, the chunks that get placeholder files, is always computed
                    // against the map being written. emptyChunksInt, which is written to
                    // emptySplits, uses the disk extents in incremental mode. With four chunks,
                    // extents in 0 and 2, and changes only in 2, emptySplits lists "1,3," while
                    // placeholders are created for 0, 1 and 3.
                    var emptyChunks = allChunks.Except(usedSectors.Keys).ToList();
                    var emptyChunksInt = isIncremental
                        ? allChunks.Except(intersectingChunks.Keys).ToList()
                        : allChunks.Except(usedSectors.Keys).ToList();

                    // The list is joined with a comma after every index, so "1,3," is written for
                    // chunks 1 and 3 and a lone "," when no chunk is empty.
                    string emptychunkname = string.Join(",", emptyChunksInt) + ",";
                    File.WriteAllText(Path.Combine(outputFolderPath, "emptySplits"), emptychunkname);

                    // At most five chunk tasks are inside their work at once. Each holds its slot
                    // through the wait for its file to be deleted, which also caps how many
                    // finished chunks sit in the output folder waiting to be collected.
                    diskChunkSemaphore = new SemaphoreSlim(5);
                    watchdogStop = new CancellationTokenSource();
                    // The returned task is not awaited. The watchdog runs beside the chunk tasks
                    // until watchdogStop is cancelled in the finally block, or until it cancels
                    // cts itself when the parent exits.
                    WatchParentProcessAsync(cts, watchdogStop.Token);

                    var processTasks = usedSectors.Select(kvp =>
                        RunChunkTaskAsync(kvp.Key, diskChunkSemaphore, cts, async (token) =>
                        {
                            string chunkFileName = Path.Combine(outputFolderPath, $"{InputBaseName}_{kvp.Key:D4}");

                            // Each task opens its own disk and content stream, because
                            // ProcessSplit and ProcessSplitInc seek and read through a single
                            // stream position that concurrent tasks cannot share. The stream is
                            // disposed before the wait loop, so it is not held open while waiting.
                            using (SparseStream threadStream = CreateNewStreamForThread(inputFilePath))
                            {
                                if (isIncremental)
                                {
                                    ProcessSplitInc(threadStream, outputFolderPath, kvp, token);
                                }
                                else
                                {
                                    ProcessSplit(threadStream, outputFolderPath, kvp, token);
                                }
                            }

                            // The rename to the final name is the hand-off: the task then polls
                            // each second until that file is gone, and only then releases its
                            // semaphore slot. Cancelling the token turns the Delay into an
                            // OperationCanceledException, which ends the wait.
                            while (File.Exists(chunkFileName))
                            {
                                await Task.Delay(1000, token);
                            }
                        })
                    ).ToArray();

                    // Chunks with nothing to copy are created directly under their final name,
                    // with no temporary file. They then go through the same wait for deletion as
                    // chunks with data.
                    var emptyTasks = emptyChunks.Select(chunkIndex =>
                        RunChunkTaskAsync(chunkIndex, diskChunkSemaphore, cts, async (token) =>
                        {
                            string chunkFileName = Path.Combine(outputFolderPath, $"{InputBaseName}_{chunkIndex:D4}");

                            writetrace("Creating empty chunk: " + chunkFileName);

                            using (FileStream fs = new FileStream(
                                chunkFileName,
                                FileMode.Create,
                                FileAccess.Write,
                                FileShare.None,
                                TransferBufferSize,
                                FileOptions.SequentialScan))
                            {
                                // A full split sizes the placeholder to 512 MiB, so its content
                                // reads as zeros. An incremental split leaves it at zero bytes,
                                // which restore expands to a zeroed chunk by padding.
                                if (!isIncremental)
                                {
                                    fs.SetLength(ChunkSize);
                                }
                            }

                            while (File.Exists(chunkFileName))
                            {
                                await Task.Delay(1000, token);
                            }
                        })
                    ).ToArray();

                    // WhenAll waits for every chunk task. If any task faulted or was cancelled it
                    // then throws, which sends control to the catch block, so success is reached
                    // only when all chunks have completed.
                    await Task.WhenAll(processTasks.Concat(emptyTasks));
                    HyperVSplit.Instance.isSplitGenerationCompleted = true;
                    iseventProcessSuccess = true;
                    writetrace($"Split generation completed for: {inputFilePath}");
                }
            }
            catch (Exception ex)
            {
                // The token is cancelled so that a watchdog or any pending work sees the failure.
                // The failed flag is set for observers of HyperVSplit.Instance.
                cts?.Cancel();
                writetrace($"Exception occurred during splitting: {ex}");
                HyperVSplit.Instance.isSplitGenerationFailed = true;
                iseventProcessSuccess = false;
            }
            finally
            {
                // The watchdog is stopped before its token source and the semaphore are disposed.
                // If the watchdog races and calls Cancel on the disposed source, it catches
                // ObjectDisposedException and ends.
                watchdogStop?.Cancel();
                watchdogStop?.Dispose();

                diskChunkSemaphore?.Dispose();

                cts?.Dispose();
            }
            return iseventProcessSuccess;
        }

        /// <summary>
        /// Wraps one chunk's work with semaphore throttling and shared cancellation. If the token
        /// is already cancelled, Task.Run never starts the lambda. A cancelled WaitAsync throws
        /// before the slot is taken, so nothing is released.
        /// </summary>
        private static Task RunChunkTaskAsync(long chunkIndex,
                                              SemaphoreSlim semaphore,
                                              CancellationTokenSource cts,
                                              Func<CancellationToken, Task> work)
        {
            CancellationToken token = cts.Token;

            return Task.Run(async () =>
            {
                bool acquired = false;

                try
                {
                    // Waiting on the shared token lets queued chunks leave the queue as soon as
                    // any chunk fails or the parent exits, without ever doing their work.
                    await semaphore.WaitAsync(token);
                    acquired = true;

                    // Cancellation can occur at the moment the wait completes. Checking again here
                    // prevents starting a chunk after the run has already been cancelled.
                    token.ThrowIfCancellationRequested();

                    await work(token);
                }
                catch (OperationCanceledException) when (token.IsCancellationRequested)
                {
                    // A cancellation caused by the shared token is passed on unchanged. It does
                    // not re-cancel or log as a failure, so only the first real failure is
                    // reported.
                    throw;
                }
                catch (Exception ex)
                {
                    writetrace($"[Chunk {chunkIndex}] Chunk task failed. Cancelling remaining chunks. Error={ex}");

                    try
                    {
                        cts.Cancel();
                    }
                    catch (ObjectDisposedException)
                    {
                        // CTS may already be disposed by outer cleanup.
                    }

                    throw;
                }
                finally
                {
                    // The slot is released only if WaitAsync actually granted it. Releasing after
                    // a cancelled wait would raise the count above five and let extra tasks run at
                    // once.
                    if (acquired)
                    {
                        semaphore.Release();
                    }
                }
            }, token);
        }

        /// <summary>
        /// Finds the launching process through the WMI Win32_Process class. Any failure, whether
        /// the query, a missing process, or the start-time check, leaves ParentProcess null and the
        /// watchdog disabled, rather than failing the split.
        /// </summary>
        private static void ResolveParentProcess()
        {
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                int currentProcessId = currentProcess.Id;

                int actualParentProcessId = 0;

                using (ManagementObjectSearcher searcher =
                       new ManagementObjectSearcher(
                           "SELECT ParentProcessId FROM Win32_Process WHERE ProcessId = " + currentProcessId))
                using (ManagementObjectCollection results = searcher.Get())
                {
                    // A process id matches at most one live process, so the loop sees at most one
                    // row. Each ManagementObject is disposed as soon as its value has been read.
                    foreach (ManagementObject obj in results)
                    {
                        using (obj)
                        {
                            actualParentProcessId = Convert.ToInt32(obj["ParentProcessId"]);
                        }
                    }
                }

                if (actualParentProcessId <= 0)
                {
                    writetrace("Parent watchdog disabled: parent process id not found.");
                    return;
                }

                // Throws ArgumentException when no process with that id is running, meaning the
                // parent has already exited. The catch below handles that case by disabling the
                // watchdog.
                Process parentProcess = Process.GetProcessById(actualParentProcessId);

                // PID reuse protection:
                // If the original parent already exited and Windows reused its PID for
                // some other new process, that other process started AFTER this process.
                // In that case, do not treat it as the original parent.
                if (parentProcess.StartTime > currentProcess.StartTime)
                {
                    writetrace(
                        $"Parent watchdog disabled: PID {actualParentProcessId} started after this process, " +
                        "so it is not the original parent.");

                    parentProcess.Dispose();
                    return;
                }

                // The Process handle stays open for the rest of the run, so
                // WatchParentProcessAsync can read HasExited on the same process object without
                // another lookup.
                ParentProcess = parentProcess;
                ParentProcessId = actualParentProcessId;

                writetrace($"Parent watchdog enabled. ParentPID={actualParentProcessId}, ParentName={parentProcess.ProcessName}");
            }
            catch (Exception ex)
            {
                writetrace($"Parent watchdog disabled: unable to resolve parent process. Error={ex}");
            }
        }

        /// <summary>
        /// Polls HasExited every ParentCheckIntervalMs. When the parent has gone, it cancels the
        /// whole split, since each chunk task would otherwise wait forever for its file to be
        /// deleted. It stops quietly when stopToken is cancelled, because the Delay then throws
        /// OperationCanceledException.
        /// </summary>
        private static async Task WatchParentProcessAsync(CancellationTokenSource operationCts, CancellationToken stopToken)
        {
            Process parent = ParentProcess;
            if (parent == null)
            {
                return;
            }

            try
            {
                while (!stopToken.IsCancellationRequested)
                {
                    // HasExited is read on the handle captured at resolve time, so a process that
                    // later reuses the same id cannot make the parent appear alive.
                    if (parent.HasExited)
                    {
                        writetrace($"Parent process exited (PID={ParentProcessId}). No one will delete the chunks any more; cancelling split generation.");
                        try
                        {
                            operationCts.Cancel();
                            return;
                        }
                        catch (ObjectDisposedException)
                        {
                            return;
                        }
                    }

                    await Task.Delay(ParentCheckIntervalMs, stopToken);
                }
            }
            catch (OperationCanceledException)
            {
                // Normal shutdown path when split generation finishes first.
            }
            catch (Exception ex)
            {
                writetrace($"Parent watchdog stopped: {ex}");
            }
        }

        /// <summary>
        /// Rebuilds one full chunk, whatever its contents or any change file, and leaves it in the
        /// output folder. Unlike the split tasks, it neither waits for the file to be deleted nor
        /// sets the HyperVSplit flags. Every failure is logged and returned as false instead of
        /// thrown.
        /// </summary>
        static async Task<bool> GenerateSpecificFullChunkAsync(
            string inputFilePath,
            string outputFolderPath,
            long chunkIndex)
        {
            try
            {
                writetrace(
                    $"Specific full chunk generation started. InputFile={inputFilePath}, OutputFolder={outputFolderPath}, " +
                    $"ChunkIndex={chunkIndex:D4}");

                if (string.IsNullOrWhiteSpace(inputFilePath))
                {
                    writetrace("GenerateSpecificFullChunkAsync failed: Input file path is empty.");
                    return false;
                }

                if (!File.Exists(inputFilePath))
                {
                    writetrace($"GenerateSpecificFullChunkAsync failed: Input disk does not exist. File={inputFilePath}");
                    return false;
                }

                if (chunkIndex < 0)
                {
                    writetrace(
                        $"GenerateSpecificFullChunkAsync failed: " +
                        $"Chunk index cannot be negative. ChunkIndex={chunkIndex}");
                    return false;
                }

                // CreateDirectory does nothing when the folder already exists, so no existence
                // check is needed before it.
                Directory.CreateDirectory(outputFolderPath);

                string extension = Path.GetExtension(inputFilePath).ToLowerInvariant();
                VirtualDisk vhdxDisk;

                if (extension == ".vhd" || extension == ".avhd")
                {
                    vhdxDisk = new IDVirtualDiskConvert.Vhd.Disk(inputFilePath, FileAccess.Read);
                }
                else if (extension == ".vhdx" || extension == ".avhdx")
                {
                    vhdxDisk = new IDVirtualDiskConvert.Vhdx.Disk(inputFilePath, FileAccess.Read);
                }
                else
                {
                    writetrace(
                        $"GenerateSpecificFullChunkAsync failed: Unsupported disk extension. " +
                        $"File={inputFilePath}, Extension={extension}");
                    return false;
                }

                using (SparseStream vhdxContent = vhdxDisk.Content)
                {
                    long diskCapacity = vhdxDisk.Capacity;
                    // Uses the same ceiling division as the split path, so indices agree between
                    // the two. For a capacity of 1,073,741,825 there are 3 chunks, valid indices
                    // are 0 to 2, and index 3 is rejected.
                    long totalRealChunks = (diskCapacity + ChunkSize - 1) / ChunkSize;

                    if (chunkIndex >= totalRealChunks)
                    {
                        writetrace(
                            $"GenerateSpecificFullChunkAsync failed: " +
                            $"Requested chunk is outside the disk. " +
                            $"RequestedChunk={chunkIndex}, " +
                            $"TotalChunks={totalRealChunks}, " +
                            $"ValidRange=0-{totalRealChunks - 1}, " +
                            $"DiskCapacity={diskCapacity}");

                        return false;
                    }

                    long chunkStart;
                    long chunkEndExclusive;

                    try
                    {
                        // A checked multiply throws instead of wrapping to a negative offset, so
                        // an overflowing index is reported and refused rather than reading the
                        // wrong region.
                        chunkStart = checked(chunkIndex * ChunkSize);
                    }
                    catch (OverflowException)
                    {
                        writetrace(
                            $"GenerateSpecificFullChunkAsync failed: " +
                            $"Chunk offset overflow. ChunkIndex={chunkIndex}");
                        return false;
                    }

                    try
                    {
                        // An end past long.MaxValue is clamped to it, matching SafeEndOffset, so
                        // the overlap filter below still works near the top of the range.
                        chunkEndExclusive = checked(chunkStart + ChunkSize);
                    }
                    catch (OverflowException)
                    {
                        chunkEndExclusive = long.MaxValue;
                    }

                    // Keeps only the extents that overlap [chunkStart, chunkEndExclusive) and
                    // clips each one to that range. An extent from 500 MiB to 520 MiB becomes 500
                    // to 512 MiB for chunk 0, or 512 to 520 MiB for chunk 1. This is the same
                    // input GetUsedSectorAndSplitIndexMap would give ProcessSplit for this chunk.
                    List<ChangeData> chunkExtents = vhdxContent.Extents
                        .Where(extent => extent.Length > 0 &&
                                         SafeEndOffset(extent.Start, extent.Length) > chunkStart &&
                                         extent.Start < chunkEndExclusive)
                        .Select(extent =>
                        {
                            long extentEnd = SafeEndOffset(extent.Start, extent.Length);

                            long clippedStart = Math.Max(extent.Start, chunkStart);
                            long clippedEnd = Math.Min(extentEnd, chunkEndExclusive);

                            return new ChangeData
                            {
                                Start = clippedStart,
                                Length = clippedEnd - clippedStart
                            };
                        })
                        .Where(change => change.Length > 0)
                        .OrderBy(change => change.Start)
                        .ToList();

                    writetrace(
                        "Specific chunk information prepared. " +
                        $"ChunkIndex={chunkIndex:D4}, " +
                        $"ChunkStart={chunkStart}, " +
                        $"ExtentCount={chunkExtents.Count}, " +
                        $"DiskCapacity={diskCapacity}, " +
                        $"TotalChunks={totalRealChunks}");

                    KeyValuePair<long, List<ChangeData>> chunkIndexAndExtent =
                        new KeyValuePair<long, List<ChangeData>>(chunkIndex, chunkExtents);

                    // The stream above was used only to list extents. ProcessSplit reads through
                    // its own fresh stream, and because CreateNewStreamForThread returns null
                    // instead of throwing, that result is checked first.
                    using (SparseStream threadStream = CreateNewStreamForThread(inputFilePath))
                    {
                        if (threadStream == null)
                        {
                            writetrace(
                                $"GenerateSpecificFullChunkAsync failed: " +
                                $"Unable to open disk content stream. File={inputFilePath}");
                            return false;
                        }

                        // CancellationToken.None means nothing can interrupt this single chunk.
                        // ProcessSplit deletes any earlier split_ and final file for this index
                        // before writing.
                        ProcessSplit(
                            threadStream,
                            outputFolderPath,
                            chunkIndexAndExtent,
                            CancellationToken.None);
                    }

                    writetrace(
                        "Specific full chunk generation completed. " +
                        $"ChunkIndex={chunkIndex:D4}");

                    return true;
                }
            }
            catch (Exception ex)
            {
                writetrace(
                    $"GenerateSpecificFullChunkAsync failed. " +
                    $"ChunkIndex={chunkIndex}, Error={ex}");
                return false;
            }
        }


        /// <summary>
        /// Opens a new Disk on the file and returns its content stream, one per caller. An
        /// unsupported extension or any open error is logged and turned into a null result. In the
        /// split tasks that null reaches ProcessSplit, fails there, and the task's failure cancels
        /// the run.
        /// </summary>
        private static SparseStream CreateNewStreamForThread(string inputFilePath)
        {
            writetrace("Entered CreateNewStreamForThread()");
            SparseStream streamtocreate = null;
            try
            {
                // Determine the type of VHD/VHDX based on the file extension
                string extension = Path.GetExtension(inputFilePath).ToLowerInvariant();
                if (extension == ".vhd" || extension == ".avhd")
                {
                    // The Disk object is not kept; only its Content stream is returned, and the
                    // caller's using block disposes the stream.
                    streamtocreate = new IDVirtualDiskConvert.Vhd.Disk(inputFilePath, FileAccess.Read).Content;
                }
                else if (extension == ".vhdx" || extension == ".avhdx")
                {
                    streamtocreate = new IDVirtualDiskConvert.Vhdx.Disk(inputFilePath, FileAccess.Read).Content;
                }
                else
                {
                    throw new Exception("Unsupported file type: " + extension);
                }
            }
            catch (Exception ex)
            {
                writetrace("CreateNewStreamForThread Error: " + ex.Message);
            }

            return streamtocreate;
        }

        /// <summary>
        /// Computes a SHA-256 hash over the bytes of each extent, concatenated in the order Extents
        /// yields them. Extent positions and the gaps between extents do not feed the hash. Reading
        /// an extent stops early if Read returns 0, so a short extent contributes only what could
        /// be read.
        /// </summary>
        public static byte[] ComputeSparseHash(SparseStream stream)
        {
            using (SHA256 sha = SHA256.Create())
            {
                // Each extent is hashed from its own start, and the 32 MiB buffer is allocated
                // anew for every extent.
                foreach (var extent in stream.Extents)
                {
                    stream.Position = extent.Start;
                    byte[] buffer = new byte[32 * 1024 * 1024]; // 32 MB
                    long remaining = extent.Length;
                    while (remaining > 0)
                    {
                        int toRead = (int)Math.Min(buffer.Length, remaining);
                        int read = stream.Read(buffer, 0, toRead);
                        if (read == 0) break;
                        sha.TransformBlock(buffer, 0, read, null, 0);
                        remaining -= read;
                    }
                }
                sha.TransformFinalBlock(new byte[0], 0, 0);
                return sha.Hash;
            }
        }

       /// <summary>
       /// Writes a full chunk: a 512 MiB file whose bytes are copied from the given extents at
       /// their chunk-relative offsets, with everything else left as zeros. The data goes to
       /// split_NNNN and is renamed to &lt;InputBaseName&gt;_NNNN only once complete, so anyone
       /// watching for the final name never sees a partial file. On failure the temporary file is
       /// removed and the exception rethrown to the chunk task.
       /// </summary>
       private static void ProcessSplit(
            SparseStream vhdxContent,
            string outputFolderPath,
            KeyValuePair<long, List<ChangeData>> chunkIndexAndExtent,
            CancellationToken cancellationToken = default)
        {
            long chunkIndex = chunkIndexAndExtent.Key;
            List<ChangeData> changedExtents = chunkIndexAndExtent.Value;

            // Temporary file:
            // split_0000
            //
            // Final VHDX chunk will be:
            // <machineName>_0000
            string outFileName = Path.Combine(
                outputFolderPath,
                $"split_{chunkIndex:D4}"
            );

            string finalChunkFileName = Path.Combine(
                outputFolderPath,
                $"{InputBaseName}_{chunkIndex:D4}"
            );

            // The last chunk can be shorter than 512 MiB. With a disk length of 1,073,741,825,
            // chunk 2 starts at 1,073,741,824, so only 1 byte is valid, while the file is still
            // sized to 512 MiB and stays zero past that byte. A chunk starting at or past the end
            // of the disk throws.
            long chunkStart = chunkIndex * ChunkSize;

            long diskLength = vhdxContent.Length;
            long validChunkLength = Math.Min(
                ChunkSize,
                Math.Max(0L, diskLength - chunkStart)
            );

            // A non-positive valid length means the chunk lies entirely outside the disk, which an
            // index taken from the disk's own extents or chunk count should never produce.
            if (validChunkLength <= 0)
            {
                throw new InvalidOperationException(
                    $"Invalid full chunk range. Chunk={chunkIndex}, ChunkStart={chunkStart}, DiskLength={diskLength}");
            }

            long chunkEnd = chunkStart + validChunkLength;

            try
            {
                writetrace(
                    $"[Chunk {chunkIndex}] Starting full split. " +
                    $"ChunkStart={chunkStart}, ValidChunkLength={validChunkLength}, DiskLength={diskLength}");

                // Stale files from an earlier run are removed first. Otherwise File.Move at the
                // end would fail because the final name already exists.
                if (File.Exists(outFileName))
                {
                    File.Delete(outFileName);
                }

                if (File.Exists(finalChunkFileName))
                {
                    File.Delete(finalChunkFileName);
                }

                // The caller's list is filtered again for null or empty entries and re-sorted by
                // start. The result is that this method behaves the same whether the list came
                // from the chunk map or from GenerateSpecificFullChunkAsync.
                changedExtents = changedExtents
                    .Where(c => c != null && c.Length > 0)
                    .OrderBy(c => c.Start)
                    .ToList();

                using (FileStream outputChunkStream = new FileStream(
                    outFileName,
                    FileMode.Create,
                    FileAccess.Write,
                    FileShare.None,
                    TransferBufferSize,
                    FileOptions.RandomAccess))
                {
                    // Sizes the chunk file to 512MB.
                    // Unwritten chunk ranges remain zero.
                    outputChunkStream.SetLength(ChunkSize);

                    byte[] buffer = new byte[TransferBufferSize];

                    foreach (var extent in changedExtents)
                    {
                        long extentStart = extent.Start;
                        long extentEnd = SafeEndOffset(extent.Start, extent.Length);

                        // Extents from the map have already been clipped to this chunk. This check
                        // still drops anything outside [chunkStart, chunkEnd), including bytes
                        // past the end of the disk in the last chunk.
                        if (extent.Length <= 0 ||
                            extentEnd <= chunkStart ||
                            extentStart >= chunkEnd)
                        {
                            continue;
                        }

                        long intersectionStart = Math.Max(extentStart, chunkStart);
                        long intersectionEnd = Math.Min(extentEnd, chunkEnd);

                        // The source offset minus the chunk start gives the write position. For
                        // example, data at 600 MiB in chunk 1, which starts at 512 MiB, lands 88
                        // MiB into the file.
                        long offsetInChunk = intersectionStart - chunkStart;
                        long intersectionLength = intersectionEnd - intersectionStart;

                        if (offsetInChunk < 0 ||
                            offsetInChunk >= validChunkLength ||
                            intersectionLength <= 0)
                        {
                            continue;
                        }

                        // Read from source offset = intersectionStart.
                        // Write into chunk offset = offsetInChunk.
                        vhdxContent.Seek(intersectionStart, SeekOrigin.Begin);
                        outputChunkStream.Seek(offsetInChunk, SeekOrigin.Begin);

                        long remaining = intersectionLength;
                        long currentSourceOffset = intersectionStart;

                        while (remaining > 0)
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            int toRead = (int)Math.Min(buffer.Length, remaining);

                            // The source is re-seeked before every read, so its position is set
                            // explicitly on each pass and does not depend on what the previous
                            // read left behind.
                            vhdxContent.Seek(currentSourceOffset, SeekOrigin.Begin);
                            int read = ReadExactlyOrUntilEnd(vhdxContent, buffer, 0, toRead);

                            // An extent that claims bytes the stream cannot supply throws instead
                            // of leaving silent zeros in the chunk. The catch block then deletes
                            // the temporary file.
                            if (read < toRead)
                            {
                                throw new IOException(
                                    $"Partial read in ProcessSplit. " +
                                    $"Chunk={chunkIndex}, SourceOffset={currentSourceOffset}, " +
                                    $"OffsetInChunk={offsetInChunk}, Expected={toRead}, Actual={read}, DiskLength={diskLength}");
                            }

                            outputChunkStream.Write(buffer, 0, toRead);

                            currentSourceOffset += toRead;
                            offsetInChunk += toRead;
                            remaining -= toRead;
                        }
                    }
                }

                // The rename is what publishes the chunk. It can succeed only because the final
                // name was deleted at the start, and the wait loop in the split core watches for
                // exactly this name.
                File.Move(outFileName, finalChunkFileName);

                writetrace($"[Chunk {chunkIndex}] Full split completed: {finalChunkFileName}");
            }
            catch (Exception ex)
            {
                writetrace($"ERROR: ProcessSplit failed. Chunk={chunkIndex}, Error={ex}");

                try
                {
                    if (File.Exists(outFileName))
                    {
                        File.Delete(outFileName);
                    }
                }
                catch (Exception cleanupEx)
                {
                    writetrace(
                        $"WARNING: Failed to delete temp full chunk. " +
                        $"File={outFileName}, Error={cleanupEx}");
                }

                throw;
            }
        }

        /// <summary>
        /// An incremental chunk is still a 512 MiB file, but only the 32 KiB blocks touched by
        /// change ranges are filled from the disk. The rest stays zero. Block numbers count within
        /// the chunk, 0 to 16,383 for a full chunk, and the written ones are listed in
        /// cbt_&lt;InputBaseName&gt;_NNNN, one per line in ascending order. That list is written
        /// before the rename, so it exists by the time the final chunk appears.
        /// </summary>
        private static void ProcessSplitInc(SparseStream vhdxContent,
                                             string outputFolderPath,
                                             KeyValuePair<long, List<ChangeData>> chunkIndexAndCBT,
                                             CancellationToken cancellationToken = default)
        {
            long chunkIndex = chunkIndexAndCBT.Key;
            List<ChangeData> cbtExtents = chunkIndexAndCBT.Value;

            long chunkStart = chunkIndex * ChunkSize;

            long diskLength = vhdxContent.Length;
            long validChunkLength = Math.Min(
                ChunkSize,
                Math.Max(0L, diskLength - chunkStart)
            );

            if (validChunkLength <= 0)
            {
                throw new InvalidOperationException(
                    $"Invalid incremental chunk range. Chunk={chunkIndex}, ChunkStart={chunkStart}, DiskLength={diskLength}");
            }

            long chunkEnd = chunkStart + validChunkLength;

            string outFileName = Path.Combine(
                outputFolderPath,
                $"split_{chunkIndex:D4}");

            string finalChunkFileName = Path.Combine(
                outputFolderPath,
                $"{InputBaseName}_{chunkIndex:D4}");

            // The block list is named after the final chunk file, so the cbt file for vm1_0003 is
            // cbt_vm1_0003 in the same folder.
            string cbtFileName = Path.Combine(
                outputFolderPath,
                "cbt_" + Path.GetFileName(finalChunkFileName));

            try
            {
                writetrace(
                    $"[Chunk {chunkIndex}] Starting incremental split. " +
                    $"ChunkStart={chunkStart}, ValidChunkLength={validChunkLength}, DiskLength={diskLength}");

                if (File.Exists(outFileName))
                {
                    File.Delete(outFileName);
                }

                if (File.Exists(finalChunkFileName))
                {
                    File.Delete(finalChunkFileName);
                }

                if (File.Exists(cbtFileName))
                {
                    File.Delete(cbtFileName);
                }

                cbtExtents = cbtExtents
                    .Where(c => c != null && c.Length > 0)
                    .OrderBy(c => c.Start)
                    .ToList();

                // 512 MiB divides exactly into 16,384 blocks of 32 KiB, so every chunk start is
                // block-aligned and block numbers never straddle two chunks.
                const int BlockSize = 32 * 1024; // 32 KB

                HashSet<long> modifiedBlocks = new HashSet<long>();
                byte[] buffer = new byte[BlockSize];

                using (FileStream outputChunkStream = new FileStream(
                    outFileName,
                    FileMode.Create,
                    FileAccess.Write,
                    FileShare.None,
                    BlockSize,
                    FileOptions.RandomAccess))
                {
                    // Full-size chunk.
                    // Unwritten ranges remain zero.
                    outputChunkStream.SetLength(ChunkSize);

                    foreach (var extent in cbtExtents)
                    {
                        long extentStart = extent.Start;
                        long extentEnd = SafeEndOffset(extent.Start, extent.Length);

                        if (extent.Length <= 0 ||
                            extentEnd <= chunkStart ||
                            extentStart >= chunkEnd)
                        {
                            continue;
                        }

                        long intersectionStart = Math.Max(extentStart, chunkStart);
                        long intersectionEnd = Math.Min(extentEnd, chunkEnd);

                        if (intersectionEnd <= intersectionStart)
                        {
                            continue;
                        }

                        // Widens the change to whole 32 KiB blocks. For chunk 0, a change from
                        // 1,000,000 to 1,000,100 gives alignedStart 983,040 (30 × 32,768) and
                        // alignedEnd 1,015,808 (31 × 32,768): one block, number 30, copied whole
                        // including its unchanged bytes.
                        long alignedStart = (intersectionStart / BlockSize) * BlockSize;
                        long alignedEnd = ((intersectionEnd + BlockSize - 1) / BlockSize) * BlockSize;

                        // Because chunk starts are block-aligned, the start clamp only guards the
                        // case. The end clamp matters for the last chunk, whose valid end can fall
                        // inside a block.
                        if (alignedStart < chunkStart)
                        {
                            alignedStart = chunkStart;
                        }

                        if (alignedEnd > chunkEnd)
                        {
                            alignedEnd = chunkEnd;
                        }

                        for (long diskOffset = alignedStart; 
                             diskOffset < alignedEnd; 
                             diskOffset += BlockSize)
                        {
                            cancellationToken.ThrowIfCancellationRequested();

                            // Relative offset inside THIS chunk only.
                            long relativeOffsetInChunk = diskOffset - chunkStart;

                            // Extra protection:
                            // Even if CBT returns a slightly out-of-range offset,
                            // never write outside validChunkLength.
                            if (relativeOffsetInChunk < 0 ||
                                relativeOffsetInChunk >= validChunkLength)
                            {
                                writetrace(
                                    $"WARNING: Skipping invalid incremental relative offset. " +
                                    $"Chunk={chunkIndex}, DiskOffset={diskOffset}, " +
                                    $"RelativeOffset={relativeOffsetInChunk}, ValidChunkLength={validChunkLength}");

                                continue;
                            }

                            // Convert real disk offset into chunk-relative CBT block number.
                            long chunkBlockNumber = relativeOffsetInChunk / BlockSize;

                            // The highest block number the valid length allows. A full chunk gives
                            // 16,383, and a 1-byte last chunk gives 0. A block outside this range
                            // throws instead of being written.
                            long maxAllowedBlock = (validChunkLength + BlockSize - 1) / BlockSize - 1;

                            if (chunkBlockNumber < 0 || chunkBlockNumber > maxAllowedBlock)
                            {
                                throw new InvalidOperationException(
                                    $"Invalid CBT block. Chunk={chunkIndex}, Block={chunkBlockNumber}, MaxAllowed={maxAllowedBlock}");
                            }

                            // The last block of the disk may be partial. With 10,000 bytes left,
                            // only 10,000 are read and the rest of the 32 KiB block is cleared to
                            // zero before writing.
                            int bytesToRead = (int)Math.Min(BlockSize, diskLength - diskOffset);
                            if (bytesToRead <= 0)
                            {
                                continue;
                            }

                            vhdxContent.Seek(diskOffset, SeekOrigin.Begin);

                            int bytesRead = ReadExactlyOrUntilEnd(
                                vhdxContent,
                                buffer,
                                0,
                                bytesToRead);

                            if (bytesRead < bytesToRead)
                            {
                                throw new IOException(
                                    $"Partial read in ProcessSplitInc. " +
                                    $"Chunk={chunkIndex}, DiskOffset={diskOffset}, " +
                                    $"RelativeOffset={relativeOffsetInChunk}, Block={chunkBlockNumber}, " +
                                    $"Expected={bytesToRead}, Actual={bytesRead}, DiskLength={diskLength}");
                            }

                            // The buffer is reused from block to block, so the unread tail has to
                            // be cleared or it would carry bytes from the previous block into this
                            // one.
                            if (bytesRead < BlockSize)
                            {
                                Array.Clear(buffer, bytesRead, BlockSize - bytesRead);
                            }

                            outputChunkStream.Seek(relativeOffsetInChunk, SeekOrigin.Begin);
                            outputChunkStream.Write(buffer, 0, BlockSize);

                            // The HashSet removes duplicates, so a block touched by several
                            // overlapping change ranges is listed once, even though it may have
                            // been copied more than once.
                            modifiedBlocks.Add(chunkBlockNumber);
                        }
                    }
                }

                // A chunk with no written blocks is logged as a warning but still gets an empty
                // cbt file and is renamed like any other chunk.
                if (modifiedBlocks.Count == 0)
                {
                    writetrace($"[Chunk {chunkIndex}] WARNING: No CBT blocks written.");
                }
                else
                {
                    long minBlock = modifiedBlocks.Min();
                    long maxBlock = modifiedBlocks.Max();

                    long maxAllowedBlock = (validChunkLength + BlockSize - 1) / BlockSize - 1;

                    if (minBlock < 0 || maxBlock > maxAllowedBlock)
                    {
                        throw new InvalidOperationException(
                            $"Invalid CBT block range. Chunk={chunkIndex}, Min={minBlock}, Max={maxBlock}, AllowedMax={maxAllowedBlock}");
                    }

                    writetrace(
                        $"[Chunk {chunkIndex}] CBT Stats: " +
                        $"Count={modifiedBlocks.Count}, Min={minBlock}, Max={maxBlock}, AllowedMax={maxAllowedBlock}");
                }

                
                // The block list is written after the chunk stream has been closed and before the
                // rename, so the published chunk always has a matching cbt file beside it.
                using (StreamWriter writer = new StreamWriter(cbtFileName, false))
                {
                    foreach (long block in modifiedBlocks.OrderBy(x => x))
                    {
                        writer.WriteLine(block);
                    }
                }

                writetrace($"[Chunk {chunkIndex}] CBT file written: {cbtFileName}");

                // As in ProcessSplit, the rename publishes the chunk, and the split core's wait
                // loop watches for this final name.
                File.Move(outFileName, finalChunkFileName);

                writetrace($"[Chunk {chunkIndex}] Incremental split completed: {finalChunkFileName}");
            }
            catch (Exception ex)
            {
                writetrace($"ERROR: ProcessSplitInc failed. Chunk={chunkIndex}, Error={ex}");

                try
                {
                    if (File.Exists(outFileName))
                    {
                        File.Delete(outFileName);
                    }
                }
                catch (Exception cleanupEx)
                {
                    writetrace(
                        $"WARNING: Failed to delete temp incremental chunk. " +
                        $"File={outFileName}, Error={cleanupEx}");
                }

                throw;
            }
        }

        /// <summary>
        /// Copies the same 32 KiB blocks as ProcessSplitInc and writes the same cbt list, but it is
        /// bounded by ChunkSize rather than the disk length and does not clean up the temporary
        /// file. Exceptions are logged by message and not rethrown, so a caller sees no failure.
        /// </summary>
        private static void ProcessSplitInc1(SparseStream vhdxContent, string outputFolderPath, KeyValuePair<long, List<ChangeData>> chunkIndexAndCBT)
        {
            const int BlockSize = 32 * 1024; // 32 KB

            long chunkIndex = chunkIndexAndCBT.Key;
            // The list is sorted directly, so a null entry would throw here and be caught by the
            // catch below.
            List<ChangeData> cbtExtents = chunkIndexAndCBT.Value.OrderBy(c => c.Start).ToList();
            long chunkStart = chunkIndex * ChunkSize;

            string outFileName = Path.Combine(outputFolderPath, $"split_{chunkIndex:D4}");
            string finalChunkFileName = Path.Combine(outputFolderPath, $"{InputBaseName}_{chunkIndex:D4}");
            string cbtFileName = Path.Combine(outputFolderPath, "cbt_" + Path.GetFileName(finalChunkFileName));

            try
            {
                writetrace($"[Chunk {chunkIndex}] Starting incremental split...");

                // The cbt file is written while the chunk stream is still open, and the rename
                // happens only after both are closed.
                using (FileStream outputChunkStream = new FileStream(outFileName, FileMode.Create, FileAccess.Write, FileShare.None, 32 * 1024, FileOptions.SequentialScan))
                {
                    outputChunkStream.SetLength(ChunkSize); // Blank chunk write
                    byte[] buffer = new byte[32 * 1024];
                    HashSet<long> modifiedBlocks = new HashSet<long>();

                    foreach (var extent in cbtExtents)
                    {
                        long extentStart = extent.Start;
                        long extentEnd = extent.Start + extent.Length;

                        if (extentEnd <= chunkStart || extentStart >= chunkStart + ChunkSize)
                            continue;

                        long intersectionStart = Math.Max(extentStart, chunkStart);
                        long intersectionEnd = Math.Min(extentEnd, chunkStart + ChunkSize);

                        long alignedStart = (intersectionStart / BlockSize) * BlockSize;
                        long alignedEnd = ((intersectionEnd + BlockSize - 1) / BlockSize) * BlockSize;

                        for (long diskOffset = alignedStart; diskOffset < alignedEnd; diskOffset += BlockSize)
                        {
                            long relativeOffset = diskOffset - chunkStart;
                            long blockNumber = relativeOffset / BlockSize;

                            // Blocks outside 0 to 16,383 are skipped silently. A single Read may
                            // return fewer bytes than asked, and the shortfall is zero-filled.
                            if (blockNumber < 0 || blockNumber >= (ChunkSize / BlockSize)) continue;

                            vhdxContent.Seek(diskOffset, SeekOrigin.Begin);
                            int bytesRead = vhdxContent.Read(buffer, 0, BlockSize);
                            if (bytesRead < BlockSize) Array.Clear(buffer, bytesRead, BlockSize - bytesRead);

                            long chunkOffset = blockNumber * BlockSize;
                            outputChunkStream.Seek(chunkOffset, SeekOrigin.Begin);
                            outputChunkStream.Write(buffer, 0, BlockSize);

                            modifiedBlocks.Add(blockNumber);
                        }
                    }

                    writetrace($"[Chunk {chunkIndex}] New Code Finished writing data. {modifiedBlocks.Count} blocks written.");
                    // Write CBT blocks to file
                    using (StreamWriter writer = new StreamWriter(cbtFileName, false))
                    {
                        foreach (long block in modifiedBlocks.OrderBy(x => x))
                        {
                            writer.WriteLine(block);
                        }
                    }
                    writetrace($"[Chunk {chunkIndex}] CBT file written: {cbtFileName}");
                }

                File.Move(outFileName, finalChunkFileName);
                writetrace($"[Chunk {chunkIndex}] Final chunk saved: {finalChunkFileName}");
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the temporary split_ file, if any, is
                // left in place.
                writetrace($"[Chunk {chunkIndex}] Exception: {ex.Message}");
            }
        }

        /// <summary>
        /// Updates an existing final chunk in place. The file is opened with OpenOrCreate, without
        /// truncating or resizing, and only the changed 32 KiB blocks are overwritten. The cbt list
        /// is written beside it in the output folder, and the chunk is then moved into the
        /// ChangedSplits subfolder. If no chunk file existed, the new file extends only to the end
        /// of the last written block.
        /// </summary>
        private static void ProcessSplitIncOnFull(SparseStream vhdxContent, string outputFolderPath, KeyValuePair<long, List<ChangeData>> chunkIndexAndCBT)
        {
            const int BlockSize = 32 * 1024; // 32 KB

            long chunkIndex = chunkIndexAndCBT.Key;
            List<ChangeData> cbtExtents = chunkIndexAndCBT.Value.OrderBy(c => c.Start).ToList();
            long chunkStart = chunkIndex * ChunkSize;

            string incrementalFolder = Path.Combine(outputFolderPath, "ChangedSplits");
            string outFileName = Path.Combine(outputFolderPath, $"{InputBaseName}_{chunkIndex:D4}");
            string fileNameOnly = Path.GetFileName(outFileName);
            string cbtFileName = Path.Combine(outputFolderPath, "cbt_" + Path.GetFileName(outFileName));


            if (!Directory.Exists(incrementalFolder))
            {

                Directory.CreateDirectory(incrementalFolder);
            }

            try
            {
                writetrace($"[Chunk {chunkIndex}] Starting incremental split...");

                // OpenOrCreate keeps existing bytes, so every block not in the change list keeps
                // its earlier content.
                using (FileStream outputChunkStream = new FileStream(outFileName, FileMode.OpenOrCreate, FileAccess.Write, FileShare.None, 32 * 1024, FileOptions.SequentialScan))
                {
                    byte[] buffer = new byte[32 * 1024];
                    HashSet<long> modifiedBlocks = new HashSet<long>();

                    foreach (var extent in cbtExtents)
                    {
                        long extentStart = extent.Start;
                        long extentEnd = extent.Start + extent.Length;

                        if (extentEnd <= chunkStart || extentStart >= chunkStart + ChunkSize)
                        {
                            continue;
                        }

                        long intersectionStart = Math.Max(extentStart, chunkStart);
                        long intersectionEnd = Math.Min(extentEnd, chunkStart + ChunkSize);

                        long alignedStart = (intersectionStart / BlockSize) * BlockSize;
                        long alignedEnd = ((intersectionEnd + BlockSize - 1) / BlockSize) * BlockSize;

                        for (long diskOffset = alignedStart; diskOffset < alignedEnd; diskOffset += BlockSize)
                        {
                            long relativeOffset = diskOffset - chunkStart;
                            long blockNumber = relativeOffset / BlockSize;

                            if (blockNumber < 0 || blockNumber >= (ChunkSize / BlockSize))
                            {
                                continue;
                            }

                            vhdxContent.Seek(diskOffset, SeekOrigin.Begin);
                            int bytesRead = vhdxContent.Read(buffer, 0, BlockSize);
                            if (bytesRead < BlockSize) Array.Clear(buffer, bytesRead, BlockSize - bytesRead);

                            long chunkOffset = blockNumber * BlockSize;
                            outputChunkStream.Seek(chunkOffset, SeekOrigin.Begin);
                            outputChunkStream.Write(buffer, 0, BlockSize);

                            modifiedBlocks.Add(blockNumber);
                        }
                    }

                    writetrace($"[Chunk {chunkIndex}] Finished writing data. {modifiedBlocks.Count} blocks written.");

                    using (StreamWriter writer = new StreamWriter(cbtFileName, false))
                    {
                        foreach (long block in modifiedBlocks.OrderBy(x => x))
                        {
                            writer.WriteLine(block);
                        }
                    }

                    writetrace($"[Chunk {chunkIndex}] CBT file written: {cbtFileName}");
                }
                writetrace($"[Chunk {chunkIndex}] Renamed to final file: {outFileName}");
               
                // The move fails if ChangedSplits already holds a file with this name, and the
                // exception is logged by the catch below.
                File.Move(outFileName, Path.Combine(incrementalFolder, fileNameOnly));
                writetrace($"[Chunk {chunkIndex}] CBT file written: {cbtFileName}");
            }
            catch (Exception ex)
            {
                writetrace($"Exception occurred during splitting chunk {chunkIndex}: {ex.Message}");

            }
        }

        /// <summary>
        /// Splits each range at 512 MiB boundaries and groups the pieces by chunk index. A range
        /// from 500 MiB to 530 MiB gives chunk 0 the piece 500 to 512 MiB (12 MiB) and chunk 1 the
        /// piece 512 to 530 MiB (18 MiB). Only touched chunks become keys, pieces keep their input
        /// order, and non-positive lengths are skipped. The optional toChangeData builds each
        /// piece, while the default ignores the item.
        /// </summary>
        public static Dictionary<long, List<ChangeData>> GetUsedSectorAndSplitIndexMap<T>(List<T> items, Func<T, long> getStart, Func<T, long> getLength, Func<T, long, long, ChangeData> toChangeData = null)
        {
            if (toChangeData == null)
            {
                toChangeData = (item, partialStart, partialLength) =>
                    new ChangeData { Start = partialStart, Length = partialLength };
            }

            var usedSectorChunkMap = new Dictionary<long, List<ChangeData>>();

            foreach (var item in items)
            {
                long start = getStart(item);
                long length = getLength(item);
                if (length <= 0) continue;

                long end = start + length;
                long startChunkIndex = start / ChunkSize;
                // Using end - 1 keeps a range that ends exactly on a boundary inside its own
                // chunk. Start 0 with length 512 MiB maps to chunk 0 only, with no empty entry for
                // chunk 1.
                long endChunkIndex = (end - 1) / ChunkSize;

                for (long chunk = startChunkIndex; chunk <= endChunkIndex; chunk++)
                {
                    long chunkStart = chunk * ChunkSize;
                    long chunkEnd = chunkStart + ChunkSize;

                    long intersectionStart = Math.Max(start, chunkStart);
                    long intersectionEnd = Math.Min(end, chunkEnd);
                    long intersectionLength = intersectionEnd - intersectionStart;

                    if (intersectionLength > 0)
                    {
                        // intersectionLength is always positive here, so every stored piece holds
                        // at least one byte.
                        var changedExtent = toChangeData(item, intersectionStart, intersectionLength);

                        if (!usedSectorChunkMap.ContainsKey(chunk))
                        {
                            usedSectorChunkMap[chunk] = new List<ChangeData>();
                        }

                        usedSectorChunkMap[chunk].Add(changedExtent);
                    }
                }
            }

            return usedSectorChunkMap;
        }

        /// <summary>
        /// Rebuilds one disk from one chunk folder and relies on the static fields set just before
        /// by RestoreMultiDiskSplits. It creates the destination, makes an empty disk sized from
        /// DiskSize.txt, and writes each matching chunk at its own offset. Errors are logged and
        /// swallowed, so the next disk in the loop is still attempted.
        /// </summary>
        private static void RestoreSplits()
        {
            try
            {
                string diskSizeTxtPath = Path.Combine(OutputFolderPath, "DiskSize.txt");
                if (!File.Exists(diskSizeTxtPath))
                {
                    writetrace("DiskSize.txt not found in " + OutputFolderPath);
                    return;
                }

                string diskSizeText = File.ReadAllText(diskSizeTxtPath);
                long targetDiskSize;

                // The parse result is not checked. Text that does not parse leaves targetDiskSize
                // at 0, and that size is passed on to the empty-disk creation.
                long.TryParse(diskSizeText, out targetDiskSize);

                // Need to fetch the base filename from the disk --
                InputBaseName = Path.GetFileNameWithoutExtension(InputFilePath);
                writetrace("Restore: InputBaseName = " + InputBaseName);

                // Ensure the destination folder exists
                DirectoryInfo parentTarget = Directory.GetParent(TargetDiskDestinationPath);
                writetrace("Restore: TargetParentFolder = " + parentTarget);
                if (!Directory.Exists(parentTarget.ToString()))
                {
                    Directory.CreateDirectory(parentTarget.ToString());
                }

                writetrace("Restore: TargetDiskDestinationPath = " + TargetDiskDestinationPath);

                // Get the destination file type
                string fileKind = Path.GetExtension(TargetDiskDestinationPath).ToLowerInvariant();
                string destinationDiskExtension = string.Empty;
                if (fileKind == ".vhdx")
                {
                    destinationDiskExtension = "vhdx";
                }
                else if (fileKind == ".vhd")
                {
                    destinationDiskExtension = "vhd";
                }
                else
                {
                    writetrace("Warning : filetype(vhdx/vhd) not machting.  " + fileKind);
                    return;
                }

                // File.Create replaces any existing file at the destination, so a repeated restore
                // overwrites the earlier image.
                using (FileStream fs = File.Create(TargetDiskDestinationPath))
                {
                    // Create the destination disk with the specified size
                    VirtualDisk diskDestination = DiskConversonOptionSelector.GetSpecificDiskConversion(destinationDiskExtension, true).CreateEmptyDisk(fs, targetDiskSize);

                    writetrace("Restore: OutputFolderPath = " + OutputFolderPath);
                    // Get the split files
                    string[] splitFiles = Directory.GetFiles(OutputFolderPath, InputBaseName + "*");
                    writetrace("Restore: splitFiles = " + splitFiles.Count().ToString());
                    // Sort by chunk index (zero-padded names)
                    Array.Sort(splitFiles);

                    // Write the split files into the disk
                    using (SparseStream vhdxContent = diskDestination.Content)
                    {
                        foreach (string splitFile in splitFiles)
                        {
                            WriteChunkToDisk(splitFile, vhdxContent);
                        }
                    }
                    writetrace("Restore complete!");
                }                
            }
            catch (Exception ex) { writetrace("Exception ::" + ex.Message); }
        }

        /// <summary>
        /// The chunk index is the number after the last underscore: "Disk0_0007" gives 7, written
        /// at 7 × 536,870,912 = 3,758,096,384. Exactly ChunkSize bytes are always written, the
        /// file's bytes first and then zeros, so a zero-length placeholder from an incremental
        /// split becomes a zeroed chunk.
        /// </summary>
        private static void WriteChunkToDisk(string splitFile, SparseStream vhdxContent)
        {
            try
            {
                writetrace("Processing: " + splitFile);

                string fileName = Path.GetFileName(splitFile);
                int lastUnderscoreIndex = fileName.LastIndexOf('_');
                if (lastUnderscoreIndex != -1)
                {
                    string baseName = fileName.Substring(0, lastUnderscoreIndex);
                    string chunkIndexStr = fileName.Substring(lastUnderscoreIndex + 1);

                    // Any text that does not parse as a long maps to -1, which is treated as an
                    // invalid name. That exception is then recognised in the catch below and
                    // skipped.
                    long chunkIndex = long.TryParse(chunkIndexStr, out var parsedIndex) ? parsedIndex : -1;
                    if (chunkIndex == -1)
                    {
                        throw new InvalidOperationException("Invalid split file format");
                    }

                    long targetChunkStart = chunkIndex * ChunkSize;

                    using (FileStream fs = new FileStream(splitFile, FileMode.Open, FileAccess.Read, FileShare.Read, TransferBufferSize, FileOptions.SequentialScan))
                    {
                        lock (vhdxContent)
                        {
                            vhdxContent.Seek(targetChunkStart, SeekOrigin.Begin);
                        }

                        // 🔹 Copy actual data from backup split
                        byte[] buffer = new byte[TransferBufferSize];
                        int bytesRead;
                        // The copy is capped at ChunkSize, so a chunk file longer than 512 MiB
                        // cannot spill into the next chunk's region.
                        long bytesRemaining = ChunkSize;

                        while ((bytesRead = fs.Read(buffer, 0, (int)Math.Min(TransferBufferSize, bytesRemaining))) > 0)
                        {
                            lock (vhdxContent)
                            {
                                vhdxContent.Write(buffer, 0, bytesRead);
                            }
                            bytesRemaining -= bytesRead;
                        }

                        // 🔹 Now, write ZEROS for the missing portion
                        while (bytesRemaining > 0)
                        {
                            // Pads whatever the file did not supply, for example 512 MiB for an
                            // empty placeholder, in pieces of up to 4 MiB from the cleared buffer.
                            int zeroWriteSize = (int)Math.Min(bytesRemaining, TransferBufferSize);
                            Array.Clear(buffer, 0, zeroWriteSize); // Ensure buffer is zeroed out

                            lock (vhdxContent)
                            {
                                vhdxContent.Write(buffer, 0, zeroWriteSize);
                            }

                            bytesRemaining -= zeroWriteSize;
                        }
                    }
                    writetrace("Completed: " + splitFile);
                }
            }
            catch (Exception ex)
            {
                writetrace(string.Format("Error processing {0}: {1}", splitFile, ex));
                writetrace(string.Format("WriteChunkToDisk::Error processing {0}: {1}", splitFile, ex));
                // A bad file name is logged and skipped, and the restore continues. Any other
                // error is rethrown to RestoreSplits, which logs it and abandons that disk.
                if (ex is InvalidOperationException && ex.Message == "Invalid split file format")
                {
                    return;
                }
                throw;
            }
        }

        /// <summary>
        /// Appends one line, a local timestamp, the process id, and the text, to
        /// HyperVChunkCreator.txt in the IBCOMMON subfolder of iblocalpath. The lock orders writes
        /// within this process, and FileShare.ReadWrite lets other processes append to the same
        /// file. Every exception is swallowed, so logging can never fail or change the flow of a
        /// caller.
        /// </summary>
        public static void writetrace(string tracecontent)
        {
            try
            {
                lock (traceLock)
                {
                    // The folder is resolved on first use. When GetIBLocalPath finds nothing, the
                    // fixed fallback folder is stored, so the lookup is not repeated.
                    if (string.IsNullOrEmpty(iblocalpath))
                    {
                        iblocalpath = GetIBLocalPath();
                        iblocalpath = string.IsNullOrEmpty(iblocalpath)
                            ? @"C:\ProgramData\BriveDor\"
                            : iblocalpath;
                    }

                    string traceFolder = Path.Combine(iblocalpath, "IBCOMMON");

                    if (!Directory.Exists(traceFolder))
                    {
                        Directory.CreateDirectory(traceFolder);
                    }

                    string hyperVTraceFile = Path.Combine(traceFolder, "HyperVChunkCreator.txt");

                    // The file is opened and closed for each line, so every line is on disk as
                    // soon as the call returns.
                    using (FileStream fs = new FileStream(
                        hyperVTraceFile,
                        FileMode.Append,
                        FileAccess.Write,
                        FileShare.ReadWrite))
                    using (StreamWriter writer = new StreamWriter(fs))
                    {
                        string traceTime = DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff");

                        writer.WriteLine(
                            traceTime +
                            " :: [PID " + traceProcessId + "] " +
                            tracecontent
                        );
                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Returns the trimmed first line of IBLocalService.txt in the executable's folder. A
        /// missing folder, file or line, a blank line, or any read error all return an empty
        /// string.
        /// </summary>
        public static string GetIBLocalPath()
        {
            try
            {
                string directory = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                if (string.IsNullOrWhiteSpace(directory))
                {
                    return string.Empty;
                }

                string configPath = Path.Combine(directory, "IBLocalService.txt");

                if (!File.Exists(configPath))
                {
                    return string.Empty;
                }

                string ibLocalPath;

                using (StreamReader reader = new StreamReader(configPath, Encoding.ASCII))
                {
                    // Only the first line is read; anything after it is ignored.
                    ibLocalPath = reader.ReadLine();
                }

                if (string.IsNullOrWhiteSpace(ibLocalPath))
                {
                    return string.Empty;
                }

                ibLocalPath = ibLocalPath.Trim();

                return ibLocalPath;
            }
            catch (Exception) { }

            return string.Empty;
        }

        /// <summary>
        /// Picks full or incremental splitting. On success it writes "success" to hyperop.txt
        /// beside the executable, which is the only success signal because Main returns 0 either
        /// way. An empty change list skips the split and writes no such file.
        /// </summary>
        private static async Task DoHyperVBackup(string outputFolder, string inputFilePath, bool isIncremental, string parallelDegree)
        {
            try
            {
                bool isSplitSuccess = false;
                writetrace("Entered streaming hyperv exe");
                if (!isIncremental)
                {
                    isSplitSuccess = await SplitHyperVContentIntoFixedChunks(inputFilePath, outputFolder, parallelDegree);
                }
                else
                {
                    // Change-file errors throw out of ReadChangeFile and are caught below, so a
                    // malformed file ends the backup without any chunk being written.
                    var changeDatas = GetChangeFileData();
                    if (changeDatas.Count > 0)
                    {
                        isSplitSuccess = await SplitHyperVContentIntoFixedChunksIncremental(
                            InputFilePath, OutputFolderPath, parallelDegree, changeDatas);
                    }
                    else
                    {
                        writetrace("No changeOffset data found for incremental backup");
                    }
                }

                if (isSplitSuccess)
                {
                    // The file is overwritten each time, so its content reflects only the latest
                    // successful split.
                    File.WriteAllText(Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) ?? "", "hyperop.txt"), "success");
                }
            }
            catch (Exception ex) { writetrace($"Exception occured in DoHyperVBackup :: {ex} "); }
        }

        // ----------------------------------------------------------------
        // Restore multiple disks from a parent folder
        // Each subfolder is treated as a disk's split folder,
        // and we restore to a corresponding file in destinationFolder.
        // ----------------------------------------------------------------
        private static void RestoreMultiDiskSplits(string inputFolder, string destinationFolder)
        {
            // Get all subfolders in the parent backup folder
            string[] diskFolders = Directory.GetDirectories(inputFolder);
            // A folder with no subfolders restores nothing. Chunk files lying directly in it are
            // never read.
            if (diskFolders.Length == 0)
            {
                writetrace("No disk backup folders found in: " + inputFolder);
                return;
            }

            // For each disk subfolder, do a "disk restore"
            foreach (string diskFolder in diskFolders)
            {
                // e.g. subfolder named "Disk0"
                string diskFolderName = Path.GetFileName(diskFolder);

                // E.g., restore to "C:\Destination\Disk0.vhdx"
                string destinationFile = Path.Combine(destinationFolder, diskFolderName);
                // A folder named Disk0.vhd restores to Disk0.vhd, while a folder named Disk0
                // restores to Disk0.vhdx. In both cases the base name for the chunk files is
                // Disk0.
                string folderExtension = Path.GetExtension(diskFolderName).ToLowerInvariant();
                if (folderExtension != ".vhd" && folderExtension != ".vhdx")
                {
                    destinationFile += ".vhdx";
                }

                writetrace("Restoring disk: " + diskFolderName + " to " + destinationFile);

                // Override the existing global paths for single-disk restore
                OutputFolderPath = diskFolder;
                // RestoreSplits derives the chunk base name from InputFilePath, so it must hold
                // the destination file name before that call.
                InputFilePath = destinationFile;
                TargetDiskDestinationPath = destinationFile;

                // Now call the single-disk restore logic
                RestoreSplits();
            }
        }
    }
}
