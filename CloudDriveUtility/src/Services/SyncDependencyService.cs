/*
 * Installs the sync dependency files and checks that the COM DLLs are registered. CopyDependencies
 * copies the architecture's file list from Syncexe_latest\<architecture> into the executable's own
 * folder, overwriting existing copies. CheckComDllRegistration first cleans up obsolete folders,
 * then resolves the DLL list from the shared settings, ensures each DLL found on disk is
 * registered, and logs a count of the outcomes. Both methods depend on the VC++ flags in the
 * shared AppSettings as they stand at call time.
 */
using System.Collections.Generic;
using System.IO;
using CloudDriveUtility.Configuration;

namespace CloudDriveUtility.Services
{
    public class SyncDependencyService
    {
        private readonly AppSettings _settings;
        private readonly FileCopyService _fileCopyService;
        private readonly ProgramFilesPathResolver _pathResolver;
        private readonly ComRegistrationService _comService;
        private readonly ComDllRegistrationResolver _comDllResolver;
        private readonly SyncDependencyFileResolver _dependencyFileResolver;
        public SyncDependencyService(
            AppSettings settings,
            FileCopyService fileCopyService,
            ProgramFilesPathResolver pathResolver,
            ComRegistrationService comService,
            ComDllRegistrationResolver comDllResolver,
            SyncDependencyFileResolver dependencyFileResolver)
        {
            _settings = settings;
            _fileCopyService = fileCopyService;
            _pathResolver = pathResolver;
            _comService = comService;
            _comDllResolver = comDllResolver;
            _dependencyFileResolver = dependencyFileResolver;
        }

        /// <param name="architectureFolder">Source dependency folder: 32bit or 64bit.</param>
        public void CopyDependencies(string architectureFolder)
        {
            // The executable directory and the sync root are the same folder, so the copy lands in
            // the folder the tool runs from.
            string folderPath = _pathResolver.GetExecutableDirectory();
            string syncexeLatestSource = _pathResolver.GetDependencySourceDirectory(architectureFolder);
            string syncDestination = _pathResolver.GetSyncRoot();
            string productRoot = _pathResolver.GetProductRoot();
            // The file list follows the same architecture folder as the source; e.g. 64bit copies
            // five files including sqlite3.dll, while 32bit copies four.
            string[] fileNames = _dependencyFileResolver.Resolve(_settings, architectureFolder);

            Log.WriteErrorLog(
                "Install paths. ExeDirectory=[" + folderPath
                + "] SyncRoot=[" + syncDestination
                + "] ProductRoot=[" + productRoot
                + "] Architecture=[" + architectureFolder
                + "] Source=[" + syncexeLatestSource
                + "] Destination=[" + syncDestination + "]");

            Log.WriteErrorLog(
                "Copying " + architectureFolder
                + " dependencies from [" + syncexeLatestSource
                + "] to [" + syncDestination
                + "]. FileCount=[" + fileNames.Length + "]");

            // Each file keeps its name, and copying overwrites any file of that name in the
            // destination.
            foreach (string fileName in fileNames)
            {
                string sourcePath = Path.Combine(syncexeLatestSource, fileName);
                string destinationPath = Path.Combine(syncDestination, fileName);
                _fileCopyService.CopyWithOverwrite(sourcePath, destinationPath);
            }
        }

        public void CheckComDllRegistration()
        {
            // Cleanup runs before the DLL list is resolved, so resolution sees the folders as they
            // are after cleanup.
            _comDllResolver.CleanupObsoleteFolders(_settings);

            IReadOnlyList<string> dllPaths = _comDllResolver.Resolve(_settings);

            Log.WriteErrorLog(
                "COM paths. SyncRoot=[" + _pathResolver.GetSyncRoot()
                + "] SyncDB=[" + Path.Combine(_pathResolver.GetSyncRoot(), "SyncDB")
                + "] DllCount=[" + dllPaths.Count + "]");

            // An empty list ends the check after logging, with no summary line.
            if (dllPaths.Count == 0)
            {
                Log.WriteErrorLog("No COM DLLs Present to register");
                return;
            }

            Log.WriteErrorLog(
                "Checking COM registration for " + dllPaths.Count
                + " DLL(s) based on OS/VC++ state.");

            int alreadyRegistered = 0;
            int freshlyRegistered = 0;
            int failed = 0;
            int skipped = 0;

            foreach (string dllPath in dllPaths)
            {
                // A listed DLL missing on disk is counted as skipped and is not passed to
                // registration.
                if (!File.Exists(dllPath))
                {
                    Log.WriteErrorLog("COM DLL not found, skipping registration [" + dllPath + "]");
                    skipped++;
                    continue;
                }

                ComRegistrationStatus status = _comService.EnsureRegistered(dllPath);

                // Each checked DLL lands in one counter; e.g. five paths with one missing, three
                // already registered and one failing give 3, 0, 1, 1.
                switch (status)
                {
                    case ComRegistrationStatus.AlreadyRegistered:
                        alreadyRegistered++;
                        break;
                    case ComRegistrationStatus.FreshlyRegistered:
                        freshlyRegistered++;
                        break;
                    case ComRegistrationStatus.Failed:
                        failed++;
                        break;
                }
            }

            // Failures only change the counts; the loop still continues to the next DLL.
            Log.WriteErrorLog(
                "COM registration summary. Already registered=[" + alreadyRegistered
                + "] Freshly registered=[" + freshlyRegistered
                + "] Failed=[" + failed
                + "] Skipped=[" + skipped + "]");
        }
    }
}
