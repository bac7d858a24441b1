using System.Collections.Generic;
using System.Linq;
using GarviNix.Utility;
using Xunit;

namespace RemoteManagement.Tests
{
    [Collection("Remote")]
    public class LinkTests
    {
        private readonly RemoteFixture remote;

        public LinkTests(RemoteFixture remote)
        {
            this.remote = remote;
        }

        [Fact]
        public void TheServiceKeepsALinkPerAccountAndProfileAndReconnects()
        {
            CloudStandIn.RemoteManageServer.Session session = remote.Session();
            string machine = remote.Settings.GetUUID(true);
            Assert.Equal("win", session.Cookie("client"));
            Assert.Equal(machine, session.Cookie("macid"));
            Assert.Equal(RemoteFixture.Password, System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(session.Cookie("usernameb64"))));
            Assert.EndsWith("/" + remote.User + "/" + machine + "/", session.Path);

            // The server's timeout of 4 s makes the computer ping every second.
            Assert.True(RemoteFixture.Eventually(() => session.Pings >= 2, 10));

            session.Abort();
            CloudStandIn.RemoteManageServer.Session again = remote.Session();
            Assert.NotSame(session, again);
        }
    }
}
