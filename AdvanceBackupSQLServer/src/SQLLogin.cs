using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GarviNix.AdvanceBackup.SQLUserDefinedTypes;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;

namespace AdvanceBackup.SQLServer
{
    /// <summary>
    /// The SQL Server sign-in: the server (instance) and a SQL login. The service connects and
    /// answers with the server's databases and those in simple recovery; the dialog closes with OK
    /// once it has them, and shows the server's error otherwise. The service polling of the window
    /// is paused while the service works ("1"), then resumed ("0").
    /// </summary>
    public class SQLLogin : Form
    {
        public delegate void ParameterizedMethodInvoker(object sender, TCPMessage message);

        public event EventHandler<Util.StatusEventArgs> StopServicePolling;

        private readonly TextBox txtServer = new TextBox { Name = "txtServer" };
        private readonly TextBox txtUserName = new TextBox { Name = "txtUserName" };
        private readonly TextBox txtPassword = new TextBox { Name = "txtPassword", UseSystemPasswordChar = true };
        private readonly CustomButton btnLogin = new CustomButton { Name = "btnLogin", Text = "Login" };
        private readonly CustomButton btnCancel = new CustomButton { Name = "btnCancel", Text = "Cancel" };

        public SQLLogin()
        {
            Text = "SQL Server";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(380, 170);
            int top = 20;
            foreach (KeyValuePair<string, TextBox> field in new Dictionary<string, TextBox> { { "Server name", txtServer }, { "User name", txtUserName }, { "Password", txtPassword } })
            {
                Controls.Add(new Label { Text = field.Key, Location = new Point(20, top + 3), AutoSize = true });
                field.Value.Location = new Point(130, top);
                field.Value.Width = 230;
                Controls.Add(field.Value);
                top += 35;
            }
            btnLogin.Location = new Point(180, top);
            btnCancel.Location = new Point(280, top);
            btnLogin.Size = btnCancel.Size = new Size(80, 28);
            btnLogin.Click += btnLogin_Click;
            btnCancel.Click += (s, e) => DialogResult = DialogResult.Cancel;
            Controls.Add(btnLogin);
            Controls.Add(btnCancel);
            AcceptButton = btnLogin;
            CancelButton = btnCancel;
            FormClosed += (s, e) => TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
        }

        public AppDetails ApplicationDetails { get; set; }
        public List<DatabaseDetail> Databases { get; private set; }
        public List<string> SimpleDbList { get; private set; }

        public string ServerName
        {
            get { return txtServer.Text.Trim(); }
        }

        public string UserName
        {
            get { return txtUserName.Text.Trim(); }
        }

        public string Password
        {
            get { return txtPassword.Text; }
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(ServerName))
            {
                MessageBoxForm.Show("Enter the SQL Server name.");
                return;
            }
            UseWaitCursor = true;
            btnLogin.Enabled = false;
            if (StopServicePolling != null)
                StopServicePolling(this, new Util.StatusEventArgs("1"));
            TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
            TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
            TCPClientWrapper.Instance.SendMessage(new SQLLoginCommand(UserName, Password, ServerName));
        }

        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            AdvanceBackupResponse response = message as AdvanceBackupResponse;
            if (response == null || response.CommandType != AdvanceCommands.SQLLogin)
                return;
            if (InvokeRequired)
            {
                BeginInvoke(new ParameterizedMethodInvoker(Instance_MessageReceived), sender, message);
                return;
            }
            TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
            UseWaitCursor = false;
            btnLogin.Enabled = true;
            if (StopServicePolling != null)
                StopServicePolling(this, new Util.StatusEventArgs("0"));
            if (response.IsSuccess)
            {
                Databases = response.Response as List<DatabaseDetail>;
                SimpleDbList = response.SimpleDBList ?? new List<string>();
                DialogResult = DialogResult.OK;
            }
            else
            {
                MessageBoxForm.Show(string.IsNullOrEmpty(response.ErrorMessage) ? "Unable to connect to SQL Server '" + ServerName + "'." : response.ErrorMessage);
            }
        }
    }
}
