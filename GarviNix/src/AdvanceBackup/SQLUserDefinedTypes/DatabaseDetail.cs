/*
 * Name and size of one database as listed after a SQL login.
 */
using System;

namespace GarviNix.AdvanceBackup.SQLUserDefinedTypes
{
    [Serializable]
    public class DatabaseDetail
    {
        #region Properties

        public string Name { get; set; }
        /// <summary>
        /// The size in KB, kept as text from the output log line.
        /// </summary>
        public string Size { get; set; }

        #endregion
    }
}
