using System;
using System.Collections.Generic;
using System.Linq;
using GarviNix.Localization;
using GarviNix.TCP;
using LorsaRel.View_Models;
using LorsaRel.ViewModels;
using LorsaRel.ViewModels.Utility;
using Xunit;

namespace LorsaRel.Tests
{
    /// <summary>
    /// The logic behind the tray's windows (WPF can't show here), through the tray's own view
    /// models and helpers as its commands and the service's messages reach them.
    /// </summary>
    [Collection("Tray")]
    public class TrayJobsTests
    {
        private readonly TrayFixture fixture;

        public TrayJobsTests(TrayFixture fixture)
        {
            this.fixture = fixture;
            fixture.SetCommon("UserName", fixture.User);
        }

        [Fact]
        public void SchedulerMenuPausesResumesAndDisablesTheJobsThroughTheService()
        {
            TrayViewModelService service = TrayViewModelService.Instance;
            SchedulerTrayHelper scheduler = service.SchedulerHelper;
            service.UpdateScheduledPauseVisible = true;
            service.UpdateSchPauseEnable = true;

            scheduler.PauseResumeScheduledJobs();
            Assert.NotNull(fixture.MainProgram.WaitFor<TCPCommand>(c => c.Command == Commands.OnlineSchedulePause && c.Contents == "1"));
            PauseCommand pause = fixture.MainProgram.WaitFor<PauseCommand>(p => true);
            Assert.Equal(PauseType.OnlineSchSettings, pause.Pausetype);
            Assert.Equal("1", pause.Contents);
            Assert.Equal("1", fixture.Common("PAUSEBACKUP_SCH"));
            Assert.True(service.UpdateSchResumeEnable);
            Assert.False(service.UpdateSchPauseEnable);

            scheduler.PauseResumeScheduledJobs();
            Assert.Equal("0", fixture.MainProgram.WaitFor<PauseCommand>(p => true).Contents);
            Assert.Equal("0", fixture.Common("PAUSEBACKUP_SCH"));
            Assert.True(service.UpdateSchPauseEnable);

            fixture.SetCommon("DisableAllSchdulers", "0");
            scheduler.EnableDisableScheduledJob(null);
            Assert.Equal("1", fixture.MainProgram.WaitFor<TCPCommand>(c => c.Command == Commands.DisableAllSchedulers).Contents);
            Assert.Equal("1", fixture.Common("DisableAllSchdulers"));
            Assert.True(service.UpdateDisableAllSchIsVisible);
            scheduler.EnableDisableScheduledJob(null);
            Assert.Equal("0", fixture.MainProgram.WaitFor<TCPCommand>(c => c.Command == Commands.DisableAllSchedulers).Contents);
            Assert.False(service.UpdateDisableAllSchIsVisible);
        }

        [Fact]
        public void ProgressOfAScheduledBackupFillsTheProgressWindowUntilItStops()
        {
            ShowProgressViewModel progress = new ShowProgressViewModel();
            bool closed = false;
            progress.CloseAppEvent += () => closed = true;
            string item = "<item desc=\"\" fname=\"C:\\Docs\\a &amp; b.txt\" type=\"F\" fsize=\"2048\" cumsize=\"1048576\" totrfsize=\"4194304\""
                + " trfrate=\"1.5 MB/s\" totpers=\"25\" telapse=\"00:01:00\" tleft=\"00:03:00\" bckstart=\"0\" opType=\"1\""
                + " bkpSetName=\"Default BackupSet_" + fixture.User + "\" username=\"" + fixture.User + "\" backedupFilesCount=\"3\" remainingFilesCount=\"9\"/>";

            fixture.MainProgram.Send(new ProgressResponse(string.Empty, "1::" + item, OpType.ScheduleBackup, fixture.User, string.Empty));

            Assert.True(TrayFixture.Eventually(() => progress.ProgressValue == 25), "no progress reached the window");
            Assert.Equal("25%", progress.ProgressPercentage);
            Assert.Equal("3", progress.CompletedFiles);
            Assert.Equal("9", progress.RemainingFiles);
            Assert.Equal("00:03:00", progress.EstimatedTimeLeft);
            Assert.Contains("a & b.txt", progress.FilePath);
            Assert.EndsWith("(1.5 MB/s)", progress.ProgressQuota);
            Assert.Equal(fixture.User, progress.UserName);
            Assert.True(TrayFixture.Eventually(() => TrayViewModelService.Instance.ScheduleBackupPercentage == "25"));
            Assert.Equal("1", TrayViewModelService.Instance.SchedulerHelper.IniParams["SCHJOBSTARTED"]);
            Assert.False(closed);

            fixture.MainProgram.Send(new ProgressResponse(string.Empty, "1::stop", OpType.ScheduleBackup, fixture.User, string.Empty));

            Assert.True(TrayFixture.Eventually(() => closed && progress.ProgressValue == 0), "the stop did not close the window");
            Assert.True(TrayFixture.Eventually(() => TrayViewModelService.Instance.SchedulerHelper.IniParams["SCHJOBSTARTED"] == "0"));
        }

