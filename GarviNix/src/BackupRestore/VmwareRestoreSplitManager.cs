using System;
using System.Collections.Generic;
using GarviNix.Utility;
using GarviNix.AppResource;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// This manager operates during restore process.
    /// Managing the split files getting merged on the fly and the
    /// queue containing the chunks are managed here.
    /// Also it gives the required methods to get the status of restore operation
    /// and abort/cancel a restore operation.
    /// </summary>
    internal class VmwareRestoreSplitManager
    {
        /// <summary>
        /// Singleton instance of this class
        /// </summary>
        static Util objUtil = null;
        /// <summary>
        /// Created lazily by Instance under lockObj, so every caller shares one manager and one
        /// merge dictionary.
        /// </summary>
        private static VmwareRestoreSplitManager _instance = null;

        /// <summary>
        /// Stays null until InitializeRestoreSplitManager runs, so an exception before then makes
        /// the catch blocks that set OPER_ABORT throw a NullReferenceException.
        /// </summary>
        private EVSGlobals objGlobal;

        private string APPDATA_PATH = string.Empty;
        private string EXEPATH = string.Empty;
        string IBCOMMON = string.Empty;
        string IBWINSERVERINI = string.Empty;
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;
        private string _restoreType = "Restore";
        /// <summary>
        /// Dictionary containing the instances of merge manager against to the file name
        /// </summary>
       
        private Dictionary<string, VmwareRestoreSplitGetter> _mergeManager;
        /// <summary>
        /// Private constructor
        /// </summary>
        private VmwareRestoreSplitManager() 
        {
            // If GetLocalPath throws, objUtil is still null and the catch below will throw a
            // NullReferenceException of its own.
            try
            {
                APPDATA_PATH = Util.GetLocalPath();
                objUtil = new Util(APPDATA_PATH, APPDATA_PATH);
                IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
                IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

                _mergeManager = new Dictionary<string, VmwareRestoreSplitGetter>();
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[VmwareRestoreSplitManager] : Error in VmwareRestoreSplitManager_constructor() :" + ex);
                objGlobal.OPER_ABORT = true;
            }
        }

        /// <summary>
        /// Property to retrieve singletone instance of this class
        /// </summary>
        /// 
        private static readonly object lockObj = new object();
        public static VmwareRestoreSplitManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that raced past the outer test from each
                // building one.
                if (_instance == null)
                {
                    lock (lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new VmwareRestoreSplitManager();
                        }
                    }
                }
                return _instance;
            }
        }

        public string RestoreType
        {
            get { return _restoreType; }
            set { _restoreType = value; }
        }

        /// <summary>
        /// This is to initialize the merge manager for every large file and start the merging process.
        /// The file chunks arriving during the restore process are merged on the fly and the queue
        /// holding the chunk id's will be initialized here.
        /// </summary>
        /// <param name="filePath">Unique identifier of the file</param>
        /// <param name="totalChunksCount">Number of chunks to be merged</param>
        /// <param name="DumpPath">Dump location where chunk file are stored</param>
        /// <param name="objglobal">doc instance</param>

        public void InitializeRestoreSplitManager(string filePath, int totalChunksCount, string DumpPath
            , EVSGlobals objglobal, int maxEngines,bool isIniFileRestore)
        {
            try
            {
                // Only one large file is tracked at a time, so any getter from an earlier restore
                // is dropped before the new one is added.
                _mergeManager.Clear();
                VmwareRestoreSplitGetter splitGetter = new VmwareRestoreSplitGetter();
                _mergeManager.Add(filePath, splitGetter);
                // objGlobal is assigned before the background counting loop starts, so a failure
                // inside StartSplitGetter aborts this restore's globals.
                objGlobal = objglobal;
                splitGetter.StartSplitGetter(filePath, totalChunksCount, DumpPath, objglobal, maxEngines, isIniFileRestore);
            }
            catch (Exception ex)
            {

                objUtil.WriteLargeFileTrace("[VmwareRestoreSplitManager] : Error in InitializeRestoreSplitManager() :" + ex);
                objGlobal.OPER_ABORT = true;
            }
        }


        /// <summary>
        /// This is to push the unique identifier to the queue used by merge engines
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="splitFilePath"></param>
        public void PushSplitFileForRestore(string filepath, string splitFilePath)
        {
            try
            {
                // Paths that were never initialized are ignored here, while the methods below
                // index the dictionary directly and throw KeyNotFoundException, which their catch
                // turns into OPER_ABORT.
                if (_mergeManager.ContainsKey(filepath))
                {
                    _mergeManager[filepath].PushSplitFileForRestore(splitFilePath);
                }
            }
            catch (Exception ex)
            {

                objUtil.WriteLargeFileTrace("[VmwareRestoreSplitManager] : Error in PushSplitFileForRestore() :" + ex);
                objGlobal.OPER_ABORT = true;
            }
        }

        /// <summary>
        /// This is to check if the file merging has finished
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        public bool isAllSpitsRestored(string filepath)
        {
            try
            {
                return _mergeManager[filepath].isAllSplitsRestored();
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[isAllSpitsRestored] : Error in isAllSpitsRestored() :" + ex);
                objGlobal.OPER_ABORT = true;
            }
            // Reached only after an exception, so false means either "not finished" or "lookup
            // failed".
            return false;
        }

        public string getIniFilePAth(string filepath)
        {
            try
            {
                return _mergeManager[filepath].getIniFilePAth();
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[isAllSpitsRestored] : Error in isAllSpitsRestored() :" + ex);
                objGlobal.OPER_ABORT = true;
            }
            return string.Empty;
        }

        public void IsSplitFileRestorePossibleOrWait(string filepath)
        {
            try
            {
                // This may block when the getter's bounded queue is full, holding back the calling
                // download thread until the getter takes items.
                _mergeManager[filepath].IsSplitFileRestorePossibleOrWait();
            }
            catch (Exception ex)
            {

                objUtil.WriteLargeFileTrace("[InitializeRestoreSplitManager] : Error in IsSplitFileRestorePossibleOrWait() :" + ex);
                objGlobal.OPER_ABORT = true;
            }
        }

        /// <summary>
        /// This is to clear specific queues in blocking collection.
        /// </summary>
        /// <param name="filepath"></param>
        public void ClearQueue(string filepath)
        {
            try
            {
                // Unlike the other wrappers, a failure here is only logged and does not abort the
                // operation.
                _mergeManager[filepath].ClearQueue();
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[VmwareRestoreSplitManager] : Error in ClearQueue() :" + ex);
            }
        }


    }
}
