/*
 * Immutable description of one sync install run: its scenario, which architecture folder to copy
 * before and after the VC++ step, how that step runs, and which package bitness to use.
 */
namespace CloudDriveUtility.Configuration
{
    public sealed class SyncInstallPlan
    {
        public SyncInstallPlan(
            SyncInstallScenario scenario,
            string preCopyArchitecture,
            VcInstallMode vcInstallMode,
            string postInstallCopyArchitecture,
            bool use64BitPackage)
        {
            Scenario = scenario;
            PreCopyArchitecture = preCopyArchitecture;
            VcInstallMode = vcInstallMode;
            PostInstallCopyArchitecture = postInstallCopyArchitecture;
            Use64BitPackage = use64BitPackage;
        }

        public SyncInstallScenario Scenario { get; }

        public string PreCopyArchitecture { get; }

        public VcInstallMode VcInstallMode { get; }

        public string PostInstallCopyArchitecture { get; }

        public bool Use64BitPackage { get; }

        /// <summary>
        /// A wait message is shown only when the VC++ install blocks the run.
        /// </summary>
        public bool ShowWaitMessage =>
            VcInstallMode == VcInstallMode.Blocking;
    }
}
