using System;
using System.Collections.Generic;
using System.Linq;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// Event agruments or contents available for a CDP(always data protection) checksum event.
    /// </summary>
    public class CDPChecksumEventArgs : EventArgs
    {
        /// <summary>
        /// Backupset from which checksum event is generated.
        /// </summary>
        public string BackupSetName
        {
            get;
            set;
        }

        /// <summary>
        /// UserName for which checksum event is generated for a particular backupset.
        /// </summary>
        public string UserName
        {
            get;
            set;
        }

        /// <summary>
        /// Profile name from which checksum event is generated.
        /// </summary>
        public string ProfileName
        { get; set; }

        /// <summary>
        /// Dictionary which contains modified files such as Filename (key) with checksum value for a particular event.
        /// </summary>
        public Dictionary<string, string> DictFilesWithChecksum
        {
            // Nothing here creates this dictionary, so it is null until the event source assigns
            // it. Handlers should allow for null as well as empty when no files changed.
            get;
            set;
        }
    }
}
