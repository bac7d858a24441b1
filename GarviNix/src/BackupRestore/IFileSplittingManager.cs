using System.Collections.Generic;
using GarviNix.Utility;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Splits a large file into numbered chunk files that the engines back up one by one;
    /// FileSplittingManager does it for plain files, VMwareFileSplittingManager for VM disks.
    /// </summary>
    public interface IFileSplittingManager
    {
        void StartSplitting(string filepath, int splitFilesCount, int _maxEnginesCount, int chunkSize, EVSGlobals _objGlobal);

        void StopSplitting(string filepath);

        void StopAll();

        List<string> GetSplitFiles(string filepath);

        bool IsSplitFileBackupPossibleOrWait(string filepath);

        void RemoveSplitFile(string filepath, string splitFilePath);
    }
}
