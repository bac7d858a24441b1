/*
 * Coordinates the splitting of one large file into slices for backup, through a single shared
 * instance. StartSplitting discards any earlier entry, stores a new controller under the file
 * path, attaches handlers to its splitter, sets up the splitter and slicing manager, and then
 * starts splitting. Each split file reported by the splitter is queued in the slicing manager and
 * counted. When the count reaches the expected total, or when splitting fails or is stopped, the
 * file's status is marked as splitting-completed and the handlers are detached. Callers check
 * IsSplitFileBackupPossibleOrWait, take slices with GetSplitFiles and drop them with
 * RemoveSplitFile; every public method logs exceptions instead of throwing them.
 */
using System;
using System.Collections.Generic;

namespace GarviNix.BackupRestore
{
    public class FileSplittingManager : IFileSplittingManager
    {
        /// <summary>
        /// Local application path that the constructor passes as both arguments of the Util tracer.
        /// </summary>
        private string APPDATA_PATH = string.Empty;

        /// <summary>
        /// Tracer shared by every catch block in the class; it is created in the constructor.
        /// </summary>
        private static GarviNix.Utility.Util objUtil = null;
        private static object lockObj = new object();
        private static IFileSplittingManager _instance = null;
        private GarviNix.Utility.EVSGlobals objGlobal;
        /// <summary>
        /// Controllers keyed by master file path. StartSplitting clears the map before adding, so
        /// it holds at most one entry. Dispose does not remove that entry, so it stays until the
        /// next StartSplitting or StopAll.
        /// </summary>
        private Dictionary<string, FileSplittingController> _splitManager;

        /// <summary>
        /// Private, so the only way to create an instance is through Instance.
        /// </summary>
        private FileSplittingManager()
        {
            try
            {
                APPDATA_PATH = GarviNix.Utility.Util.GetLocalPath();
                objUtil = new Utility.Util(APPDATA_PATH, APPDATA_PATH);
                _splitManager = new Dictionary<string, FileSplittingController>();
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in FileSplittingManager_Constructor() :" + ex);
            }
        }

        /// <summary>
        /// Double-checked locking: the outer check skips the lock once the instance exists, and the
        /// inner check stops two racing threads from each creating one.
        /// </summary>
        public static IFileSplittingManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new FileSplittingManager();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// The order matters: handlers are attached and the controller is stored before SplitFiles
        /// runs, so events raised during splitting find their entry. objGlobal is kept for the
        /// handlers, which update its LargeFileOperationStatus.
        /// </summary>
        public void StartSplitting(string filepath, int splitFilesCount, int _maxEnginesCount, int chunkSize, GarviNix.Utility.EVSGlobals _objGlobal)
        {
            try
            {
                objGlobal = _objGlobal;

                // Drops any previous file's controller, so only the newest file is tracked.
                _splitManager.Clear();                
                FileSplittingController _fileSplittingController = new FileSplittingController();                
                _fileSplittingController._fileSplitter.FileSplittingFailedEvent += _fileSplitter_FileSplittingFailedEvent;
                _fileSplittingController._fileSplitter.SplitFileFoundEvent += _fileSplitter_SplitFileFoundEvent;

                // SplitFilesCount is the target that the found-file handler compares against to
                // detect completion.
                _fileSplittingController.SplitFilesCount = splitFilesCount;
                _fileSplittingController.SplitEnginesCount = _maxEnginesCount;
                _splitManager.Add(filepath, _fileSplittingController);
                _fileSplittingController._fileSplitter.InitializeFileSplitter(_objGlobal, chunkSize);
                // The slicing manager is only initialized for a positive engine count; for zero or
                // a negative count this step is skipped and the skip is logged.
                if (_maxEnginesCount > 0)
                    _fileSplittingController._slicingManager.InitializeSlicingManager(_maxEnginesCount);
                else
                    objUtil.WriteLargeFileTrace("[FileSplittingManager] : We are ignoring the Reinitialization for Blocking Collection as the _maxEnginesCount =" + _maxEnginesCount);
                _fileSplittingController._fileSplitter.SplitFiles(filepath, _maxEnginesCount);
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in InitializeMerging() :" + ex);
            }
        }