        [Fact]
        public void ProgressWindowKeepsTheSavedAutoPauseBandwidth()
        {
            fixture.SetCommon("AUTOPAUSECHECK", "1");
            fixture.Settings.WriteUserProfile(fixture.CommonFolder, TrayFixture.R("IBWINIDRIVEINI"), "AUTOPAUSE", "PCNOTINUSE", "50");
            fixture.Settings.WriteUserProfile(fixture.CommonFolder, TrayFixture.R("IBWINIDRIVEINI"), "AUTOPAUSE", "BANDWIDTHPAUSE", "40");
            try
            {
                ShowProgressViewModel progress = new ShowProgressViewModel();
                progress.SetWindowVisibility();
                Assert.Equal(("40", 40), (fixture.Common("BANDWIDTHPAUSE", "AUTOPAUSE"), progress.SliderBandwidthValue));
            }
            finally
            {
                fixture.SetCommon("AUTOPAUSECHECK", "0");
            }
        }

        [Fact]
        public void LastBackupTooltipTellsASuccessfulBackupFromAFailedOne()
        {
            SchedulerTrayHelper scheduler = TrayViewModelService.Instance.SchedulerHelper;
            string backedUp = LocalizationUtility.GetLocalizedMessage("MSG_FILES_BKPD_AGO").Split('{')[0];
            string notAttempted = LocalizationUtility.GetLocalizedMessage("MSG_THERE_NOBKP_ATMPT").Split('{')[0];
            fixture.SetCommon("LastBackupMonitor-" + fixture.User, DateTime.Now.AddHours(-2).ToString("MM'/'dd'/'yyyy'/'HH'/'mm'/'ss"));
            try
            {
                fixture.Settings.WriteUserServerProfile("LastBackupStatus", "1", fixture.User);
                Assert.StartsWith(backedUp, scheduler.GetLastBackup(fixture.User));

                fixture.Settings.WriteUserServerProfile("LastBackupStatus", "0", fixture.User);
                Assert.StartsWith(notAttempted, scheduler.GetLastBackup(fixture.User));
            }
            finally
            {
                fixture.SetCommon("LastBackupMonitor-" + fixture.User, string.Empty);
                fixture.Settings.WriteUserServerProfile("LastBackupStatus", string.Empty, fixture.User);
            }
        }

        [Fact]
        public void TrayIconFlashesWhileTheQuotaIsExceeded()
        {
            TrayViewModelService service = TrayViewModelService.Instance;
            List<int> icons = new List<int>();
            Action<int> shown = index => { lock (icons) icons.Add(index); };
            service.SchedulerHelper.GetbEmptySch = false;
            service.SchedulerHelper.GetbNoSchEvent = false;
            service.TrayIconIndexValueEvent += shown;
            try
            {
                service.QuotaHelper.QuotaTimerExecute(true);
                Assert.True(TrayFixture.Eventually(() => { lock (icons) return icons.Count >= 2; }), "the icon did not change");
                service.QuotaHelper.QuotaTimerExecute(false);
                int count;
                lock (icons)
                {
                    Assert.Equal((int)TrayViewModelService.TrayIconIndex.quotatray, icons[0]);
                    Assert.Equal((int)TrayViewModelService.TrayIconIndex.tray, icons[1]);
                    count = icons.Count;
                }
                Assert.False(TrayFixture.Eventually(() => { lock (icons) return icons.Count > count; }, 6), "the icon goes on flashing");
            }
            finally
            {
                service.TrayIconIndexValueEvent -= shown;
            }
        }

