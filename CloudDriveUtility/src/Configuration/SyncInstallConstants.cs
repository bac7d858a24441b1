/*
 * Holds the command-line argument text that selects the sync install run.
 */
namespace CloudDriveUtility.Configuration
{
    public static class SyncInstallConstants
    {
        public const string CommandLineArgument = "SyncInstall";
    }
}
