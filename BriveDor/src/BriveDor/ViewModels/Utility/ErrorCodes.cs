namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// The destination a server backup's progress names by the number before "::": its express
    /// (computer-image) and local copies; any other number is the online backup.
    /// </summary>
    public enum ErrorCodes
    {
        ONLINE_BACKUP = 0,
        BMR_EXP_BACKUP = 1,
        LOCAL_BACKUP = 2
    }
}