        /// <summary>
        /// Events for paths not in the map are ignored. Example: with SplitFilesCount 4, the fourth
        /// event raises CompletedSplitFilesCount to 4, which equals the target. The status is then
        /// marked completed and the handlers are detached.
        /// </summary>
        private void _fileSplitter_SplitFileFoundEvent(object sender, SplitFileFoundEventArgs splitFileInfo)
        {
            try
            {
                if (_splitManager.ContainsKey(splitFileInfo.MasterFilePath))
                {
                    // The slice is queued before it is counted, so it can already be pulled when
                    // completion is signalled.
                    _splitManager[splitFileInfo.MasterFilePath]._slicingManager.PushSlice(splitFileInfo.SplitFilePath);
                    _splitManager[splitFileInfo.MasterFilePath].CompletedSplitFilesCount++;
                    if (_splitManager[splitFileInfo.MasterFilePath].SplitFilesCount == _splitManager[splitFileInfo.MasterFilePath].CompletedSplitFilesCount)
                    {
                        if (objGlobal.LargeFileOperationStatus.ContainsKey(splitFileInfo.MasterFilePath))
                        {
                            objGlobal.LargeFileOperationStatus[splitFileInfo.MasterFilePath].IsSplittingCompleted = true;
                        }
                        Dispose(splitFileInfo.MasterFilePath);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in _fileSplitter_SplitFileFoundEvent() :" + ex);
            }
        }

        /// <summary>
        /// Acts only when the path has both a controller and a status entry. It stops the engines
        /// and the splitter, and marks splitting as completed so that waiters stop. It may set the
        /// global abort flag, and then detaches the handlers.
        /// </summary>
        private void _fileSplitter_FileSplittingFailedEvent(object sender, FileSplittingFailedEventArgs failedFileInfo)
        {
            try
            {
                if (_splitManager.ContainsKey(failedFileInfo.FilePath) && objGlobal.LargeFileOperationStatus.ContainsKey(failedFileInfo.FilePath))
                {
                    // Only the first failure is recorded; a later failure does not overwrite the
                    // earlier spot and reason.
                    if (!objGlobal.LargeFileOperationStatus[failedFileInfo.FilePath].IsFailed)
                        objGlobal.LargeFileOperationStatus[failedFileInfo.FilePath].SetFailureInfo(Utility.LargeFileBackupFailureSpot.FailedAtFileSplitting, failedFileInfo.FailureReason);                        
                    _splitManager[failedFileInfo.FilePath]._slicingManager.Stop();  // Stop Engines
                    _splitManager[failedFileInfo.FilePath]._fileSplitter.Stop();    //Stop Splitting
                    objGlobal.LargeFileOperationStatus[failedFileInfo.FilePath].IsSplittingCompleted = true;

                    if (failedFileInfo.IsAbortRequired)
                    {
                        objGlobal.OPER_ABORT = true;
                    }

                    Dispose(failedFileInfo.FilePath);   //Dispose       
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in _fileSplitter_FileSplittingFailedEvent() :" + ex);
            }
        }

        /// <summary>
        /// Does nothing for an unknown path. Otherwise it stops the splitter before the slicing
        /// engines, marks the status completed if one exists, and detaches the handlers.
        /// </summary>
        public void StopSplitting(string filepath)
        {
            try
            {
                if (_splitManager.ContainsKey(filepath))
                {
                    _splitManager[filepath]._fileSplitter.Stop();
                    _splitManager[filepath]._slicingManager.Stop();
                    if (objGlobal.LargeFileOperationStatus.ContainsKey(filepath))
                    {
                        objGlobal.LargeFileOperationStatus[filepath].IsSplittingCompleted = true;
                    }
                    Dispose(filepath);
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in StopSplitting() :" + ex);
            }
        }

        /// <summary>
        /// Only unsubscribes this manager's handlers. The controller stays in the map, so slice
        /// queries still work on it afterwards.
        /// </summary>
        private void Dispose(string filepath)
        {
            try
            {
                if (_splitManager.ContainsKey(filepath))
                {
                    _splitManager[filepath]._fileSplitter.FileSplittingFailedEvent -= _fileSplitter_FileSplittingFailedEvent;
                    _splitManager[filepath]._fileSplitter.SplitFileFoundEvent -= _fileSplitter_SplitFileFoundEvent;
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in Dispose() :" + ex);
            }
        }

        /// <summary>
        /// Returns an empty list when the path is unknown or the pull throws.
        /// </summary>
        public List<string> GetSplitFiles(string filepath)
        {
            List<string> _splitFiles = new List<string>();
            try
            {
                if (_splitManager.ContainsKey(filepath))
                {
                    _splitFiles = _splitManager[filepath]._slicingManager.PullUnreadSlices();
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in GetSplitFiles() :" + ex);
            }
            return _splitFiles;
        }

        /// <summary>
        /// Returns false when the path is unknown or the check throws; otherwise it returns the
        /// slicing manager's answer.
        /// </summary>
        public bool IsSplitFileBackupPossibleOrWait(string filepath)
        {
            bool ischunkcreationpossible = false;
            try
            {
                if (_splitManager.ContainsKey(filepath))
                {
                    ischunkcreationpossible = _splitManager[filepath]._slicingManager.IsChunkCreationPossible();
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in IsSplitFileBackupPossibleOrWait() :" + ex);
            }
            return ischunkcreationpossible;
        }

        public void RemoveSplitFile(string filepath, string splitFilePath)
        {
            try
            {
                if (_splitManager.ContainsKey(filepath))
                {
                    _splitManager[filepath]._slicingManager.RemoveSlice(splitFilePath);
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in RemoveSplitFile() :" + ex);
            }
        }

        /// <summary>
        /// Enumerating the map while calling StopSplitting is allowed because StopSplitting and
        /// Dispose never change the dictionary. The map is cleared only after the loop ends.
        /// </summary>
        public void StopAll()
        {
            try
            {
                foreach (KeyValuePair<string, FileSplittingController> fileSplittingInformation in _splitManager)
                {
                    StopSplitting(fileSplittingInformation.Key);
                }
                _splitManager.Clear();
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileSplittingManager] : Error in Stop() :" + ex);
            }
        }    
    }

}
