using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Principal;
using GarviNix.AppResource;

namespace BriveDorExtras
{
    /// <summary>
    /// Who may talk to the service, and write access for the files it shares with the user's
    /// programs. Only the product's own programs, installed in the service's folder, are
    /// accepted as peers.
    /// </summary>
    public static class BriveDorConst
    {
        private static readonly string[] ProgramKeys =
        {
            "GUI_EXE_NAME", "ONLINEAPPEXE", "StrTrayExeName", "SERVICEEXE", "BackgroundExe", "WEBEXE", "CmdLineEXEName"
        };

        public static bool IsCallingAssemblyValid(string exePath)
        {
            try
            {
                if (string.IsNullOrEmpty(exePath))
                    return false;
                string fullPath = Path.GetFullPath(exePath);
                string fileName = Path.GetFileName(fullPath);
                bool isProductProgram = ProgramKeys.Select(key => ResourceDictionary.Resources.GetResource(key))
                    .Any(name => !string.IsNullOrEmpty(name) && string.Equals(name, fileName, StringComparison.OrdinalIgnoreCase));
                if (!isProductProgram)
                    return false;

                string installFolder = Path.GetDirectoryName(Path.GetFullPath(Assembly.GetExecutingAssembly().Location));
                return string.Equals(Path.GetDirectoryName(fullPath).TrimEnd(Path.DirectorySeparatorChar),
                    installFolder.TrimEnd(Path.DirectorySeparatorChar), StringComparison.OrdinalIgnoreCase);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool IsCallingAssemblyValidByPid(int pid)
        {
            try
            {
                using (Process process = Process.GetProcessById(pid))
                {
                    return IsCallingAssemblyValid(process.MainModule.FileName);
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Gives Authenticated Users modify rights on the file unless they have them already.
        /// </summary>
        public static void CheckWriteAccessForFile(string filePath)
        {
            FileSecurity security = File.GetAccessControl(filePath);
            if (HasModifyRights(security.GetAccessRules(true, true, typeof(SecurityIdentifier))))
                return;
            security.AddAccessRule(new FileSystemAccessRule(AuthenticatedUsers, FileSystemRights.Modify, AccessControlType.Allow));
            File.SetAccessControl(filePath, security);
        }

        /// <summary>
        /// As CheckWriteAccessForFile, for a folder and everything that is or will be in it.
        /// </summary>
        public static void CheckWriteAccessForFolder(string folderPath)
        {
            DirectorySecurity security = Directory.GetAccessControl(folderPath);
            if (HasModifyRights(security.GetAccessRules(true, true, typeof(SecurityIdentifier))))
                return;
            security.AddAccessRule(new FileSystemAccessRule(AuthenticatedUsers, FileSystemRights.Modify,
                InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.None, AccessControlType.Allow));
            Directory.SetAccessControl(folderPath, security);
        }

        private static SecurityIdentifier AuthenticatedUsers
        {
            get { return new SecurityIdentifier(WellKnownSidType.AuthenticatedUserSid, null); }
        }

        private static bool HasModifyRights(AuthorizationRuleCollection rules)
        {
            return rules.Cast<FileSystemAccessRule>().Any(rule =>
                rule.IdentityReference.Equals(AuthenticatedUsers) &&
                rule.AccessControlType == AccessControlType.Allow &&
                (rule.FileSystemRights & FileSystemRights.Modify) == FileSystemRights.Modify);
        }
    }
}
