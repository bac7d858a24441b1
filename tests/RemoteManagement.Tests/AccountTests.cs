using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using CloudStandIn;
using GarviNix.TCP;
using GarviNix.Utility;
using Xunit;

namespace RemoteManagement.Tests
{
    /// <summary>
    /// The account's side of the link: its groups, a password the server refuses, a computer the
    /// server does not know, and the helper program that starts the link.
    /// </summary>
    [Collection("Remote")]
    public class AccountTests
    {
        private readonly RemoteFixture remote;

        public AccountTests(RemoteFixture remote)
        {
            this.remote = remote;
        }

        private string Trace
        {
            get { return File.ReadAllText((remote.CommonFolder + "Trace\\RemoteManageTrace.txt").Replace('\\', Path.DirectorySeparatorChar)); }
        }

        [Fact]
        public void TheLinkTakesTheAccountsGroupsAndFollowsTheirChanges()
        {
            lock (remote.Remote.Groups)
                remote.Remote.Groups[remote.User] = "Sales,Support";
            remote.Session().Abort();
            Assert.True(RemoteFixture.Eventually(() => { lock (remote.Remote.GroupRequests) return remote.Remote.GroupRequests.Any(r => r["uname"] == remote.User && r["pwd"].Length > 0 && r["auth"].Length > 0); }, 20));
            Assert.True(RemoteFixture.Eventually(() => Trace.Contains("Group Names: {\"grps\":\"Sales,Support\"}"), 20));

            // One change at a time, as the console sends them (the service handles each message
            // on its own thread, and both change the one list of groups).
            RemoteManageServer.Session link = remote.Session();
            link.Send("rename_group", new Dictionary<string, object> { { "groupname", "Sales" }, { "groupnewname", "Finance" } }, null);
            Assert.True(RemoteFixture.Eventually(() => Trace.Contains("Group renamed from Sales to Finance"), 20));
            link.Send("delete_group", new Dictionary<string, object> { { "deleted_group", "Support" } }, null);
            Assert.True(RemoteFixture.Eventually(() => Trace.Contains("Support group is deleted. GroupNames: Finance"), 20));
        }

        /// <summary>An account of another profile of this computer, signed in here with password.</summary>
        private string SignedInElsewhere(string profile, string password)
        {
            string user = "rm" + Guid.NewGuid().ToString("N").Substring(0, 8);
            remote.Settings.WriteFile(remote.CommonFolder + user + "\\", user + ".txt", Util.EncryptPwd(password), Encoding.Unicode);
            remote.Settings.WriteUserProfile(remote.CommonFolder, RemoteFixture.R("IBWINIDRIVEINI"), "ProfileUsers", profile, user);
            return user;
        }

        private string Deleted(string user)
        {
            return remote.Read(remote.CommonFolder + user + "\\", RemoteFixture.R("IBWINSERVERINI"), RemoteFixture.R("ELMERAIDRIVE"), "IsComputerDeleted");
        }

        [Fact]
        public void ARefusedPasswordDeletesTheComputerAndAnUnregisteredOneOnlyStops()
        {
            string refused = SignedInElsewhere("RemoteTests2", "old password");
            string unknown = SignedInElsewhere("RemoteTests3", "any");
            remote.Cloud.Get<Dictionary<string, string>>("accounts")[refused] = "changed";
            try
            {
                // As the client after its sign-in: remote management on.
                remote.Tcp.SendMessage(new RemoteManageStatusCommand(refused, "0"));
                remote.Tcp.SendMessage(new RemoteManageStatusCommand(unknown, "0"));

                Assert.True(RemoteFixture.Eventually(() => Deleted(refused) == "1", 60));
                Assert.True(RemoteFixture.Eventually(() => Trace.Contains("Avoid websock retry.5000"), 30));
                Assert.Equal(string.Empty, Deleted(unknown));
            }
            finally
            {
                remote.Settings.WriteUserProfile(remote.CommonFolder, RemoteFixture.R("IBWINIDRIVEINI"), "ProfileUsers", "RemoteTests2", string.Empty);
                remote.Settings.WriteUserProfile(remote.CommonFolder, RemoteFixture.R("IBWINIDRIVEINI"), "ProfileUsers", "RemoteTests3", string.Empty);
            }
        }

        [Fact]
        public void TheHelperProgramStartsTheLinkOfTheSignedInAccount()
        {
            RemoteManageServer.Session link = remote.Session();
            // The tray turns remote management off ("1").
            remote.Tcp.SendMessage(new RemoteManageStatusCommand(remote.User, "1"));
            Assert.True(RemoteFixture.Eventually(() => !link.IsOpen, 30));

            RemoteManageReadWrite.RemoteManage.Launch(new[] { "1" });

            Assert.NotSame(link, remote.Session());
        }
    }
}
