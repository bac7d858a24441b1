using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Xml;
using GarviNix.AppResource;

namespace GarviNix.Utility
{
    /// <summary>
    /// Trace files (one per program part, under IBCOMMON\Trace) and the session logs that the
    /// log viewer lists (text under &lt;profile&gt;\Session\&lt;operation&gt;, summary XML under
    /// &lt;profile&gt;\Session\LOGXML).
    /// </summary>
    public partial class Util
    {
        /// <summary>
        /// Session log levels, read as objUtil.LogType.ERROR_LOG and passed on as int.
        /// </summary>
        public sealed class LogLevels
        {
            public int INFORMATION { get { return 0; } }
            public int WARNING { get { return 1; } }
            public int ERROR_LOG { get { return 2; } }
        }

        public readonly LogLevels LogType = new LogLevels();

        /// <summary>
        /// Traces larger than this are renamed to "&lt;name&gt;.old" and started again.
        /// </summary>
        private const long MAX_TRACE_SIZE = 5 * 1024 * 1024;

        private static readonly object m_TraceLock = new object();

        /// <summary>
        /// Path with the separators of this system; the code builds paths with '\'.
        /// </summary>
        private static string NativePath(string path)
        {
            if (string.IsNullOrEmpty(path) || Path.DirectorySeparatorChar == '\\')
            {
                return path;
            }
            return path.Replace('\\', '/');
        }

