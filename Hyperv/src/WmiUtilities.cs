using System;
using System.Management;
using System.Threading;

namespace Hyperv
{
    /// <summary>
    /// Finds the Hyper-V objects of root\virtualization\v2 that the backup code works on, and waits
    /// for the jobs its method calls start.
    /// </summary>
    public static class WmiUtilities
    {
        /// <summary>
        /// The virtual machine whose id (Name) or display name (ElementName) is name; null when
        /// there is none.
        /// </summary>
        public static ManagementObject GetVirtualMachine(string name, ManagementScope scope)
        {
            string safeName = name.Replace("\\", "\\\\").Replace("'", "\\'");
            ObjectQuery query = new ObjectQuery("SELECT * FROM Msvm_ComputerSystem WHERE Caption = 'Virtual Machine' AND (Name = '"
                + safeName + "' OR ElementName = '" + safeName + "')");
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, query))
            {
                foreach (ManagementObject vm in searcher.Get())
                {
                    return vm;
                }
            }
            return null;
        }

        public static ManagementObject GetVirtualMachineSnapshotService(ManagementScope scope)
        {
            return GetFirstInstance(scope, "Msvm_VirtualSystemSnapshotService");
        }

        public static ManagementObject GetVirtualSystemReferencePointService(ManagementScope scope)
        {
            return GetFirstInstance(scope, "Msvm_VirtualSystemReferencePointService");
        }

        /// <summary>The current (realized) settings of the virtual machine.</summary>
        public static ManagementObject GetVirtualSystemSettingData(ManagementObject virtualMachine)
        {
            foreach (ManagementObject settings in virtualMachine.GetRelated("Msvm_VirtualSystemSettingData", "Msvm_SettingsDefineState",
                null, null, null, null, false, null))
            {
                return settings;
            }
            return null;
        }

        /// <summary>
        /// True when a method call succeeded: it returned 0, or it started a job (4096) that
        /// finished as Completed (7) with error code 0. Waits for the job.
        /// </summary>
        public static bool ValidateOutput(ManagementBaseObject outputParameters, ManagementScope scope)
        {
            uint returnValue = (uint)outputParameters["ReturnValue"];
            if (returnValue == 0)
            {
                return true;
            }
            if (returnValue != 4096)
            {
                return false;
            }

            using (ManagementObject job = new ManagementObject(scope, new ManagementPath((string)outputParameters["Job"]), null))
            {
                job.Get();
                // JobState: 3 Starting, 4 Running, 5 Suspended, 6 Shutting down, 7 Completed.
                while ((ushort)job["JobState"] == 3 || (ushort)job["JobState"] == 4)
                {
                    Thread.Sleep(200);
                    job.Get();
                }
                return (ushort)job["JobState"] == 7 && Convert.ToUInt32(job["ErrorCode"]) == 0;
            }
        }

        private static ManagementObject GetFirstInstance(ManagementScope scope, string className)
        {
            using (ManagementClass serviceClass = new ManagementClass(scope, new ManagementPath(className), null))
            {
                foreach (ManagementObject instance in serviceClass.GetInstances())
                {
                    return instance;
                }
            }
            return null;
        }
    }
}
