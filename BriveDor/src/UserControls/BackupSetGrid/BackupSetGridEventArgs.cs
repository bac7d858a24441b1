using System;
using System.Collections.Generic;
using GarviNix.MFTEnumeration;

namespace UserControls
{
    /// <summary>
    /// One row of the backup set grid: a selected file or folder with its size and file count as
    /// shown.
    /// </summary>
    public class FileDetails
    {
        public FileDetails(string path)
        {
            Path = path;
            Size = string.Empty;
            Count = string.Empty;
        }

        public string Path { get; set; }
        public string Size { get; set; }
        public string Count { get; set; }
    }

    /// <summary>
    /// The set's content changed: how, and which items (the handler may rewrite both before
    /// passing them on).
    /// </summary>
    public class BackupSetGridChangedEventArgs : EventArgs
    {
        public BackupSetGridChangedEventArgs(BackupSetChangeType changeType, List<string> modifiedItems)
        {
            GridChangeType = changeType;
            ModifiedItems = modifiedItems;
        }

        public BackupSetChangeType GridChangeType { get; set; }
        public List<string> ModifiedItems { get; set; }
    }

    /// <summary>
    /// The set's total size was worked out again.
    /// </summary>
    public class BackupSetSizeChangedEventArgs : EventArgs
    {
        public BackupSetSizeChangedEventArgs(string backupSetName, string size)
        {
            BackupSetName = backupSetName;
            Size = size;
        }

        public string BackupSetName { get; private set; }
        public string Size { get; private set; }
    }

    /// <summary>
    /// Archive clean-up was asked for these items of the set.
    /// </summary>
    public class ArchiveCleanupEventArgs : EventArgs
    {
        public ArchiveCleanupEventArgs(List<string> selectedItems)
        {
            SelectedItems = selectedItems;
        }

        public List<string> SelectedItems { get; private set; }
    }

    /// <summary>
    /// Items were added that this user may not read.
    /// </summary>
    public class PermissionDeniedBackupSetAddedEventArgs : EventArgs
    {
        public PermissionDeniedBackupSetAddedEventArgs(List<string> permissionDeniedItems)
        {
            PermissionDeniedItems = permissionDeniedItems;
        }

        public List<string> PermissionDeniedItems { get; private set; }
    }

    /// <summary>
    /// Whether an asked-for change went ahead.
    /// </summary>
    public class CompletedEventArgs : EventArgs
    {
        public CompletedEventArgs(bool status)
        {
            Status = status;
        }

        public bool Status { get; private set; }
    }
}
