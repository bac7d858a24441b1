using System;
using CloudDriveUtility.Configuration;
using CloudDriveUtility.Services;

namespace CloudDriveUtility
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0 || !string.Equals(args[0], SyncInstallConstants.CommandLineArgument, StringComparison.OrdinalIgnoreCase))
            {
                Console.WriteLine("Usage: CloudDriveUtility " + SyncInstallConstants.CommandLineArgument);
                return 1;
            }

            SyncInstallRunner runner = CreateRunner(new AppSettings());

            if (runner.Run() == SyncInstallCompletionMode.BackgroundVcInstallStarted)
            {
                runner.WaitForBackgroundInstall();
            }

            return runner.Succeeded ? 0 : 1;
        }

        public static SyncInstallRunner CreateRunner(AppSettings settings)
        {
            ProgramFilesPathResolver pathResolver = new ProgramFilesPathResolver();
            VcRuntimeDetector vcDetector = new VcRuntimeDetector();

            SyncDependencyService dependencyService = new SyncDependencyService(
                settings,
                new FileCopyService(),
                pathResolver,
                new ComRegistrationService(),
                new ComDllRegistrationResolver(pathResolver),
                new SyncDependencyFileResolver());

            VcPackageInstallService vcPackageService = new VcPackageInstallService(
                settings,
                new FileDownloader(),
                new ArchiveExtractor(),
                new VcRedistributableInstaller(),
                vcDetector);

            return new SyncInstallRunner(settings, vcDetector, new SyncInstallPlanner(), dependencyService, vcPackageService);
        }
    }
}