        [Fact]
        public void ManualProxyIsCheckedAndSavedToTheSettingsAndTheSyncConfiguration()
        {
            PreferencesViewModel preferences = new PreferencesViewModel();
            bool closed = false;
            preferences.CloseAppEvent += () => closed = true;
            try
            {
                preferences.NoProxy = false;
                preferences.Manual = true;
                preferences.HandleSettings.Execute("manual");
                preferences.OKCommand.Execute(null);
                Assert.True(preferences.ErrorMessageDisplay);
                Assert.Equal(LocalizationResourceManager.GetLocalizedMessage("MSG_ERR_PROXY_SERVER"), preferences.ErrorMessage);
                Assert.False(closed);

                preferences.ServerName = "proxy.lorsarel.test";
                preferences.PortName = "3128";
                preferences.ProxyCredentialsRequired = true;
                preferences.ProxyUserName = "alice";
                preferences.OKCommand.Execute(null);

                Assert.True(closed);
                Assert.False(preferences.ErrorMessageDisplay);
                Assert.Equal("Manual", fixture.Common("ProxyType", "Proxy"));
                Assert.Equal("proxy.lorsarel.test", fixture.Common("ProxyName", "Proxy"));
                Assert.Equal("3128", fixture.Common("ProxyPort", "Proxy"));
                Assert.Equal("alice", fixture.Common("ProxyUser", "Proxy"));
                string history = string.Empty;
                fixture.Settings.ReadFromIni(fixture.CommonFolder, "AutoComp.ini", "ProxySettings", "Server", ref history);
                Assert.Contains("proxy.lorsarel.test", history.Split(','));
                string syncConfig = Sync.PathEngine.GetSyncConfigFullFilePath(fixture.User);
                Assert.Equal(Sync.ConfigurationValue.proxymanual.ToString(), Sync.UserSettingsReaderWriter.GetConfigurationValue(syncConfig, Sync.ConfigurationKey.ProxyType));
                Assert.Equal("proxy.lorsarel.test", Sync.UserSettingsReaderWriter.GetConfigurationValue(syncConfig, Sync.ConfigurationKey.ProxyName));
                Assert.Equal("3128", Sync.UserSettingsReaderWriter.GetConfigurationValue(syncConfig, Sync.ConfigurationKey.ProxyPort));
            }
            finally
            {
                preferences.NoProxy = true;
                preferences.HandleSettings.Execute("no proxy");
            }
            Assert.Equal("No Proxy", fixture.Common("ProxyType", "Proxy"));
        }

        [Fact]
        public void ErrorReportIsSentOnlyWithAValidEmailAndPhoneWithTheTicketInItsSubject()
        {
            List<Dictionary<string, string>> reports = fixture.Cloud.Get<List<Dictionary<string, string>>>("mail.reports");
            Func<Dictionary<string, string>> sent = () => { lock (reports) return reports.FirstOrDefault(r => r.ContainsKey("uid") && r["uid"] == fixture.User); };
            ErrorReportViewModel report = new ErrorReportViewModel();
            report.Message = "The backup stops at 40%.";

            report.EmailAddress = "alice.example.test";
            report.OKCommand.Execute(null);
            Assert.True(report.HasErrors);
            Assert.Equal(LocalizationUtility.GetLocalizationString("MSG_VALID_EMAIL"), report.GetErrors("EmailAddress").Cast<string>().Single());

            report.EmailAddress = "alice@example.test";
            report.ContactNo = "+12345";
            report.OKCommand.Execute(null);
            Assert.True(report.ContactNoErrorMessageVisible);

            report.ContactNo = "+1 555 0100";
            report.TicketNum = "4711";
            report.OKCommand.Execute(null);
            Assert.False(report.ContactNoErrorMessageVisible);

            Assert.True(TrayFixture.Eventually(() => sent() != null), "no report reached the server: " + string.Join(" | ", reports.Select(r => string.Join(",", r.Select(kv => kv.Key + "=" + kv.Value)))));
            Dictionary<string, string> form = sent();
            Assert.Equal("alice@example.test", form["email"]);
            Assert.Equal("+1 555 0100", form["phone"]);
            Assert.EndsWith(" Windows error report [#4711]", form["subject"]);
            Assert.Equal("The backup stops at 40%.", form["message"]);
            lock (reports)
                Assert.Single(reports, r => r.ContainsKey("uid") && r["uid"] == fixture.User);
        }
    }
}
