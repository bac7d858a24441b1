/*
 * Outcome of a device list run: success, a generic error, or a PrivateEncKey error.
 */
namespace GarviNix.Utility
{
    public enum DeviceListExecutionResult
    {
        Success,
        FailureWithGenericError,
        FailureWithPrivateEncKeyError
    }
}
