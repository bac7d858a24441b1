/*
 * Tracks FileMerger instances by destination file path and copies each merger's success or failure
 * into the matching entry of objGlobal.LargeFileOperationStatus. A caller gets the shared instance
 * through Instance, calls InitializeMerging to create and start a merger, then passes finished
 * chunk paths to PushSplitFileForMerging; StopMerging and StopAll end work early. When a merger
 * raises its success or failure event, the matching handler updates the status entry and Dispose
 * then detaches both handlers from that merger. objGlobal is assigned only by InitializeMerging,
 * so the other public methods depend on it having run; every method catches its errors and writes
 * them to the large file trace instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GarviNix.Utility;
using GarviNix.AppResource;

namespace GarviNix.BackupRestore
{
    public class FileMergingManager
    {
        /// <summary>
        /// Dictionary to keep track of FileMerger objects based on their source file path
        /// </summary>
        private Dictionary<string, FileMerger> _mergeManager;

        /// <summary>
        /// Global singleton object
        /// </summary>
        private EVSGlobals objGlobal;

        /// <summary>
        /// Shared by all members for trace logging; the constructor creates it from the local path,
        /// so it exists only once Instance has been read.
        /// </summary>
        private static Util objUtil = null;

        /// <summary>
        /// Path of Application Data directory for currently loggedin user
        /// </summary>
        private string APPDATA_PATH = string.Empty;
        private string EXEPATH = string.Empty;
        private string IBCOMMON = string.Empty;
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;

        /// <summary>
        /// Class construction
        /// </summary>
        private FileMergingManager()
        {
            try
            {
                APPDATA_PATH = Util.GetLocalPath();

                objUtil = new Util(APPDATA_PATH, APPDATA_PATH);

                // Resource values are read by key once, at construction; if any step here throws,
                // the catch below runs and later fields stay unset, including _mergeManager, so
                // later calls fail and are logged.
                IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
                IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
                ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
                IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

                _mergeManager = new Dictionary<string, FileMerger>();
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in FileMergingManager_Constructor() :" + ex);
            }
        }
        private static object lockObj = new object();
        private static FileMergingManager _instance = null;

        /// <summary>
        /// Create singleton instance from the class.
        /// </summary>
        public static FileMergingManager Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each building a
                // manager.
                if (_instance == null)
                {
                    lock (lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new FileMergingManager();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Create a new object of FileMerger clas.
        /// </summary>
        /// <param name="filePath">Destination file path</param>
        /// <param name="originalFileName">Original file name</param>
        /// <param name="totalChunksCount">Total chuk size</param>
        /// <param name="sourcePath">Source file path</param>
        /// <param name="objglobal">Global object</param>
        /// <param name="maxEngines">Max engines</param>
        public void InitializeMerging(string filePath, string originalFileName, int totalChunksCount, string sourcePath, EVSGlobals objglobal, int maxEngines)
        {
            try
            {
                // Because the dictionary is cleared first, only the newest merger is tracked, and
                // Add below cannot hit a duplicate key; an earlier merger leaves the dictionary
                // without StopMerging being called, and its handlers stay attached.
                _mergeManager.Clear();

                FileMerger _merger = new FileMerger();
                _merger.FileMergingFailedEvent += new EventHandler<FileMergingFailedEventArgs>(_merger_FileMergingFailedEvent);
                _merger.FileMergingSuccededEvent += new EventHandler<FileMergingSuccededEventArgs>(_merger_FileMergingSuccededEvent);
                _mergeManager.Add(filePath, _merger);

                // StartMerging runs before objGlobal is set, so if it throws, objGlobal keeps the
                // value from an earlier call, which is null on first use.
                _merger.StartMerging(filePath, originalFileName, totalChunksCount, sourcePath, objglobal, maxEngines);
                objGlobal = objglobal;
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in InitializeMerging() :" + ex);
            }
        }

        /// <summary>
        /// Event when merging succeeded
        /// </summary>
        /// <param name="sender">object ref</param>
        /// <param name="succededFileInfo">File merger eveny objects.</param>
        private void _merger_FileMergingSuccededEvent(object sender, FileMergingSuccededEventArgs succededFileInfo)
        {
            try
            {
                // Both lookups must succeed, so an event for a path no longer in the dictionary,
                // for example after InitializeMerging cleared it, changes nothing.
                if (_mergeManager.ContainsKey(succededFileInfo.FilePath) && objGlobal.LargeFileOperationStatus.ContainsKey(succededFileInfo.FilePath))
                {
                    // Success marks both merging and the whole restore as complete before
                    // SetSuccess is called.
                    objGlobal.LargeFileOperationStatus[succededFileInfo.FilePath].IsMergingCompleted = true;
                    objGlobal.LargeFileOperationStatus[succededFileInfo.FilePath].IsRestoreCompleted = true;
                    objGlobal.LargeFileOperationStatus[succededFileInfo.FilePath].SetSuccess();
                    Dispose(succededFileInfo.FilePath);
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in _merger_FileMergingSuccededEvent() :" + ex);
            }
        }

        /// <summary>
        /// Event when merging getting failed.Set merging isFiled property.
        /// </summary>
        /// <param name="sender">object ref</param>
        /// <param name="failedFileInfo">File merger eveny objects.</param>
        void _merger_FileMergingFailedEvent(object sender, FileMergingFailedEventArgs failedFileInfo)
        {
            try
            {
                if (_mergeManager.ContainsKey(failedFileInfo.FilePath) && objGlobal.LargeFileOperationStatus.ContainsKey(failedFileInfo.FilePath))
                {
                    // Only the first failure is recorded, so a failure spot and reason already set
                    // elsewhere are not overwritten with the merging failure.
                    if (!objGlobal.LargeFileOperationStatus[failedFileInfo.FilePath].IsFailed)
                    {
                        objGlobal.LargeFileOperationStatus[failedFileInfo.FilePath].SetFailureInfo(LargeFileRestoreFailureSpot.FailedAtFileMerging, failedFileInfo.FailureReason);
                    }
                    // IsMergingCompleted is set on failure too; unlike the success path,
                    // IsRestoreCompleted is not touched.
                    objGlobal.LargeFileOperationStatus[failedFileInfo.FilePath].IsMergingCompleted = true;
                    Dispose(failedFileInfo.FilePath);
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in _merger_FileMergingFailedEvent() :" + ex);
            }
        }

        /// <summary>
        /// Stop for stopping the file merge for specific file.
        /// </summary>
        /// <param name="filepath">File name which needs to be stopped.</param>
        public void StopMerging(string filepath)
        {
            try
            {
                // The merger is stopped and its handlers detached, so once Dispose returns, no
                // success or failure event from it reaches this manager.
                if (_mergeManager.ContainsKey(filepath))
                {
                    _mergeManager[filepath].StopMerging();
                    Dispose(filepath);
                }
                // The status entry is marked complete even when no merger was registered for the
                // path; this reads objGlobal, so a call made before InitializeMerging throws and
                // is logged.
                if (objGlobal.LargeFileOperationStatus.ContainsKey(filepath))
                {
                    objGlobal.LargeFileOperationStatus[filepath].IsMergingCompleted = true;
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in StopMerging() :" + ex);
            }
        }

        /// <summary>
        /// Push downloaded spilt file path into the thread queue.
        /// </summary>
        /// <param name="filepath">Filepath.</param>
        /// <param name="splitFilePath">Spilt file path</param>
        public void PushSplitFileForMerging(string filepath, string splitFilePath)
        {
            try
            {
                // Paths with no registered merger are ignored silently.
                if (_mergeManager.ContainsKey(filepath))
                {
                    _mergeManager[filepath].PushSplitFileForMerging(splitFilePath);
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in PushSplitFileForMerging() :" + ex);
            }
        }

        public void IsSplitFileRestorePossibleOrWait(string filepath)
        {
            try
            {
                // Unlike the other lookups, this indexes the dictionary directly, so an unknown
                // path throws KeyNotFoundException, which is caught and logged.
                _mergeManager[filepath].IsSplitFileRestorePossibleOrWait();
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in IsSplitFileRestorePossibleOrWait() :" + ex);
            }
        }

        /// <summary>
        /// Dispose the object based on file name.
        /// </summary>
        /// <param name="filepath">File name information.</param>
        private void Dispose(string filepath)
        {
            try
            {
                // Only the event handlers are detached; the entry stays in _mergeManager until the
                // next InitializeMerging or StopAll clears it. Removing a newly built delegate
                // works because delegates compare equal by target and method.
                if (_mergeManager.ContainsKey(filepath))
                {
                    _mergeManager[filepath].FileMergingFailedEvent -= new EventHandler<FileMergingFailedEventArgs>(_merger_FileMergingFailedEvent);
                    _mergeManager[filepath].FileMergingSuccededEvent -= new EventHandler<FileMergingSuccededEventArgs>(_merger_FileMergingSuccededEvent);
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in Dispose() :" + ex);
            }
        }

        /// <summary>
        /// To stop all large file.
        /// </summary>
        public void StopAll()
        {
            // Enumerating while StopMerging runs is allowed because StopMerging and Dispose never
            // add or remove dictionary entries; the dictionary is cleared only after the loop.
            foreach (var item in _mergeManager)
            {
                StopMerging(item.Key);
            }
            _mergeManager.Clear();
        }
    }
}
