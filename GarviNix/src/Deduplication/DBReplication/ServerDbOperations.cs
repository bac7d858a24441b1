namespace GarviNix.Deduplication.DBReplication
{
    /// <summary>
    /// Operations a client asks of the dedup server database (DedupServerOperationCommand).
    /// </summary>
    public enum ServerDbOperations
    {
        SET,
        CheckConfigErrorWithPath
    }
}
