/*
 * Outcome of ensuring one COM DLL is registered, as tallied by SyncDependencyService.
 */
namespace CloudDriveUtility.Services
{
    public enum ComRegistrationStatus
    {
        AlreadyRegistered = 0,
        FreshlyRegistered = 1,
        Failed = 2
    }
}
