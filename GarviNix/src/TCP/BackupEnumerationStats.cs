/*
 * Reports enumeration progress as a file count and a total size, sent as a Command message with
 * the given contents. IsMFTScanningProgressData marks the progress as MFT scanning data, and
 * MFTFileFolderName holds the file or folder name passed with it. The constructor sets all four
 * values at once, and the setters let them be changed afterwards.
 */
using System;
using GarviNix.MFTEnumeration;

namespace GarviNix.TCP
{
    [Serializable]
    public class BackupEnumerationStats : TCPMessage
    {
        long _fileCount;
        /// <summary>
        /// The total is held as a long, so it can go beyond int range for large sets.
        /// </summary>
        long _fileSize;
        bool _isMFTScanningProgressData;
        string _mftFileFolderName;
        public BackupEnumerationStats(long filecount, long filesize, bool isMFTScanningProgress, string mftFileFolder, string contents)
            : base(contents, MessageType.Command)
        {
            _fileCount = filecount;
            _fileSize = filesize;
            _isMFTScanningProgressData = isMFTScanningProgress;
            _mftFileFolderName = mftFileFolder;
        }

        public long FileCount
        {
            get { return _fileCount; }
            set { _fileCount = value; }
        }

        public long FileSize
        {
            get { return _fileSize; }
            set { _fileSize = value; }
        }


        public bool IsMFTScanningProgressData
        {
            get { return _isMFTScanningProgressData; }
            set { _isMFTScanningProgressData = value; }
        }

        public string MFTFileFolderName
        {
            get
            {
                return _mftFileFolderName;
            }
            set
            {
                _mftFileFolderName = value;
            }
        }
    }
}
