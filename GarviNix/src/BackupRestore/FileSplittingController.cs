/*
 * Bundles a FileSplitter and a SlicingManager, both created by the constructor, with three
 * settable counters that nothing here reads or updates, so callers keep them.
 */
using System.Collections.Concurrent;
using GarviNix.Utility.CustomCollections;
using Hyperv;
using GarviNix.Utility;

namespace GarviNix.BackupRestore
{
    public class FileSplittingController
    {
        public FileSplitter _fileSplitter { get; set; }

        public SlicingManager _slicingManager { get; set; }

        public int SplitFilesCount { get; set; }

        public int SplitEnginesCount { get; set; }

        public int CompletedSplitFilesCount { get; set; }

        public FileSplittingController()
        {
            _fileSplitter = new FileSplitter();
            _slicingManager = new SlicingManager();
        }
    }
}
