using System;

namespace GarviNix.BackupPendingNotification
{
    public class PendingNotificationManagement
    {
    }
}
