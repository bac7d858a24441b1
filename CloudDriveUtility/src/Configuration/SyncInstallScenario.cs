/*
 * Lists the sync install cases by OS bitness, existing or fresh install, and copy or VC++ work.
 */
namespace CloudDriveUtility.Configuration
{
    public enum SyncInstallScenario
    {
        Os64ExistingUserBackgroundVc = 0,
        Os64ExistingUserComplete = 1,
        Os64FreshInstall = 2,
        Os64Copy64BitOnly = 3,
        Os32CopyOnly = 4,
        Os32InstallAndCopy = 5
    }
}
