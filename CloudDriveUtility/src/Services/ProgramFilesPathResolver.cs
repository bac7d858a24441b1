/*
 * Resolves the folders that the sync install works in, all derived from the directory that holds
 * the running executable. GetExecutableDirectory finds that directory once and caches it. The sync
 * root is that same folder, the product root is its parent, and dependency sources sit in
 * Syncexe_latest\<architecture> beneath it. Trailing separators are stripped so these paths
 * combine consistently. ProgramFilesx86 separately picks the 32-bit Program Files folder.
 */
using System;
using System.IO;
using System.Reflection;

namespace CloudDriveUtility.Services
{
    public class ProgramFilesPathResolver
    {
        private const string SyncexeLatestFolderName = "Syncexe_latest";
        /// <summary>
        /// Set on the first resolution and returned unchanged afterwards, so the lookup and its log
        /// lines happen once per instance.
        /// </summary>
        private string _cachedExecutableDirectory;
        public string ProgramFilesx86()
        {
            // A pointer size of 8 means a 64-bit process, and PROCESSOR_ARCHITEW6432 is set for a
            // 32-bit process on a 64-bit OS; in both cases the 32-bit folder is ProgramFiles(x86),
            // and otherwise the plain ProgramFiles variable already points to it.
            if (8 == IntPtr.Size || (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432"))))
            {
                return Environment.GetEnvironmentVariable("ProgramFiles(x86)");
            }

            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// Resolves the folder that contains CloudDriveUtility.exe, falling back to AppDomain.BaseDirectory.
        /// </summary>
        public string GetExecutableDirectory()
        {
            if (!string.IsNullOrWhiteSpace(_cachedExecutableDirectory))
            {
                return _cachedExecutableDirectory;
            }

            // The entry assembly location is tried first; an exception, a null assembly, or an
            // empty location or directory all fall through to AppDomain.BaseDirectory.
            try
            {
                Assembly entryAssembly = Assembly.GetEntryAssembly();
                if (entryAssembly != null && !string.IsNullOrWhiteSpace(entryAssembly.Location))
                {
                    string directory = Path.GetDirectoryName(entryAssembly.Location);
                    if (!string.IsNullOrWhiteSpace(directory))
                    {
                        _cachedExecutableDirectory = TrimDirectorySeparators(directory);
                        Log.WriteErrorLog(
                            "Resolved executable directory from entry assembly. Exe=["
                            + entryAssembly.Location + "] Directory=[" + _cachedExecutableDirectory + "]");
                        return _cachedExecutableDirectory;
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog(
                    "Failed to resolve executable directory from entry assembly. Using BaseDirectory. Ex ["
                    + ex + "]");
            }

            _cachedExecutableDirectory = TrimDirectorySeparators(AppDomain.CurrentDomain.BaseDirectory);
            Log.WriteErrorLog(
                "Resolved executable directory from AppDomain.BaseDirectory ["
                + _cachedExecutableDirectory + "]");

            return _cachedExecutableDirectory;
        }

        /// <summary>
        /// Folder for COM DLLs and dependency files (same folder as CloudDriveUtility.exe).
        /// </summary>
        public string GetSyncRoot()
        {
            return GetExecutableDirectory();
        }

        /// <summary>
        /// Product folder (parent of the folder that contains CloudDriveUtility.exe).
        /// </summary>
        public string GetProductRoot()
        {
            string syncRoot = GetSyncRoot();
            // E.g. C:\Product\Sync gives C:\Product; a path with no parent returns the sync root
            // itself.
            DirectoryInfo parent = Directory.GetParent(syncRoot);
            if (parent == null || string.IsNullOrWhiteSpace(parent.FullName))
            {
                return syncRoot;
            }

            return TrimDirectorySeparators(parent.FullName);
        }

        /// <summary>
        /// Syncexe_latest\{32bit|64bit} next to CloudDriveUtility.exe.
        /// </summary>
        public string GetDependencySourceDirectory(string architectureFolder)
        {
            return Path.Combine(GetSyncRoot(), SyncexeLatestFolderName, architectureFolder);
        }

        private static string TrimDirectorySeparators(string path)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return path;
            }

            // Both separator kinds are trimmed, so C:\App\ and C:\App/ both become C:\App.
            return path.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }
    }
}
