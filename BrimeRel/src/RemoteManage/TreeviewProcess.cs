using System;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using GarviNix.Impersonation;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// The console's folder tree of this computer, as the profile's user sees it: the drives, or
    /// the folders and files in a folder.
    /// </summary>
    static class TreeviewProcess
    {
        /// <summary>
        /// One &lt;item name="path" dir="1|0" size="bytes"/&gt; line per child of the folder; the
        /// drives for "root" or an empty name.
        /// </summary>
        public static string GetChildrens(string childName, string profilename)
        {
            StringBuilder items = new StringBuilder();
            using (ImpersonationUtil.ImpersonateAsUser(profilename))
            {
                if (string.IsNullOrEmpty(childName) || childName == "root")
                {
                    foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady))
                    {
                        Append(items, drive.Name, true, 0);
                    }
                    return items.ToString();
                }
                string folder = Path.DirectorySeparatorChar == '\\' ? childName : childName.Replace('\\', Path.DirectorySeparatorChar);
                try
                {
                    foreach (string directory in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
                    {
                        Append(items, directory.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, true, 0);
                    }
                    foreach (FileInfo file in new DirectoryInfo(folder).GetFiles().OrderBy(f => f.Name, StringComparer.OrdinalIgnoreCase))
                    {
                        Append(items, file.FullName, false, file.Length);
                    }
                }
                catch (UnauthorizedAccessException)
                {
                }
                catch (IOException)
                {
                }
            }
            return items.ToString();
        }

        private static void Append(StringBuilder items, string name, bool isFolder, long size)
        {
            items.AppendLine("<item name=\"" + SecurityElement.Escape(name) + "\" dir=\"" + (isFolder ? "1" : "0") + "\" size=\"" + size + "\"/>");
        }
    }
}
