using System.IO;
using System.Linq;
using GarviNix.TCP;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// A backup set holding an AI assistant's data (Claude's, in the service user's profile):
    /// the assistant's own exclusions hold in the backup, and a restore to the original place
    /// re-roots the paths its configuration kept from the machine it came from.
    /// </summary>
    [Collection("Service")]
    public class AiAssistantJobTests
    {
        private readonly ServiceHarness service;

        public AiAssistantJobTests(ServiceHarness service)
        {
            this.service = service;
        }

        [Fact]
        public void AssistantDataIsBackedUpWithoutItsCachesAndComesBackWithThisProfilesPaths()
        {
            Account account = service.SignIn();
            string package = Path.Combine(service.ServiceHome, "AppData", "Local", "Packages", "Claude_pzs8sxrjxfjjc");
            string roaming = Path.Combine(package, "LocalCache", "Roaming", "Claude");
            Directory.CreateDirectory(Path.Combine(roaming, "Cache"));
            string config = Path.Combine(roaming, "claude_desktop_config.json");
            File.WriteAllText(config, new JObject { ["coworkUserFilesPath"] = @"C:\Users\olduser\Documents\Claude\Projects" }.ToString());
            string cache = Path.Combine(roaming, "Cache", "data_0");
            File.WriteAllText(cache, "cached");
            account.DefineSet(account.DefaultSet, BackupSetType.Default, package);

            BackupRestoreResult backup = (BackupRestoreResult)service.Run(ApplicationCommands.Backup,
                account.Job("Backup", account.DefaultSet, account.SetFile(account.DefaultSet), "/")).Last();
            Assert.True(backup.Result, backup.Errors);
            Assert.True(File.Exists(account.Stored(config)));
            Assert.False(File.Exists(account.Stored(cache)));

            Directory.Delete(package, true);
            GlobalType.StructParams restore = account.Job("Restore", account.DefaultSet, account.RestoreList(Util.ConvertToUnixPath(package) + "/"), string.Empty);
            restore.org_loc_restore = true;
            BackupRestoreResult result = (BackupRestoreResult)service.Run(ApplicationCommands.Restore, restore).Last();

            Assert.True(result.Result, result.Errors);
            Assert.Equal(service.ServiceHome + @"\Claude\Projects", (string)JObject.Parse(File.ReadAllText(config))["coworkUserFilesPath"]);
            Assert.False(File.Exists(cache));
        }
    }
}
