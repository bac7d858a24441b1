/*
 * Plain data holders for EFS work: EFSFileOutput holds one per-file result record, and
 * EFSFileDetails describes a file to back up with its source, destination, size and last-modified
 * time.
 */
using System;

namespace GarviNix.EFS
{
    public class EFSFileOutput
    {
        public string dest_file { get; set; }
        public int error_code { get; set; }
        public string source_file { get; set; }
        public string status { get; set; }
        public int sync { get; set; }
    }

    public class EFSFileDetails
    {
        /// <summary>
        /// The arguments come as source path, destination, then file path, which differs from the
        /// order of the properties below.
        /// </summary>
        public EFSFileDetails(String SrcFilepath, String Destpath, String Filepath, long Filesize, DateTime lmd)
        {
            FilePath = Filepath;
            SrcFilePath = SrcFilepath;
            DestPath = Destpath;
            FileSize = Filesize;
            Lmd = lmd;
        }
        public string FilePath { get; set; }
        public DateTime Lmd { get; set; }
        public string SrcFilePath { get; set; }
        public string DestPath { get; set; }
        public long FileSize { get; set; }
    }
}
