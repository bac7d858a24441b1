using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using GarviNix.LDB;
using GarviNix.Utility;

namespace GarviNix.EFS
{
    /// <summary>
    /// Backs up files encrypted with EFS. The service cannot read their plain content, so each one
    /// is exported in its raw encrypted form (the Windows EFS raw API) into the WIMFILES temp
    /// folder under its own relative path, and the exported batch is handed to the enumeration
    /// (dumpfilesevent), which gives it to the engines like any other files. EFSRestore turns
    /// them back. The temp space is bounded: a batch waits until the engines have taken the
    /// previous ones (produced, EfsLargeFileConsumed).
    /// Dump files added with AddDumpFile hold a JSON list of BackupItem.
    /// </summary>
    internal class EFSBackup
    {
        public delegate void EFSBackupFailed(object sender, EFSFailedEventArgs e);
        public delegate void DumpEfsFiles(object sender, EFSBackupEventArgs e);

        public event EFSBackupFailed EfsBackupFailedEvent;
        public event DumpEfsFiles dumpfilesevent;

        private const string EFS_TEMP_FOLDER = "EFSTEMP";
        private const string WIM_FOLDER = @"WIMFILES\";
        private static readonly TimeSpan WAIT_STEP = TimeSpan.FromSeconds(1);

        private class EfsDumpFile
        {
            public string DumpFile;
            public long TotalFileSize;
            public int Count;
        }

        private readonly string EFS_TEMP;
        private readonly ConcurrentQueue<EfsDumpFile> smallDumpFiles = new ConcurrentQueue<EfsDumpFile>();
        private readonly ConcurrentQueue<EfsDumpFile> largeDumpFiles = new ConcurrentQueue<EfsDumpFile>();
        private readonly ConcurrentQueue<EfsDumpFile> openFileDumpFiles = new ConcurrentQueue<EfsDumpFile>();
        private long bytesInTemp = 0;
        private bool snapshotCreationResult = false;

        public GlobalType.ENGINE ObjEngine { get; set; }
        public EVSGlobals Objglobal { get; set; }
        public Util Objutil { get; set; }
        public CancellationToken Token { get; set; }
        public long MaxSizeLimit { get; private set; }

        /// <summary>Set once the enumeration has handed over its last dump file.</summary>
        public bool isenumcomplete = false;
        public bool isWaitingOpenFileSignal = false;

        /// <summary>Wakes the workers: a dump file was added or the engines took a batch.</summary>
        public AutoResetEvent produced = new AutoResetEvent(false);
        /// <summary>The engines have taken the large file handed over last.</summary>
        public AutoResetEvent EfsLargeFileConsumed = new AutoResetEvent(false);
        /// <summary>Large files start after all small ones have been taken.</summary>
        public ManualResetEvent AllSmallEFSFilesAreConsumed = new ManualResetEvent(false);
        /// <summary>The snapshot for encrypted open files is ready (or failed).</summary>
        public AutoResetEvent EncryptedOpenFileBackupSignalled = new AutoResetEvent(false);
        public ManualResetEvent EncryptedOpenFileBackupCompleted = new ManualResetEvent(false);

        #region EFS raw API
        private delegate int ExportCallback(IntPtr pbData, IntPtr pvCallbackContext, uint ulLength);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int OpenEncryptedFileRaw(string lpFileName, uint ulFlags, out IntPtr pvContext);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern int ReadEncryptedFileRaw(ExportCallback pfExportCallback, IntPtr pvCallbackContext, IntPtr pvContext);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern void CloseEncryptedFileRaw(IntPtr pvContext);
        #endregion

