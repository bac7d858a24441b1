using System;
using System.IO;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace Client.Utility
{
    /// <summary>
    /// Brings the files of older versions to where this version keeps them: the IBCOMMON folder
    /// (profiles, backup sets, logs) moves from the program folder, where versions before the
    /// common data folder kept it, and from the user's own data folder (version 955), to the
    /// common data folder; the entire-machine backup's working folder likewise. A file already at
    /// the new place is kept. Once moved, BackComp is "1" in the profile.
    /// </summary>
    public class BackWardCompatibe
    {
        private const string IBMACHINEBACKUP = "IBMachineBackup";
        private readonly string sAppPath;
        private readonly string sExePath;
        private readonly Util objUtil;
        private readonly string IBCOMMON;

        public BackWardCompatibe(string appPath, string exePath, string profileName)
        {
            sAppPath = appPath;
            sExePath = exePath;
            objUtil = new Util(appPath, exePath, profileName);
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        }

        /// <summary>IBCOMMON from the program folder to the data folder.</summary>
        public void MoveIBCommonData(string appPath)
        {
            if (CopyMissing(Path.Combine(sExePath, IBCOMMON), Path.Combine(appPath, IBCOMMON)))
                objUtil.WriteUserProfile(appPath + IBCOMMON + "\\", objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "BackComp", "1");
        }

        /// <summary>IBCOMMON from the user's own data folder (version 955) to the common one.</summary>
        public void MoveOldIBCommonData(string appPath)
        {
            string oldFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                (ResourceDictionary.Resources.GetResource("StrPortable") ?? string.Empty).Replace(" ", string.Empty), IBCOMMON);
            CopyMissing(oldFolder, Path.Combine(appPath, IBCOMMON));
        }

        /// <summary>The entire-machine backup's working folder from the program folder.</summary>
        public void MachineBackupCompatibility(string appPath)
        {
            CopyMissing(Path.Combine(sExePath, IBMACHINEBACKUP), Path.Combine(appPath, IBMACHINEBACKUP));
        }

        /// <summary>Copies the files the target lacks; false when there was nothing to copy from.</summary>
        private bool CopyMissing(string source, string target)
        {
            try
            {
                source = source.Replace('\\', Path.DirectorySeparatorChar);
                target = target.Replace('\\', Path.DirectorySeparatorChar);
                if (!Directory.Exists(source) || string.Equals(Path.GetFullPath(source).TrimEnd(Path.DirectorySeparatorChar), Path.GetFullPath(target).TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase))
                    return false;
                foreach (string file in Directory.GetFiles(source, "*", SearchOption.AllDirectories))
                {
                    string destination = Path.Combine(target, file.Substring(source.TrimEnd(Path.DirectorySeparatorChar).Length + 1));
                    if (File.Exists(destination))
                        continue;
                    Directory.CreateDirectory(Path.GetDirectoryName(destination));
                    File.Copy(file, destination);
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("BackWardCompatibe: " + source + ": " + ex.Message);
                return false;
            }
        }
    }
}
