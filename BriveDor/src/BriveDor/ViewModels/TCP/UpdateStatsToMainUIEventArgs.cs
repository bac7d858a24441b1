using System.Collections.Generic;
using GarviNix;
using GarviNix.MFTEnumeration;

namespace BriveDor.ViewModels.TCP
{
    /// <summary>
    /// The statistics and the completion flag are filled once, when the object is constructed, and
    /// are not refreshed afterwards.
    /// </summary>
    public class UpdateStatsToMainUIEventArgs : System.EventArgs
    {
        public List<Statistics> stats;
        private bool isEnumCompleted;
        public string BackupSetName;

        public bool IsEnumCompleted
        {
            get { return isEnumCompleted; }
        }

        public UpdateStatsToMainUIEventArgs(string username, string backupSetName)
        {
            this.stats = EnumerationStatistics.Instance.GetStatistics(username, backupSetName, ref isEnumCompleted);
        }
    }
}
