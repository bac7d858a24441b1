using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using GarviNix.LDB;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// Util's settings, backup-set list, stored secrets and path rules, in a data folder of
    /// their own.
    /// </summary>
    public class UtilTests : IDisposable
    {
        private readonly string dataPath;
        private readonly Util util;

        public UtilTests()
        {
            dataPath = Path.Combine(Path.GetTempPath(), "UtilTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dataPath);
            util = new Util(dataPath, AppDomain.CurrentDomain.BaseDirectory, "tester");
        }

        public void Dispose()
        {
            Directory.Delete(dataPath, true);
        }

        private string Common
        {
            get { return dataPath + util.IBCOMMON + "\\"; }
        }

        [Fact]
        public void SettingsWrittenAreReadBackAndMissingKeysLeaveTheValue()
        {
            Assert.True(util.WriteUserProfile(Common, util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "UserName", "alice@example.com"));
            Assert.True(util.WriteUserProfile(Common, util.IBWINIDRIVEINI, "Proxy", "ProxyType", "No Proxy"));
            Assert.True(util.WriteUserProfile(Common, util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "UserName", "bob"));

            string value = string.Empty;
            Assert.True(util.ReadUserProfile(Common, util.IBWINIDRIVEINI, util.ELMERAIDRIVE.ToUpperInvariant(), "username", ref value));
            Assert.Equal("bob", value);
            util.ReadUserProfile(Common, util.IBWINIDRIVEINI, "Proxy", "ProxyType", ref value);
            Assert.Equal("No Proxy", value);

            string untouched = "0";
            Assert.False(util.ReadUserProfile(Common, util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "IsDedupServer", ref untouched));
            Assert.Equal("0", untouched);
            string read;
            Assert.False(util.ReadUserProfile(Common, "absent.ini", util.ELMERAIDRIVE, "UserName", out read));
            Assert.Equal(string.Empty, read);

            string file = Path.Combine(dataPath, util.IBCOMMON, util.IBWINIDRIVEINI);
            Assert.Single(File.ReadAllLines(file), l => l.StartsWith("UserName="));
            Assert.False(util.GetProxyStatus());
        }

        [Fact]
        public void AccountSettingsAndProfilesRoundTrip()
        {
            Assert.True(util.WriteUserServerProfile("ISBACKUPRUNNING", "1", "alice"));
            string running = string.Empty;
            util.ReadUserServerProfile("alice", "ISBACKUPRUNNING", ref running);
            Assert.Equal("1", running);
            Assert.True(File.Exists(Path.Combine(dataPath, util.IBCOMMON, "alice", util.IBWINSERVERINI)));

            util.Set2FAValue("alice", "1");
            Assert.Equal("1", util.Get2FAValue("alice"));
            Assert.Equal(string.Empty, util.Get2FAValue("carol"));

            util.WriteUserProfile(Common, util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "UserName", "alice");
            util.WriteProfileNames();
            Dictionary<string, string> profiles = util.GetLoggedInProfileUsers();
            Assert.Equal("alice", profiles["tester"]);
            KeyValuePair<string, string>[] pairs = util.GetLoggedInProfileUsers();
            Assert.Single(pairs);

            Util.SetCurrentProfileUser("CORP\\jane doe");
            try
            {
                Assert.Equal("CORPjane doe", Util.CurrentUser(dataPath));
            }
            finally
            {
                Util.SetCurrentProfileUser(string.Empty);
            }
            Assert.Equal(Util.StripSpecialChars(Environment.UserName), Util.CurrentUser(dataPath));
        }

        [Fact]
        public void BackupSetListAndItemsRoundTrip()
        {
            Assert.True(util.WriteBackupSetXML("Default BackupSet_tester", "alice", "tester", BackupSetType.Default));
            Assert.True(util.WriteBackupSetXML("LocalBackupSet_tester", "alice", "tester", BackupSetType.LocalBackup));
            Assert.True(util.WriteBackupSetXML("Default BackupSet_tester", "alice", "tester", BackupSetType.Default));
            Assert.True(util.WriteBackupSetContent("Default BackupSet_tester", "alice", "C:\\Users\\alice\\Documents\r\nC:\\Data\\report.xlsx"));

            Assert.Equal(BackupSetType.LocalBackup, util.GetBackupsetType("LocalBackupSet_tester", "alice"));
            Assert.Null(util.GetBackupsetType("Nothing", "alice"));

            List<string> names = new List<string>();
            util.ReadXMLBackupsetWithProfile("alice", ref names, (int)BackupSetType.Default, "tester");
            Assert.Equal(new[] { "Default BackupSet_tester" }, names);

            List<string> items = null;
            Assert.True(util.ReadBackupSetContent("Default BackupSet_tester", "alice", ref items));
            Assert.Equal(new[] { "C:\\Users\\alice\\Documents", "C:\\Data\\report.xlsx" }, items);

            string file = util.GetBackupsetFilename("Default BackupSet_tester", "alice", false);
            Assert.True(File.Exists(Path.Combine(dataPath, util.IBCOMMON, "alice", file + ".txt")));
            Assert.Equal("Default BackupSet_tester", util.GetBackupsetFilename(file, "alice", true));
            Assert.Equal(2, util.GetBackupsetFilenameBasedOnType("alice").Count);

            string updated = util.UpdatedBackupSetContent("Default BackupSet_tester", "alice", "tester", new List<string> { "D:\\Photos" }, new List<string> { "C:\\Data\\report.xlsx" });
            Assert.Equal("C:\\Users\\alice\\Documents" + Environment.NewLine + "D:\\Photos", updated);

            Assert.True(util.RemoveBackupSet("Default BackupSet_tester", BackupSetType.Default, "alice", "tester"));
            Assert.Null(util.GetBackupsetType("Default BackupSet_tester", "alice"));
            Assert.False(File.Exists(Path.Combine(dataPath, util.IBCOMMON, "alice", file + ".txt")));
        }

        [Fact]
        public void StoredSecretsAndExchangedContentDecryptOnlyFromTheirOwnForm()
        {
            string stored = Util.EncryptPwd("pa55 wörd");
            Assert.NotEqual("pa55 wörd", stored);
            Assert.NotEqual(stored, Util.EncryptPwd("pa55 wörd"));
            Assert.Equal("pa55 wörd", Util.DecryptPwd(stored));
            Assert.Equal("key", Util.DecryptPwd(Util.EncryptPrivateKey("key")));
            Assert.Equal(string.Empty, Util.DecryptPwd("not a secret"));
            Assert.Equal(string.Empty, Util.EncryptPwd(null));

            Assert.Equal("{\"a\":1}", Util.DecryptContent(Util.EncryptContent("{\"a\":1}")));
            Assert.Equal("plain reply", Util.DecryptContent("plain reply"));

            string key = Util.GetAESKey();
            Assert.Equal(16, Encoding.UTF8.GetByteCount(key));
            byte[] iv;
            string cipher = Util.AESEncrypt(Encoding.UTF8.GetBytes("alice"), Encoding.UTF8.GetBytes(key), out iv);
            Assert.Equal("alice", Util.AESDecrypt(Convert.FromBase64String(cipher), Encoding.UTF8.GetBytes(key), iv));

            Assert.Equal("payload", Util.DecompressString(Util.CompressString("payload")));

            File.WriteAllText(Path.Combine(Directory.CreateDirectory(Path.Combine(dataPath, util.IBCOMMON, "alice")).FullName, "alice.txt"), Util.EncryptPwd("secret"), Encoding.Unicode);
            Assert.True(util.VerifyLoginIni("alice", "secret"));
            Assert.False(util.VerifyLoginIni("alice", "guess"));
        }

        [Fact]
        public void PathsAndServerRepliesFollowTheEngineForms()
        {
            Assert.Equal("C:/Users/a/b.txt", Util.ConvertToUnixPath("C:\\Users\\a\\b.txt"));
            Assert.Equal("\\C:\\Users", Util.ConvertToWinPath("/C:/Users"));
            // The open-file backup drops the first 14 characters of a shadow-copy path.
            Assert.Equal("/Device/HarddiskVolumeShadowCopy1/x", Util.ConvertToUnixPath("\\\\?\\GLOBALROOT\\Device\\HarddiskVolumeShadowCopy1\\x").Substring(14));

            RecordDetails record = new RecordDetails { FilePath = "\\a\\b.txt" };
            util.UpdateSeekIDs(new List<RecordDetails> { record }, "root");
            Assert.Equal(Util.CreateChecksumForString("/root/a/b.txt"), record.FullPathSeekId);
            Assert.Equal(Util.CreateChecksumForString("b.txt"), record.FileSeekId);

            Assert.Equal("12", Util.GetAttributeValue("size=\"", "<f folder_size=\"99\" size=\"12\"/>"));
            Assert.Equal(string.Empty, Util.GetAttributeValue("cmd=\"", "<f size=\"12\"/>"));
            Assert.Equal("0", Util.ConvertToType("int64", ""));
            Assert.Equal("42", Util.ConvertToType("Int32", "42"));
            Assert.Equal("tok", Util.GetJsonAttribValue("result", "token", "{\"result\":{\"token\":\"tok\"}}"));

            Assert.Equal("3", Util.ParseSnapShotFoldersIndex("/BackUp_nightly.3_alice/C/x", "alice"));
            Assert.Equal("/C/x", Util.GetSnapShotSubFolders("/BackUp_nightly.3_alice/C/x", "alice"));
            Assert.Equal("Folder size is more than 2 GB.", Util.GetMsg("Folder size is more than %s.", "2 GB"));
            Assert.Equal(1536, Util.GetSizeinBytes(Util.FormatSize(1536)));

            List<string> excluded = Util.ApplyProfileRootPlaceholder(new List<string> { "C:\\Users\\x\\.codex\\auth.json", "*.log" }, "C:\\Users\\x");
            Assert.Equal("{ProfileRoot}\\.codex\\auth.json", excluded[0]);
            Assert.Equal("*.log", excluded[1]);
            Assert.Matches(Util.BuildCombinedRegex(new List<string> { "*\\cache\\" }), "C:\\Users\\x\\Cache\\data");
            Assert.DoesNotMatch(Util.BuildCombinedRegex(new List<string> { "*\\cache\\" }), "C:\\Users\\x\\Cached");
        }
    }

    /// <summary>
    /// UtilDedup reads the settings of the machine's data folder, which the service's tests share.
    /// </summary>
    [Collection("Service")]
    public class DedupUserFlagTests
    {
        [Fact]
        public void DedupUserFlagIsWrittenWhenMissingAndReadFromTheAccountsSettings()
        {
            Util local = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
            string common = Util.GetLocalPath() + local.IBCOMMON + "\\";
            // The settings' section that the one instance took when it was made (the service's tests load their own).
            string section = (string)typeof(UtilDedup).GetField("ELMERAIDRIVE", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(UtilDedup.Instance);
            string user = "dedup" + Guid.NewGuid().ToString("N").Substring(0, 10);
            string signedIn = string.Empty;
            local.ReadUserProfile(common, local.IBWINIDRIVEINI, section, "UserName", ref signedIn);
            local.WriteUserProfile(common, local.IBWINIDRIVEINI, section, "UserName", user);
            try
            {
                UtilDedup.Instance.UpdateUsersInfo();
                string flag = string.Empty;
                local.ReadUserProfile(common + user + "\\", local.IBWINSERVERINI, section, "IsDedupUser", ref flag);
                Assert.Equal("1", flag);
                Assert.True(UtilDedup.Instance.IsDedupUser);

                local.WriteUserProfile(common + user + "\\", local.IBWINSERVERINI, section, "IsDedupUser", "0");
                UtilDedup.Instance.UpdateUsersInfo();
                Assert.False(UtilDedup.Instance.IsDedupUser);
            }
            finally
            {
                local.WriteUserProfile(common, local.IBWINIDRIVEINI, section, "UserName", signedIn);
                string folder = (common + user).Replace('\\', Path.DirectorySeparatorChar);
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }
    }
}
