using System.IO;

namespace BriveDor.ViewModels.Backup
{
    /// <summary>
    /// A row of the backup set grid: a selected folder or file (Type 0 and 1, so folders sort
    /// first).
    /// </summary>
    public class BackupSetModel
    {
        public BackupSetModel(string fileName, int type)
        {
            FileName = fileName;
            Type = type;
        }

        public string FileName { get; private set; }
        public int Type { get; private set; }

        public string DisplayName
        {
            get { return string.IsNullOrEmpty(Path.GetFileName(FileName.TrimEnd('\\'))) ? FileName : Path.GetFileName(FileName.TrimEnd('\\')); }
        }
    }
}
