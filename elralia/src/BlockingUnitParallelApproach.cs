/*
 * Copies the used regions of a VHDX disk's virtual content into separate files of at most 512 MB
 * each, then builds a new VHDX by writing each file back at the offset encoded in its name. Main
 * runs the split and then the restore, timing both and logging through writetrace. While
 * splitting, the main thread queues (path, start, length) items and one background task drains the
 * queue, reading from the shared content stream. The chunk's start, counted in 512-byte units in
 * the file name, is the only link between the two phases.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Threading.Tasks;
using IDVirtualDiskConvert;
using IDVirtualDiskConvert.Streams;
using static elralia.HyperVHelper;
using IDVirtualDiskConvert.Convertors;
using System.Linq;

namespace elralia
{
    class BlockingUnitParallelApproach
    {
        /// <summary>
        /// Fixed paths: the source disk, the folder holding chunk files, and the rebuilt disk,
        /// which File.Create overwrites if present.
        /// </summary>
        static string inputFilePath = @"C:\ProgramData\Microsoft\Windows\Virtual Hard Disks\Windows 10 MSIX packaging environment.vhdx";
        static string outputFolderPath = @"C:\hypervtesting\chunks";
        static string TargetDiskDestinationPath = @"C:\hypervtesting\testing.vhdx";

        /// <summary>
        /// Extents longer than this become several chunks; an extent of 1,200,000,000 bytes yields
        /// lengths 536,870,912, 536,870,912 and 126,258,176.
        /// </summary>
        const long ChunkSize = 512L * 1024 * 1024; // 512 MB
        /// <summary>
        /// Size of the copy buffer allocated on each WriteChunk call.
        /// </summary>
        const int BufferSize = 4 * 1024 * 1024;    // 4 MB

        /// <summary>
        /// Times each whole phase in Main; the second stopwatch times single chunks during restore.
        /// </summary>
        static System.Diagnostics.Stopwatch stopwatchmain = new System.Diagnostics.Stopwatch();
        static System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

        /// <summary>
        /// Root folder for the log, filled in on the first writetrace call.
        /// </summary>
        static string iblocalpath = string.Empty;

        /// <summary>
        /// Restore must follow split, since it reads the chunk files split writes.
        /// </summary>
        static void Main(string[] args)
        {
            stopwatchmain.Start();
            SplitUsedContentIntoFixedChunks(inputFilePath, outputFolderPath);

            stopwatchmain.Stop();

            writetrace("Elapsed Time: " + $"{stopwatchmain.Elapsed.TotalSeconds} s");
            stopwatchmain.Restart();
            RestoreSplits();
            stopwatchmain.Stop();
            writetrace("Elapsed Time: " + $"{stopwatchmain.Elapsed.TotalSeconds} s");
        }

        static void SplitUsedContentIntoFixedChunks(string inputFilePath, string outputFolderPath)
        {
            // Ensure output folder exists
            Directory.CreateDirectory(outputFolderPath);

            using (FileStream fileStream = File.Open(inputFilePath, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                // Ownership.None leaves fileStream to its own using block rather than the disk.
                IDVirtualDiskConvert.Vhdx.Disk disk = new IDVirtualDiskConvert.Vhdx.Disk(fileStream, IDVirtualDiskConvert.Streams.Ownership.None);

                using (SparseStream vhdxContent = disk.Content)
                {
                    // File names count 512-byte units, whatever the disk's own sector size, to
                    // match the fixed unit used by WriteChunkToDisk.
                    long sectorSize = 512;

                    // Get the used contentranges (extents)
                    IEnumerable<StreamExtent> extents = vhdxContent.Extents;
                    // Count() walks the extents once for logging; the foreach below walks them
                    // again.
                    writetrace($"Total extents: {extents.Count()}");
                    // Create a blocking collection to hold the tasks
                    BlockingCollection<(string OutputFilePath, long Start, long Length)> taskQueue = new BlockingCollection<(string, long, long)>();

                    // Start a task to process the tasks from the blocking collection
                    Task consumerTask = Task.Run(() =>
                    {
                        // One consumer is the only thread using vhdxContent, so Position and Read
                        // are never interleaved; the loop blocks until an item arrives or adding
                        // is completed.
                        foreach (var (outputFilePath, start, length) in taskQueue.GetConsumingEnumerable())
                        {
                            // Write the chunk to the output file
                            WriteChunk(vhdxContent, outputFilePath, start, length, BufferSize);
                        }
                    });

                    // Add tasks to the blocking collection
                    foreach (StreamExtent extent in extents)
                    {
                        long currentPos = extent.Start;
                        long extentLength = extent.Length;

                        for (long offset = 0; offset < extentLength; offset += ChunkSize)
                        {
                            long chunkStart = currentPos + offset;
                            // The end is clamped to the extent's end, so only the last chunk of an
                            // extent can be shorter than ChunkSize.
                            long chunkLength = Math.Min(chunkStart + ChunkSize, currentPos + extentLength) - chunkStart;

                            // Compute sector-based filename
                            long sectorStart = chunkStart / sectorSize;
                            // For chunkStart 1,048,576 this gives sector 2048 and Chunk_02048.bin;
                            // D5 pads to at least five digits.
                            string outputFilePath = Path.Combine(outputFolderPath, $"Chunk_{sectorStart:D5}.bin");
                            // The collection has no bound, so producing never waits on the
                            // consumer.
                            taskQueue.Add((outputFilePath, chunkStart, chunkLength));
                        }
                    }

                    // Signal that no more tasks will be added
                    taskQueue.CompleteAdding();

                    // Wait for the consumer task to finish
                    consumerTask.Wait();
                }
            }

            writetrace("Used content splitting complete!");
        }

        /// <summary>
        /// Seeks to start and copies length bytes in buffer-sized reads; if a read returns 0 the
        /// loop stops and the file is left shorter than length. FileMode.Create truncates any
        /// existing file of that name.
        /// </summary>
        static void WriteChunk(SparseStream sourceStream, string outputFilePath, long start, long length, int bufferSize)
        {
            byte[] buffer = new byte[bufferSize];

            using (FileStream outputFileStream = File.Open(outputFilePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                sourceStream.Position = start;
                long bytesRemaining = length;

                while (bytesRemaining > 0)
                {
                    // The cast is safe because the value never exceeds buffer.Length.
                    int bytesRead = sourceStream.Read(buffer, 0, (int)Math.Min(buffer.Length, bytesRemaining));

                    if (bytesRead == 0) break;

                    outputFileStream.Write(buffer, 0, bytesRead);
                    bytesRemaining -= bytesRead;
                }
            }
        }

        // Restore split files and reconstruct the original disk content
        static void RestoreSplits()
        {
            // Fixed capacity given to the new disk; every chunk offset plus length must fall
            // within it.
            long sourceSize = 0x1F9364E800;
            
            using (FileStream fileStream = File.Create(TargetDiskDestinationPath))
            {
                var conversionoption = DiskConversonOptionSelector.GetSpecificDiskConversion("Vhdx", true);
                // The empty disk is created inside fileStream, so all writes below land in the
                // target file.
                var newDisk = conversionoption.CreateEmptyDisk(fileStream, sourceSize);
                // Get all split files (Chunk_*.bin)
                string[] splitFiles = Directory.GetFiles(outputFolderPath, "Chunk_*.bin");
                // Each chunk is written at its own offset, so this order changes only the log
                // sequence, not the result.
                Array.Sort(splitFiles); // Ensure the chunks are in correct order

                using (SparseStream vhdxContent = newDisk.Content)
                {
                    foreach (var splitFile in splitFiles)
                    {
                        stopwatch.Restart();
                        // Failures are caught inside WriteChunkToDisk, so one bad file does not
                        // stop the loop.
                        WriteChunkToDisk(splitFile, vhdxContent);
                        stopwatch.Stop();
                        writetrace($"Elapsed Time for chunk { splitFile}: { stopwatch.Elapsed.TotalSeconds} s");
                    }
                }
            }
            writetrace("Restore complete!");
        }

        static void WriteChunkToDisk(string splitFile, SparseStream vhdxContent)
        {
            try
            {

                writetrace("Processing: " + splitFile);

                string fileName = Path.GetFileName(splitFile);
                string[] parts = fileName.Split('_', '.');
                // Splitting Chunk_02048.bin on '_' and '.' gives Chunk, 02048 and bin; the middle
                // part is the sector count.
                long offset = long.TryParse(parts[1], out long parsedOffset) ? parsedOffset : -1;
                if (offset == -1)
                    throw new InvalidOperationException("Invalid split file format");

                using (FileStream fileStream = File.Open(splitFile, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    // Calculate the correct offset based on sector size (512 bytes)
                    long sectorSize = 512;
                    // 2048 × 512 = 1,048,576, recovering the chunkStart used when splitting.
                    long actualOffset = long.Parse(Path.GetFileNameWithoutExtension(splitFile).Split('_')[1]) * sectorSize;
                    // The whole chunk, up to 512 MB, is held in memory for a single write.
                    byte[] buffer = File.ReadAllBytes(splitFile);
                    vhdxContent.Seek(actualOffset, SeekOrigin.Begin);
                    vhdxContent.Write(buffer, 0, buffer.Length);
                }

                writetrace("Completed: " + splitFile);
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown, so the caller sees no failure.
                writetrace($"Error processing {splitFile}: {e}");
            }
        }

        /// <summary>
        /// Appends one timestamped line to a text file under the log root, creating the folder as
        /// needed and opening and closing the file on each call; any exception is swallowed so
        /// logging never stops the caller.
        /// </summary>
        public static void writetrace(string tracecontent)
        {
            try
            {
                iblocalpath = string.IsNullOrEmpty(iblocalpath) ? @"C:\ProgramData\BriveDor\" : iblocalpath;

                string loggingPath = Path.Combine(iblocalpath, "IBCOMMON");

                if (!Directory.Exists(loggingPath))
                {
                    Directory.CreateDirectory(loggingPath);
                }

                using (StreamWriter writer = new StreamWriter(Path.Combine(loggingPath, "HyperVChunkCreator.txt"), append: true))
                {
                    // Minutes are the finest unit recorded, so per-chunk entries within the same
                    // minute share a timestamp.
                    string formattedDate = DateTime.Now.ToString("MM/dd/yyyy H:mm");
                    writer.WriteLine($"{formattedDate} :: {tracecontent}");
                }
            }
            catch (Exception ex)
            {
               
            }
        }
    }
}
