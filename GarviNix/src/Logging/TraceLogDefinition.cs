using System.Collections.Generic;
using System.Linq;

namespace GarviNix.Logging
{
    /// <summary>Logging to files configuration (refer to individual config files for details)</summary>
    public struct TraceLogDefinition
    {
        /// <summary>Logical name used for locating the logger in code</summary>
        public TraceLog Key { get; }
        /// <summary>File trace log is directed to</summary>
        public string LogName { get; }
        /// <summary>Logger name. IMPORTANT! Used for backward compatibility - DO NOT CHANGE!</summary>
        public string LoggerName { get; }
        /// <summary>True: log file content is included in server Log Collector</summary>
        public bool IsCollectible { get; }

        /// <summary>
        /// All four values are fixed here; default(TraceLogDefinition) has Key EFSTrace and null
        /// names.
        /// </summary>
        public TraceLogDefinition(TraceLog key, string logName, string loggerName, bool isCollectible)
        {
            Key = key;
            LogName = logName;
            LoggerName = loggerName;
            IsCollectible = isCollectible;
        }
    }

    public static class TraceLogRegistry
    {
        /// <summary>
        /// Trace is the only log left out of collection.
        /// </summary>
        public static readonly IReadOnlyList<TraceLogDefinition> All = new []
        {
            new TraceLogDefinition(TraceLog.EFSTrace,   "EFSTraceFile.txt",   "RollingLogFileAppenderEFS",     true),
            new TraceLogDefinition(TraceLog.UITrace,    "UITracefile.txt",    "RollingLogFileAppenderUI",      true),
            new TraceLogDefinition(TraceLog.Trace,      "Tracefile.txt",      "RollingLogFileAppenderTrace",  false),
            new TraceLogDefinition(TraceLog.LocalTrace, "LocalTracefile.txt", "RollingLogFileAppenderLocalTrace", true),
            new TraceLogDefinition(TraceLog.TrayTrace,  "TrayTracefile.txt",  "RollingLogFileAppenderTrayTrace", true),
            new TraceLogDefinition(TraceLog.EVSError,   "EVSError.txt",       "RollingLogFileAppenderEVSTrace", true),
        };

        /// <summary>
        /// First throws InvalidOperationException when no row has the key, so every TraceLog value
        /// needs a row in All; if two rows share a key, the earlier one wins.
        /// </summary>
        public static TraceLogDefinition Get(TraceLog key) => All.First(d => d.Key == key);
    }
}
