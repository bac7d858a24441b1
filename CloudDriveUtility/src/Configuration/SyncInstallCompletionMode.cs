/*
 * Names how a sync install run ends: blocking install, application exit, or a background VC++
 * install.
 */
namespace CloudDriveUtility.Configuration
{
    public enum SyncInstallCompletionMode
    {
        RequiresBlockingInstall = 0,
        ExitApplication = 1,
        BackgroundVcInstallStarted = 2
    }
}
