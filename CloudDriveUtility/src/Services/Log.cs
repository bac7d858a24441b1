using System;
using System.IO;
using CloudDriveUtility.Configuration;

namespace CloudDriveUtility.Services
{
    public static class Log
    {
        private static readonly object SyncRoot = new object();

        public static void WriteErrorLog(string message)
        {
            try
            {
                string logFilePath = new AppSettings().LogFilePath;

                lock (SyncRoot)
                {
                    Directory.CreateDirectory(Path.GetDirectoryName(logFilePath));
                    File.AppendAllText(logFilePath, DateTime.Now + " : " + message + Environment.NewLine);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
