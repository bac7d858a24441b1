namespace BriveDor.ViewModels
{
    /// <summary>
    /// The operations CurrentUserData keeps one running engine thread for.
    /// </summary>
    public enum OperationType
    {
        Authentication,
        Backup,
        Mapping,
        Restore
    }

    /// <summary>
    /// Which backup's progress the backup screen shows.
    /// </summary>
    public enum ProgressVisibility
    {
        Online,
        Local,
        Express
    }
}
