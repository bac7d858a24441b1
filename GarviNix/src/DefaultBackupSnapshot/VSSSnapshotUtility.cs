/*
 * Creates and deletes Volume Shadow Copy snapshots by running PowerShell scripts: a WMI
 * Win32_ShadowCopy Create call for a volume, and vssadmin to delete a snapshot by its ID.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Management.Automation;

namespace GarviNix.DefaultBackupSnapshot
{
    public class VSSSnapshotUtility
    {
        private static string CreateSnapshotWithVSS(string volume)
        {
            string snapshotId = String.Empty;
            try
            {
                using (PowerShell powerShell = PowerShell.Create())
                {
                    // Single quotes are doubled so the value stays inside the PowerShell
                    // single-quoted literal; null becomes an empty string.
                    string script = "(gwmi -List Win32_ShadowCopy).Create('" + (volume ?? String.Empty).Replace("'", "''") + "', 'ClientAccessible')";

                    powerShell.AddScript(script);
                    // Reads ShadowID from the first result and lowercases it; an empty result
                    // throws, and the exception reaches the caller.
                    snapshotId = powerShell.Invoke()[0].Properties["ShadowID"].Value.ToString().ToLowerInvariant();
                }
            }
            catch (Exception)
            {
                throw;
            }

            return snapshotId;
        }

        private static void DeleteSnapshotWithVSS(string snapshotID)
        {
            try
            {
                using (PowerShell powerShell = PowerShell.Create())
                {
                    // The ID is quoted the same way as the volume; /Quiet suppresses confirmation
                    // prompts.
                    String str = "vssadmin Delete Shadows /Shadow='" + (snapshotID ?? String.Empty).Replace("'", "''") + "' /Quiet";
                    powerShell.AddScript(str);
                    powerShell.Invoke();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
