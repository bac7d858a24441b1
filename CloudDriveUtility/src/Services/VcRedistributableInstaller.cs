/*
 * Decides which extracted VC++ redistributable installers to run, and runs each one silently,
 * waiting for it to finish.
 */
using System;
using System.Diagnostics;
using System.IO;
using CloudDriveUtility.Configuration;

namespace CloudDriveUtility.Services
{
    public class VcRedistributableInstaller
    {
        /// <summary>
        /// Matches exact file names, ignoring case: the x64 installer only on a 64-bit OS without
        /// the x64 runtime, and the x86 installer only on a 32-bit OS without the x86 runtime; any
        /// other file is refused.
        /// </summary>
        public bool ShouldInstall(string fileName, AppSettings settings)
        {
            if (fileName.Equals("VC_redist.x64.exe", StringComparison.OrdinalIgnoreCase))
            {
                return Environment.Is64BitOperatingSystem && !settings.Vc64Installed;
            }

            if (fileName.Equals("VC_redist.x86.exe", StringComparison.OrdinalIgnoreCase))
            {
                return !Environment.Is64BitOperatingSystem && !settings.Vc32Installed;
            }

            return false;
        }

        /// <summary>
        /// Runs the installer with silent, no-restart switches and waits for it to exit. True means
        /// the process started and exited, since its exit code is not read; any exception is logged
        /// and gives false.
        /// </summary>
        public bool Install(string installerPath)
        {
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = installerPath;
                startInfo.Arguments = "/SILENT /VERYSILENT /SUPPRESSMSGBOXES /NORESTART";

                string fileName = Path.GetFileName(installerPath);

                Log.WriteErrorLog(
                    "Visual C++ 2015 - 2022 Redistributables Installation Started [" + fileName + "]");

                using (Process process = Process.Start(startInfo))
                {
                    process.WaitForExit();
                }

                Log.WriteErrorLog(
                    "Visual C++ 2015 - 2022 Redistributables Installation Completed [" + fileName + "]");

                return true;
            }
            catch (Exception ex)
            {
                string fileName = Path.GetFileName(installerPath);
                Log.WriteErrorLog(
                    "File copy failed [" + fileName + "][" + ex + "]");
                return false;
            }
        }
    }
}