        public EFSBackup(Util objUtil, GlobalType.ENGINE objEngine, EFSTempSpaceSelector tempSpaceSelector, ref EVSGlobals objGlobal)
        {
            Objutil = objUtil;
            ObjEngine = objEngine;
            Objglobal = objGlobal;
            MaxSizeLimit = tempSpaceSelector.MaxSizeLimit;
            Objglobal.EFSAvailableSpace = tempSpaceSelector.TempSpace;
            string tempRoot = string.Equals(tempSpaceSelector.TempDrive, tempSpaceSelector.OsDrive, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(tempSpaceSelector.TempDrive)
                ? objUtil.APPDATA_PATH : tempSpaceSelector.TempDrive;
            EFS_TEMP = Path.Combine(tempRoot, EFS_TEMP_FOLDER, WIM_FOLDER);
            Util.CreateDirStructure(EFS_TEMP);
        }

        public bool IsStopped()
        {
            return Token.IsCancellationRequested || Objglobal.OPER_ABORT || Objglobal.OPER_CANCEL;
        }

        public string GetEFSOutputFolder()
        {
            return EFS_TEMP;
        }

        public void ResetWimStatus()
        {
            Interlocked.Exchange(ref bytesInTemp, 0);
            AllSmallEFSFilesAreConsumed.Reset();
            EncryptedOpenFileBackupCompleted.Reset();
        }

        public void AddDumpFile(string dumpfile, long TotalFileSize, int count, bool isOpenFile)
        {
            EfsDumpFile item = new EfsDumpFile { DumpFile = dumpfile, TotalFileSize = TotalFileSize, Count = count };
            if (isOpenFile)
                openFileDumpFiles.Enqueue(item);
            else if (TotalFileSize >= Objglobal.EFSAvailableSpace && count == 1)
                largeDumpFiles.Enqueue(item);
            else
                smallDumpFiles.Enqueue(item);
            produced.Set();
        }

        public bool DoEncryptedOpenFilesExist()
        {
            return !openFileDumpFiles.IsEmpty;
        }

        public void SetSnapshotCreationResult(bool result)
        {
            snapshotCreationResult = result;
        }

        /// <summary>
        /// The open-file snapshot is given up: its result is cleared and a waiting backup is let go.
        /// </summary>
        public void DestroySnapshot()
        {
            snapshotCreationResult = false;
            if (isWaitingOpenFileSignal)
                EncryptedOpenFileBackupSignalled.Set();
        }

        /// <summary>
        /// Small files: each dump file is exported and handed over as one batch while the temp
        /// space allows; ends when the enumeration is complete and every dump file is done.
        /// </summary>
        public void DoEFSBackup()
        {
            while (!IsStopped())
            {
                EfsDumpFile dump;
                if (smallDumpFiles.TryDequeue(out dump))
                {
                    WaitForTempSpace(dump.TotalFileSize);
                    ExportAndHandOver(ReadDumpFile(dump.DumpFile), false);
                }
                else if (isenumcomplete)
                {
                    break;
                }
                else
                {
                    produced.WaitOne(WAIT_STEP);
                }
            }
            AllSmallEFSFilesAreConsumed.Set();
        }

        /// <summary>
        /// Large files, one at a time after the small ones: each waits for the engines to take the
        /// one before.
        /// </summary>
        public void DoLargeEFSBackup()
        {
            AllSmallEFSFilesAreConsumed.WaitOne();
            EfsDumpFile dump;
            while (!IsStopped() && largeDumpFiles.TryDequeue(out dump))
            {
                foreach (BackupItem item in ReadDumpFile(dump.DumpFile))
                {
                    if (IsStopped())
                        return;
                    if (ExportAndHandOver(new List<BackupItem> { item }, false) > 0)
                        EfsLargeFileConsumed.WaitOne();
                }
            }
        }

        /// <summary>
        /// Encrypted files that were open: they are read once the snapshot for open files is
        /// signalled, and only if it was made.
        /// </summary>
        public void DoEncryptedOpenFileBackup()
        {
            try
            {
                if (openFileDumpFiles.IsEmpty)
                    return;
                isWaitingOpenFileSignal = true;
                while (!IsStopped() && !EncryptedOpenFileBackupSignalled.WaitOne(WAIT_STEP))
                {
                }
                isWaitingOpenFileSignal = false;
                EfsDumpFile dump;
                while (!IsStopped() && openFileDumpFiles.TryDequeue(out dump))
                {
                    List<BackupItem> items = ReadDumpFile(dump.DumpFile);
                    if (snapshotCreationResult)
                    {
                        WaitForTempSpace(dump.TotalFileSize);
                        ExportAndHandOver(items, true);
                    }
                    else
                    {
                        RaiseFailed(items);
                    }
                }
            }
            finally
            {
                isWaitingOpenFileSignal = false;
                EncryptedOpenFileBackupCompleted.Set();
            }
        }

        /// <summary>
        /// Files chosen from the context menu; the batch is handed over and the call returns when
        /// the engines have taken it.
        /// </summary>
        public void DoEFSContextMenuBackup(ConcurrentBag<BackupItem> items)
        {
            if (ExportAndHandOver(items.ToList(), false) > 0)
            {
                while (!IsStopped() && !produced.WaitOne(WAIT_STEP))
                {
                }
            }
        }

        /// <summary>
        /// Frees the temp space of an engine run: the exported files of its file list are deleted.
        /// </summary>
        public void CleanWimFilesForEngine(GlobalType.ENGINE objEngine)
        {
            try
            {
                string listFile = Objutil.APPDATA_PATH + objEngine.sIBTemp + "\\" + objEngine.sFilesFrom;
                if (string.IsNullOrEmpty(objEngine.sFilesFrom) || !File.Exists(listFile))
                    return;
                foreach (string line in File.ReadAllLines(listFile))
                {
                    if (string.IsNullOrWhiteSpace(line))
                        continue;
                    string exported = EFS_TEMP + Util.ConvertToWinPath(line.Trim()).TrimStart('\\');
                    if (File.Exists(exported))
                    {
                        Interlocked.Add(ref bytesInTemp, -new FileInfo(exported).Length);
                        Util.DeleteFileEx(exported);
                    }
                }
                produced.Set();
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in CleanWimFilesForEngine : " + ex);
            }
        }

        public void CleanOutputFiles()
        {
            Util.Delete(true, EFS_TEMP);
            Interlocked.Exchange(ref bytesInTemp, 0);
        }

        private List<BackupItem> ReadDumpFile(string dumpFile)
        {
            try
            {
                if (File.Exists(dumpFile))
                    return JsonConvert.DeserializeObject<List<BackupItem>>(File.ReadAllText(dumpFile, Encoding.UTF8)) ?? new List<BackupItem>();
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error reading EFS dump file " + dumpFile + " : " + ex.Message);
            }
            return new List<BackupItem>();
        }

        private void WaitForTempSpace(long size)
        {
            while (!IsStopped() && Interlocked.Read(ref bytesInTemp) > 0 && Interlocked.Read(ref bytesInTemp) + size > Objglobal.EFSAvailableSpace)
                produced.WaitOne(WAIT_STEP);
        }

        /// <summary>
        /// Exports the files; those exported go to the enumeration, the others to the failure
        /// handler. Returns the number handed over.
        /// </summary>
        private int ExportAndHandOver(List<BackupItem> items, bool isOpenFile)
        {
            List<BackupItem> exported = new List<BackupItem>();
            List<BackupItem> failed = new List<BackupItem>();
            foreach (BackupItem item in items)
            {
                if (IsStopped())
                    break;
                if (ExportRaw(Util.ConvertToWinPath(item.BackupInfo.FilePath), EFS_TEMP + Util.ConvertToWinPath(item.BackupInfo.FilePath).Replace(":", string.Empty).TrimStart('\\')))
                    exported.Add(item);
                else
                    failed.Add(item);
            }
            if (failed.Count > 0)
                RaiseFailed(failed);
            if (exported.Count > 0 && dumpfilesevent != null)
                dumpfilesevent(this, new EFSBackupEventArgs { objengine = ObjEngine, objglobal = Objglobal, FilesList = exported, isOpenFile = isOpenFile });
            return exported.Count;
        }

        private void RaiseFailed(List<BackupItem> items)
        {
            if (EfsBackupFailedEvent != null)
                EfsBackupFailedEvent(this, new EFSFailedEventArgs { objengine = ObjEngine, objglobal = Objglobal, FilesList = items, utilobj = Objutil });
        }

        /// <summary>
        /// Writes the raw (still encrypted) form of an EFS file to destPath.
        /// </summary>
        private bool ExportRaw(string sourcePath, string destPath)
        {
            IntPtr context = IntPtr.Zero;
            try
            {
                Util.CreateDirStructure(Path.GetDirectoryName(destPath) + "\\");
                if (OpenEncryptedFileRaw(sourcePath, 0, out context) != 0)
                    return false;
                using (FileStream output = new FileStream(destPath, FileMode.Create, FileAccess.Write))
                {
                    byte[] buffer = new byte[0];
                    ExportCallback callback = (pbData, pvContext, ulLength) =>
                    {
                        if (buffer.Length < ulLength)
                            buffer = new byte[ulLength];
                        Marshal.Copy(pbData, buffer, 0, (int)ulLength);
                        output.Write(buffer, 0, (int)ulLength);
                        return 0;
                    };
                    if (ReadEncryptedFileRaw(callback, IntPtr.Zero, context) != 0)
                        return false;
                    GC.KeepAlive(callback);
                }
                Interlocked.Add(ref bytesInTemp, new FileInfo(destPath).Length);
                return true;
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("EFS export failed for " + sourcePath + " : " + ex.Message);
                return false;
            }
            finally
            {
                if (context != IntPtr.Zero)
                    CloseEncryptedFileRaw(context);
            }
        }
    }
}
