using System;

namespace GarviNix.Scheduler
{
    public class SchUtil
    {
    }
}
