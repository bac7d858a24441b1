/*
 * Holds one file's size, path, index, root path and success and config-backup flags.
 */
namespace GarviNix.Utility
{
    public class LargeFileInfo
    {
        public long FileSize { get; set; }
        public string FilePath { get; set; }
        public int FileIndex { get; set; }
        public bool IsSuccess { get; set; }
        public bool IsConfigFileBackup { get; set; }
        public string RootPath { get; set; }
        public LargeFileInfo()
        {
            FileSize = 0;
            FilePath = string.Empty;
            // -1 rather than 0, so an unassigned instance differs from one holding the first
            // index.
            FileIndex = -1;
            IsSuccess = false;
            IsConfigFileBackup = false;
            RootPath = string.Empty;
        }
    }
}
