using System;
using System.IO;

namespace Sync
{
    /// <summary>
    /// The sync library's trace: one line a call, appended to SyncTrace.txt in the IBCOMMON folder.
    /// A trace that can't be written is dropped.
    /// </summary>
    public static class TraceWriter
    {
        public enum TraceType
        {
            INFORMATION,
            FAILURE
        }

        private static readonly object traceLock = new object();

        public static void Write(TraceType type, string message)
        {
            try
            {
                string folder = Path.GetDirectoryName(PathEngine.GetCommonConfigFullFilePath());
                lock (traceLock)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, "SyncTrace.txt"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + type + " " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
