/*
 * Coordinates EFS backup for a run through one shared instance. InitializeEFSBackup must come
 * first: it picks temp space, creates the EFSBackup worker, wires the worker's events to the
 * EnumWorker and hands the caller a token from a fresh cancellation source. StartEFSBackup then
 * blocks on one of two paths, chosen by backup-set name. The context-menu path consumes JSON dump
 * files queued by WriteEfsContextMenudumpFiles, and the normal path waits for
 * SetIndexingCompletionStatus. Most other methods forward signals and cleanup to the worker and
 * trace exceptions instead of throwing.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using Newtonsoft.Json;
using GarviNix.Utility;
using GarviNix.LDB;
using static GarviNix.BackupRestore.EnumWorker;
using GarviNix.BackupRestore;
using Newtonsoft.Json.Linq;
using System.Reflection;

namespace GarviNix.EFS
{
    public sealed class EfsBackupManager
    {
        /// <summary>
        /// Written by SetIndexingCompletionStatus just before indexer is set, and read by
        /// StartefsNormalBackup right after its wait returns.
        /// </summary>
        private bool IsIndexingSuccess;

        /// <summary>
        /// The current context-menu batch; each handoff passes a copy of it and then replaces this
        /// bag with an empty one.
        /// </summary>
        private ConcurrentBag<BackupItem> dumpfilenames;
        /// <summary>
        /// Folder for the context-menu JSON dump files; it ends with a directory separator so a
        /// file name can be appended directly.
        /// </summary>
        static string EFSTEMP_CONTEXTMENU;

        /// <summary>
        /// Lazy&lt;T&gt; in its default mode creates the single instance once, even when it is
        /// first reached from several threads; the private constructor prevents other instances.
        /// </summary>
        private static readonly Lazy<EfsBackupManager> instance =
            new Lazy<EfsBackupManager>(() => new EfsBackupManager());

        public static EfsBackupManager Instance
        {
            get { return instance.Value; }
        }

        private EFSBackup objefsbackup = null;
        /// <summary>
        /// Recreated by each InitializeEFSBackup; StopEFSBackup cancels it, which reaches whoever
        /// holds the token returned by initialization.
        /// </summary>
        CancellationTokenSource cts;

        /// <summary>
        /// Starts unsignalled; one Set releases a single WaitOne and then resets, and a Set that
        /// arrives before the wait is kept until the wait consumes it.
        /// </summary>
        AutoResetEvent indexer = new AutoResetEvent(false);
        string jsonFileName = "";
        string filePath = "";
        /// <summary>
        /// Bytes in the current context-menu batch, compared against the worker's EFSAvailableSpace
        /// to decide when to hand the batch off.
        /// </summary>
        private long Totalefscontextmenufilesize = 0;

        /// <summary>
        /// Numbers the JSON dump files; it is static, reset to 1 on each initialization, and
        /// incremented only after a file has been written and queued.
        /// </summary>
        private static int jsonFileCounter = 1;
        private EfsBackupManager()
        {

        }
        /// <summary>
        /// Order matters: the temp drive is chosen before EFSBackup is built from it, and the event
        /// handlers are attached before any backup starts. The token is passed by ref so the caller
        /// receives the token of the new source. Exceptions are only traced, so a failure before
        /// the worker is created leaves objefsbackup as it was.
        /// </summary>
        public void InitializeEFSBackup(Util objUtil, GlobalType.ENGINE objEngine, EnumWorker enumWorker, ref EVSGlobals objGlobal, ref CancellationToken token)
        {
            try
            {
                IDLogger.WriteEFSTrace("[EFS Trace] - Check for temp space availability");
                EFSTempSpaceSelector tempSpaceSelector = new EFSTempSpaceSelector();
                tempSpaceSelector.SelectTempDriveAndSpace();
                IDLogger.WriteEFSTrace("[EFS Trace] - initialized efs backup");
                objefsbackup = new EFSBackup(objUtil, objEngine, tempSpaceSelector, ref objGlobal);
                objefsbackup.EfsBackupFailedEvent += new EFSBackup.EFSBackupFailed(enumWorker.Objefsbackup_EfsBackupFailedEvent);
                objefsbackup.dumpfilesevent += new EFSBackup.DumpEfsFiles(enumWorker.Objefsbackup_dumpfilesevent);
                EFSTEMP_CONTEXTMENU = Path.Combine(objefsbackup.ObjEngine.sAppDataPath, "EFSTEMP_ContextMenu") + Path.DirectorySeparatorChar;
                dumpfilenames = new ConcurrentBag<BackupItem>();
                cts = new CancellationTokenSource();
                token = cts.Token;
                jsonFileCounter = 1;
                IDLogger.WriteEFSTrace("[EFS Trace] - intialization completed");
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in InitializeEFSBackup :" + ex?.ToString());
            }
        }

        public void StartEFSBackup(CancellationToken token)
        {
            try
            {
                IDLogger.WriteEFSTrace("[EFS Trace] - Starting EFS Backup thread");
                objefsbackup.Token = token;
                // Sets whose name contains "BackupNow" or starts with "ExpressBackupSet" take the
                // context-menu path; every other set waits for indexing. Both calls block this
                // thread until their path ends.
                if (objefsbackup.Objglobal.BackupSetName.Contains("BackupNow") || objefsbackup.Objglobal.BackupSetName.StartsWith("ExpressBackupSet"))
                {
                    StartefsContextmenubackup();
                }
                else
                {
                    StartefsNormalBackup();
                }

                // The open-file backup starts only after the chosen path returns. It runs on a
                // pool thread and is not awaited, so the exit trace below follows at once.
                Task.Run(() =>
                {
                    StartEncryptedOpenFileBackup();
                });

                IDLogger.WriteEFSTrace("[EFS Trace] - Exiting EFS thread");

            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in StartEFSBackup :" + ex?.ToString());
            }
        }

        /// <summary>
        /// Waits without a timeout for SetIndexingCompletionStatus, and a failed indexing result
        /// ends here with no EFS backup. Otherwise the worker's WIM state is reset and DoEFSBackup
        /// runs before DoLargeEFSBackup.
        /// </summary>
        public void StartefsNormalBackup()
        {
            try
            {                
                indexer.WaitOne();
                if (!IsIndexingSuccess)
                {
                    return;
                }
                objefsbackup.ResetWimStatus();
                objefsbackup.DoEFSBackup();
                objefsbackup.DoLargeEFSBackup();
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace($"Error occurred in location : {GetType().Name}.{MethodBase.GetCurrentMethod().Name}: {ex}");
            }

        }

        /// <summary>
        /// Does nothing when no worker has been created; any exception from the worker is traced.
        /// </summary>
        public void StartEncryptedOpenFileBackup()
        {
            try
            {
                if (objefsbackup != null)
                {
                    objefsbackup.DoEncryptedOpenFileBackup();
                }                
            }
            catch(Exception ex)
            {
                IDLogger.WriteEFSTrace($"Error in StartEncryptedOpenFileBackup: {ex}");
            }
        }

        public void StartefsContextmenubackup()
        {
            try
            {
                // The consuming enumeration blocks until a path is queued, and it ends only after
                // StopEFSEnumeration completes adding and the queue is empty, so this loop lasts
                // for the whole enumeration.
                foreach (var filePath in objefsbackup.Objglobal.EfsContextMenuDumpFiles.GetConsumingEnumerable())
                {
                    // A stopped worker ends consumption, and paths still queued are left unread,
                    // but the batch collected so far is still handed off after the loop.
                    if (objefsbackup.IsStopped())
                    {
                        break;
                    }
                    IDLogger.WriteEFSTrace("[EFS Trace] [Context Menu] - Entered StartefsContextmenubackup for: " + filePath);
                    if (File.Exists(filePath))
                    {
                        string contextmenuEfsdumpfilecontent;
                        // FileShare.ReadWrite lets the file be read while another handle still has
                        // it open for writing.
                        using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                        using (var sr = new StreamReader(fs, Encoding.UTF8))
                        {
                            contextmenuEfsdumpfilecontent = sr.ReadToEnd();
                        }
                        if (!String.IsNullOrEmpty(contextmenuEfsdumpfilecontent))
                        {
                            List<BackupItem> efscontextmenufilelist;
                            efscontextmenufilelist = JsonConvert.DeserializeObject<List<BackupItem>>(contextmenuEfsdumpfilecontent);
                            if (efscontextmenufilelist != null)
                            {
                                foreach (BackupItem item in efscontextmenufilelist)
                                {
                                    // A size that does not parse leaves filesize at 0, so that
                                    // item joins the batch without adding to its total.
                                    long.TryParse(item.BackupInfo.FileSize, out long filesize);
                                    // Files at or above the worker's MaxSizeLimit are not backed
                                    // up here; they raise the error count and get a line in the
                                    // session log.
                                    if (filesize >= objefsbackup.MaxSizeLimit)
                                    {
                                        objefsbackup.Objglobal.TotalFileCnt_Err++;
                                        objefsbackup.Objutil.Write_Log("\\" + objefsbackup.ObjEngine.sProfileUser + "\\Session\\" + objefsbackup.ObjEngine.opType + "\\" + objefsbackup.ObjEngine.sSessionFile, "[" + item.BackupInfo.FilePath + "][" + Localization.LocalizationResourceManager.GetLocalizedMessage("LOG_EFS_BKP_ERROR") + "]", 2);
                                    }
                                    else
                                    {
                                        dumpfilenames.Add(item);
                                        Totalefscontextmenufilesize += filesize;
                                    }

                                    // A batch is handed off at 1000 items, or when a non-empty
                                    // batch's total reaches EFSAvailableSpace. For example, with 4
                                    // GiB available, items of 3 GiB and 1.5 GiB make 4.5 GiB, so
                                    // the pair goes out after the second item. The check also runs
                                    // after a rejected item, which changes nothing.
                                    if (dumpfilenames.Count >= 1000 ||
                                        (dumpfilenames.Count != 0 && Totalefscontextmenufilesize >= objefsbackup.Objglobal.EFSAvailableSpace))
                                    {
                                        IDLogger.WriteEFSTrace(string.Format("[EFS Trace] [Context Menu] - recieved 1000 or 2gb file so giving for efs backup :: files:{0} :: size:{1}", dumpfilenames.Count, Totalefscontextmenufilesize));
                                        // The worker gets a copy of the bag, and both fields are
                                        // reset afterwards for the next batch.
                                        objefsbackup.DoEFSContextMenuBackup(new ConcurrentBag<BackupItem>(dumpfilenames));
                                        Totalefscontextmenufilesize = 0;
                                        dumpfilenames = new ConcurrentBag<BackupItem>();
                                    }
                                }
                            }
                        }
                    }
                }
                //give the remaining files for backup
                if (dumpfilenames.Count > 0)
                {
                    IDLogger.WriteEFSTrace(string.Format("[EFS Trace] [Context Menu] - Giving the remaining files for efs backup files:{0}", dumpfilenames.Count));
                    objefsbackup.DoEFSContextMenuBackup(new ConcurrentBag<BackupItem>(dumpfilenames));
                    Totalefscontextmenufilesize = 0;
                    dumpfilenames = new ConcurrentBag<BackupItem>();
                }

            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace($"[EFS Trace] [Context Menu] - Exception in StartefsContextmenubackup: {ex}");
            }
            finally
            {
                IDLogger.WriteEFSTrace("[EFS Trace] [Context Menu] - Exited StartefsContextmenubackup");
            }
        }

        /// <summary>
        /// Marks enumeration as finished for the worker and completes adding on the dump-file
        /// queue, which lets the consuming loop in StartefsContextmenubackup end once the queue
        /// drains; the null check covers a queue that is absent.
        /// </summary>
        public void StopEFSEnumeration()
        {
            try
            {
                objefsbackup.isenumcomplete = true;
                objefsbackup.Objglobal.EfsContextMenuDumpFiles?.CompleteAdding();
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in StopEFSBackup :" + ex?.ToString());
            }
        }

        /// <summary>
        /// Cancels the token first and records a failed snapshot result. It then sets all three
        /// worker wait handles so any threads waiting on them are released, and destroys the
        /// snapshot last.
        /// </summary>
        public void StopEFSBackup()
        {
            try
            {
                cts.Cancel();
                objefsbackup.SetSnapshotCreationResult(false);

                objefsbackup.produced.Set();
                objefsbackup.EfsLargeFileConsumed.Set();
                objefsbackup.AllSmallEFSFilesAreConsumed.Set();
                objefsbackup.DestroySnapshot();
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in StopEFSBackup :" + ex?.ToString());
            }
        }

        /// <summary>
        /// Forwards a dump file with its total size, item count and open-file flag to the worker;
        /// exceptions are traced, not thrown.
        /// </summary>
        internal void AddDumpFile(string dumpfile, long TotalFileSize,int count, bool isOpenFile)
        {
            try
            {
                objefsbackup.AddDumpFile(dumpfile, TotalFileSize, count, isOpenFile);
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in AddDumpFile :" + ex?.ToString());
            }
        }

        /// <summary>
        /// Writes one batch as an indented UTF-8 JSON array to a numbered file in the context-menu
        /// folder, then queues its path for StartefsContextmenubackup.
        /// </summary>
        internal void WriteEfsContextMenudumpFiles(ConcurrentBag<BackupItem> tempBatch)
        {
            try
            {
                IDLogger.WriteEFSTrace($"[EFS Trace] [Context Menu] - Entered WriteEfsContextMenudumpFiles");
                jsonFileName = $@"EfsContextMenuDumpFile_{jsonFileCounter}.json";
                filePath = EFSTEMP_CONTEXTMENU + jsonFileName;
                // A file already carrying this number, for example from before the counter was
                // reset, is removed first.
                if (File.Exists(filePath))
                {
                    File.Delete(filePath);
                }
                string directoryPath = Path.GetDirectoryName(filePath);

                if (!Directory.Exists(directoryPath))
                {
                    Directory.CreateDirectory(directoryPath);
                }


                // FileMode.Open below needs an existing file, so an empty one is created here and
                // its handle is closed at once.
                using (var x = File.Create(filePath))
                {
                }

                IDLogger.WriteEFSTrace($"[EFS Trace] [Context Menu] - Writing " + tempBatch.Count().ToString() + " files to file : " + jsonFileName + ""); ;
                using (var fs = new FileStream(filePath, FileMode.Open, FileAccess.Write, FileShare.Read))
                using (var sw = new StreamWriter(fs, Encoding.UTF8))
                {
                    string json = JsonConvert.SerializeObject(tempBatch, Newtonsoft.Json.Formatting.Indented);
                    sw.Write(json);
                }
                // The path is queued only after the writer is disposed, so the consumer reads a
                // complete file; the counter advances only after a successful write and add.
                objefsbackup.Objglobal.EfsContextMenuDumpFiles.Add(filePath);
                Interlocked.Increment(ref jsonFileCounter);                
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace($"[EFS Trace] [Context Menu] - Error in WriteEfsContextMenudumpFiles: " + ex.Message);
            }
            finally
            {
                IDLogger.WriteEFSTrace($"[EFS Trace] [Context Menu] - Exited WriteEfsContextMenudumpFiles");
            }
        }

        internal void CleanWimFiles(GlobalType.ENGINE objEngine)
        {
            try
            {
                if (objefsbackup != null)
                {
                    objefsbackup.CleanWimFilesForEngine(objEngine);
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error in CleanWimFiles :" + ex?.ToString());
            }
        }

        /// <summary>
        /// Sets the worker's produced signal, and also its large-file signal when the dump concerns
        /// a large file; nothing happens before initialization.
        /// </summary>
        internal void NotifyEfsBackup(bool islargefile)
        {
            try
            {
                if (objefsbackup != null)
                {
                    objefsbackup.produced.Set();
                    if (islargefile)
                    {
                        objefsbackup.EfsLargeFileConsumed.Set();
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at NotifyEfsBackup : " + ex?.ToString());
            }
        }

        /// <summary>
        /// Acts only while the worker is waiting for the open-file signal. The result is stored
        /// before the signal is set, so the released waiter can read it.
        /// </summary>
        internal void NotifySnapshotCreationResult(bool result)
        {
            try
            {
                if(objefsbackup != null && objefsbackup.isWaitingOpenFileSignal)
                {
                    objefsbackup.SetSnapshotCreationResult(result);
                    objefsbackup.EncryptedOpenFileBackupSignalled.Set();
                    IDLogger.WriteEFSTrace($"[EFS Trace] - Notifying produced signal for encrypted open file backup");
                }
            }catch(Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at NotifyEncryptedOpenFileBackup : " + ex?.ToString());
            }
        }

        /// <summary>
        /// Sets the worker's AllSmallEFSFilesAreConsumed handle; it has no effect before
        /// initialization.
        /// </summary>
        internal void NotifyToStartEfsLarge()
        {
            try
            {
                if (objefsbackup != null)
                {
                    objefsbackup.AllSmallEFSFilesAreConsumed.Set();
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at NotifyToStartEfsLarge : " + ex?.ToString());
            }
        }

        /// <summary>
        /// Besides the worker's own output files, the whole context-menu JSON folder is deleted;
        /// nothing is removed before initialization.
        /// </summary>
        public void CleanOutputFiles()
        {
            try
            {
                if (objefsbackup != null)
                {
                    objefsbackup.CleanOutputFiles();
                    Util.Delete(true, EFSTEMP_CONTEXTMENU);
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at CleanOutputFiles : " + ex?.ToString());
            }
        }

        /// <summary>
        /// Returns an empty string when there is no worker or when the lookup throws.
        /// </summary>
        public string GetEFSWimTempPath()
        {
            try
            {
                if (objefsbackup != null)
                {
                    return objefsbackup.GetEFSOutputFolder();
                }

                return "";
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at GetEFSWimTempPath : " + ex?.ToString());

                return "";
            }
        }

        /// <summary>
        /// The flag is stored before the event is set, so StartefsNormalBackup reads this call's
        /// result once it is released.
        /// </summary>
        internal void SetIndexingCompletionStatus(bool isIndexingSuccess)
        {
            try
            {
                IsIndexingSuccess = isIndexingSuccess;
                indexer.Set();
            }
            catch (Exception ex)
            {
                IDLogger.WriteEFSTrace("Error at SetIndexingCompletionStatus : " + ex?.ToString());
            }
        }

        /// <summary>
        /// Returns false when there is no worker; unlike the other forwarders, this one does not
        /// catch exceptions from the worker.
        /// </summary>
        public bool DoEncryptedOpenFilesExist()
        {
            if(objefsbackup == null)
            {
                return false;
            }

            return objefsbackup.DoEncryptedOpenFilesExist();
        }

        /// <summary>
        /// Blocks without a timeout until the worker signals that the open-file backup is complete;
        /// returns at once when there is no worker.
        /// </summary>
        public void WaitForEncryptedOpenFileBackupCompletion()
        {
            if (objefsbackup != null)
            {
                objefsbackup.EncryptedOpenFileBackupCompleted.WaitOne();
            }
        }
    }
}
