using System.Collections.Generic;

namespace GarviNix.Utility
{
    /// <summary>
    /// Interface are used there, where AI assistant is going to be used
    /// </summary>
    public interface IAiAssistantPathProvider
    {
        string Name { get; }

        /// <summary>
        /// returns application folder
        /// </summary>
        /// <returns>application folder path</returns>
        string[] GetFolders();

        /// <summary>
        /// Returns Files and Folder exclusion list for provider/plugin
        /// </summary>
        List<string> GetExcludedFilesAndFolders();

        /// <summary>
        /// Gets the version of items in exclusion list
        /// </summary>
        int ExclusionListVersion { get; }

        /// <summary>
        /// To set exclude list for data protection if null then company policy exclusion is enabled
        /// </summary>
        void SetExcludedItems(List<string> items);

        /// <summary>
        /// to find if path is in user defined exclusion list
        /// </summary>
        bool IsPathExcluded(string fullPath);

        /// <summary>
        /// returns true if provider's application is installed in the system
        /// </summary>
        bool IsProviderApplicationInstalled();

        /// <summary>
        /// returns true if provider's application is running
        /// </summary>
        bool IsProviderApplicationRunning();

        /// <summary>
        /// gets or sets whether continuous data protection is enabled
        /// </summary>
        bool IsCDPEnabled { get; set; }

        /// <summary>
        /// returns Backup SetName
        /// </summary>
        string BackupSetName { get; }

        /// <summary>
        /// returns Backup Destination
        /// </summary>
        string BackupDestination { get; }

        /// <summary>
        /// Run cleanup logic after a successful restore.
        /// </summary>
        void PostRestoreExecute();
    }
}
