/*
 * Runs a two-thread pipeline that sends queued backup batches to a Wi-Fi attached drive and
 * reports their progress. Callers queue UnZipDetails items, start both threads, and later set
 * Stop. The upload thread copies each batch's list file to the device and uploads every path that
 * list names with WebClient. It then records the batch in the session log and the local database
 * request queue, and deletes the list files. Before the copy, it hands the batch's output list to
 * the second thread, which raises WifiFileBackupProgress once per listed entry. Both threads share
 * sleepthread, Stop and the abort and cancel flags on EVSGlobals, and IsUnzipthreadRunning reports
 * when both have ended.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Collections.Concurrent;
using System.Threading;
using Ionic.Zip;
using GarviNix.Utility;
using GarviNix.LDB;
using System.ComponentModel;
using System.Net;
using AppResources = GarviNix.AppResource.ResourceDictionary;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Owns two worker threads and two queues. WIFIZipFiles carries batches from the Add methods to
    /// UnZipToWifiDisk, and outputparsequeue carries output list paths from UnZipToWifiDisk to
    /// ParseWifelmeRaData. Construct it, call StartUnZiptoWifiDiskThread, queue batches, then set
    /// Stop and poll IsUnzipthreadRunning.
    /// </summary>
    class WifelmeRaThread
    {
        private string APP_PATH = string.Empty;
        private string EXE_PATH = string.Empty;

        private Util objUtil;
        private EVSGlobals objGlobal;
        private bool IsSchBackup;
        private string APPLICATIONID = "";
        /// <summary>
        /// Filled by AddZipfiletoQueue and AddFilestoWebDavQueue and drained only by
        /// UnZipToWifiDisk. Each access from the upload thread and the Add methods locks this queue
        /// object.
        /// </summary>
        private Queue<UnZipDetails> WIFIZipFiles;
        /// <summary>
        /// Output list paths handed from the upload thread to the parse thread, in the order their
        /// batches were dequeued.
        /// </summary>
        private Queue<string> outputparsequeue;
        /// <summary>
        /// Pause in milliseconds between progress events in ParseWifelmeRaData. It starts at 200,
        /// and either thread sets it to 50 while handling a batch. After that, 100 log lines take
        /// at least 5 seconds to report instead of 20.
        /// </summary>
        private int sleepthread = 200;
        private GlobalType.StructParams STRUCT_PARAM;
        public event WifiFileBackupProgressHandler WifiFileBackupProgress;
        /// <summary>
        /// Handlers run on the parse thread, not on the caller's thread, once for each non-empty
        /// line of an output list.
        /// </summary>
        public delegate void WifiFileBackupProgressHandler(string xmloutdata, EVSGlobals objGlobal, string calledfrom, string profile, bool IsSchBackup);
        
        private Thread UnZiptoWifiThread;
        private Thread parseprgsfile; 
       
        string MPCName = string.Empty;

        /// <summary>
        /// Creates both threads without starting them. IsSchBackup is true when OpName equals
        /// "schbackup" ignoring case, and that flag goes out with every progress event.
        /// </summary>
        public WifelmeRaThread(GlobalType.StructParams STRUCT_PARAMS, EVSGlobals objGlobal,string mpcname)
        {
            APP_PATH = STRUCT_PARAMS.sAppDataPath;
            EXE_PATH = STRUCT_PARAMS.sExePath;
            WIFIZipFiles = new Queue<UnZipDetails>();
            outputparsequeue = new Queue<string>();
            APPLICATIONID = AppResources.Resources.GetResource("Id");
            UnZiptoWifiThread = new Thread(() => UnZipToWifiDisk(STRUCT_PARAMS.sPortablePath));
            parseprgsfile = new Thread(() => ParseWifelmeRaData());
            this.STRUCT_PARAM = STRUCT_PARAMS;
            this.objGlobal = objGlobal;
            this.IsSchBackup = (STRUCT_PARAMS.OpName.ToLowerInvariant() == "schbackup");
            objUtil = new Util(APP_PATH, EXE_PATH, STRUCT_PARAMS.sProfileUser);
            MPCName = mpcname;
        }

        /// <summary>
        /// The attribute is metadata only; the property starts false because that is the default
        /// for bool. Setting it true lets each thread end once its queue check finds nothing left.
        /// </summary>
        [DefaultValue(false)]
        public bool Stop { get; set; }

        /// <summary>
        /// Thread.Start throws if a thread was already started, so this can be called only once per
        /// instance.
        /// </summary>
        public void StartUnZiptoWifiDiskThread()
        {
            UnZiptoWifiThread.Start();
            parseprgsfile.Start();
        }
        /// <summary>
        /// Errors here are traced, not thrown, so the caller gets no signal that the batch was not
        /// queued.
        /// </summary>
        public void AddZipfiletoQueue(UnZipDetails zipfiledetails)
        {
            try
            {
                lock (WIFIZipFiles)
                {
                    WIFIZipFiles.Enqueue(zipfiledetails);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("AddZipfiletoQueue: " + ex.Message);
            }
        }

        /// <summary>
        /// Upload-thread loop. It polls every 5 ms, takes one batch at a time, and runs copy,
        /// upload, bookkeeping and cleanup for that batch in that order. An abort or cancel ends
        /// the loop at once and leaves any queued batches unprocessed.
        /// </summary>
        private void UnZipToWifiDisk(string sPortablePath)
        {
            string fileToCopyPath = string.Empty;
            string sDest = sPortablePath;          
            while (true)
            {
                if (objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL)
                {
                    break;
                }
                try
                {
                    // Exit only when Stop is set and the queue has been drained. Batches queued
                    // before Stop are still processed. The Queue<T> is shared between threads, so
                    // Count and Dequeue here and Enqueue are taken under a lock on the queue.
                    bool bQueueEmpty;
                    lock (WIFIZipFiles)
                    {
                        bQueueEmpty = WIFIZipFiles.Count == 0;
                    }
                    if (bQueueEmpty && Stop)
                    {
                        break;
                    }
                    if (!bQueueEmpty)
                    {
                        UnZipDetails cZipDet;
                        lock (WIFIZipFiles)
                        {
                            cZipDet = WIFIZipFiles.Dequeue();
                        }
                        fileToCopyPath = cZipDet.zipPath;

                        if (!string.IsNullOrEmpty(fileToCopyPath))
                        {
                            // The name keeps its leading backslash, so sDest + fileName later
                            // names the copy on the device; "C:\tmp\b1.zip" gives "\b1.zip". A
                            // path with no backslash makes Substring throw, and the outer catch
                            // traces it after the batch has already left the queue.
                            string fileName = fileToCopyPath.Substring(fileToCopyPath.LastIndexOf("\\"));                           
                            
                            // The output list is queued before the copy and upload, so the parse
                            // thread can report progress while this batch is still being sent.
                            lock (outputparsequeue)
                            {
                                outputparsequeue.Enqueue(cZipDet.outputfilepath);
                            }
                            
                            objUtil.Write_Trace("WIFI Copy Start: " + DateTime.Now.ToString());
                            objUtil.CopyToWiFiDevice(fileToCopyPath, fileName, sDest);
                            objUtil.Write_Trace("WIFI Copy End: " + DateTime.Now.ToString());

                            // A true result means the list file was read to its end, even if some
                            // uploads failed. Only then are the session log and database request
                            // written.
                            if (ExtractZipFile(fileToCopyPath, (sDest + objUtil.GetCompName(STRUCT_PARAM.sUsername) + "\\")))
                            {
                                try
                                {
                                    sleepthread = 50;
                                    objUtil.Write_Trace("ExtractZipFile completed:"+ sleepthread);
                                    // The DB rename, the session-log append, the LDB insert and
                                    // the deletion of the source files all sit in one catch. If
                                    // any step throws, the steps after it are skipped and the
                                    // error is traced.
                                    Util.RenameIBTFileForMerge(STRUCT_PARAM.sPortablePath + "\\LDBNEW\\", cZipDet.WiFiTempDBPath);

                                    // export file list
                                    string sData = string.Empty;
                                    // The session log text comes from a sibling of the output list
                                    // with .txt replaced by .log. For example, "C:\run\list_3.txt"
                                    // gives "list_3.log", read from "C:\run\".
                                    string OutFile = Path.GetFileName(cZipDet.outputfilepath.Replace(".txt",".log"));
                                    objUtil.Read_File(Path.GetDirectoryName(cZipDet.outputfilepath) + "\\", OutFile, ref sData);
                                    // APP_PATH is joined here without a separator, so it must
                                    // already end in a backslash.
                                    objUtil.Write_Log_Bulk(APP_PATH + "IBCOMMON\\" + STRUCT_PARAM.sProfileUser + "\\Session\\" + STRUCT_PARAM.sOpType + "\\", STRUCT_PARAM.sSessionFile, sData);

                                    //Insert into LDB
                                    DBInsert eng = new DBInsert(cZipDet.objEngine.sUsername,
                                                cZipDet.objEngine.sProfileUser,
                                                DedupUtility.DBOpType.LOCALDB_INSERT,
                                               string.Empty,
                                               cZipDet.objEngine.bIsLocalBackup,
                                               cZipDet.objEngine.sBksetName,
                                                cZipDet.dbrecords, false, false,
                                                MPCName ,false);
                                    eng.BkpStatus = "0";
                                    ManageDBWrapper.Instance.EnqueueRequest(eng);

                                    // The local list file and its device copy are removed only
                                    // after the steps above succeed. If an earlier step throws,
                                    // both files stay in place.
                                    Util.DeleteFileEx(fileToCopyPath);
                                    Util.DeleteFileEx(sDest + fileName);
                                }
                                catch (Exception ex)
                                {
                                    objUtil.Write_Trace("UnZipToWifiDisk post-upload: " + ex.ToString());
                                }

                            }
                            else
                            {
                                // When the list cannot be read, its files are still deleted, but
                                // nothing goes to the session log or the database queue.
                                sleepthread = 50;
                                objUtil.Write_Trace("ExtractZipFile1 completed:" + sleepthread);
                                Util.DeleteFileEx(fileToCopyPath);
                                Util.DeleteFileEx(sDest + fileName);
                            }                            
                        }

                    }                    
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace(ex.ToString());
                }
                // This short pause keeps the loop from spinning while the queue is empty.
                Thread.Sleep(5);

            }           
        }


        /// <summary>
        /// Despite the name, nothing is unzipped here: the file is read as a Unicode (UTF-16) text
        /// list with one local path per line, and each line is uploaded on its own. It returns true
        /// once the list is fully read, even if individual uploads fail; only files whose upload
        /// succeeds are counted.
        /// </summary>
        public bool ExtractZipFile(string sFileName, string sExtrractPath)
        {
            StreamReader reader = null;
            FileStream fs = null;
            string Path = string.Empty;
            try
            {
                try
                {
                    // An empty name, a null name or a missing file returns false without
                    // contacting the device; File.Exists returns false for null.
                    if ((sFileName != "") && (File.Exists(sFileName)))
                    {
                        fs = File.Open(sFileName, FileMode.Open, FileAccess.Read, FileShare.Read);
                        if (fs != null)
                        {
                            reader = new StreamReader(fs, Encoding.Unicode);
                            // An empty list skips both reads and still returns true, so the caller
                            // records the batch with nothing uploaded.
                            if (reader.EndOfStream == false)
                            {
                                Path = reader.ReadLine();
                                if (!string.IsNullOrEmpty(Path))
                                {
                                    bool bUploaded = this.UploadFile(Path, sExtrractPath);
                                    // The file counts as a success when its upload succeeded and
                                    // its path does not end in "_.chk". Checkpoint files are
                                    // uploaded but never counted.
                                    if (bUploaded && !string.IsNullOrEmpty(Path) && !Path.EndsWith("_.chk"))
                                    {
                                        objGlobal.TotalFileCnt_Succ++;
                                    }
                                    Path = string.Empty;
                                }

                                // The first line is handled above; this loop reads the remaining
                                // lines until the stream ends, skipping blank ones.
                                do
                                {
                                    Path = reader.ReadLine();
                                    if (!string.IsNullOrEmpty(Path))
                                    {
                                        bool bUploadedNext = this.UploadFile(Path, sExtrractPath);
                                        if (bUploadedNext && !string.IsNullOrEmpty(Path) && !Path.EndsWith("_.chk"))
                                        {
                                            objGlobal.TotalFileCnt_Succ++;
                                        }
                                        Path = string.Empty;
                                    }

                                } while (reader.EndOfStream == false);

                            }
                            reader.Close(); reader.Dispose();
                            fs.Close(); fs.Dispose();
                            return true;
                        }
                        else
                        {
                            if (fs != null)
                            {
                                fs.Close(); fs.Dispose();
                            }
                        }

                    }
                    else
                    {
                        if (fs != null)
                        {
                            fs.Close(); fs.Dispose();
                        }
                    }
                    return false;
                }
                catch (Exception exInner)
                {
                    objUtil.Write_Trace("Error in ExtractZipFile list: " + exInner.ToString());
                    if (reader != null)
                    {
                        reader.Close(); reader.Dispose();
                    }
                    if (fs != null)
                    {
                        fs.Close(); fs.Dispose();
                    }
                }
                // This is reached only when the inner catch has handled an error partway through
                // the list. After the pause it returns false, so the caller does not record the
                // batch in the database.
                Thread.Sleep(1000);            
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ExtractZipFile: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Parse-thread loop. It takes one output list path at a time and reads that file as UTF-8,
        /// splitting it into lines. It raises the progress event for each line, pausing sleepthread
        /// ms between lines. It ends on abort or cancel, or once Stop is set and both queues are
        /// empty. Any exception ends the thread after tracing.
        /// </summary>
        void ParseWifelmeRaData()
        {
            string logdatapath = string.Empty;
            string logdataname = string.Empty;
            string logdata = string.Empty;
            try
            {

                while (true)
                {
                    if (objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL)
                    {
                        break;
                    }
                    // Both queues must be empty before the thread ends. A batch still waiting in
                    // WIFIZipFiles will add one more output list.
                    if (outputparsequeue.Count == 0 && Stop)
                    {
                        if (WIFIZipFiles.Count == 0)
                        {
                            break;
                        }
                    }

                    if (outputparsequeue.Count > 0)
                    {
                        sleepthread = 50;
                        string outputlogpath;
                        lock (outputparsequeue)
                        {
                            outputlogpath = outputparsequeue.Dequeue();
                        }
                        logdatapath = Path.GetDirectoryName(outputlogpath);
                        logdataname = Path.GetFileName(outputlogpath);
                        // A failed read or an empty file drops this path after tracing; the path
                        // is not queued again.
                        if (Util.FileReadLineAll(logdatapath + "\\", logdataname, false, Encoding.UTF8, 0, ref logdata) && !string.IsNullOrEmpty(logdata))
                        {
                            // CR and LF both split lines and empty entries are removed, so
                            // "a\r\nb\r\n" yields exactly "a" and "b".
                            string[] fileslistinlog = logdata.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                            foreach (string logfile in fileslistinlog)
                            {
                                if (WifiFileBackupProgress != null)
                                {
                                    WifiFileBackupProgress.Invoke(logfile, objGlobal, STRUCT_PARAM.sCalledFrom, STRUCT_PARAM.sProfileUser, IsSchBackup);
                                }

                                Thread.Sleep(sleepthread);

                                // This break leaves only the current list; the outer loop then
                                // sees the same flags and ends.
                                if (objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL)
                                {
                                    break;
                                }
                            }
                        }
                        else
                        {
                            objUtil.Write_Trace("ParseWifelmeRaData read fail: " + logdatapath + "\\" + logdataname);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ParseWifelmeRaData: " + ex.Message);
            }
        }

        /// <summary>
        /// True while either worker is alive, so callers can wait for both to finish after setting
        /// Stop. Before StartUnZiptoWifiDiskThread is called it returns false, because threads that
        /// have not started are not alive.
        /// </summary>
        public bool IsUnzipthreadRunning()
        {
            try
            {
                if (UnZiptoWifiThread.IsAlive || parseprgsfile.IsAlive)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("GetUnzipthreadStatus: " + ex.Message);
                return false;
            }
        }


        /// <summary>
        /// Feeds the same queue as AddZipfiletoQueue, so batches from both methods take the same
        /// copy-and-upload path.
        /// </summary>
        public void AddFilestoWebDavQueue(UnZipDetails zipfiledetails)
        {
            try
            {
                lock (WIFIZipFiles)
                {
                    WIFIZipFiles.Enqueue(zipfiledetails);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("AddZipfiletoQueue: " + ex.Message);
            }
        }

        /// <summary>
        /// Uploads one local file with WebClient, using the user name and password from
        /// objUtil.GetWifiDetails. The remote name is the part of sFilePath from the application's
        /// marker folder onward, passed through Util.ConvertToUnixPath and appended to the base
        /// URI. Any failure is traced and returns false.
        /// </summary>
        public bool UploadFile(string sFilePath, string sDestPath)
        {
            MapDetails cMapDetails = objUtil.GetWifiDetails();
            WebClient client = new WebClient();
            string sBaseUri = "http://10.10.10.254/data/UsbDisk1/Volume1/";
            // Where the device answers at another address, the setting WifiDriveUri names it.
            if (!string.IsNullOrEmpty(AppResources.Resources.GetResource("WifiDriveUri")))
                sBaseUri = AppResources.Resources.GetResource("WifiDriveUri");
            string sUri = string.Empty;
            string sFolderName = string.Empty;

            client.Credentials = new NetworkCredential(cMapDetails.UserName, cMapDetails.Password);
            try
            {
                // Ids "1" and "4" select different marker folders. If the marker is absent,
                // IndexOf gives -1, Substring throws, and the catch returns false. For id "4",
                // "D:\x\ElmeRaLocal\a\f.dat" keeps "ElmeRaLocal\a\f.dat".
                if (APPLICATIONID == "1")
                {
                    sFolderName = sFilePath.Substring(sFilePath.IndexOf("BriveDorLocal"));
                }
                else if (APPLICATIONID == "4")
                {
                    sFolderName = sFilePath.Substring(sFilePath.IndexOf("ElmeRaLocal"));
                }
                sFolderName = Util.ConvertToUnixPath(sFolderName);
                sUri = sBaseUri + sFolderName;

                client.UploadFile(sUri, WebRequestMethods.File.UploadFile, sFilePath);

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("UploadFile - WebDav: " + ex.ToString());
                return false;
            }
            return true;
        }

    }

    /// <summary>
    /// One queued batch. zipPath names the UTF-16 list of files to upload, and outputfilepath names
    /// the UTF-8 list read for progress events; its .log sibling goes to the session log.
    /// WiFiTempDBPath names the database file renamed for merge, and dbrecords with objEngine
    /// supply the local database insert.
    /// </summary>
    public class UnZipDetails
    {
        public string zipPath { get; set; }
        public string outputfilepath { get; set; }
        public string WiFiTempDBPath { get; set; }
        public List<RecordDetails> dbrecords { get; set; }
        public GlobalType.ENGINE objEngine { get; set; }
    }
}
