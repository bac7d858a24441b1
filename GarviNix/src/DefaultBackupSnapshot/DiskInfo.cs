/*
 * A plain holder with four settable string properties and an empty constructor; nothing is parsed
 * or checked here.
 */
using System.Management;
using System.ServiceProcess;
using GarviNix.AppResource;
using System.Reflection.Emit;

namespace GarviNix.DefaultBackupSnapshot
{
    public class DiskInfo
    {
        public string size { get; set; }
        public string physicalSectorSize { get; set; }
        public string bootFromdisk { get; set; }
        public string index { get; set; }
        public DiskInfo()
        {

        }
    }
}
