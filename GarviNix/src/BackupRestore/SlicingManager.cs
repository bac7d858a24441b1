using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using GarviNix.Utility;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Keeps the chunks of one split file that are on disk. At most one chunk per engine may
    /// wait on disk: PushSlice blocks the splitter until RemoveSlice frees a place.
    /// </summary>
    public class SlicingManager
    {
        private BlockingCollection<string> _slices = null;
        private List<string> _unreadSlices = new List<string>();
        private CancellationTokenSource _stopToken = new CancellationTokenSource();
        private int _maxEnginesCount = 1;

        public void InitializeSlicingManager(int maxEnginesCount)
        {
            _maxEnginesCount = maxEnginesCount;
            _slices = new BlockingCollection<string>(maxEnginesCount);
            lock (_unreadSlices)
            {
                _unreadSlices.Clear();
            }
        }

        /// <summary>
        /// Adds a finished chunk; waits while every engine already has a chunk on disk.
        /// </summary>
        public void PushSlice(string splitFilePath)
        {
            if (_slices == null)
                InitializeSlicingManager(_maxEnginesCount);
            try
            {
                _slices.Add(splitFilePath, _stopToken.Token);
                lock (_unreadSlices)
                {
                    _unreadSlices.Add(splitFilePath);
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// Chunks pushed since the last call, in the order they were made.
        /// </summary>
        public List<string> PullUnreadSlices()
        {
            lock (_unreadSlices)
            {
                List<string> unread = new List<string>(_unreadSlices);
                _unreadSlices.Clear();
                return unread;
            }
        }

        /// <summary>
        /// True while an engine has no chunk waiting, so the splitter may write another one.
        /// </summary>
        public bool IsChunkCreationPossible()
        {
            return _slices != null && !_stopToken.IsCancellationRequested && _slices.Count < _slices.BoundedCapacity;
        }

        /// <summary>
        /// A backed-up chunk is deleted from disk and its place goes to the next chunk.
        /// </summary>
        public void RemoveSlice(string splitFilePath)
        {
            Util.DeleteFileEx(splitFilePath);
            string removed;
            if (_slices != null)
                _slices.TryTake(out removed);
        }

        public void Stop()
        {
            _stopToken.Cancel();
            if (_slices != null)
                Utility.CustomCollections.BlockingCollectionExtended.Clear(_slices);
        }
    }
}
