/*
 * Whether the VC++ step is skipped, waited on, or run in the background.
 */
namespace CloudDriveUtility.Configuration
{
    public enum VcInstallMode
    {
        None = 0,
        Blocking = 1,
        Background = 2
    }
}
