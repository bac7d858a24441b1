using System.IO;
using System.Linq;
using System.Reflection;
using GarviNix.AppResource;
using Xunit;

namespace GarviNix.Tests
{
    // The override file and the loaded resources are the service harness's too.
    [Collection("Service")]
    public class ResourceDictionaryTests
    {
        [Fact]
        public void KeysTheCallersUseResolveAndTheApplicationIdFollowsLoadResources()
        {
            Assert.Equal("IBCOMMON", ResourceDictionary.Resources.GetResource(RKeys.IBCOMMON));
            Assert.EndsWith(".ini", ResourceDictionary.Resources.GetResource(RKeys.IBWINIDRIVEINI));
            Assert.EndsWith(".ini", ResourceDictionary.Resources.GetResource(RKeys.IBWINSERVERINI));
            Assert.NotEqual(string.Empty, ResourceDictionary.Resources.GetResource(RKeys.ELMERAIDRIVE));
            Assert.EndsWith(".exe", ResourceDictionary.Resources.GetResource("CmdLineEXEName"));
            Assert.True(bool.Parse(ResourceDictionary.Resources.GetResource("PnlNextSchTimeVisible")));
            Assert.Equal(string.Empty, ResourceDictionary.Resources.GetResource("NoSuchKey"));

            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Mobile);
            Assert.Equal("2", ResourceDictionary.Resources.GetResource(RKeys.APPID));
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            Assert.Equal("1", ResourceDictionary.Resources.GetResource(RKeys.APPID));
        }

        [Fact]
        public void TheOverrideFilePointsAServerAtThisMachine()
        {
            string file = Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);
            string previous = File.Exists(file) ? File.ReadAllText(file) : null;
            File.WriteAllText(file, "; local servers\nServerName = http://127.0.0.1:8085\n");
            try
            {
                ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
                Assert.Equal("http://127.0.0.1:8085", ResourceDictionary.Resources.GetResource("ServerName"));
                Assert.Equal("IBCOMMON", ResourceDictionary.Resources.GetResource("IBCOMMON"));
            }
            finally
            {
                if (previous == null)
                    File.Delete(file);
                else
                    File.WriteAllText(file, previous);
                ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            }
        }
    }
}
