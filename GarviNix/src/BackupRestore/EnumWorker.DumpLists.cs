using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using GarviNix.AppResource;
using GarviNix.EFS;
using GarviNix.MFTEnumeration;
using GarviNix.Utility;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Enumeration thread of a backup or restore job: it walks the items of the job's backup set
    /// and writes the paths, in batches, to dump files ("file1", "file2", ... and their "zipfile",
    /// "openfile" and "webdavfile" kinds) in the job's dump folder. The engine threads pick the
    /// finished dumps up by name while the walk goes on.
    /// </summary>
    public partial class EnumWorker
    {
        private const string LONG_FILE_HEADER = @"\\?\";

        private readonly string APPDATA_PATH;
        private readonly string EXEPATH;
        private readonly string IBCOMMON;
        private readonly string IBWINIDRIVEINI;
        private readonly string ELMERAIDRIVE;
        private readonly string IBIDOFFICE365BKSET;
        private readonly string IBIDOFFICE365BACKUP;
        private readonly string IBIDDISKIMAGEDATA;

        private int FILE_DUMP_SET = 500;
        private DriveConnectionType portableType;

        private volatile bool THREAD_ENUM_STOP;
        private volatile bool THREAD_FILE_DUMP_ZIP;
        private long THREAD_FILE_DUMP_CNT, THREAD_FILE_DUMP_CNT_ZIP, THREAD_FILE_DUMP_CNT_OPEN, THREAD_FILE_DUMP_CNT_WEBDAV;

        private long nTempFileCount, nTempZIPFileCnt, nTempOpnFileCnt;
        private long nFileIdx, nZIPFileIdx, nOpenFileIdx, nWebDavFileIdx;
        private StringBuilder strFileListEven = new StringBuilder(), strFileListOdd = new StringBuilder();
        private StringBuilder strZIPFileListEven = new StringBuilder(), strZIPFileListOdd = new StringBuilder();
        private string strOpenFileList = string.Empty;
        private string strPrevDrive = string.Empty;
        private bool useVSS;

        private readonly List<string> lstDumpFiles = new List<string>();

        public EnumWorker(string sAppDataPath, string sExePath)
        {
            APPDATA_PATH = sAppDataPath;
            EXEPATH = sExePath;
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBIDOFFICE365BKSET = ResourceDictionary.Resources.GetResource("IBIDOFFICE365BKSET");
            IBIDOFFICE365BACKUP = ResourceDictionary.Resources.GetResource("IBIDOFFICE365BACKUP");
            IBIDDISKIMAGEDATA = ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA");
        }

        public bool IsThreadComplete { get; private set; }
        public bool IsEThEmptySet { get; private set; }
        public bool IsEThOpenFile { get { return Interlocked.Read(ref THREAD_FILE_DUMP_CNT_OPEN) > 0; } }
        public bool IsEThZipFile { get { return THREAD_FILE_DUMP_ZIP; } }

        // Number of the last dump written of each kind; a dump counts once its file is complete.
        public long EThFileDmpCnt { get { return Interlocked.Read(ref THREAD_FILE_DUMP_CNT); } }
        public long EThFileCurrentDmpCnt { get { return EThFileDmpCnt; } }
        public long EThZIPFileDmpCnt { get { return Interlocked.Read(ref THREAD_FILE_DUMP_CNT_ZIP); } }
        public long EThZipFileCurrentDmpCnt { get { return EThZIPFileDmpCnt; } }
        public long EThOpenFileDmpCnt { get { return Interlocked.Read(ref THREAD_FILE_DUMP_CNT_OPEN); } }
        public long EThOpenFileCurrentDmpCnt { get { return EThOpenFileDmpCnt; } }
        public long EThWebDavDmpCnt { get { return Interlocked.Read(ref THREAD_FILE_DUMP_CNT_WEBDAV); } }
        public long EThWebDavCurrentDmpCnt { get { return EThWebDavDmpCnt; } }

        /// <summary>
        /// Names of the dump files written so far.
        /// </summary>
        public List<string> GetDumpList()
        {
            lock (lstDumpFiles)
                return new List<string>(lstDumpFiles);
        }

        /// <summary>
        /// Starts the walk of the job's backup set (objEngine.sBksetFile) on its own thread. For a
        /// restore the set lists server paths, which are dumped as they are.
        /// </summary>
        public void LaunchEnumThread(EVSGlobals objGlobal, GlobalType.SearchMethods strucSearch, GlobalType.RenameDetail strucRename,
            GlobalType.OperationTypes strucOptType, EVSOperations objExecute, GlobalType.ENGINE objEngine, string searchCriteria,
            string sOptype, CreateFileLink objFileLinkCreation, object param)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH, objEngine.sProfileUser);
            string dumpFolder = APPDATA_PATH + objEngine.sIBTemp + "\\" + objEngine.sDumpPath + "\\";
            Directory.CreateDirectory(dumpFolder);

            List<string> items = new List<string>();
            objUtil.ReadBackupSetData(objEngine.sUsername, "", ref items, objEngine.sBksetFile, true);
            items = items.Where(item => !string.IsNullOrWhiteSpace(item)).ToList();
            IsThreadComplete = false;
            if (items.Count == 0)
            {
                IsEThEmptySet = true;
                IsThreadComplete = true;
                return;
            }

            string usevss = string.Empty;
            objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "USEVSS", ref usevss);
            useVSS = string.IsNullOrEmpty(usevss) || usevss == "1";
            bool isRestore = (sOptype ?? string.Empty).ToLowerInvariant().Contains("restore");

            Thread enumThread = new Thread(() =>
            {
                try
                {
                    foreach (string item in items)
                    {
                        if (THREAD_ENUM_STOP || objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL)
                            break;
                        if (isRestore)
                        {
                            AddRestoreItem(item.Trim(), objEngine, dumpFolder);
                            continue;
                        }
                        string path = item.Trim();
                        bool isFile = File.Exists(path);
                        string parent = Path.GetDirectoryName(path.TrimEnd('\\')) ?? string.Empty;
                        string srcPath = parent.Length > 0 ? Util.ConvertToUnixPath(parent).TrimEnd('/') + "/" : string.Empty;
                        EnumerateFolder(objGlobal, isFile ? path : path.TrimEnd('\\'), searchCriteria, isFile, objEngine, srcPath, objEngine.sDestPath, string.Empty, false);
                    }
                    // Items of the set that are gone are told in the session log.
                    foreach (string missing in objGlobal.HSH_FILE_FOLDER_NOT_FOUND)
                    {
                        objGlobal.FILE_FOLDER_NOT_FOUND = true;
                        if (!objEngine.bNoLog)
                            objUtil.Write_Log("\\" + objEngine.sProfileUser + "\\Session\\" + objEngine.opType + "\\" + objEngine.sSessionFile, "[" + missing + "]" + MKeys.MSG_LOG_PATH_NOT_FOUND, objUtil.LogType.ERROR_LOG);
                    }
                    FlushLists(objGlobal, objEngine, dumpFolder, isRestore);
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("Error in EnumWorker.LaunchEnumThread. Reason: " + ex);
                }
                finally
                {
                    IsThreadComplete = true;
                }
            }) { IsBackground = true, Name = "EnumWorker" };
            enumThread.Start();
        }

        private void AddRestoreItem(string item, GlobalType.ENGINE objEngine, string dumpFolder)
        {
            strFileListEven.Append(item).Append(Environment.NewLine);
            if (++nTempFileCount == FILE_DUMP_SET * 2)
                FlushRestoreList(objEngine, dumpFolder);
        }

        private void FlushRestoreList(GlobalType.ENGINE objEngine, string dumpFolder)
        {
            // Restores from a Wi-Fi drive go through WebDAV.
            if (portableType == DriveConnectionType.WifiMap)
            {
                if (DumpFileEnumerationList(dumpFolder, "webdavfile", strFileListEven.ToString(), ref nWebDavFileIdx))
                    Interlocked.Exchange(ref THREAD_FILE_DUMP_CNT_WEBDAV, nWebDavFileIdx);
            }
            else if (DumpFileEnumerationList(dumpFolder, "file", strFileListEven.ToString(), ref nFileIdx))
                Interlocked.Exchange(ref THREAD_FILE_DUMP_CNT, nFileIdx);
            strFileListEven.Clear();
            nTempFileCount = 0;
        }

        /// <summary>
        /// Writes what is left in the lists once the walk ends.
        /// </summary>
        private void FlushLists(EVSGlobals objGlobal, GlobalType.ENGINE objEngine, string dumpFolder, bool isRestore)
        {
            if (isRestore)
            {
                FlushRestoreList(objEngine, dumpFolder);
                return;
            }
            foreach (StringBuilder list in new[] { strFileListEven, strFileListOdd })
            {
                if (DumpFileEnumerationList(dumpFolder, "file", list.ToString(), ref nFileIdx))
                    InsertNoMirrorSrc(objGlobal, string.Empty, objEngine.sDestPath, "file" + nFileIdx, false);
                list.Clear();
            }
            Interlocked.Exchange(ref THREAD_FILE_DUMP_CNT, nFileIdx);

            foreach (StringBuilder list in new[] { strZIPFileListEven, strZIPFileListOdd })
            {
                if (DumpFileEnumerationList(dumpFolder, "zipfile", list.ToString(), ref nZIPFileIdx))
                    THREAD_FILE_DUMP_ZIP = true;
                list.Clear();
            }
            Interlocked.Exchange(ref THREAD_FILE_DUMP_CNT_ZIP, nZIPFileIdx);

            // Each '<' starts a new group of open files (a new drive, or every 500 files).
            foreach (string group in strOpenFileList.Split(new[] { '<' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (DumpFileEnumerationList(dumpFolder, "openfile", group, ref nOpenFileIdx))
                    Interlocked.Exchange(ref THREAD_FILE_DUMP_CNT_OPEN, nOpenFileIdx);
            }
            strOpenFileList = string.Empty;
        }

        /// <summary>
        /// Writes a non-empty list as the next dump of its kind (prefix + number) and records it.
        /// Returns false when there was nothing to write.
        /// </summary>
        private bool DumpFileEnumerationList(string dumpFolder, string prefix, string content, ref long index)
        {
            if (string.IsNullOrWhiteSpace(content))
                return false;
            lock (lstDumpFiles)
            {
                long next = index + 1;
                Directory.CreateDirectory(dumpFolder);
                File.WriteAllText(dumpFolder + prefix + next, content, new UTF8Encoding(false));
                index = next;
                lstDumpFiles.Add(prefix + next);
            }
            return true;
        }

        /// <summary>
        /// Remembers, per dump, the source root that is cut from its paths when the transfer does
        /// not mirror full paths (mapped drives included).
        /// </summary>
        private void InsertNoMirrorSrc(EVSGlobals objGlobal, string sCurrentSrcPath, string sDestPath, string sDumpFileName, bool bMapped)
        {
            if (!objGlobal.NO_MIRROR_TRF && !bMapped)
                return;
            lock (objGlobal.HSH_SRC_NO_MIRROR.SyncRoot)
                objGlobal.HSH_SRC_NO_MIRROR[sDumpFileName] = sCurrentSrcPath;
        }

        /// <summary>
        /// Machine backup metadata (upload type 6) goes under the IDMachineBackup folder.
        /// </summary>
        private string GetACLUploadPath(string sPath, string sUserName, bool bIsLocalBackup)
        {
            return "/IDMachineBackup" + (sPath.StartsWith("/") ? sPath : "/" + sPath);
        }

        private bool CheckforExclude(EVSGlobals objGlobal, string sPath, bool bIsFolder, string sOpName)
        {
            if ((sOpName ?? string.Empty).ToLowerInvariant().Contains("restore"))
                return false;
            // Within an AI assistant's data folders its own exclusions apply too.
            string native = sPath.Replace('\\', Path.DirectorySeparatorChar).TrimEnd(Path.DirectorySeparatorChar);
            return ExcludedItems.Instance.IsExcluded(sPath) || AiAssistantPathScanner.GetRegisteredProviderNames().Any(provider =>
                AiAssistantPathScanner.IsAiAssistantPath(provider, native) && AiAssistantPathScanner.IsExcludedItem(provider, native));
        }

        /// <summary>
        /// True for a file another program holds open when open-file (VSS) backup is on; such files
        /// go to the open-file dumps. With it off, the file is reported through
        /// isForcedRetryOpenFile and left out.
        /// </summary>
        private bool CheckforOpenFile(EVSGlobals objGlobal, string sPath, string sDrive, bool bMapped, string sBksetName, ref bool isForcedRetryOpenFile)
        {
            try
            {
                using (new FileStream(sPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    return false;
            }
            catch (IOException)
            {
                if (useVSS && !bMapped)
                    return true;
                isForcedRetryOpenFile = true;
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                isForcedRetryOpenFile = true;
                return false;
            }
        }

        /// <summary>
        /// Files an encrypted-file (EFS) backup could not handle are left for the engine to report.
        /// </summary>
        public void Objefsbackup_EfsBackupFailedEvent(object sender, EFSFailedEventArgs e)
        {
            if (e.utilobj != null)
                e.utilobj.Write_Trace("[EFS Trace] - EFS backup failed for " + (e.FilesList == null ? 0 : e.FilesList.Count) + " file(s)");
            if (e.objglobal != null && e.FilesList != null)
                e.objglobal.TotalFileCnt_Err += e.FilesList.Count;
        }

        /// <summary>
        /// Encrypted files exported by the EFS backup join the normal (or open-file) dumps.
        /// </summary>
        public void Objefsbackup_dumpfilesevent(object sender, EFSBackupEventArgs e)
        {
            if (e.FilesList == null || e.FilesList.Count == 0)
                return;
            string dumpFolder = APPDATA_PATH + e.objengine.sIBTemp + "\\" + e.objengine.sDumpPath + "\\";
            string content = string.Join(Environment.NewLine, e.FilesList.Select(item => Util.ConvertToUnixPath(item.BackupInfo.FilePath))) + Environment.NewLine;
            if (e.isOpenFile)
            {
                if (DumpFileEnumerationList(dumpFolder, "openfile", content, ref nOpenFileIdx))
                    Interlocked.Exchange(ref THREAD_FILE_DUMP_CNT_OPEN, nOpenFileIdx);
            }
            else if (DumpFileEnumerationList(dumpFolder, "file", content, ref nFileIdx))
                Interlocked.Exchange(ref THREAD_FILE_DUMP_CNT, nFileIdx);
        }
    }
}
