using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CloudDriveUtility.Configuration;

namespace CloudDriveUtility.Services
{
    public class ComDllRegistrationResolver
    {
        private readonly ProgramFilesPathResolver _pathResolver;

        public ComDllRegistrationResolver(ProgramFilesPathResolver pathResolver)
        {
            _pathResolver = pathResolver;
        }

        /// <summary>
        /// The COM DLLs in the sync root for the engine the OS/VC++ state selects (the same rule as the dependency files).
        /// </summary>
        public IReadOnlyList<string> Resolve(AppSettings settings)
        {
            string[] fileNames = Uses64BitEngine(settings)
                ? new[] { "SyncShellExtension64.dll" }
                : new[] { "SyncShellExtension.dll" };

            return fileNames.Select(fileName => Path.Combine(_pathResolver.GetSyncRoot(), fileName)).ToList();
        }

        /// <summary>
        /// Removes the Syncexe_latest source folder of the engine this machine will not use again.
        /// </summary>
        public void CleanupObsoleteFolders(AppSettings settings)
        {
            string obsoleteArchitecture = !settings.Is64BitOs ? "64bit" : Uses64BitEngine(settings) ? "32bit" : null;

            if (obsoleteArchitecture == null)
            {
                return;
            }

            string obsoleteFolder = _pathResolver.GetDependencySourceDirectory(obsoleteArchitecture);

            try
            {
                if (Directory.Exists(obsoleteFolder))
                {
                    Directory.Delete(obsoleteFolder, true);
                    Log.WriteErrorLog("Removed obsolete folder [" + obsoleteFolder + "]");
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("Obsolete folder cleanup failed [" + obsoleteFolder + "][" + ex + "]");
            }
        }

        private static bool Uses64BitEngine(AppSettings settings)
        {
            return settings.Is64BitOs && !(settings.Vc32Installed && !settings.Vc64Installed);
        }
    }
}
