using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Linq;
using AgentDynamicSetup;
using Xunit;

namespace AgentDynamicSetup.Tests
{
    /// <summary>
    /// The program's jobs against the stand-ins: the cloud stand-in (agent-api, packages,
    /// setup-app-resolver) and the SMTP stand-in in this process, msiexec and WMI stand-ins on this machine.
    /// Arguments run the program as its own process; the windows are driven here, on Xvfb.
    /// </summary>
    public class AgentSetupFixture : IDisposable
    {
        public readonly string Root = Path.Combine(Path.GetTempPath(), "agent-setup-tests-" + Guid.NewGuid().ToString("N"));
        public readonly string BinFolder = Path.GetDirectoryName(new Uri(typeof(MainForm).Assembly.CodeBase).LocalPath);
        public readonly CloudStandIn.Server Cloud = new CloudStandIn.Server();
        public readonly SmtpStandIn.Server Smtp = new SmtpStandIn.Server();

        public AgentSetupFixture()
        {
            string packages = Path.Combine(Root, "data", "packages", "2.0.1");
            Directory.CreateDirectory(packages);
            Directory.CreateDirectory(Path.Combine(Root, "data", "branding"));
            File.WriteAllBytes(Path.Combine(packages, "Setupx64.msi"), Enumerable.Range(0, 3000).Select(i => (byte)i).ToArray());
            File.WriteAllBytes(Path.Combine(packages, "Setup.msi"), new byte[1000]);
            Directory.CreateDirectory(Path.Combine(Root, "data", "packages", "1.9.9"));
            SetBrandingColour("#2E6DA4");
            using (var logo = new Bitmap(120, 40))
                logo.Save(Path.Combine(Root, "data", "branding", "logo.png"));
            using (var icon = new Bitmap(16, 16))
                icon.Save(Path.Combine(Root, "data", "branding", "icon.png"));
            File.WriteAllLines(Path.Combine(Root, "data", "customers.txt"), new[]
            {
                Environment.UserName + "\tright-pass\t2001\tBeta Corp",
                Environment.UserName + "\tright-pass\t2002\tAlpha Corp"
            });

            var free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Cloud.Start(port);
            Smtp.Start(25, Path.Combine(Root, "mail"), "127.0.0.25");

            string address = "http://127.0.0.1:" + port;
            Environment.SetEnvironmentVariable("AGENT_SETUP_STANDIN_DATA", Path.Combine(Root, "data"));
            Environment.SetEnvironmentVariable("AGENT_API_ADDRESS", address + "/Production");
            Environment.SetEnvironmentVariable("AGENT_PACKAGES_ADDRESS", address);
            Environment.SetEnvironmentVariable("SETUP_APP_RESOLVER_ADDRESS", address);
            Environment.SetEnvironmentVariable("AGENT_SMTP_HOST", "127.0.0.25");
            Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
            Environment.SetEnvironmentVariable("MONO_REGISTRY_PATH", Path.Combine(Root, "registry"));
            Environment.SetEnvironmentVariable("PATH", BinFolder + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            if (Environment.GetEnvironmentVariable("DISPLAY") == null)
                Environment.SetEnvironmentVariable("DISPLAY", ":99");
            Process.Start("chmod", "+x \"" + Path.Combine(BinFolder, "msiexec.exe") + "\"").WaitForExit();
        }

        public void SetBrandingColour(string colour)
        {
            File.WriteAllText(Path.Combine(Root, "data", "branding", "colour.txt"), colour);
        }

        public void Dispose()
        {
            Cloud.Dispose();
            Smtp.Dispose();
        }
    }

    public class AgentSetupTests : IClassFixture<AgentSetupFixture>
    {
        private readonly AgentSetupFixture fx;

        public AgentSetupTests(AgentSetupFixture fixture)
        {
            fx = fixture;
        }

        private string InstallsFile
        {
            get { return Path.Combine(fx.BinFolder, "installs.txt"); }
        }

        private string[] Installs()
        {
            return File.Exists(InstallsFile) ? File.ReadAllLines(InstallsFile) : new string[0];
        }

        /// <summary>A value of the agent's key, read from Mono's registry files.</summary>
        private static string AgentValue(string registryPath, string name)
        {
            string file = Path.Combine(registryPath, "LocalMachine", "software", "galromex networks", "alphaagent", "values.xml");
            return XDocument.Load(file).Root.Elements("value").Single(v => (string)v.Attribute("name") == name).Value;
        }

