using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Backup.Controls;
using Client.Forms;
using Client.Utility;
using GarviNix.Utility;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The first sign-in of an account on this computer (Main_UI.DoFirstLogin): the default
    /// backup set with the user's folders, the local backup set, the account's first-time
    /// settings; a later sign-in keeps what the user made of them.
    /// </summary>
    [Collection("Client")]
    public class FirstSignInTests
    {
        private readonly ClientFixture client;

        public FirstSignInTests(ClientFixture client)
        {
            this.client = client;
            client.SetCommon("UserName", string.Empty);
            client.SetCommon("Loggedin", "0");
            UserDetails.GetUserDetailsObj().bLogedin = false;
        }

        [Fact]
        public void The_first_sign_in_sets_up_the_backup_sets_and_a_later_one_keeps_them()
        {
            string user = client.NewAccount();
            string defaultSet, localSet;
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                SignIn(window, user);
                Assert.True(ClientFixture.Pump(() => Server(user, "FirstLogin") == "1", 20), "FirstLogin");
                defaultSet = ClientFixture.Field<string>(window, "DEFAULT_BKPSET");
                localSet = ClientFixture.Field<string>(window, "LOCALBKPSET_NAME");
            }

            Assert.Equal("01:00:00", Server(user, "VerifySelectionDuration"));
            Assert.Matches("^[0-9]{14}$", Server(user, "LastSuccBkp_Noti"));
            Assert.Equal("524288000", client.Common("LargeFileChunkSize"));

            // The default set holds the user's desktop, music, pictures and documents.
            List<string> items = new List<string>();
            Assert.True(client.Settings.ReadBackupSetContent(defaultSet, user, ref items), defaultSet);
            Assert.Contains(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), items);
            Assert.Contains(Environment.GetFolderPath(Environment.SpecialFolder.Personal), items);
            Assert.DoesNotContain(string.Empty, items);
            List<string> local = new List<string>();
            Assert.True(client.Settings.ReadBackupSetContent(localSet, user, ref local), localSet);
            Assert.Equal(Util.GetDefaultBackupset(), local);

            // The user's own choice survives the next sign-in; a local set asked to be made
            // again (CreateLocalBkpTemp) is made once.
            client.Settings.WriteBackupSetContent(defaultSet, user, "/tmp/mine");
            client.Settings.WriteBackupSetContent(localSet, user, "/tmp/mine-local");
            client.Settings.WriteUserServerProfile("CreateLocalBkpTemp", "1", user);
            using (Main_UI window = client.OpenWindow(string.Empty))
            {
                SignIn(window, user);
                Assert.True(ClientFixture.Pump(() => Server(user, "CreateLocalBkpTemp") == "0", 20), "CreateLocalBkpTemp");
            }
            items.Clear();
            client.Settings.ReadBackupSetContent(defaultSet, user, ref items);
            Assert.Equal(new List<string> { "/tmp/mine" }, items);
            local.Clear();
            client.Settings.ReadBackupSetContent(localSet, user, ref local);
            Assert.Equal(Util.GetDefaultBackupset(), local);
        }

        private string Server(string user, string key)
        {
            string value = string.Empty;
            client.Settings.ReadUserProfile(client.CommonFolder + user + "\\", ClientFixture.R("IBWINSERVERINI"), ClientFixture.R("ELMERAIDRIVE"), key, ref value);
            return value;
        }

        private static void SignIn(Main_UI window, string user)
        {
            LoginControl login = window.frmLogin;
            TextBox name = ClientFixture.Field<TextBox>(login, "textBox_Username");
            name.Text = user;
            login.textBox_Password.Text = ClientFixture.Password;
            login.Login_Click(LoginSource.FROM_LOGIN_BUTTON);
            Assert.True(ClientFixture.Pump(() => UserDetails.GetUserDetailsObj().bLogedin, 90), "sign-in");
        }
    }
}
