using System;
using System.Windows.Forms;
using Backup.Controls.SettingsTabControls;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The throttle tab: the bandwidth slider is kept for the engine's next transfer, the CPU
    /// limit goes to the service, which lowers the engine's priority.
    /// </summary>
    [Collection("Client")]
    public class ThrottleSettingsTests
    {
        private readonly ClientFixture client;

        public ThrottleSettingsTests(ClientFixture client)
        {
            this.client = client;
        }

        [Fact]
        public void Bandwidth_and_cpu_limits_are_saved_and_the_cpu_limit_reaches_the_service()
        {
            client.SetCommon("ISCPUTHROTTLE", "1");
            using (SettingsWindow settings = new SettingsWindow(client))
            {
                SettingsWindow.Call(settings.Settings, "pictthrottle_Click", null, EventArgs.Empty);
                ThrottleSettingsControl tab = settings.Tab<ThrottleSettingsControl>("throttleSettings");
                Assert.True(tab.Visible);
                Assert.True(ClientFixture.Field<Panel>(tab, "panel2").Visible, "CPU throttle shown");

                TrackBar bandwidth = ClientFixture.Field<TrackBar>(tab, "sliderBandwidth");
                TrackBar cpu = ClientFixture.Field<TrackBar>(tab, "trackBarCPUThrottle");
                bandwidth.Value = 40;
                SettingsWindow.Call(tab, "sliderBandwidth_Scroll", bandwidth, EventArgs.Empty);
                cpu.Value = 50;
                SettingsWindow.Call(tab, "trackBarCPUThrottle_Scroll_1", cpu, EventArgs.Empty);
                Assert.True(settings.Settings.bSettingsChanged);

                SettingsWindow.Call(settings.Settings, "BtnSaveSettings_Click", null, EventArgs.Empty);

                Assert.Equal("40", client.Common("BANDWIDTH"));
                Assert.Equal("50", client.Common("CPUTHROTTLE"));
                Assert.True(ClientFixture.Pump(() => ThrottleCPUUsage.ThrottlePercentage == 50, 10), "service throttle " + ThrottleCPUUsage.ThrottlePercentage);
                Assert.False(tab.bSettingsChanged);
            }
        }
    }
}
