using System.IO;
using System.Windows.Forms;
using GarviNix.Utility;

namespace BackupTray
{
    /// <summary>
    /// The tray's folders: the product's data folder (settings, logs) and the folder of its
    /// programs, each ending in a separator as the paths built from them expect.
    /// </summary>
    public class FileReadWrite
    {
        public void GetLocalandAppDataPath(ref string localPath, ref string exePath)
        {
            localPath = Util.GetLocalPath();
            exePath = Application.StartupPath + Path.DirectorySeparatorChar;
        }
    }
}
