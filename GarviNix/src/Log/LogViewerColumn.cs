/*
 * Holds a log viewer column's display name together with its value type.
 */
using System;
using System.Windows.Forms;
using GarviNix.Utility;

namespace GarviNix.Log
{
    internal class LogViewerColumn
    {
        public string ColumnName { get; set; }
        public Type ColumnType { get; set; }
    }
}
