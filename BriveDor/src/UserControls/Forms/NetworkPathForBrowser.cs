using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarviNix.Utility;

namespace UserControls
{
    /// <summary>
    /// Asks for a network path (\\server\share) and the user name and password for it, connects
    /// it (Util.CheckNetUseCommand: "net use" on Windows; elsewhere mpr.dll, which checks the account)
    /// and leaves the result in the static fields. It also keeps, for the whole program,
    /// the servers already connected (validatedServers) with their credentials (vs).
    /// </summary>
    public class NetworkPathForBrowser : Form
    {
        /// <summary>
        /// A connected server or share with the credentials it was connected with; drive is the
        /// kind of entry ("Network" for a browsed server).
        /// </summary>
        public struct validatedServersStruct
        {
            public string UNC;
            public string userName;
            public string password;
            public string drive;

            public validatedServersStruct(string unc, string userName, string password, string drive)
            {
                this.UNC = unc;
                this.userName = userName;
                this.password = password;
                this.drive = drive;
            }
        }

        public static List<validatedServersStruct> vs = new List<validatedServersStruct>();
        public static List<string> validatedServers = new List<string>();

        /// <summary>
        /// The last connection made here: the path as entered, the server part shown to the user,
        /// the connected UNC, and the credentials used.
        /// </summary>
        public static string sUserEnteredUNC = string.Empty;
        public static string serverName = string.Empty;
        public static string strNewUNC = string.Empty;
        public static string strUsername = string.Empty;
        public static string strPassword = string.Empty;

        protected readonly TextBox txtPath;
        protected readonly TextBox txtUserName;
        protected readonly TextBox txtPassword;
        protected readonly Label lblPath;
        protected readonly Label lblError;

        public NetworkPathForBrowser() : this(true)
        {
        }

        protected NetworkPathForBrowser(bool askPath)
        {
            txtPath = new TextBox();
            txtUserName = new TextBox();
            txtPassword = new TextBox();
            lblPath = new Label();
            lblError = new Label();
            SuspendLayout();
            int y = 16;
            lblPath.Text = "Network path (\\\\server\\share):";
            lblPath.Location = new Point(16, y);
            lblPath.AutoSize = true;
            txtPath.Location = new Point(16, y + 20);
            txtPath.Width = 340;
            txtPath.Name = "txtPath";
            lblPath.Visible = txtPath.Visible = askPath;
            if (askPath)
                y += 52;
            Controls.Add(lblPath);
            Controls.Add(txtPath);
            AddField("User name:", txtUserName, y);
            AddField("Password:", txtPassword, y + 52);
            txtPassword.UseSystemPasswordChar = true;
            lblError.Location = new Point(16, y + 106);
            lblError.Size = new Size(340, 34);
            lblError.ForeColor = Color.FromArgb(220, 53, 69);
            Controls.Add(lblError);

            CustomButton btnOk = MakeButton("OK", new Point(164, y + 146));
            CustomButton btnCancel = MakeButton("Cancel", new Point(263, y + 146));
            btnCancel.DialogResult = DialogResult.Cancel;
            btnOk.Click += btnOk_Click;
            AcceptButton = btnOk;
            CancelButton = btnCancel;

            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(372, y + 192);
            Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = Util.ProductName;
            ResumeLayout(false);
        }

        private void AddField(string caption, TextBox box, int y)
        {
            Label label = new Label();
            label.Text = caption;
            label.Location = new Point(16, y);
            label.AutoSize = true;
            box.Location = new Point(16, y + 20);
            box.Width = 340;
            Controls.Add(label);
            Controls.Add(box);
        }