        /// <summary>The README's start command: mono AgentDynamicSetup.exe [arguments], with its own registry.</summary>
        private int RunProgram(string registryPath, params string[] args)
        {
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(fx.BinFolder, "AgentDynamicSetup.exe") + "\" " + string.Join(" ", args.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                WorkingDirectory = fx.BinFolder
            };
            start.EnvironmentVariables["MONO_REGISTRY_PATH"] = registryPath;
            using (Process proc = Process.Start(start))
            {
                Assert.True(proc.WaitForExit(60000), "the program did not end");
                return proc.ExitCode;
            }
        }

        private static T WaitFor<T>(Func<T> find, string what) where T : class
        {
            for (int i = 0; i < 300; i++)
            {
                try
                {
                    T found = find();
                    if (found != null)
                        return found;
                }
                catch (InvalidOperationException) { }
                Thread.Sleep(100);
            }
            throw new TimeoutException("no " + what);
        }

        private static Form WaitForForm(Func<Form, bool> match, string what)
        {
            return WaitFor(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && match(f)), what);
        }

        private static T Control<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private static T OnUi<T>(Control control, Func<T> func)
        {
            return (T)control.Invoke(func);
        }

        /// <summary>Types into a box and raises the key event that the dialog listens to.</summary>
        private static void Type(Form form, string box, string text, string keyEvent, EventArgs keyArgs)
        {
            OnUi(form, () =>
            {
                TextBox textBox = Control<TextBox>(form, box);
                textBox.Text = text;
                typeof(Control).GetMethod(keyEvent, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(textBox, new object[] { keyArgs });
                return true;
            });
        }

        /// <summary>Runs Program.Main in this process on a UI thread.</summary>
        private static Thread StartMain(params string[] args)
        {
            MethodInfo main = typeof(MainForm).Assembly.GetType("AgentDynamicSetup.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            var thread = new Thread(() => main.Invoke(null, new object[] { args }));
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return thread;
        }

        [Fact]
        public void SilentInstall_DownloadsTheMsiAndRunsMsiexecQuietly_WithAndWithoutCustomer()
        {
            foreach (string msi in Directory.GetFiles(Path.GetTempPath(), "Setup*.msi"))
                File.Delete(msi);

            string withCustomer = Path.Combine(fx.Root, "registry-install-1");
            Assert.Equal(0, RunProgram(withCustomer, "/InstallAgent", "3003"));
            Assert.Equal(3000, new FileInfo(Path.Combine(Path.GetTempPath(), "Setupx64.msi")).Length);
            Assert.Contains("Setupx64.msi (3000 bytes", Installs().Last());
            Assert.Contains("with \"/qn\"", Installs().Last());
            Assert.Equal("3003", AgentValue(withCustomer, "CustomerId"));
            Assert.Equal("Production", AgentValue(withCustomer, "EnvironmentStatus"));
            Assert.NotEqual("", AgentValue(withCustomer, "IntegratorLogin"));

            string withoutCustomer = Path.Combine(fx.Root, "registry-install-2");
            int before = Installs().Length;
            Assert.Equal(0, RunProgram(withoutCustomer, "/InstallAgent"));
            Assert.Equal(before + 1, Installs().Length);
            Assert.Equal("", AgentValue(withoutCustomer, "CustomerId"));
        }

        [Fact]
        public void InstallAs_RerunsItselfWithTheCredentials_AndInstallsForTheCustomer()
        {
            string registry = Path.Combine(fx.Root, "registry-install-as");
            string creds = Encryption.Encrypt("admin Pa55word \"\"", "<encryption-passphrase>", "<encryption-salt>");
            int before = Installs().Length;

            Assert.Equal(0, RunProgram(registry, "/InstallAgentAs", creds, "3004"));

            WaitFor(() => Installs().Length > before ? "" : null, "install by the rerun program");
            Assert.Contains("with \"/qn\"", Installs().Last());
            Assert.Equal("3004", WaitFor(() => AgentValue(registry, "CustomerId"), "customer id"));
        }

        [Fact]
        public void SetupWizard_ShowsBranding_LogsInForCustomers_AndInstallsForTheChosenOne()
        {
            Thread main = StartMain();
            Form wizard = WaitForForm(f => f is MainForm, "setup wizard");

            Assert.Equal(ColorTranslator.FromHtml("#2E6DA4").ToArgb(), OnUi(wizard, () => Control<Panel>(wizard, "headerPanel").BackColor.ToArgb()));
            Assert.Equal(120, OnUi(wizard, () => Control<PictureBox>(wizard, "logoPictureBox").Image.Width));

            wizard.BeginInvoke(() => Control<Button>(wizard, "loginButton").PerformClick());
            Form login = WaitForForm(f => f is AppLoginCredDialog, "log-in dialog");
            Type(login, "PasswordBox", "wrong-pass", "OnKeyPress", new KeyPressEventArgs((char)13));
            Label errors = Control<Label>(login, "errors");
            Assert.True(OnUi(login, () => errors.Visible));
            Assert.Equal("Auth Error: Please check your password and retry", errors.Text);

            Type(login, "PasswordBox", "right-pass", "OnKeyPress", new KeyPressEventArgs((char)13));
            ComboBox customers = Control<ComboBox>(wizard, "customersComboBox");
            WaitFor(() => OnUi(wizard, () => customers.Items.Count == 2 ? "" : null), "customers");
            Assert.Equal(new[] { "Alpha Corp", "Beta Corp" }, OnUi(wizard, () => customers.Items.Cast<object>().Select(i => i.ToString()).ToArray()));

            int before = Installs().Length;
            OnUi(wizard, () => customers.SelectedIndex = 1);
            wizard.BeginInvoke(() => Control<Button>(wizard, "installButton").PerformClick());
            Label status = Control<Label>(wizard, "statusLabel");
            WaitFor(() => OnUi(wizard, () => status.Text == "The agent is installed." ? "" : null), "installed status");

            Assert.Equal(before + 1, Installs().Length);
            Assert.Equal("2001", AgentValue(Path.Combine(fx.Root, "registry"), "CustomerId"));
            wizard.Invoke(wizard.Close);
            Assert.True(main.Join(30000));
        }

        [Fact]
        public void NetworkDeployment_ListsComputersWithOsAndStatus_AndInstallsOnTheCheckedOne()
        {
            Thread main = StartMain("/NetworkDeployment");
            Form network = WaitForForm(f => f is NetworkViewForm, "network deployment");
            Assert.False(OnUi(network, () => Control<Button>(network, "backBTN").Visible));

            network.BeginInvoke(() => Control<Button>(network, "scanButton").PerformClick());
            Form creds = WaitForForm(f => f is LogonScriptCredDialog, "credentials dialog");
            Type(creds, "PasswordBox", "Pa55word", "OnKeyUp", new KeyEventArgs(Keys.D));
            creds.BeginInvoke(() => Control<Button>(creds, "OKbutton").PerformClick());

            DataGridView grid = Control<DataGridView>(network, "pcGridView");
            DataGridViewRow local = WaitFor(() => OnUi(network, () => grid.Rows.Cast<DataGridViewRow>().FirstOrDefault(r => (string)r.Cells["machineColumn"].Value == "localhost")), "localhost row");
            Assert.Equal("127.0.0.1", OnUi(network, () => local.Cells["ipColumn"].Value));
            Assert.EndsWith("-bit", OnUi(network, () => (string)local.Cells["osColumn"].Value));
            Assert.Equal("Ready", OnUi(network, () => local.Cells["statusColumn"].Value));

            int before = Installs().Length;
            OnUi(network, () => local.Cells["checkedColumn"].Value = true);
            network.BeginInvoke(() => Control<Button>(network, "installButton").PerformClick());
            WaitFor(() => OnUi(network, () => grid.Rows.Cast<DataGridViewRow>().Any(r => (string)r.Cells["statusColumn"].Value == "Installation started") ? "" : null), "started status");
            Assert.Equal(1, OnUi(network, () => grid.Rows.Cast<DataGridViewRow>().Count(r => (string)r.Cells["statusColumn"].Value == "Installation started")));

            WaitFor(() => Installs().Length > before ? "" : null, "remote install");
            Assert.Contains("/installers/Fabric/MSI/2.0.1/Setup", Installs().Last());
            Assert.Contains("with \"/qn\"", Installs().Last());
            Assert.Equal("Production", AgentValue(Path.Combine(fx.Root, "registry"), "EnvironmentStatus"));
            network.Invoke(network.Close);
            Assert.True(main.Join(30000));
        }

        [Fact]
        public void HelpAndCrashReport_HelpShowsTheArguments_AndACrashIsMailed()
        {
            Thread main = StartMain("/?");
            Form help = WaitForForm(f => f.Text == "GalromexAgent - Installation Help", "help message");
            help.Invoke(help.Close);
            Assert.True(main.Join(30000));

            fx.SetBrandingColour("not-a-colour");
            try
            {
                RunProgram(Path.Combine(fx.Root, "registry-crash"));
            }
            finally
            {
                fx.SetBrandingColour("#2E6DA4");
            }
            string mail = File.ReadAllText(WaitFor(() => Directory.GetFiles(fx.Smtp.Folder, "*.eml").FirstOrDefault(), "crash mail"));
            Assert.Contains("RCPT TO:<dev@vendor.example>", mail);
            Assert.Contains("Subject: AgentDeploymentError", mail);
            Assert.Contains("MainForm", mail);
        }
    }
}
