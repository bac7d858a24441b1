using System.IO;
using System.Linq;
using GarviNix.Utility;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// Space the local backup takes on its drive (the product's folder there).
    /// </summary>
    class WimlibLocalFolderSize
    {
        /// <summary>
        /// The size as the console shows it ("12.5 MB"); "" when there is no local backup.
        /// </summary>
        public string GetWimlibSpaceUsed(Util objUtil)
        {
            string folder = objUtil.GetPortablePath(objUtil.APPDATA_PATH, BackupSetType.LocalBackup);
            if (string.IsNullOrEmpty(folder))
            {
                return string.Empty;
            }
            folder = folder.Replace('\\', Path.DirectorySeparatorChar);
            if (!Directory.Exists(folder))
            {
                return string.Empty;
            }
            return Util.FormatSize(new DirectoryInfo(folder).GetFiles("*", SearchOption.AllDirectories).Sum(file => file.Length));
        }
    }
}
