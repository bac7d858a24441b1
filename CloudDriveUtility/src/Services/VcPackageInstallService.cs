/*
 * Downloads the VC++ redistributable package for the chosen bitness, unpacks it into the temp
 * folder under ProgramData, runs the needed installers, and refreshes the runtime flags in the
 * shared settings. BeginInstall starts the download and reports success through a callback once
 * processing ends; InstallBlocking waits on that callback. The temp folder, which also holds the
 * downloaded archive, is deleted after processing whether or not it succeeded.
 */
using System;
using System.IO;
using System.Threading;
using CloudDriveUtility.Configuration;

namespace CloudDriveUtility.Services
{
    public class VcPackageInstallService
    {
        private readonly AppSettings _settings;
        private readonly FileDownloader _downloader;
        private readonly ArchiveExtractor _extractor;
        private readonly VcRedistributableInstaller _installer;
        private readonly VcRuntimeDetector _vcDetector;

        public VcPackageInstallService(
            AppSettings settings,
            FileDownloader downloader,
            ArchiveExtractor extractor,
            VcRedistributableInstaller installer,
            VcRuntimeDetector vcDetector)
        {
            _settings = settings;
            _downloader = downloader;
            _extractor = extractor;
            _installer = installer;
            _vcDetector = vcDetector;
        }

        /// <summary>
        /// Blocks the calling thread until onCompleted runs, then returns the value it reported;
        /// the result is stored before the signal is set.
        /// </summary>
        public bool InstallBlocking(bool use64BitPackage)
        {
            bool success = false;

            using (ManualResetEventSlim completedSignal = new ManualResetEventSlim(initialState: false))
            {
                BeginInstall(use64BitPackage, result =>
                {
                    success = result;
                    completedSignal.Set();
                });

                completedSignal.Wait();
            }

            return success;
        }

        public void BeginInstall(bool use64BitPackage, Action<bool> onCompleted)
        {
            // Writes to the shared settings, so DownloadPath and IsVCRD64Bit change for every
            // holder of this AppSettings instance.
            _settings.IsVCRD64Bit = use64BitPackage;
            _settings.UpdateDownloadPath();

            string downloadUrl = use64BitPackage
                ? _settings.VcRedist64Url
                : _settings.VcRedist32Url;

            // Declared as null first so the lambda can refer to itself and unsubscribe on its
            // first call; later downloads on the same downloader then do not rerun this handler.
            EventHandler<DownloadCompletedEventArgs> downloadCompletedHandler = null;
            downloadCompletedHandler = (sender, args) =>
            {
                _downloader.DownloadCompleted -= downloadCompletedHandler;

                if (!args.Succeeded)
                {
                    onCompleted(false);
                    return;
                }

                bool processed = ProcessDownloadedPackage();
                onCompleted(processed);
            };

            // Subscribing before Download starts means a completion that is raised at once is
            // still caught.
            _downloader.DownloadCompleted += downloadCompletedHandler;

            _downloader.Download(new Uri(downloadUrl), _settings.DownloadPath);
        }

        private bool ProcessDownloadedPackage()
        {
            // DownloadPath lies inside this folder; e.g. C:\ProgramData\CloudDriveTemp holds
            // sync_dependencies.zip, so the cleanup below removes the archive as well.
            string extractPath = Path.Combine(_settings.ProgramDataPath, _settings.TempFolderName);

            try
            {
                _extractor.Extract(_settings.DownloadPath, extractPath);
                InstallExtractedRedistributables(extractPath);
                // Flags are read again from the registry only after the installers run, so the
                // settings reflect what was actually installed.
                _vcDetector.RefreshInstallState(_settings);

                return true;
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("VC++ package processing failed [" + ex + "]");
                return false;
            }
            finally
            {
                CleanupExtractPath(extractPath);
            }
        }

        private void InstallExtractedRedistributables(string extractPath)
        {
            if (!Directory.Exists(extractPath))
            {
                return;
            }

            // Only top-level files are considered, and each one runs only if ShouldInstall accepts
            // its name.
            string[] files = Directory.GetFiles(extractPath);

            foreach (var file in files)
            {
                string fileName = Path.GetFileName(file);

                if (_installer.ShouldInstall(fileName, _settings))
                {
                    _installer.Install(file);
                }
            }
        }

        private static void CleanupExtractPath(string extractPath)
        {
            try
            {
                if (Directory.Exists(extractPath))
                {
                    Directory.Delete(extractPath, true);
                }
            }
            catch (Exception ex)
            {
                Log.WriteErrorLog("VC++ package temp cleanup failed [" + ex + "]");
            }
        }
    }
}
