using System.IO;
using System.IO.Compression;

namespace CloudDriveUtility.Services
{
    public class ArchiveExtractor
    {
        public void Extract(string archivePath, string destinationDirectory)
        {
            Directory.CreateDirectory(destinationDirectory);

            using (ZipArchive archive = ZipFile.OpenRead(archivePath))
            {
                foreach (ZipArchiveEntry entry in archive.Entries)
                {
                    string destinationPath = Path.Combine(destinationDirectory, entry.FullName);

                    if (string.IsNullOrEmpty(entry.Name))
                    {
                        Directory.CreateDirectory(destinationPath);
                        continue;
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(destinationPath));
                    entry.ExtractToFile(destinationPath, true);
                }
            }

            Log.WriteErrorLog("Extracted [" + archivePath + "] to [" + destinationDirectory + "]");
        }
    }
}
