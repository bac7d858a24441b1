/*
 * Pairs a response content object with a string map of backup set details. The map starts empty,
 * so BackupsetDetails is never null unless a caller assigns null.
 */
namespace RemoteManagement.RemoteManageUtil
{
    using System.Collections.Generic;

    public class ServerWriteResponse
    {
        public object content { get; set; }

        private Dictionary<string, string> backupsetDetails = new Dictionary<string, string>();

        public Dictionary<string, string> BackupsetDetails
        {
            get
            {
                return backupsetDetails;
            }
            set
            {
                backupsetDetails = value;
            }
        }
    }
}
