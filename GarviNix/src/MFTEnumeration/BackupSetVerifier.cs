using System.Collections.Generic;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// Re-scans a backup set to pick up what changed in its selection. A verification asked for
    /// while the set is busy is remembered in IsBackupSetVerificationMissed and run after the
    /// next interactive backup instead.
    /// </summary>
    public class BackupSetVerifier
    {
        private static readonly BackupSetVerifier _instance = new BackupSetVerifier();

        public static BackupSetVerifier Instance
        {
            get { return _instance; }
        }

        public bool IsBackupSetVerificationMissed { get; set; }

        private BackupSetVerifier()
        {
        }

        public void VerifySelection(EnumReqeuestData requestData, bool isBackupInProgress)
        {
            if (isBackupInProgress || FileEnumHandler.Instance.IsEnumInProgress(requestData.BackupSetName))
            {
                IsBackupSetVerificationMissed = true;
                return;
            }
            FileEnumHandler.Instance.EnqueueRequest(new FileEnumRequest(requestData.BackupSetName, requestData.UserName, requestData.ProfileName,
                false, BackupSetChangeType.ADDORREMOVE, new List<string>(), false, EnumRequestSource.NORMAL));
        }
    }
}
