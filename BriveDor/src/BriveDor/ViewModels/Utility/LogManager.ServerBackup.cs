using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;
using GarviNix.Log;

namespace BriveDor.ViewModels.Utility
{
    public partial class LogManager
    {
        /// <summary>
        /// The operations recorded in a LOGXML folder (Util.WriteToXMLFile's records) since a day,
        /// backups and/or restores: one row each, the status as text (Success, Failure,
        /// Cancelled), the account's user name in column 13.
        /// </summary>
        public DataTable GetLogDetails(string logXmlFolder, DateTime from, bool includeBackups, bool includeRestores)
        {
            DataTable table = new DataTable();
            table.Columns.Add(LogViewerConstants.DataTable.Columns.OPERATION);
            table.Columns.Add(LogViewerConstants.DataTable.Columns.DATETIME, typeof(DateTime));
            table.Columns.Add(LogViewerConstants.DataTable.Columns.DURATION);
            table.Columns.Add(LogViewerConstants.DataTable.Columns.STATUS);
            table.Columns.Add(LogViewerConstants.DataTable.Columns.FILES);
            table.Columns.Add(LogViewerConstants.DataTable.Columns.OPERATIONINDEX, typeof(int));
            table.Columns.Add(LogViewerConstants.DataTable.Columns.LOGFILEPATH);
            foreach (string column in new[] { "Done", "Skipped", "Failed", "BackupSetName", "Restore", "Local", "UserName", "Source", "Destination" })
                table.Columns.Add(column);
            foreach (string file in Directory.GetFiles(logXmlFolder, "*.xml"))
            {
                XmlDocument doc = new XmlDocument();
                try
                {
                    doc.Load(file);
                }
                catch (XmlException)
                {
                    continue;
                }
                XmlElement record = doc.DocumentElement;
                DateTime time;
                if (record == null || record.Name != LogViewerConstants.XMLNodes.RECORD
                    || !DateTime.TryParseExact(Node(record, LogViewerConstants.XMLNodes.DATETIME), LogViewerConstants.LOGDATETIMEFORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
                    || time < from)
                    continue;
                bool isRestore = string.Equals(Node(record, "restore"), "True", StringComparison.OrdinalIgnoreCase);
                if ((isRestore && !includeRestores) || (!isRestore && !includeBackups))
                    continue;
                string status = Node(record, LogViewerConstants.XMLNodes.STATUS);
                table.Rows.Add(Node(record, LogViewerConstants.XMLNodes.OPERATION), time, Node(record, LogViewerConstants.XMLNodes.DURATION),
                    status == "1" ? "Success" : status == "2" ? "Cancelled" : "Failure", Node(record, LogViewerConstants.XMLNodes.FILES), table.Rows.Count,
                    Node(record, LogViewerConstants.XMLNodes.LOGFILEPATH), Node(record, "done"), Node(record, "skipped"), Node(record, "failed"), Node(record, "bkpset"),
                    Node(record, "restore"), Node(record, "local"), Node(record, "username"), Node(record, "source"), Node(record, "destination"));
            }
            return table;
        }

        private static string Node(XmlElement record, string name)
        {
            XmlNode node = record[name];
            return node == null ? string.Empty : node.InnerText.Trim();
        }
    }

    /// <summary>
    /// A column's value of a row as the type asked for; the type's default when it is empty.
    /// </summary>
    public static class DataRowExtensions
    {
        public static T ValueOrDefault<T>(this DataRow row, string column)
        {
            object value = row[column];
            return value == null || value == DBNull.Value ? default(T) : (T)value;
        }
    }
}
