/*
 * Plain mutable holder for one log entry; every member is an auto-property with no validation, so
 * callers fill and read values directly.
 */
using System;
using System.Net.Mail;

namespace GarviNix.Log
{
    /// <summary>
    /// Parses and stores the log record
    /// </summary>
    public class XmlLogRecord
    {
        public DateTime Datetime { get; set; }
        public int Files { get; set; }
        public string Status { get; set; }
        public string Duration { get; set; }
        public string Optype { get; set; }
        public string Logfile { get; set; }
        public int OperationIndex { get; set; }

    }
}
