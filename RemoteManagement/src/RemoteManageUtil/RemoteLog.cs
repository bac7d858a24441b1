using System;
using System.Globalization;
using System.IO;
using System.Text;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace RemoteManagement.RemoteManageUtil
{
    /// <summary>
    /// The remote-management trace: IBCOMMON\Trace\RemoteManageTrace.txt beside the other traces.
    /// </summary>
    public static class RemoteLog
    {
        private const long MAX_TRACE_SIZE = 5 * 1024 * 1024;
        private static readonly object traceLock = new object();

        public static void Write_Trace(string message)
        {
            try
            {
                string folder = Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\Trace\\";
                if (Path.DirectorySeparatorChar != '\\')
                {
                    folder = folder.Replace('\\', Path.DirectorySeparatorChar);
                }
                string file = folder + "RemoteManageTrace.txt";
                lock (traceLock)
                {
                    Directory.CreateDirectory(folder);
                    FileInfo info = new FileInfo(file);
                    if (info.Exists && info.Length > MAX_TRACE_SIZE)
                    {
                        File.Copy(file, file + ".old", true);
                        File.Delete(file);
                    }
                    File.AppendAllText(file, "[" + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture) + "] " + message + Environment.NewLine, Encoding.UTF8);
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
