/*
 * Passes a path through Util.ConvertToUnixPath, then rewrites a \\? long-path prefix in the result
 * as //?; if the conversion call throws, the method returns an empty string.
 */
using GarviNix.Utility;
using System;

namespace GarviNix.SplitfileSnapshotBackup
{
    internal static class SnapshotFileIO
    {
        private static string LONG_FILE_HEADER = @"\\?\";

        public static string GetUnixPath(string filepath)
        {
            string ret = string.Empty;
            try
            {
                ret = Util.ConvertToUnixPath(filepath);
                if (ret.StartsWith(@"\\?"))
                {
                    // Replace rewrites every \\? occurrence in the string, not only the leading
                    // one.
                    ret = ret.Replace(@"\\?", @"//?");
                }
            }
            catch (Exception)
            {

            }
            return ret;

        }
    }
}