        private CustomButton MakeButton(string text, Point location)
        {
            CustomButton button = new CustomButton();
            button.Text = text;
            button.Location = location;
            button.Size = new Size(93, 33);
            button.ForeColor = Color.White;
            button.CornerRadius.All = 4;
            button.CustomStyle.NormalColor = CustomButtonColor.Default_Normal;
            button.CustomStyle.SelectionColor = CustomButtonColor.Default_Selection;
            button.CustomStyle.MouseHoverColor = CustomButtonColor.Default_MouseHover;
            button.CustomStyle.ClickColor = CustomButtonColor.Default_Click;
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// The path the dialog connects: what was typed, as \\server\share.
        /// </summary>
        protected virtual string PathToConnect
        {
            get { return "\\\\" + txtPath.Text.Trim().Replace('/', '\\').TrimStart('\\').TrimEnd('\\'); }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            string path = PathToConnect;
            if (path.Length <= 2)
            {
                lblError.Text = "Enter the network path.";
                return;
            }
            string host = path.Substring(2).Split('\\')[0];
            if (!PingDrive(host))
            {
                lblError.Text = "Could not connect to the selected path: " + path;
                return;
            }
            List<string> errors = new List<string>();
            string newUnc = string.Empty;
            if (!new Util().CheckNetUseCommand(path, txtUserName.Text.Trim(), txtPassword.Text, ref errors, ref newUnc, string.Empty))
            {
                lblError.Text = string.Join(" ", errors);
                return;
            }
            Connected(path, newUnc, txtUserName.Text.Trim(), txtPassword.Text);
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Records a successful connection in the static fields and in the validated lists.
        /// </summary>
        protected virtual void Connected(string path, string newUnc, string userName, string password)
        {
            sUserEnteredUNC = path;
            serverName = path;
            strNewUNC = newUnc;
            strUsername = userName;
            strPassword = password;
            if (!validatedServers.Contains(path))
                validatedServers.Add(path);
            vs.Add(new validatedServersStruct(path, userName, password, "Network"));
        }

        /// <summary>
        /// Whether the host answers: a ping, or (away from Windows, where shares are folders) a
        /// folder of that name.
        /// </summary>
        public bool PingDrive(string host)
        {
            host = (host ?? string.Empty).Trim('\\', '/');
            if (host.Length == 0)
                return false;
            try
            {
                using (Ping ping = new Ping())
                {
                    if (ping.Send(host, 3000).Status == IPStatus.Success)
                        return true;
                }
            }
            catch (PingException)
            {
            }
            catch (InvalidOperationException)
            {
            }
            catch (System.Net.Sockets.SocketException)
            {
                // Mono's answer for a name that does not resolve.
            }
            // Mono takes "//host" for a network root it cannot see: the folder is "/host".
            return !IsWindows && Directory.Exists("/" + host);
        }

        /// <summary>
        /// The disk shares of a server as \\server\share paths (server given without the leading
        /// backslashes). Windows asks the server (NetShareEnum); elsewhere a share is a folder of
        /// the server's folder.
        /// </summary>
        public List<string> EnumNetShares(string server)
        {
            List<string> shares = new List<string>();
            server = (server ?? string.Empty).Trim('\\', '/');
            if (!IsWindows)
            {
                if (Directory.Exists("//" + server))
                {
                    foreach (string dir in Directory.GetDirectories("//" + server))
                        shares.Add("\\\\" + server + "\\" + Path.GetFileName(dir));
                }
                return shares;
            }
            IntPtr buffer = IntPtr.Zero;
            int read, total, resume = 0;
            try
            {
                if (NetShareEnum(server, 1, ref buffer, -1, out read, out total, ref resume) != 0)
                    return shares;
                int size = Marshal.SizeOf(typeof(SHARE_INFO_1));
                for (int i = 0; i < read; i++)
                {
                    SHARE_INFO_1 info = (SHARE_INFO_1)Marshal.PtrToStructure(new IntPtr(buffer.ToInt64() + i * size), typeof(SHARE_INFO_1));
                    if (info.shi1_type == 0)
                        shares.Add("\\\\" + server + "\\" + info.shi1_netname);
                }
            }
            finally
            {
                if (buffer != IntPtr.Zero)
                    NetApiBufferFree(buffer);
            }
            return shares;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct SHARE_INFO_1
        {
            public string shi1_netname;
            public uint shi1_type;
            public string shi1_remark;
        }

        [DllImport("netapi32.dll", CharSet = CharSet.Unicode)]
        private static extern int NetShareEnum(string serverName, int level, ref IntPtr bufPtr, int prefMaxLen, out int entriesRead, out int totalEntries, ref int resumeHandle);

        [DllImport("netapi32.dll")]
        private static extern int NetApiBufferFree(IntPtr buffer);

        private static bool IsWindows
        {
            get { return Environment.OSVersion.Platform == PlatformID.Win32NT; }
        }
    }

    /// <summary>
    /// Asks for the user name and password of one server (or share), connects it and leaves the
    /// result in the static fields.
    /// </summary>
    public class CredentialsForNetworkPath : NetworkPathForBrowser
    {
        public static new string strNewUNC = string.Empty;
        public static new string strUsername = string.Empty;
        public static new string strPassword = string.Empty;

        private readonly string server;

        public CredentialsForNetworkPath(string server) : base(false)
        {
            this.server = server ?? string.Empty;
            Text = this.server;
        }

        protected override string PathToConnect
        {
            get { return "\\\\" + server.Replace('/', '\\').TrimStart('\\').TrimEnd('\\'); }
        }

        protected override void Connected(string path, string newUnc, string userName, string password)
        {
            strNewUNC = newUnc;
            strUsername = userName;
            strPassword = password;
        }
    }
}
