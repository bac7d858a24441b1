using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Backup;
using Microsoft.Win32;
using UserControls;
using AdvanceBackup;
using System.Security.Cryptography;
using System.IO.Compression;
using Sync;
using System.Linq;
using BriveDor.DiskImageBackup;
using System.Web;
using Backup.Controls;
using UserControl = System.Windows.Forms.UserControl;
using Label = System.Windows.Forms.Label;
using ListViewItem = System.Windows.Forms.ListViewItem;
using System.Management;
using System.Security.Principal;
using System.Runtime.InteropServices.ComTypes;
using CircularProgressBar;
namespace Backup.Controls
{
    public partial class DiskImageControl : UserControl
    {
        #region Class DiskImageDetails
        /// <summary>
        /// Structure for Disk Image details.
        /// </summary>
        public struct DiskImgListViewDetails
        {
            /// <summary>
            /// Every field, sizes included, is held as text, so sorting or comparing sizes needs
            /// parsing first.
            /// </summary>
            public string Name;
            public string Type;
            public string TotalSize;
            public string FreeSpace;
            public string DiskId;
        }
        #endregion
        #region Delegate
        /// <summary>
        ///  Delegate to call a method.
        /// </summary>
        public delegate bool LaunchDiskImgHandler(string strBackupOrRestore);
        /// <summary>
        /// Takes no arguments and returns a long; any target must match this exactly.
        /// </summary>
        private delegate long DataReceiveHandler1();
        #endregion
    }

    /// <summary>
    /// The disk image operation a panel tracks; none is the same state as None.
    /// </summary>
    public enum DiskImageOpType
    {
        None,
        none = None,
        Backup,
        Restore,
        RestoreHDD,
        CrossPlatform
    }

    /// <summary>
    /// Structure for Drive information.
    /// </summary>
    public class DriveInformation
    {
        /// <summary>
        /// Free space is text here as well, not a number of bytes.
        /// </summary>
        public string DriveName;
        public string DriveType;
        public string FreeSpace;
        public string ProviderName;
    }

    /// <summary>
    /// Public setters let Newtonsoft.Json fill this from a progress report. A field missing from
    /// the report stays null, or false for IsIncrementalBackup.
    /// </summary>
    public class DiskImageParserResponse
    {
        /// <summary>
        /// Kept as text like the counts and times below, so parse it before doing arithmetic.
        /// </summary>
        public string ProgressStatus { get; set; }

        /// <summary>
        /// Progress of the backup/restore job in percent.
        /// </summary>
        public string ProgressPercentage { get; set; }

        /// <summary>
        /// Elapsed Time.
        /// </summary>
        public string TotElapsedTime { get; set; }

        /// <summary>
        /// Time left for the backup/restore job to complete.
        /// </summary>
        public string TotTimeLeft { get; set; }

        /// <summary>
        /// Gets the source drive from the response.
        /// </summary>
        public string SourceDrive { get; set; }

        /// <summary>
        /// Gets the destination drive from the response.
        /// </summary>
        public string DestinationDrive { get; set; }

        /// <summary>
        /// Gets the value indicating that whether the current backup is an incremental backup or not.
        /// </summary>
        public bool IsIncrementalBackup { get; set; }

        /// <summary>
        /// Gets the number of files completed
        /// </summary>
        public string CompletedFiles { get; set; }

        /// <summary>
        /// Gets the number of files remaining.
        /// </summary>
        public string RemainingFiles { get; set; }
    }
}