        private bool AppendTrace(string fileName, string message)
        {
            try
            {
                string folder = NativePath(APPDATA_PATH + IBCOMMON + "\\Trace\\");
                string file = folder + fileName;
                lock (m_TraceLock)
                {
                    Directory.CreateDirectory(folder);
                    FileInfo info = new FileInfo(file);
                    if (info.Exists && info.Length > MAX_TRACE_SIZE)
                    {
                        File.Copy(file, file + ".old", true);
                        File.Delete(file);
                    }
                    File.AppendAllText(file, "[" + DateTime.Now.ToString("MM/dd/yyyy HH:mm:ss.fff", CultureInfo.InvariantCulture) + "] [" + ProfileUser + "] " + message + Environment.NewLine, Encoding.UTF8);
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        private static string TraceFileName()
        {
            string name = ResourceDictionary.Resources.GetResource(RKeys.TRACEFILE);
            return string.IsNullOrEmpty(name) ? "trace.txt" : name;
        }

        public bool Write_Trace(string message)
        {
            return AppendTrace(TraceFileName(), message);
        }

        public bool Write_Trace(string message, GarviNix.Logging.LogType logType, string source)
        {
            return AppendTrace(TraceFileName(), "[" + logType + "]" + (string.IsNullOrEmpty(source) ? " " : " [" + source + "] ") + message);
        }

        public bool Write_Trace(string message, GarviNix.Logging.LogType logType)
        {
            return Write_Trace(message, logType, string.Empty);
        }

        public bool WriteTrace(string message)
        {
            return Write_Trace(message);
        }

        public bool Write_UITrace(string message)
        {
            return AppendTrace("UITrace.txt", message);
        }

        public bool WriteUITrace(string message)
        {
            return Write_UITrace(message);
        }

        public bool Write_TrayTrace(string message)
        {
            return AppendTrace("TrayTrace.txt", message);
        }

        public bool WriteTrayTrace(string message)
        {
            return Write_TrayTrace(message);
        }

        public bool Write_SystemBkpRestrTrace(string message)
        {
            return AppendTrace("SystemBackupRestoreTrace.txt", message);
        }

        public bool Write_SystemBkpRestrTrace(string message, Operation operation)
        {
            return AppendTrace("SystemBackupRestoreTrace.txt", "[" + operation + "] " + message);
        }

        public bool WriteLargeFileTrace(string message)
        {
            return AppendTrace("LargeFileTrace.txt", message);
        }

        public bool Write_IndexTrace(string message)
        {
            return AppendTrace("IndexTrace.txt", message);
        }

        public bool Write_LocalTrace(string message)
        {
            return AppendTrace("LocalBackupTrace.txt", message);
        }

        public bool Write_EFSTrace(string message)
        {
            return AppendTrace("EFSTrace.txt", message);
        }

        public bool Write_Software_Update_Trace(string message)
        {
            return AppendTrace("SoftwareUpdateTrace.txt", message);
        }

        public bool Write_Scheduler_Trace(string message)
        {
            return AppendTrace("SchedulerTrace.txt", message);
        }

        /// <summary>
        /// Message, type, source, target and stack of an exception and its inner exceptions.
        /// </summary>
        public string FormatExceptionData(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            for (Exception e = ex; e != null; e = e.InnerException)
            {
                sb.AppendLine("Exception: " + e.GetType().FullName + ": " + e.Message);
                sb.AppendLine("Source: " + e.Source);
                sb.AppendLine("TargetSite: " + e.TargetSite);
                sb.AppendLine("StackTrace: " + e.StackTrace);
            }
            return sb.ToString();
        }

        /// <summary>
        /// Appends a line to a session log; sessionLog is relative to IBCOMMON
        /// ("\&lt;profile&gt;\Session\Backup\&lt;file&gt;"). Level 0 writes the text, in brackets
        /// unless it has them ("[HEADER:]"); 1 and 2 write "[WARNING]" or "[ERROR]" with the time.
        /// </summary>
        public bool Write_Log(string sessionLog, string message, int level)
        {
            string line;
            string time = "[" + DateTime.Now.ToString("MM/dd/yyyy H:mm:ss", CultureInfo.InvariantCulture) + "] ";
            if (level == LogType.ERROR_LOG)
            {
                line = "[ERROR] " + time + "[" + message + "]";
            }
            else if (level == LogType.WARNING)
            {
                line = "[WARNING] " + time + "[" + message + "]";
            }
            else
            {
                line = message != null && message.StartsWith("[") ? message : "[" + message + "]";
            }
            string path = APPDATA_PATH + IBCOMMON + (sessionLog.StartsWith("\\") ? string.Empty : "\\") + sessionLog;
            return WriteFile_Append(Path.GetDirectoryName(NativePath(path)) + Path.DirectorySeparatorChar, Path.GetFileName(NativePath(path)), line + Environment.NewLine, Encoding.UTF8);
        }

        public bool Write_Log(string sessionLog, string message)
        {
            return Write_Log(sessionLog, message, LogType.INFORMATION);
        }

        public bool Write_Log(string sessionLog, string message, GarviNix.Logging.LogType logType)
        {
            return Write_Log(sessionLog, message, logType == GarviNix.Logging.LogType.LOG_ERROR ? LogType.ERROR_LOG : LogType.INFORMATION);
        }

        public bool Write_Log(string sessionLog, string message, LogOption option)
        {
            return Write_Log(sessionLog, message, option == LogOption.ERROR ? LogType.ERROR_LOG : LogType.INFORMATION);
        }

        public bool Write_Log(string sessionLog, string message, LogThreshold threshold)
        {
            return Write_Log(sessionLog, message, threshold == LogThreshold.Error ? LogType.ERROR_LOG : LogType.INFORMATION);
        }

        /// <summary>
        /// Appends a block of lines already formatted by the caller to folder + file.
        /// </summary>
        public bool Write_Log_Bulk(string folder, string fileName, string data)
        {
            return WriteFile_Append(folder, fileName, data + Environment.NewLine, Encoding.UTF8);
        }

        /// <summary>
        /// A new session log name from the current time, e.g. "LOGFILE_05-31-2024_14-03-59-123.txt";
        /// true once it is made.
        /// </summary>
        public static bool CreateTimeStampFile(ref string fileName)
        {
            fileName = "LOGFILE_" + DateTime.Now.ToString("MM-dd-yyyy_HH-mm-ss-fff", CultureInfo.InvariantCulture) + ".txt";
            return true;
        }

        /// <summary>
        /// Session log name for continuous data protection and clean-up runs.
        /// </summary>
        public static string CreateCDPTimeStampFile()
        {
            string name = string.Empty;
            CreateTimeStampFile(ref name);
            return name;
        }

        /// <summary>
        /// Name of the summary XML that goes with a session log: same name, ".xml".
        /// </summary>
        public static void CreateXMLTimeStampFile(string sessionFile, ref string xmlFile)
        {
            xmlFile = Path.GetFileNameWithoutExtension(sessionFile ?? string.Empty) + ".xml";
        }

        /// <summary>
        /// Writes the summary record of a finished operation to
        /// IBCOMMON\&lt;profile&gt;\Session\LOGXML\&lt;session&gt;.xml for the log viewer.
        /// </summary>
        public bool WriteToXMLFile(DateTime startTime, DateTime endTime, string userName, string sessionFile, int status, long totalFiles, long doneFiles, long skippedFiles, long failedFiles, string opType, string backupSetName = "", bool isRestore = false, bool isLocal = false, string source = null, string destination = null)
        {
            try
            {
                string xmlName = string.Empty;
                CreateXMLTimeStampFile(sessionFile, ref xmlName);
                string folder = NativePath(APPDATA_PATH + IBCOMMON + "\\" + ProfileUser + "\\Session\\LOGXML\\");
                Directory.CreateDirectory(folder);
                XmlDocument doc = new XmlDocument();
                XmlElement record = doc.CreateElement("record");
                doc.AppendChild(record);
                Action<string, string> add = (name, value) =>
                {
                    XmlElement element = doc.CreateElement(name);
                    element.InnerText = value ?? string.Empty;
                    record.AppendChild(element);
                };
                add("optype", opType);
                add("DateTime", startTime.ToString(GarviNix.Log.LogViewerConstants.LOGDATETIMEFORMAT, CultureInfo.InvariantCulture));
                add("duration", (endTime - startTime).ToString(@"hh\:mm\:ss"));
                add("status", status.ToString());
                add("files", totalFiles.ToString());
                add("done", doneFiles.ToString());
                add("skipped", skippedFiles.ToString());
                add("failed", failedFiles.ToString());
                add("logfile", sessionFile);
                add("username", userName);
                add("bkpset", backupSetName);
                add("restore", isRestore.ToString());
                add("local", isLocal.ToString());
                add("source", source);
                add("destination", destination);
                doc.Save(folder + xmlName);
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in WriteToXMLFile: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Today in the stored date form, "MM/dd/yyyy".
        /// </summary>
        public string FormatDate()
        {
            return DateTime.Now.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Reads a date written by FormatDate (other forms are tried too); DateTime.MinValue when
        /// it cannot be read.
        /// </summary>
        public DateTime GetDate(string date)
        {
            DateTime result;
            if (DateTime.TryParseExact(date, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out result)
                || DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
            {
                return result;
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Records why an operation of type opType ("backup", "schbackup", "restore",
        /// "schrestore") was stopped, under the ABORT_REASON_ key its report reads.
        /// </summary>
        public bool WriteAbortReason(string opType, string reasonCode)
        {
            return WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ABORT_REASON_" + (opType == "schbackup" ? "sch" : opType), reasonCode);
        }
    }

    /// <summary>
    /// How a line goes into a session log.
    /// </summary>
    public enum LogOption
    {
        PLAIN,
        ERROR
    }

    /// <summary>
    /// Level of a session log line.
    /// </summary>
    public enum LogThreshold
    {
        Normal,
        Error
    }
}

namespace GarviNix.Logging
{
    /// <summary>
    /// Kind of a trace line.
    /// </summary>
    public enum LogType
    {
        Normal,
        File,
        FILE,
        INFO,
        LOG_ERROR
    }
}
