using System;
using System.IO;
using System.Threading;
using GarviNix.Utility;
using GarviNix.AppResource;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Cuts one large file into chunks of chunkSize bytes named "name_0000", "name_0001" ...
    /// (the numbering FileMerger reads back at restore) in the LargeFileSplit temp folder.
    /// Splitting runs on its own thread and reports each chunk through SplitFileFoundEvent.
    /// </summary>
    public class FileSplitter
    {
        public event EventHandler<SplitFileFoundEventArgs> SplitFileFoundEvent;
        public event EventHandler<FileSplittingFailedEventArgs> FileSplittingFailedEvent;

        private const int readChunkSize = 393216;
        private const int ErrorDiskFull = unchecked((int)0x80070070);
        private const int ErrorHandleDiskFull = unchecked((int)0x80070027);
        private EVSGlobals objGlobal;
        private long _chunkSize;
        private bool _stopSplitting;
        private Util _utilObj;
        private string _splitFolder = string.Empty;

        public FileSplitter()
        {
            string lPath = Util.GetLocalPath();
            _utilObj = new Util(lPath, lPath);
            _splitFolder = lPath + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\LargeFileSplit\\";
        }

        public void InitializeFileSplitter(EVSGlobals _objGlobal, int chunkSize)
        {
            objGlobal = _objGlobal;
            _chunkSize = chunkSize;
            _stopSplitting = false;
        }

        public void SplitFiles(string filepath, int maxEnginesCount)
        {
            Thread splitThread = new Thread(() => RunSplitting(filepath));
            splitThread.IsBackground = true;
            splitThread.Start();
        }

        public void Stop()
        {
            _stopSplitting = true;
        }

        /// <summary>
        /// Chunk file name for a chunk number, as LargeFileMergeSplitFiles reads it.
        /// </summary>
        public static string GetSplitFileName(string filepath, int chunkNumber)
        {
            return Path.GetFileName(filepath) + "_" + chunkNumber.ToString("D4");
        }

        private void RunSplitting(string filepath)
        {
            try
            {
                string destFolder = _splitFolder + Path.GetFileName(filepath) + "\\";
                Util.CreateDirStructure(destFolder);
                byte[] buffer = new byte[readChunkSize];
                using (FileStream source = File.Open(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    int chunkNumber = 0;
                    do
                    {
                        string splitFilePath = destFolder + GetSplitFileName(filepath, chunkNumber);
                        long written = 0;
                        using (FileStream chunk = new FileStream(splitFilePath, FileMode.Create, FileAccess.Write))
                        {
                            int bytesRead;
                            while (written < _chunkSize && (bytesRead = source.Read(buffer, 0, (int)Math.Min(readChunkSize, _chunkSize - written))) > 0)
                            {
                                if (_stopSplitting || objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL)
                                {
                                    _utilObj.WriteLargeFileTrace("[FileSplitter] : Splitting stopped for file :" + filepath);
                                    return;
                                }
                                chunk.Write(buffer, 0, bytesRead);
                                written += bytesRead;
                            }
                        }
                        // An empty file still gives one (empty) chunk; an empty tail gives none.
                        if (written == 0 && chunkNumber > 0)
                        {
                            Util.DeleteFileEx(splitFilePath);
                            break;
                        }
                        _utilObj.WriteLargeFileTrace("[FileSplitter] : Created SplitFile :" + splitFilePath);
                        if (SplitFileFoundEvent != null)
                            SplitFileFoundEvent(this, new SplitFileFoundEventArgs(filepath, splitFilePath));
                        chunkNumber++;
                    } while (source.Position < source.Length && !_stopSplitting);
                }
            }
            catch (IOException ex)
            {
                _utilObj.WriteLargeFileTrace("[FileSplitter] : IOError in RunSplitting() :" + ex);
                bool isDiskFull = ex.HResult == ErrorDiskFull || ex.HResult == ErrorHandleDiskFull;
                RaiseFileSplittingFailedEvent(filepath, isDiskFull ? "Not enough space to split the file" : ex.Message, isDiskFull);
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileSplitter] : Error in RunSplitting() :" + ex);
                RaiseFileSplittingFailedEvent(filepath, "Failed during file splitting", false);
            }
        }

        private void RaiseFileSplittingFailedEvent(string filepath, string failureReason, bool isAbortRequired)
        {
            if (FileSplittingFailedEvent != null)
                FileSplittingFailedEvent(this, new FileSplittingFailedEventArgs(filepath, failureReason, isAbortRequired));
        }
    }
}
