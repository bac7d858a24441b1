namespace BriveDorModels.ActivityLog
{
    public class ActivityLogWindowDetails {}
}
