namespace BriveDor.ViewModels.Scheduler
{
    /// <summary>
    /// What a change of the scheduler file does: create the file, add or change a schedule,
    /// remove a schedule, or remove the file.
    /// </summary>
    public enum JsonOperationType
    {
        NewFile,
        NewSchedule,
        Update,
        DeleteSchedule,
        DeleteFile
    }
}
