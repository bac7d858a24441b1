using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using GarviNix.BackupRestore;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// A backed-up folder's size and the account's quota, asked of the engine through the
    /// engine drivers (EVSOperations) as the clients and the tray ask them.
    /// </summary>
    [Collection("Service")]
    public class SizeQuotaJobTests
    {
        private readonly ServiceHarness service;

        public SizeQuotaJobTests(ServiceHarness service)
        {
            this.service = service;
        }

        private string Ask(Account account, string operation, string folder)
        {
            EVSOperations engine = new EVSOperations(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, false);
            GlobalType.OperationTypes op = new GlobalType.OperationTypes();
            Assert.True(engine.InitializeOpStruct(operation, ref op));
            string temp = service.Profile + "\\IDTEMP_" + operation;
            EVSAPIParameters parameters = new EVSAPIParameters();
            parameters.IntialiseEVSAPIParameters(new EVSGlobals(), op, new GlobalType.SearchMethods(), new GlobalType.RenameDetail(), account.User, "password",
                operation + "_term.txt", "", folder, "Output_" + operation + ".txt", "Error_" + operation + ".txt", "", operation + "_args.txt", folder, temp, "", "",
                "DEFAULTACCOUNT", 1, false, 0, true, "", "", operation, false, "443", "", false, "0", "", 0, false, service.Profile, false, false, false, false);
            Assert.True(engine.EVS_API_EXECUTE(parameters, false, null, string.Empty), parameters.sErrors);
            return File.ReadAllText((Util.GetLocalPath() + temp + "\\Output_" + operation + ".txt").Replace('\\', Path.DirectorySeparatorChar));
        }

        private static long Attribute(string output, string name)
        {
            Match match = Regex.Match(output, name + "=\"(\\d+)");
            Assert.True(match.Success, name + " missing in " + output);
            return long.Parse(match.Groups[1].Value);
        }

        [Fact]
        public void FolderSizeAndQuotaCountWhatTheBackupStored()
        {
            Account account = service.SignIn();
            account.Write("photos/a.jpg", new string('a', 1500));
            account.Write("photos/b.jpg", new string('b', 2500));
            account.Write("notes.txt", new string('n', 700));
            account.DefineSet(account.DefaultSet, BackupSetType.Default, account.Source);
            BackupRestoreResult backup = (BackupRestoreResult)service.Run(ApplicationCommands.Backup,
                account.Job("Backup", account.DefaultSet, account.SetFile(account.DefaultSet), "/")).Last();
            Assert.True(backup.Result, backup.Errors);

            string photos = Path.Combine(account.Source, "photos");
            string size = Ask(account, "getsize", Util.ConvertToUnixPath(photos));
            Assert.Equal(Directory.GetFiles(account.Stored(photos)).Sum(f => new FileInfo(f).Length), Attribute(size, "folder_size"));
            Assert.Equal(4000, Attribute(size, "folder_size"));
            Assert.Equal(2, Attribute(size, "files_count"));

            string quota = Ask(account, "getquotasize", string.Empty);
            Assert.Equal(4700, Attribute(quota, "usedquota"));
            Assert.True(Attribute(quota, "totalquota") > 4700);
        }
    }
}
