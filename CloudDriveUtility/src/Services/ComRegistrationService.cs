using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

namespace CloudDriveUtility.Services
{
    public class ComRegistrationService
    {
        public ComRegistrationStatus EnsureRegistered(string dllPath)
        {
            string fileName = Path.GetFileName(dllPath);

            if (IsRegistered(dllPath))
            {
                Log.WriteErrorLog("COM DLL already registered [" + fileName + "]");
                return ComRegistrationStatus.AlreadyRegistered;
            }

            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = Path.Combine(Environment.SystemDirectory, "regsvr32.exe");
                startInfo.Arguments = "/s \"" + dllPath + "\"";
                startInfo.UseShellExecute = false;
                startInfo.CreateNoWindow = true;

                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();

                    if (process.ExitCode == 0 && IsRegistered(dllPath))
                    {
                        Log.WriteErrorLog("COM DLL registered [" + fileName + "]");
                        return ComRegistrationStatus.FreshlyRegistered;
                    }

                    Log.WriteErrorLog("COM DLL registration failed [" + fileName + "] ExitCode=[" + process.ExitCode + "]");
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("COM DLL registration failed [" + fileName + "][" + ex + "]");
            }

            return ComRegistrationStatus.Failed;
        }

        /// <summary>
        /// A DLL is registered when a class under HKCR\CLSID names it as its InprocServer32.
        /// </summary>
        private static bool IsRegistered(string dllPath)
        {
            RegistryView[] viewsToCheck = { RegistryView.Registry32, RegistryView.Registry64 };

            foreach (RegistryView view in viewsToCheck)
            {
                using (RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, view))
                using (RegistryKey clsidKey = baseKey.OpenSubKey("CLSID"))
                {
                    if (clsidKey == null)
                    {
                        continue;
                    }

                    foreach (string clsid in clsidKey.GetSubKeyNames())
                    {
                        using (RegistryKey serverKey = clsidKey.OpenSubKey(clsid + "\\InprocServer32"))
                        {
                            string serverPath = serverKey?.GetValue(null) as string;

                            if (string.Equals(serverPath, dllPath, StringComparison.OrdinalIgnoreCase))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }
    }
}
