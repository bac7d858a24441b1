using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.Utility;
using Xunit;

namespace GarviNix.Tests
{
    /// <summary>
    /// The device's sign-in to the account server (the cloud stand-in on this machine, named by
    /// the resource override file) and what it leaves in the user's profile. The override file and
    /// the loaded resources are the service harness's too: the two take turns, and its file comes back.
    /// </summary>
    [Collection("Service")]
    public class AuthenticationTests : IDisposable
    {
        private readonly string dataPath = Path.Combine(Path.GetTempPath(), "AuthTests_" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
        private readonly string overrideFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ResourceDictionary.Resources.OVERRIDE_FILE);
        private readonly CloudStandIn.Server server = new CloudStandIn.Server();
        private readonly string previous;

        public AuthenticationTests()
        {
            Directory.CreateDirectory(dataPath);
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.Start(port);
            server.Get<Dictionary<string, string>>("accounts")["alice"] = "secret";
            previous = File.Exists(overrideFile) ? File.ReadAllText(overrideFile) : null;
            File.WriteAllText(overrideFile, "ServerName=http://127.0.0.1:" + port + "\n");
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
        }

        public void Dispose()
        {
            server.Dispose();
            if (previous == null)
                File.Delete(overrideFile);
            else
                File.WriteAllText(overrideFile, previous);
            ResourceDictionary.Resources.LoadResources((int)ProductApplications.Brivedor);
            Directory.Delete(dataPath, true);
        }

        private string Profile(string user, string key)
        {
            string value = string.Empty;
            new Util(dataPath, AppDomain.CurrentDomain.BaseDirectory).ReadUserProfile(dataPath + "IBCOMMON\\" + user + "\\",
                ResourceDictionary.Resources.GetResource("IBWINSERVERINI"), ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        [Fact]
        public void SignInSucceedsOnlyWithTheAccountsPasswordAndRecordsTheAccount()
        {
            Authentication auth = new Authentication(dataPath, AppDomain.CurrentDomain.BaseDirectory);
            string message = string.Empty;
            SyncLoginOutData syncData = new SyncLoginOutData();

            Assert.True(auth.Cont_login("alice", "secret", false, ref message, ref syncData, "Service Signin"));
            Assert.Equal(string.Empty, message);
            Assert.Equal("ibwin", Profile("alice", "ACCTYPE"));
            Assert.Equal("n", Profile("alice", "ACCBLOCKED"));

            Assert.False(auth.Cont_login("alice", "wrong", false, ref message, ref syncData, "Service Signin"));
            Assert.Equal("MSG_EVS_LOGIN_ERR_USER_PWD", message);

            server.Dispose();
            string user, password;
            bool retry = false;
            Assert.False(auth.Cont_login("alice", "secret", false, ref message, ref syncData, "Service Signin", out user, out password, ref retry, string.Empty, false));
            Assert.Equal("sendfailure", message);
            Assert.True(retry);
        }

        [Fact]
        public void SignInWithTheStoredAccountFailsOnceItsUserNameIsGone()
        {
            Util util = new Util(dataPath, AppDomain.CurrentDomain.BaseDirectory);
            util.WriteUserProfile(dataPath + "IBCOMMON\\", util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "UserName", "alice");
            Directory.CreateDirectory(Path.Combine(dataPath, "IBCOMMON", "alice"));
            File.WriteAllText(Path.Combine(dataPath, "IBCOMMON", "alice", "alice.txt"), Util.EncryptPwd("secret"));
            GarviNix.Login.Login login = new GarviNix.Login.Login(dataPath, AppDomain.CurrentDomain.BaseDirectory, string.Empty);
            int net45 = 1;
            string key = string.Empty;
            bool retry = false;
            Assert.True(login.ConnectServer(util, "alice", "secret", ref net45, ref key, ref retry));

            util.WriteUserProfile(dataPath + "IBCOMMON\\", util.IBWINIDRIVEINI, util.ELMERAIDRIVE, "UserName", string.Empty);
            Assert.False(login.ConnectServer(util, "alice", "secret", ref net45, ref key, ref retry));
        }
    }
}
