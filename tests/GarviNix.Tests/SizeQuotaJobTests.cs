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

            // The snapshot listing's folder size switch is an argument of its own, after the end date.
            GlobalType.OperationTypes search = new GlobalType.OperationTypes();
            search.search = true;
            EVSAPIParameters snapshot = new EVSAPIParameters();
            snapshot.IntialiseEVSAPIParameters(new EVSGlobals(), search, new GlobalType.SearchMethods { Snapshot = true, snapshotSize = true }, new GlobalType.RenameDetail(), account.User, "password",
                "search_term.txt", "", Util.ConvertToUnixPath(photos), "Output_search.txt", "Error_search.txt", "", "search_args.txt", photos, service.Profile + "\\IDTEMP_search", "", "",
                "DEFAULTACCOUNT", 1, false, 0, true, "", "", "search", false, "443", "", false, "0", "", 0, false, service.Profile, false, false, false, false);
            System.Text.StringBuilder args;
            EVSLaunch launch = new EVSLaunch(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory, false, service.Profile);
            Assert.True(launch.PrepareCommandParameters(snapshot, "", "443", "", "", "", out args, new GlobalType.SnapshotDetails { startDate = "20240101", endDate = "20240301" }));
            Assert.Contains("--snapshot-edate=20240301000123", args.ToString().Split('\n'));
            Assert.Contains("--folder-size", args.ToString().Split('\n'));

            // An output file with blank lines before its items, or before a reply with none, is read whole.
            string outfile = "Output_" + Guid.NewGuid().ToString("N") + ".txt";
            File.WriteAllText(Path.Combine(Path.GetTempPath(), outfile), "\r\n\r\n<item folder_size=\"4000\" files_count=\"2\"/>\r\n");
            string items = "";
            Assert.True(launch.ReadandFillOutfile(Path.GetTempPath(), outfile, ref items));
            Assert.Equal("<login><item folder_size=\"4000\" files_count=\"2\"/></login>", items);
            File.WriteAllText(Path.Combine(Path.GetTempPath(), outfile), "\r\n<tree message=\"SUCCESS\"/>\r\n");
            Assert.True(launch.ReadandFillOutfile(Path.GetTempPath(), outfile, ref items));
            Assert.Equal("<login><tree message=\"SUCCESS\"/></login>", items);

            string quota = Ask(account, "getquotasize", string.Empty);
            Assert.Equal(4700, Attribute(quota, "usedquota"));
            Assert.True(Attribute(quota, "totalquota") > 4700);
        }
    }
}
