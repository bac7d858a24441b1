using System;
using System.Threading;
using CloudDriveUtility.Configuration;

namespace CloudDriveUtility.Services
{
    /// <summary>
    /// Carries out a SyncInstall plan: copy, VC++ install (blocking or in the background), copy again, COM registration.
    /// </summary>
    public class SyncInstallRunner
    {
        private readonly AppSettings _settings;
        private readonly VcRuntimeDetector _vcDetector;
        private readonly SyncInstallPlanner _planner;
        private readonly SyncDependencyService _dependencyService;
        private readonly VcPackageInstallService _vcPackageService;
        private readonly ManualResetEventSlim _backgroundInstallDone = new ManualResetEventSlim(false);

        public SyncInstallRunner(
            AppSettings settings,
            VcRuntimeDetector vcDetector,
            SyncInstallPlanner planner,
            SyncDependencyService dependencyService,
            VcPackageInstallService vcPackageService)
        {
            _settings = settings;
            _vcDetector = vcDetector;
            _planner = planner;
            _dependencyService = dependencyService;
            _vcPackageService = vcPackageService;
        }

        public bool Succeeded { get; private set; } = true;

        public SyncInstallCompletionMode Run()
        {
            _vcDetector.RefreshInstallState(_settings);
            SyncInstallPlan plan = _planner.CreatePlan(_planner.GetScenario(_settings));
            SyncInstallCompletionMode completionMode = _planner.GetCompletionMode(plan);

            Log.WriteErrorLog(
                "SyncInstall. Is64BitOs=[" + _settings.Is64BitOs
                + "] Vc64Installed=[" + _settings.Vc64Installed
                + "] Vc32Installed=[" + _settings.Vc32Installed
                + "] Scenario=[" + plan.Scenario
                + "] CompletionMode=[" + completionMode + "]");

            if (plan.PreCopyArchitecture != null)
            {
                CopyAndRegister(plan.PreCopyArchitecture);
            }

            switch (completionMode)
            {
                case SyncInstallCompletionMode.RequiresBlockingInstall:
                    if (plan.ShowWaitMessage)
                    {
                        Console.WriteLine("Installing Visual C++ 2015 - 2022 Redistributables. Please wait...");
                    }

                    CompleteInstall(plan, _vcPackageService.InstallBlocking(plan.Use64BitPackage));
                    break;
                case SyncInstallCompletionMode.BackgroundVcInstallStarted:
                    _vcPackageService.BeginInstall(plan.Use64BitPackage, succeeded =>
                    {
                        CompleteInstall(plan, succeeded);
                        _backgroundInstallDone.Set();
                    });
                    break;
            }

            return completionMode;
        }

        public void WaitForBackgroundInstall()
        {
            _backgroundInstallDone.Wait();
        }

        private void CompleteInstall(SyncInstallPlan plan, bool vcInstalled)
        {
            if (!vcInstalled)
            {
                Succeeded = false;
                Log.WriteErrorLog("Visual C++ 2015 - 2022 Redistributables installation failed. Scenario=[" + plan.Scenario + "]");
                return;
            }

            if (plan.PostInstallCopyArchitecture != null)
            {
                CopyAndRegister(plan.PostInstallCopyArchitecture);
            }
        }

        private void CopyAndRegister(string architectureFolder)
        {
            _dependencyService.CopyDependencies(architectureFolder);
            _dependencyService.CheckComDllRegistration();
        }
    }
}
