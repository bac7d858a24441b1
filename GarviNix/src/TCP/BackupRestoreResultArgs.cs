/*
 * Carries a BackupRestoreResult as event data; the constructor stores the given result and
 * BkpRstResult returns it.
 */
using System;


namespace GarviNix.TCP
{
    public class BackupRestoreResultArgs : EventArgs
    {
        /// <summary>
        /// This default never survives, because the only constructor replaces it with its argument.
        /// </summary>
        BackupRestoreResult bkprstResult = new BackupRestoreResult(true, "", "", "", false, false, "");
        public BackupRestoreResultArgs(BackupRestoreResult bkprstresult)
        {
            this.bkprstResult = bkprstresult;
        }
        public BackupRestoreResult BkpRstResult
        {
            get
            {
                return bkprstResult;
            }
        }
    }
}
