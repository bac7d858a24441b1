using System;

namespace GarviNix.Scheduler
{
    public class SchBackup
    {
    }
}
