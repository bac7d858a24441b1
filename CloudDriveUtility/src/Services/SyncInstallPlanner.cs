using CloudDriveUtility.Configuration;

namespace CloudDriveUtility.Services
{
    /// <summary>
    /// Turns the OS and VC++ runtime state into the scenario, its plan and what is left to do once the plan has started.
    /// On a 64-bit OS a VC++ x86 runtime alone means an existing user of the 32-bit engine.
    /// </summary>
    public class SyncInstallPlanner
    {
        public SyncInstallScenario GetScenario(AppSettings settings)
        {
            if (!settings.Is64BitOs)
            {
                return settings.Vc32Installed ? SyncInstallScenario.Os32CopyOnly : SyncInstallScenario.Os32InstallAndCopy;
            }

            if (settings.Vc64Installed)
            {
                return settings.Vc32Installed ? SyncInstallScenario.Os64ExistingUserComplete : SyncInstallScenario.Os64Copy64BitOnly;
            }

            return settings.Vc32Installed ? SyncInstallScenario.Os64ExistingUserBackgroundVc : SyncInstallScenario.Os64FreshInstall;
        }

        public SyncInstallPlan CreatePlan(SyncInstallScenario scenario)
        {
            switch (scenario)
            {
                case SyncInstallScenario.Os64ExistingUserBackgroundVc:
                    return new SyncInstallPlan(scenario, "32bit", VcInstallMode.Background, "64bit", true);
                case SyncInstallScenario.Os64FreshInstall:
                    return new SyncInstallPlan(scenario, null, VcInstallMode.Blocking, "64bit", true);
                case SyncInstallScenario.Os32CopyOnly:
                    return new SyncInstallPlan(scenario, "32bit", VcInstallMode.None, null, false);
                case SyncInstallScenario.Os32InstallAndCopy:
                    return new SyncInstallPlan(scenario, null, VcInstallMode.Blocking, "32bit", false);
                default:
                    return new SyncInstallPlan(scenario, "64bit", VcInstallMode.None, null, true);
            }
        }

        public SyncInstallCompletionMode GetCompletionMode(SyncInstallPlan plan)
        {
            switch (plan.VcInstallMode)
            {
                case VcInstallMode.Blocking:
                    return SyncInstallCompletionMode.RequiresBlockingInstall;
                case VcInstallMode.Background:
                    return SyncInstallCompletionMode.BackgroundVcInstallStarted;
                default:
                    return SyncInstallCompletionMode.ExitApplication;
            }
        }
    }
}
