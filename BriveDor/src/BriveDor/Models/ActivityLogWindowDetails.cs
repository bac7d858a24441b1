using System;

namespace BriveDorModels.ActivityLog
{
    /// <summary>
    /// An operation of the activity log: its backup set, when it ran and how it ended.
    /// </summary>
    public class ActivityLogWindowDetails
    {
        public string BackupSetName { get; set; }
        public DateTime DateTime { get; set; }
        public string Status { get; set; }
    }
}
