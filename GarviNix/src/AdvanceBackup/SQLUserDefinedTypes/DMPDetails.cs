/*
 * Holds one backup file as GetFilelistfromfile reads it: the sDMP fields record the dump's own
 * data and log files, and the sRst fields, which start as copies of them, give the name and places
 * ResotreSQLDB restores to.
 */
using System;

namespace GarviNix.AdvanceBackup.SQLUserDefinedTypes
{
    /// <summary>
    /// ResotreSQLDB saves lists of these with BinaryFormatter, which requires this attribute.
    /// </summary>
    [Serializable]
    public class DMPDetails
    {
        public string sDMPName;
        public string sDMPDataName;
        public string sDMPLogName;
        public string sDMPDataPath;
        public string sDMPLogPath;
        public string sRstDataName;
        public string sRstLogName;
        public string sRstDataPath;
        public string sRstLogPath;
        /// <summary>
        /// Kept in brackets, e.g. "[Sales]"; the restore strips them before use.
        /// </summary>
        public string sRstDataBaseName;
        /// <summary>
        /// The UNC path the server reads the dump through, when one was given.
        /// </summary>
        public string sOriginalUncPath;
    }
}
