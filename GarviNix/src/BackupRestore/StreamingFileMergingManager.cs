/*
 * Restores a large file by appending its restored split pieces, in split-number order, into one
 * output file on a background thread. A singleton manager holds a StreamingFileMerger per file
 * path, forwards pushed pieces and admission requests to it, and on the merger's success or
 * failure events updates the shared status entry in EVSGlobals.LargeFileOperationStatus and
 * detaches its handlers. Inside the merger, callers push piece paths into a sorted queue and pulse
 * its monitor; the worker queued by StartMerging waits on that monitor, takes only the piece
 * numbered _nextMergeNumber, and writes it to the output. A bounded BlockingCollection limits how
 * many pieces can be admitted before earlier ones are merged. InitializeMerging must run before
 * pieces are pushed, since it creates the merger and starts the worker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using GarviNix.Utility;
using GarviNix.Utility.CustomCollections;

namespace GarviNix.BackupRestore
{
	/// <summary>
	/// Process-wide coordinator reached through Instance; the map key is the same file path the
	/// merger later reports in its event args, so the handlers can find both the map entry and the
	/// matching status entry.
	/// </summary>
	public class StreamingFileMergingManager
	{
        /// <summary>
        /// Shared restore state set by InitializeMerging; the event handlers and StopMerging read
        /// its LargeFileOperationStatus map, which is keyed by the same file path as _mergeManager.
        /// </summary>
        private EVSGlobals objGlobal;
		
		/// <summary>
		/// Trace writer created by the private constructor; every catch block in the manager logs
		/// through it.
		/// </summary>
		private static GarviNix.Utility.Util objUtil = null;
		/// <summary>
		/// Guards creation of _instance in the Instance getter.
		/// </summary>
		private static object lockObj = new Object();
		private static StreamingFileMergingManager _instance = null;
		private string APPDATA_PATH = string.Empty;
		private string EXEPATH = string.Empty;
		/// <summary>
		/// Maps file path to its merger; the event handlers act only on paths still present here.
		/// </summary>
		private Dictionary<string, StreamingFileMerger> _mergeManager = null;
		
		/// <summary>
		/// Runs once, through Instance; resolves the local application data path for the trace
		/// writer and starts with an empty merger map.
		/// </summary>
		private StreamingFileMergingManager()
		{
		    try
		    {
		        APPDATA_PATH = GarviNix.Utility.Util.GetLocalPath();
                objUtil = new GarviNix.Utility.Util(APPDATA_PATH, APPDATA_PATH);
				_mergeManager = new Dictionary<string, StreamingFileMerger>();
             }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[StreamingFileMergingManager] : Error in StreamingFileMergingManager_Constructor() :" + ex);
            }
        }

		
        /// <summary>
        /// Lazily creates the single instance with a check, a lock and a second check, so
        /// concurrent first callers build it only once and later calls skip the lock entirely.
        /// </summary>
        public static StreamingFileMergingManager Instance
		{
			get
			{
				if (_instance == null)
				{
					lock (lockObj)
					{
						if (_instance == null)
						{
							_instance =
								new StreamingFileMergingManager();
						}
					}
				}
				return _instance;
			}
		}
		
		
        /// <summary>
        /// Clears every earlier entry before adding the new one, so the map tracks one merger at a
        /// time and a later call replaces the previous file's merger.
        /// </summary>
        public void InitializeMerging(string filePath, string originalFileName,int totalChunksCount,string sourcePath,EVSGlobals objglobal,int maxEngines)
        {
            try
            {
				_mergeManager.Clear();
				StreamingFileMerger _streamingMerger = new StreamingFileMerger();
                // Handlers are attached before StartMerging because the worker it queues can raise
                // an event as soon as it runs.
                _streamingMerger.FileMergingFailedEvent += new EventHandler<StreamFileMergingFailedEventArgs>(Streaming_merger_FileMergingFailedEvent);
                _streamingMerger.FileMergingSuccededEvent += new EventHandler<StreamFileMergingSuccededEventArgs>(Stream_merger_FileMergingSuccededEvent);
                _mergeManager.Add(filePath, _streamingMerger);
                // Returns at once after queuing the worker on the thread pool; maxEngines becomes
                // the capacity of the merger's admission queue.
                _streamingMerger.StartMerging(filePath, originalFileName, totalChunksCount, sourcePath,objglobal,maxEngines);
                objGlobal = objglobal;
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in InitializeMerging() :" + ex);
            }
        }

        /// <summary>
        /// Runs on the merger's worker thread once every piece is written; marks both merging and
        /// the whole restore complete, records success, then detaches both handlers. Paths no
        /// longer in the map or without a status entry are ignored.
        /// </summary>
        void Stream_merger_FileMergingSuccededEvent(object sender, StreamFileMergingSuccededEventArgs succededFileInfo)
        {
            try
            {
                if (_mergeManager.ContainsKey(succededFileInfo.FilePath) && 
                    objGlobal.LargeFileOperationStatus.ContainsKey(succededFileInfo.FilePath))
                {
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
        /// May run on the worker or on a thread pushing a piece. SetFailureInfo is called only when
        /// the status is not already failed, so the first recorded spot and reason are kept;
        /// merging is still marked complete and the handlers are detached.
        /// </summary>
        void Streaming_merger_FileMergingFailedEvent(object sender, StreamFileMergingFailedEventArgs failedFileInfo)
        {
            try
            {
                if (_mergeManager.ContainsKey(failedFileInfo.FilePath) &&
                    objGlobal.LargeFileOperationStatus.ContainsKey(failedFileInfo.FilePath))
                {
                    if (!objGlobal.LargeFileOperationStatus[failedFileInfo.FilePath].IsFailed)
                    {
                        objGlobal.LargeFileOperationStatus[failedFileInfo.FilePath].SetFailureInfo(LargeFileRestoreFailureSpot.FailedAtFileMerging, failedFileInfo.FailureReason);
                    }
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
        /// Makes the merger abort and empty its queues, detaches the handlers, and marks merging
        /// complete in the status map even when no merger is registered for this path.
        /// </summary>
        public void StopMerging(string filepath)
        {
			try
			{
				if (_mergeManager.ContainsKey(filepath))
				{
					_mergeManager[filepath].StopMerging();
					Dispose(filepath);
				}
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
        /// Pieces for an unknown path are dropped without a trace; otherwise the merger rebases the
        /// path under the restore temp folder and queues it by split number.
        /// </summary>
        public void PushSplitFileForMerging(string filepath, string splitFilePath)
        {
			try
			{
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
        /// <summary>
        /// Blocks the caller until the merger's bounded admission queue has room. The path is not
        /// checked first, so an unregistered path makes the indexer throw and the error is only
        /// logged, returning without waiting.
        /// </summary>
        public void IsSplitFileRestorePossibleOrWait(string filepath)
        {
            try
            {
                _mergeManager[filepath].IsSplitFileRestorePossibleOrWait();
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in _merger_FileMergingFailedEvent() :" + ex);
            }
		}
		
		/// <summary>
		/// Only detaches this manager's handlers; the merger stays in the map. Removing with a
		/// newly built delegate works because delegates compare equal by target and method.
		/// </summary>
		private void Dispose(string filepath)
        {
            try
            {
                if (_mergeManager.ContainsKey(filepath))
                {
					_mergeManager[filepath].FileMergingFailedEvent -= new EventHandler<StreamFileMergingFailedEventArgs>(Streaming_merger_FileMergingFailedEvent);
					_mergeManager[filepath].FileMergingSuccededEvent -= new EventHandler<StreamFileMergingSuccededEventArgs>(Stream_merger_FileMergingSuccededEvent);
                }
            }
            catch (Exception ex)
            {
                objUtil.WriteLargeFileTrace("[FileMergingManager] : Error in Dispose() :" + ex);
            }
        }

        /// <summary>
        /// StopMerging leaves the map's entries unchanged, so enumerating it here is allowed; the
        /// map is cleared only after every merger has been stopped.
        /// </summary>
        public void StopAll()
        {
            foreach (var mergeTask in _mergeManager)
            {
                StopMerging(mergeTask.Key);
            }
            // Clearing afterwards drops the stopped mergers, since Dispose had only detached their
            // handlers.
            _mergeManager.Clear();
        }			
	}

	/// <summary>
	/// Owns one file's merge: holds pieces that arrive out of order, writes them strictly in
	/// split-number order, and reports the result through its two events.
	/// </summary>
	public class StreamingFileMerger
    {
		/// <summary>
		/// Static, so each new merger replaces the trace writer shared by all instances.
		/// </summary>
		private static GarviNix.Utility.Util _utilObj = null;
		private static object lockObj = new object();
		/// <summary>
		/// Serialises the two merge methods so only one piece is written to the output of this
		/// merger at a time.
		/// </summary>
		private object mergeLock = new Object();
		/// <summary>
		/// Path reported in both event args; the manager uses it to find its map and status
		/// entries.
		/// </summary>
		public string _filePath {get;set;}
		/// <summary>
		/// Bounded admission queue: IsSplitFileRestorePossibleOrWait adds, RemoveSplitFile takes,
		/// so its capacity maxEngines caps the pieces admitted but not yet merged. Example: with
		/// maxEngines 2, a third admission blocks until one piece has been merged.
		/// </summary>
		private BlockingCollection<int> _restoreManagerQueue;
        /// <summary>
        /// Queue of restored split file paths, ordered by split number
        /// </summary>
        private SortedDictionary<int, string> _mergeQueue = new SortedDictionary<int,string>();
		/// <summary>
		/// Prefix stripped from incoming piece paths before they are rebased under the restore temp
		/// path.
		/// </summary>
		private string _sourcePath = "";
        /// <summary>
        /// Split number the worker needs next; it starts at 0, so the first piece must parse to 0,
        /// and it rises by one for each piece taken.
        /// </summary>
        private int _nextMergeNumber = 0;
		
		/// <summary>
		/// 384 KiB read buffer size, also passed to the Hyper-V merge.
		/// </summary>
		private const int readChunkSize = 384 * 1024;
        /// <summary>
        /// Milliseconds the copy loop sleeps at each abort check to yield the CPU.
        /// </summary>
        private const int _coolDownCPUTimeSlices = 20;
        /// <summary>
        /// Number of buffer reads between abort checks in the copy loop.
        /// </summary>
        private const int _abortCheckFreq = 1000;
		
		/// <summary>
		/// Resets per-instance merge state; the admission queue and the worker are set up later by
		/// StartMerging.
		/// </summary>
		public StreamingFileMerger()
        {
            try
            {
                string LocalAppData = GarviNix.Utility.Util.GetLocalPath();
                _utilObj = new GarviNix.Utility.Util(LocalAppData, LocalAppData);
				_nextMergeNumber = 0;
				_abortMerging = false;
				destinationFolderPath = string.Empty;
				_splitFileIndex=0;

            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger]: Exception: " + ex.Message);
            }
        }
		
		/// <summary>
		/// Output folder, worked out from the first piece merged and reused for the rest; it stays
		/// empty if the lookup fails, so the next piece tries again.
		/// </summary>
		private string destinationFolderPath = string.Empty;
		/// <summary>
		/// Set by StopMerging and passed by reference to the Hyper-V merge; read by the worker loop
		/// and by the copy loop at each abort check.
		/// </summary>
		private bool _abortMerging = false;
		private string _originalFileName;
		private EVSGlobals objGlobal;
		
		
		
		/// <summary>
		/// Pieces expected; the worker stops once _totalCompletedChunksCount reaches this value.
		/// </summary>
		public int _totalChunksCount  = 0;
		/// <summary>
		/// Pieces written so far; while it is 0 the copy opens the output with FileMode.Create
		/// instead of appending.
		/// </summary>
		public int _totalCompletedChunksCount  = 0;
		/// <summary>
		/// Counter whose values are added to the admission queue; only the number of items held
		/// matters for blocking.
		/// </summary>
		private int _splitFileIndex = 0;
		
        public event EventHandler<StreamFileMergingSuccededEventArgs> FileMergingSuccededEvent;
        public event EventHandler<StreamFileMergingFailedEventArgs> FileMergingFailedEvent;
		
		/// <summary>
        /// Kicsk off a blank Task to start of waiting process for new engines
        /// </summary>
        /// <param name="maxEngines"> Maximum backup engines avaialble to run the operation paralelly.</param>
		public void StartMerging(string filePath,string originalFileName,int totalChunksCount,string sourcePath,EVSGlobals objglobal, int maxEngines = 1)
        {
			try
			{
				_originalFileName = originalFileName;
				_totalChunksCount = totalChunksCount;
				_sourcePath = sourcePath;
				objGlobal = objglobal;
				_filePath = filePath;

                if (maxEngines > 0)
                {
                    _restoreManagerQueue = new BlockingCollection<int>(maxEngines);
                }
                ThreadPool.QueueUserWorkItem(RunMergingOperation);
			}
			catch (Exception ex)
			{
				_utilObj.WriteLargeFileTrace("[FileMerger] : Error in StartMerging() :" + ex);
			}
                                                                                      
		}

        /// <summary>
        /// Checks whether restore is allowed or not.If not , blocks that restore request and check for another ckecknow.
        /// </summary>
		
        public void IsSplitFileRestorePossibleOrWait()
        {
            try
            {
                // Each call adds one item; Add blocks while the queue already holds maxEngines
                // items, until RemoveSplitFile takes one after a merge.
                _splitFileIndex++;
                // This operation will block if there is no engine avaialble to restore.
                _restoreManagerQueue.Add(_splitFileIndex);
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : Error in IsSplitFileRestorePossibleOrWait() :" + ex.ToString());
            }
        }
		
		
        /// <summary>
        /// Removes the Bsync file Name from queue
        /// </summary>
        public void RemoveSplitFile()
        {
            try
            {
				// Takes an item only when one is present, so this call never blocks; each take
				// frees one admission slot. Any exception is swallowed.
				if (_restoreManagerQueue.Count>0)
				{
					_restoreManagerQueue.Take();
				}
            }
            catch (Exception)
            {
            }
        }
		
		
		/// <summary>
        /// Insert a bsync file to the queue
        /// </summary>
        /// <param name="filename">Complete bsync file path to insert</param>
        public void PushSplitFileForMerging(String filename)
        {
            // Locking _mergeQueue makes this the producer side of the monitor the worker waits on;
            // the Pulse below must be called while holding this lock.
            lock (_mergeQueue)
            {
                try
                {
                    // We have to insert the files to the queue in order, so we will parse the SplitFileName here properly
                    // and insert into the Sorted Dictionary accordingly 
                    string splitPath = "";

                    // Piece paths are rebased under LargeFileRestoreTempPath. Example: with
                    // _sourcePath "/src/" and filename "/src/dir/f_3", the remainder "dir/f_3" is
                    // appended to the temp path and converted with ConvertToWinPath; a name
                    // without that prefix is converted whole and appended.
                    string destbasepath = objGlobal.LargeFileRestoreTempPath;
                    if (!String.IsNullOrEmpty(_sourcePath) && filename.StartsWith(_sourcePath))
                    {
                        splitPath = Util.ConvertToWinPath(destbasepath + "\\" + filename.Substring(_sourcePath.Length));
                    }
                    else
                    {
                        splitPath = destbasepath + "\\" + Util.ConvertToWinPath(filename);
                    }

                    _utilObj.WriteLargeFileTrace("[FileMerger] Someone called PushSplitFile() to insert the Splitfile Path :" + splitPath);
                    if (!String.IsNullOrEmpty(splitPath))
                    {
                        // The split number is the last underscore-separated token of the file
                        // name, so "f_3" gives 3. If it does not parse, TryParse leaves 0; a
                        // number already queued is skipped, so a duplicate push adds nothing and
                        // sends no pulse.
                        String[] splitnumber = (Path.GetFileName(splitPath)).Split("_".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
                        if (splitnumber.Length > 0)
                        {
                            Int32 splitindex = 0;
                            Int32.TryParse(splitnumber[splitnumber.Length - 1], out splitindex);
                            if (!_mergeQueue.ContainsKey(splitindex))
                            {
                                _mergeQueue.Add(splitindex, splitPath);

                                _utilObj.WriteLargeFileTrace("[FileMerger] Got SplitNumber :" + splitindex + " from FilePath :" + splitPath);

                                // Have a notification to the RunMergingOperation Method saying that items are available in _mergeQueue 
                                // for reading
                                _utilObj.WriteLargeFileTrace("[FileMerger] I'm waking up the Consumer Threads to look into new items of MergeQueue");
                                // Wakes the worker if it is waiting on _mergeQueue; it resumes
                                // once this lock is released.
                                System.Threading.Monitor.Pulse(_mergeQueue);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] Failed during PushSplitFile() : " + ex);
                    // Raising the failure also runs Cleanup, which empties both queues.
                    RaiseFileMergingFailedEvent("Failed during file writing");
                }
            }
        }
		
				
        /// <summary>
		/// This is the core MulThreaded(1.Simultaneous file merge 2.Simultaneous file split restore) function
        /// 
        /// Acts a simple CompletedItemsQueue Consumer and Sequentail merger
        /// 
        /// Consumer Goal : As soon he detects  stuffs in queue,he checks whether, filepart with number 
        ///                 _nextMergeNumber is available,if yes,he carries on with merging the file
        ///                 else go to sleep till producer signals him to check again.
        /// 
        /// Synchronizatio mechanism : locks and Thread.Signal for inter thread communication in one producer,one consumer problem
        /// 
        /// </summary>
        public void RunMergingOperation(object state)
        {
            // Each pass either takes the next piece under the lock or waits for a pulse; the loop
            // ends when every piece is written, on abort, on a failed merge, or on an exception.
            try
            {
				// Declared outside the loop so the catch block can still see which piece was being
				// merged.
				KeyValuePair<int, string> mergeKvp = new KeyValuePair<int, string>();
				while (_totalCompletedChunksCount < _totalChunksCount && !_abortMerging)
				{
					// synchronization consumer thread number 1 
					try
					{
						bool isFileAvailableForMerging = false;

						lock (_mergeQueue)
						{
							// Monitor.Wait releases the lock while sleeping and takes it back on
							// wake; the pass then ends with nothing merged and the loop rechecks
							// its condition, including an abort set by StopMerging.
							if (_mergeQueue.Count == 0)
							{
								_utilObj.WriteLargeFileTrace("[FileMerger] : I could not find any items in MergeQueue , let me sleep inside[Empty Block] untill producer signals me Bye...");
								System.Threading.Monitor.Wait(_mergeQueue);
								_utilObj.WriteLargeFileTrace("[FileMerger] : Producer Signalled me to wakeup inside[Empty Block], let me check new items");
							}
							else if (_mergeQueue.Count > 0)
							{
								if (_abortMerging) break;

								// A SortedDictionary enumerates in ascending key order, so the
								// first entry is the lowest split number held. Example: holding 2
								// and 3 while needing 1, the worker waits; once 1 is pushed it is
								// taken, then 2 and 3 on later passes.
								KeyValuePair<int, string> keyValuePair = _mergeQueue.FirstOrDefault();
								if (!String.IsNullOrEmpty(keyValuePair.Value))
								{
									_utilObj.WriteLargeFileTrace("[FileMerger] : I need splitfile number :" + _nextMergeNumber + " to start merging, Checking its availability");
									_utilObj.WriteLargeFileTrace("[FileMerger] : I got the Least avaialble SplitFile Number from MergeQueue = " + keyValuePair.Key);

									// Check if the least avalable file number in _mergeQueue is equal to the required _nextMergeNumber
									if (keyValuePair.Key == _nextMergeNumber)
									{
										_utilObj.WriteLargeFileTrace("[FileMerger] : I Got the required SplitFile Number :" + _nextMergeNumber);
										mergeKvp = keyValuePair;
										isFileAvailableForMerging = true;
										// Advanced and removed before the lock is released so no
										// later pass takes the same piece again; the file write
										// itself happens outside the lock, letting producers keep
										// pushing meanwhile.
										Interlocked.Increment(ref _nextMergeNumber);
										_utilObj.WriteLargeFileTrace("[FileMerger] : Incrementing the NextRequired splitfile number :" + _nextMergeNumber);
										_mergeQueue.Remove(mergeKvp.Key);
										_utilObj.WriteLargeFileTrace("[FileMerger] : Removed Old splitfile number from MergeQueue");

									}
									else
									{
										_utilObj.WriteLargeFileTrace("[FileMerger] : i could not find the required splitfile number :" + _nextMergeNumber + " , hence decided to sleep untill next splifile is pushed!");
										// The lowest held number is not the one needed, so the
										// worker waits for the next push; higher pieces stay
										// queued until the gap is filled.
										System.Threading.Monitor.Wait(_mergeQueue);
										_utilObj.WriteLargeFileTrace("[FileMerger] : Producer signalled me to wakeup, let me check atleast now required splitfile number :" + _nextMergeNumber + " is available or not");
									}

								}
							}
						}
						// Consumer Thread critical section (2,3)-------------------------------------------------------------------
						// 3) Call merging if we got the next file to merge.


						if (isFileAvailableForMerging && !_abortMerging)
						{
							// Get the input and output file paths from the source to intermidiate/temp backup folder hierarchy

							string inputFilePath = mergeKvp.Value;
							// Worked out only from the first piece merged; later pieces reuse the
							// same folder.
							if (String.IsNullOrEmpty(destinationFolderPath))
							{
								destinationFolderPath = GetDestinationFolderPath(inputFilePath);
							}

							// destinationFolderPath ends with a backslash, so the original file
							// name is appended directly.
							string outputFilePath = destinationFolderPath + _originalFileName;
							_utilObj.WriteLargeFileTrace("[FileMerger] : I got mergefile to start merging.");
							_utilObj.WriteLargeFileTrace("[FileMerger] : Calling MergeFile() with SourceFile :" + inputFilePath + " & DestinationFile :" + outputFilePath);

							// Call actual merging into single file function
							string outDir = Path.GetDirectoryName(outputFilePath);
							// Creates the output folder tree, if needed, before the first write.
							if (!Directory.Exists(outDir))
							{
								_utilObj.WriteLargeFileTrace("DirectoryPath :" + outDir + " does not exist hence creating");
								Directory.CreateDirectory(outDir);
							}

                            // A single piece is either merged through the Hyper-V path or renamed
                            // into place; with more pieces each one is appended in turn.
                            if (_totalChunksCount == 1)
                            {
                                // The Hyper-V merge is chosen when the piece lies under the
                                // Hyper-V backup folder or the output extension contains "vhd"; it
                                // returns false on abort or failure, which ends the loop without
                                // counting the piece.
                                if (inputFilePath.Contains(Constants.HYPV_BKP_FOLDER) || Path.GetExtension(outputFilePath).Contains("vhd"))
                                {
                                    _utilObj.WriteLargeFileTrace("[FileMerger]: Entered MergeSplitFileIntoMasterFileHyperV");
                                    if (MergeSplitFileIntoMasterFileHyperV(inputFilePath, outputFilePath, _totalCompletedChunksCount, ref _abortMerging))
                                    {
                                        RemoveSplitFile();
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    // File.Move fails when the destination exists, so an old
                                    // output is deleted first; the piece file itself then becomes
                                    // the output and nothing is copied.
                                    if (File.Exists(outputFilePath))
                                        File.Delete(outputFilePath);
                                    _utilObj.WriteLargeFileTrace("[FileMerger] :Rename the restore chunk to original filename, since totalChunksCount is 1.");
                                    Thread.Sleep(3000);
                                    File.Move(inputFilePath, outputFilePath);
                                }
                                // With a total of 1, this count makes the loop exit and leads to
                                // the success event.
                                Interlocked.Increment(ref _totalCompletedChunksCount);
                            }
                            else
                            {
                                if (inputFilePath.Contains(Constants.HYPV_BKP_FOLDER) || Path.GetExtension(outputFilePath).Contains("vhd"))
                                {
                                    _utilObj.WriteLargeFileTrace("[FileMerger]: Entered MergeSplitFileIntoMasterFileHyperV");
                                    if (MergeSplitFileIntoMasterFileHyperV(inputFilePath, outputFilePath, _totalCompletedChunksCount, ref _abortMerging))
                                    {
                                        RemoveSplitFile();
                                    }
                                    else
                                    {
                                        break;
                                    }
                                }
                                else
                                {
                                    _utilObj.WriteLargeFileTrace("[StreamingFileMerger]: Entered MergeSplitFileIntoMasterFile");
                                    // Passing the current completed count tells the copy whether
                                    // to create or append; false means the merge was aborted or a
                                    // failure event was raised inside it.
                                    if (MergeSplitFileIntoMasterFile(inputFilePath, outputFilePath, _totalCompletedChunksCount))
                                    {

                                        // Frees one admission slot so a caller blocked in
                                        // IsSplitFileRestorePossibleOrWait can go on.
                                        RemoveSplitFile();
                                    }
                                    else
                                    {
                                        break;
                                    }
								}
                                //Copy completed - Increment the merge chunks count
                                Interlocked.Increment(ref _totalCompletedChunksCount);
                                _utilObj.WriteLargeFileTrace("[FileMerger] : Total Merging Completed ChunksCount:" + _totalCompletedChunksCount);
                            }

						}
						else
						{
							_utilObj.WriteLargeFileTrace("[FileMerger] : I got nothing to merge.");
						}
						// Critical section ends here----------------------------------

					}
					catch (Exception mergeEx)
					{
                        // For a one-piece restore, a piece still on disk is deleted after an
                        // error; leftover pieces of a multi-piece restore are not removed here.
                        if (_totalChunksCount == 1 && File.Exists(mergeKvp.Value))
						{
							if (!Util.DeleteFileEx(mergeKvp.Value))
							{
								_utilObj.WriteLargeFileTrace(mergeKvp.Value + "::Deleting  restored file in restore location failed during merging");
							}
							else
							{
								_utilObj.WriteLargeFileTrace(mergeKvp.Value + ":: existing restored file in restore location has deleted");
							}
						}
						_utilObj.WriteLargeFileTrace("[FileMerger] Failed during RunMergingOperation() : " + mergeEx);
                        // Any error in one pass raises a failure, which clears the queue, and
                        // ends the loop.
                        RaiseFileMergingFailedEvent("Failed during file writing");
                        break;
					}
				}//while (_totalCompletedChunksCount < _totalChunksCount && !_abortMerging)
				// END of Consumer Thread critical section---------------------------------------------------------------------
				// 5) Haul him up from the rope if all items are merged and saved in the _merge queue
				if (_totalCompletedChunksCount == _totalChunksCount)
				{
					_utilObj.WriteLargeFileTrace("[FileMerger] : All Chunks got merged successfully! hence im quitting from RunMergingOperation as of now :)");
					// Success is raised only when the count reaches the total; aborts and failed
					// merges end in the else branch and raise no further event here.
					RaiseFileMergingSuccededEvent();
				}
				else
				{
					_utilObj.WriteLargeFileTrace("[FileMerger] : I Quit the Merge Processing due to some issues ,  Reasons : IsMergingAborted : " + _abortMerging);
				}

			}
			catch (Exception ex)
			{
				_utilObj.WriteLargeFileTrace("[FileMerger] Failed during StartMerging() : " + ex);
                // An exception outside the per-pass handler also reports failure, which runs
                // Cleanup.
                RaiseFileMergingFailedEvent("Failed during file writing");
			}

        }
		/// <summary>
		/// Builds the output folder: the folder of LargeFileRestoreOriginalPath, or that path
		/// itself when it has no parent, plus the piece's subfolder relative to the restore temp
		/// path. Example: temp C:\t and piece C:\t\sub\f_0 give hierarchy C:\t\sub; cutting its
		/// first 4 characters leaves \sub, which is placed between backslashes after the base
		/// folder. The result ends with a backslash, or is empty if anything throws.
		/// </summary>
		private string GetDestinationFolderPath(string sourceFilePath)
		{
			string destinationFolderPath = string.Empty;
			try
			{
				_utilObj.WriteLargeFileTrace("[FileMerger] : sourceFilePath=" + sourceFilePath);

				string destDirectoryHeirarchy = Path.GetDirectoryName(sourceFilePath);
				_utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy=" + destDirectoryHeirarchy);


				_utilObj.WriteLargeFileTrace("[FileMerger] : objGlobal.LargeFileRestoreOriginalPath=" + objGlobal.LargeFileRestoreOriginalPath);

				destinationFolderPath = Path.GetDirectoryName(objGlobal.LargeFileRestoreOriginalPath);
				if (string.IsNullOrEmpty(destinationFolderPath))
					destinationFolderPath = objGlobal.LargeFileRestoreOriginalPath;

				_utilObj.WriteLargeFileTrace("[FileMerger] : destinationFolderPath=" + destinationFolderPath);

				// Both paths are made full and stripped of trailing backslashes so the
				// case-insensitive comparison and the Substring offset line up.
				destDirectoryHeirarchy = Path.GetFullPath(destDirectoryHeirarchy);
				_utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy=" + destDirectoryHeirarchy);

				string destDirectoryTemp = Path.GetFullPath(objGlobal.LargeFileRestoreTempPath);
				_utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryTemp=" + destDirectoryTemp);


				if (!string.IsNullOrEmpty(destDirectoryTemp))
					destDirectoryTemp = destDirectoryTemp.TrimEnd("\\".ToCharArray());
				if (!string.IsNullOrEmpty(destDirectoryHeirarchy))
					destDirectoryHeirarchy = destDirectoryHeirarchy.TrimEnd("\\".ToCharArray());

				_utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryTemp=" + destDirectoryTemp);
				_utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy=" + destDirectoryHeirarchy);


				// Equal paths mean the piece lies directly in the temp folder and only a separator
				// is added; otherwise the hierarchy is expected to start with the temp path, whose
				// length is cut off.
				if (!string.Equals(destDirectoryHeirarchy, destDirectoryTemp, StringComparison.InvariantCultureIgnoreCase))
				{
					_utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy=" + destDirectoryHeirarchy);
					_utilObj.WriteLargeFileTrace("[FileMerger] : destDirectoryHeirarchy.Substring(destDirectoryTemp.Length)=" + destDirectoryTemp.Length);
					destinationFolderPath = destinationFolderPath + "\\" + destDirectoryHeirarchy.Substring(destDirectoryTemp.Length) + "\\";
				}
				else
				{
					destinationFolderPath = destinationFolderPath + "\\";
				}
			}
			catch (Exception)
			{
				destinationFolderPath = string.Empty;
			}
			return destinationFolderPath;
		}

        /// <summary>
        /// File contents of readFilePath and appends it into appendFilepath
        /// </summary>
        /// <param name="sourceFilePath">source file path to read</param>
        /// <param name="destinationFilePath">Destination FIle  apth to append</param>
        ///    
		
		private bool MergeSplitFileIntoMasterFile(String sourceFilePath, String destinationFilePath,Int32 completedChunksCount)
        {
            // Copies one piece onto the end of the output under mergeLock, deletes the piece, and
            // returns true; false means an abort or an error already reported through the failure
            // event.
            try
            {
				lock (mergeLock)
				{
					_utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Started for SourceFile :" + sourceFilePath +
										 ", destinationFilePath :" + destinationFilePath);

					// Ensure  that we are having destination file(FolderPath+filename) presence for appending into it
					if (_totalCompletedChunksCount > 0 && !File.Exists(destinationFilePath))
					{
						_utilObj.WriteLargeFileTrace("[FileMerger] : Could not find the already merged File :" + sourceFilePath +
											 ", hence raising FileNotFoundException");
						// After the first piece the output must already exist;
						// FileNotFoundException is an IOException, so it reaches the IO handler
						// below and raises a failure with its message.
						throw new FileNotFoundException("Filepath : " + destinationFilePath + " not found");
					}

					byte[] buffer = new byte[readChunkSize];
					Int32 readBytes = 0;
					Boolean AbortMerging = false;

						// Piece 0 starts the file with FileMode.Create, replacing any existing
						// output; later pieces are appended.
						using (var mergedFileStream = new FileStream(destinationFilePath, completedChunksCount == 0 ? FileMode.Create : FileMode.Append))
						using (var mergedFileBinaryWriter = new BinaryWriter(mergedFileStream))
						using (var sourceFileStream = File.Open(sourceFilePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
						using (var sourceFileStreamReader = new BinaryReader(sourceFileStream))
						{
							buffer = new byte[readChunkSize];
							Int32 loopCounter = 0x0;
							while ((readBytes = sourceFileStreamReader.Read(buffer, 0, readChunkSize)) > 0)
							{
								// loopCounter > 0 skips a check on the very first read; after each
								// check the counter resets, so checks recur every _abortCheckFreq
								// reads, honouring OPER_ABORT, OPER_CANCEL or StopMerging.
								if (loopCounter > 0 && (loopCounter % _abortCheckFreq == 0))
								{
									// Have a check for abort and cancel requests atleast once in 1000(_abortCheckFreq) iterations
									// A file that is 384 * 1024 * 1000 bytes (375 MB), will have this check atleast once.
									// Assumption : in a ideal scenerio , a file write if 384KB takes 15-25 ms, we will
									// have to wait for 15-25 seconds to recognise  abort / cancel request and clean up things
									// Still if someone feels its a leak , reduce _abortCheckFreq
									if (objGlobal.OPER_ABORT || objGlobal.OPER_CANCEL || _abortMerging)
									{
										_utilObj.WriteLargeFileTrace("[FileMerger] : Stopping MergeProcess as Operation Aborted for SourceFile :" + sourceFilePath +
											 ", destinationFile :" + destinationFilePath);
										AbortMerging = true;
										break;
									}
                                    System.Threading.Thread.Sleep(_coolDownCPUTimeSlices);
									loopCounter = 0x0;
								}
								// Writes only readBytes, since the last read of a piece is usually
								// shorter than the buffer.
								mergedFileBinaryWriter.Write(buffer, 0, readBytes);
								loopCounter++;
							}
						}
                        _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Completed Successfully for SourceFile :" + sourceFilePath +
                                                     ", destinationFile :" + destinationFilePath);

                        // The piece is deleted after its streams are closed, also when the copy
                        // was aborted midway.
                        if (Util.DeleteFileEx(sourceFilePath)) _utilObj.WriteLargeFileTrace("[FileMerger] ::chunk : " + sourceFilePath + "deleted");
                        else _utilObj.WriteLargeFileTrace("[FileMerger] ::chunk : " + sourceFilePath + " delete attempt failed");

						// An aborted copy returns false without raising the failure event.
						if (AbortMerging) return false;
				}
                return true;
            }
            catch (IOException ioEx)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : IOError in MergeFile() , Aborting the Largefile Restore due to IO Error." + ioEx);
                // A message containing "not enough space" is reported with isAbortRequired set to
                // true; other IO errors pass their own message on.
                if (ioEx.Message.Contains("not enough space"))
                    RaiseFileMergingFailedEvent("Not enough space in the destination path", true);
                else
                    RaiseFileMergingFailedEvent(ioEx.Message);
                return false;
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Failed! for SourceFile :" + sourceFilePath +
                                             ", destinationFile :" + destinationFilePath + "\\nError in MergeFile() : " + ex);
                // Any other error is reported with a generic reason, which also runs Cleanup.
                RaiseFileMergingFailedEvent("Failed during file writing");
                return false;
            }
        }

        /// <summary>
        /// File contents of readFilePath and appends it into appendFilepath
        /// </summary>
        /// <param name="sourceFilePath">source file path to read</param>
        /// <param name="destinationFilePath">Destination FIle  apth to append</param>
        ///    

        private bool MergeSplitFileIntoMasterFileHyperV(String sourceFilePath, String destinationFilePath, Int32 completedChunksCount, ref Boolean isAborted)
        {
            // Same existence check and locking as MergeSplitFileIntoMasterFile, but the copy is
            // done by Hyperv.vmbackup.MergeSplitFileIntoMasterHyperv, given the buffer size,
            // abort-check interval, sleep time and the abort flag by reference. A false result
            // raises the failure event, marked abort-required when its message mentions lack of
            // space; the piece is deleted only on success.
            try
            {
                lock (mergeLock)
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Started for SourceFile :" + sourceFilePath +
                                         ", destinationFilePath :" + destinationFilePath);

                    // Ensure  that we are having destination file(FolderPath+filename) presence for appending into it
                    if (_totalCompletedChunksCount > 0 && !File.Exists(destinationFilePath))
                    {
                        _utilObj.WriteLargeFileTrace("[FileMerger] : Could not find the already merged File :" + sourceFilePath +
                                             ", hence raising FileNotFoundException");
                        throw new FileNotFoundException("Filepath : " + destinationFilePath + " not found");
                    }

                    string errorMessage = string.Empty;
                    if (Hyperv.vmbackup.MergeSplitFileIntoMasterHyperv(sourceFilePath, destinationFilePath, readChunkSize, _abortCheckFreq, _coolDownCPUTimeSlices, ref isAborted, ref errorMessage))
                    {
                        _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Completed Successfully for SourceFile :" + sourceFilePath +
                                                     ", destinationFile :" + destinationFilePath + " error : " + errorMessage);

                        if (Util.DeleteFileEx(sourceFilePath)) _utilObj.WriteLargeFileTrace("[FileMerger] ::chunk : " + sourceFilePath + "deleted");
                        else _utilObj.WriteLargeFileTrace("[FileMerger] ::chunk : " + sourceFilePath + " delete attempt failed");
                    }
                    else
                    {
                        _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Failed for SourceFile :" + sourceFilePath +
                                                     ", destinationFile :" + destinationFilePath + " error : " + errorMessage);
                        if (errorMessage.Contains("not enough space"))
                            RaiseFileMergingFailedEvent("Not enough space in the destination path", true);
                        else
                            RaiseFileMergingFailedEvent("Failed during file writing");
                        return false;
                    }
                }
                return true;
            }
            catch (IOException ioEx)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : IOError in MergeFile() , Aborting the Largefile Restore due to IO Error." + ioEx);
                if (ioEx.Message.Contains("not enough space"))
                    RaiseFileMergingFailedEvent("Not enough space in the destination path", true);
                else
                    RaiseFileMergingFailedEvent(ioEx.Message);
                return false;
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : MergeProcess Failed! for SourceFile :" + sourceFilePath +
                                             ", destinationFile :" + destinationFilePath + "\\nError in MergeFile() : " + ex);
                RaiseFileMergingFailedEvent("Failed during file writing");
                return false;
            }
        }

		
        /// <summary>
        /// Raised on the worker thread; attached handlers run synchronously there before the worker
        /// returns.
        /// </summary>
        private void RaiseFileMergingSuccededEvent()
        {
            if (FileMergingSuccededEvent != null)
            {
                FileMergingSuccededEvent(this, new StreamFileMergingSuccededEventArgs(_filePath));
            }
        }

        /// <summary>
        /// Cleanup runs before the handlers, so both queues are emptied and a waiting worker is
        /// pulsed even when no handler is attached.
        /// </summary>
        private void RaiseFileMergingFailedEvent(string failureReason, bool isAbortRequired = false)
        {
            // Once some events occurs on FileOperations, clean up the other blocking stuffs too or there
            // is a chance that we might leak threads

			Cleanup();

            if (FileMergingFailedEvent != null)
            {
                FileMergingFailedEvent(this, new StreamFileMergingFailedEventArgs(_filePath, failureReason, isAbortRequired));
            }
        }
		
		/// <summary>
		/// Sets the abort flag before Cleanup so the worker, woken by the pulse, fails its loop
		/// condition and leaves instead of waiting again.
		/// </summary>
		public void StopMerging()
		{
			_abortMerging = true;
			Cleanup();
		}

        /// <summary>
        /// Empties both queues under the _mergeQueue lock and pulses it, so a worker waiting in
        /// RunMergingOperation wakes and rechecks its loop condition.
        /// </summary>
        private void Cleanup()
        {
            try
            {
                lock (_mergeQueue)
                {
                    _utilObj.WriteLargeFileTrace("[FileMerger] : called Cleanup hence Cleaningup the complete file largefile restore process for File : " + _filePath);
                    _mergeQueue.Clear();
                    _restoreManagerQueue.Clear();

                    // force producer to break his wait if , operations are aborted/cancelled
                    System.Threading.Monitor.Pulse(_mergeQueue);
                }
            }
            catch (Exception ex)
            {
                _utilObj.WriteLargeFileTrace("[FileMerger] : Error in Cleanup() :" + ex);
            }
        } 
    }//StreamingFileMerger
	
	/// <summary>
	/// Carries the merger's file path, a failure reason and whether the failure is abort-required;
	/// the merge methods set that flag only for out-of-space errors.
	/// </summary>
	public class StreamFileMergingFailedEventArgs : EventArgs
    {
        public string FailureReason { get; set; }
        public string FilePath { get; set; }

		public bool IsAbortRequired { get; set; }

		public StreamFileMergingFailedEventArgs(string filepath, string failureReason, bool isAbortRequired)
        {
            FilePath = filepath;
            FailureReason = failureReason;
            IsAbortRequired = isAbortRequired;
        }
    }
}
