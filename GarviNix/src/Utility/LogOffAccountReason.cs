namespace GarviNix.Utility
{
    /// <summary>
    /// Why the client signs the account out of this computer: the computer was deleted from the
    /// cloud, from the dashboard, deleted or adopted elsewhere, adopted, its adoption cancelled,
    /// or the account cancelled.
    /// </summary>
    public enum LogOffAccountReason
    {
        DeleteOrAdopted,
        CloudDelete,
        DashboardDelete,
        ComputerAdopted,
        ComputerAdoptCancelled,
        AccountCANCELLED
    }
}
