/*
 * Collects the strings the log viewer uses: the timestamp format, the column names of its data
 * table, and the XML element names in log records.
 */
namespace GarviNix.Log
{
    public static class LogViewerConstants
    {
        /// <summary>
        /// H gives the 24-hour hour with no leading zero, while MM, dd, mm and ss always have two
        /// digits.
        /// </summary>
        public const string LOGDATETIMEFORMAT = "MM-dd-yyyy H:mm:ss";
        public static class DataTable
        {
            public static class Columns
            {
                public const string OPERATION = "Operation";
                public const string DATETIME = "DateTime";
                public const string DURATION = "Duration";
                public const string STATUS = "Status";
                public const string FILES = "Files";
                public const string OPERATIONINDEX = "OperationIndex";
                public const string LOGFILEPATH = "LogFilePath";
            }
        }

        /// <summary>
        /// Names here differ from the table columns in case and wording (optype against Operation),
        /// so each side must use its own set.
        /// </summary>
        public static class XMLNodes
        {
            public const string OPERATION = "optype";
            public const string DATETIME = "DateTime";
            public const string DURATION = "duration";
            public const string STATUS = "status";
            public const string FILES = "files";
            public const string LOGFILEPATH = "logfile";
            public const string RECORD ="record";
        }
    }
}
