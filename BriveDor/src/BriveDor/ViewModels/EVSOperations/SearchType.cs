namespace BriveDor.ViewModels.EVSOperations
{
    /// <summary>
    /// Where a search looks: the account (online), this computer's express (local) backup, the
    /// local disk-image (wimlib) backup, or the trash.
    /// </summary>
    public enum SearchType
    {
        Account,
        Online,
        Express,
        Local,
        Trash
    }
}
