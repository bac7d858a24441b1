/*
 * Runs the setup program for an agent. It decodes two embedded byte arrays into an integrator
 * login and an optional customer id and name, asks LocalInsaller for the account environment, and
 * builds the MSI download URLs from its Version. With command-line arguments it runs a silent
 * install, an install relaunched through RunCommandAs, a network deployment dialog or the help
 * box, then exits. Without arguments it relaunches itself elevated if needed, fetches branding
 * from the reporting API and shows MainForm. Failures in the network deployment and main form
 * paths are emailed through SendEmail.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Drawing;
using AgentDynamicSetup.Properties;
using Microsoft.Win32;
using System.ServiceProcess;
using System.Management;
using System.Security.Principal;
using System.Reflection;
using System.Text;
using System.Net.Mail;
using System.Net;
using System.Web.Script.Serialization;
using System.Web;
using System.Diagnostics;
using System.Net.Sockets;
using System.Security;
using System.IO.Compression;
using System.Drawing.Drawing2D;

namespace AgentDynamicSetup
{
    /// <summary>
    /// Request body for the branding endpoint; JavaScriptSerializer keeps the property name as
    /// written, so the JSON field is integratorEmail.
    /// </summary>
    public class IntegratorLoginRequest
    {
        public string integratorEmail { get; set; }
    }

    /// <summary>
    /// Filled from the branding endpoint's JSON reply; SetIconsAndColor reads only
    /// AccountHeaderColor, AccountHeaderLogo and IntegratorrTrayIconBlobAddress.
    /// </summary>
    public class AccountConnectionAndWhitelabel
    {
        public string AccountID { get; set; }
        public string AccountDBConnectionString { get; set; }
        public string AccountHeaderColor { get; set; }
        public string AccountHeaderLogo { get; set; }
        public string IntegratorrTrayIconBlobAddress { get; set; }
        public string IntegratorrReportsBrandingBlobAddress { get; set; }
        public string IntegratorrInstallAgentBrandingBlobAddress { get; set; }
    }

    /// <summary>
    /// Returned by LocalInsaller.GetAccountEnvironment; Version becomes a path segment of both MSI
    /// URLs, and EnvironmentStatus is handed to SetIntegratorLogin.
    /// </summary>
    public class EnvironmentProperties
    {
        public string EnvironmentStatus { get; set; }
        public string Version { get; set; }
    }

    static class Program
    {
        /// <summary>
        /// Set in Main from the field at index 1 of integratorLoginSignature; stays null if that
        /// field cannot be read.
        /// </summary>
        public static string customizedIntegratorLogin;
        /// <summary>
        /// The environment variable wins whenever it is set, even to an empty string; the fixed
        /// address is used only when it is absent.
        /// </summary>
        internal static readonly string ReportingDefaultAddress = Environment.GetEnvironmentVariable("AGENT_API_ADDRESS") ?? "https://agent-api.vendor.example/Production";
        private static readonly string PackagesAddress = Environment.GetEnvironmentVariable("AGENT_PACKAGES_ADDRESS") ?? "https://packages.vendor.example";

        /// <summary>
        /// Main decodes these bytes with Encoding.Default, splits the text on '|' and keeps only
        /// the field at index 1.
        /// </summary>
        public static byte[] integratorLoginSignature = new byte[] { 65, 124, 117, 115, 101, 114, 64, 105, 110, 116, 101, 103, 114, 97, 116, 111, 114, 46, 101, 120, 97, 109, 112, 108, 101, 124, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65, 65 };

        /// <summary>
        /// Decoded like integratorLoginSignature; the field at index 1 is split on '~' into
        /// customer id and name, and with fewer than two parts both customer fields keep their
        /// empty defaults.
        /// </summary>
        public static byte[] matchingCustomerArr = new byte[] { 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66, 66 };

        public static string customizedCustomerId = "";
        public static string customizedCustomerName = "";

        public static string DynamicAgentUrl = "";
        public static string AgentUrl86 = "";
        /// <summary>
        /// Starts as the embedded customer id; a command-line argument can replace it for
        /// /InstallAgent and /InstallAgentAs.
        /// </summary>
        public static string selectedCustomerId = null;

        /// <summary>
        /// The same file name is used for the temp path that Main checks before downloading.
        /// </summary>
        public static string DynamicMsiFile = Wow.Is64BitOS() ? "Setupx64.msi" : "Setup.msi";

        public const string MsiFile86 = "Setup.msi";

        /// <summary>
        /// These three defaults stay in place unless SetIconsAndColor gets branding data back.
        /// </summary>
        public static Icon ApplicationTrayIcon = Resources.AgentIcon;
        public static Image ApplicationLogoImage = Resources.GalromexLogo;
        public static string HeaderColor = "#FFFFFF";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                try
                {
                    // OR-ing keeps any protocols already enabled; it runs before any web request
                    // in this program.
                    ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
                }
                catch (Exception)
                {
                    Trace.TraceWarning("Failed to set Tls1.1 and Tls 1.2 security protocols.");
                }

                string s = Encoding.Default.GetString(integratorLoginSignature);

                try
                {
                    // Indexing [1] throws when the text has no '|', and the empty catch then
                    // leaves the login null.
                    customizedIntegratorLogin = s.Split(new char[] { '|' })[1];
                }
                catch
                {
                }


                string t = Encoding.Default.GetString(matchingCustomerArr);
                try
                {
                    string[] custnameandid = t.Split(new char[] { '|' })[1]?.Split(new char[] { '~' }); ;
                    if (custnameandid.Length > 1)
                    {
                        selectedCustomerId = customizedCustomerId = custnameandid[0];
                        customizedCustomerName = custnameandid[1];
                    }
                }
                catch
                {
                }

                // Runs before the arguments are looked at, so every mode, help included, waits on
                // it; if it throws, the outermost catch ends the program without a message.
                var environmentParameters = LocalInsaller.GetAccountEnvironment(customizedIntegratorLogin);
                // For example, Version "1.2" on a 64-bit system gives
                // {PackagesAddress}/installers/Fabric/MSI/1.2/Setupx64.msi.
                DynamicAgentUrl = $"{PackagesAddress}/installers/Fabric/MSI/{environmentParameters.Version}/{DynamicMsiFile}";
                AgentUrl86 = $"{PackagesAddress}/installers/Fabric/MSI/{environmentParameters.Version}/{MsiFile86}";

                if (args.Length > 0)
                {
                    try
                    {
                        switch (args[0])
                        {
                            // Needs a second argument, later passed as the last argument to
                            // RunCommandAs; with only one argument the program returns at once.
                            case "/InstallAgentAs":
                                if (args.Length < 2)
                                    return;
                                break;

                            // Requires the administrator role, shows NetworkViewForm modally with
                            // its back button hidden, and returns without reaching the download or
                            // install steps below.
                            case "/NetworkDeployment":
                                try
                                {
                                    WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                                    if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                                    {
                                        MessageBox.Show("Agent setup cannot run without the administrator permissions\r\nPlease run this program with administrative rights (Run As...)", "Permissions Alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                        Application.Exit();
                                        return;
                                    }
                                    NetworkViewForm networkViewF = new NetworkViewForm();
                                    networkViewF.backBTN.Visible = false;
                                    networkViewF.ShowDialog();
                                }
                                catch (Exception ex)
                                {
                                    string errMessage;
                                    string[] recipients = new string[] { "dev@vendor.example" };
                                    string body = ex.Message + "\r\n" + ex.StackTrace + "\r\n" + ex.InnerException?.Message;
                                    // The return value and error text of SendEmail are ignored
                                    // here.
                                    SendEmail("AgentDeploymentError", body, recipients, out errMessage);
                                }
                                return;

                            // Any switch not listed, and "/?", shows help and exits; the
                            // /InstallAgent label after default still matches, since label order
                            // does not affect switch matching.
                            case "/?":
                            default:
                                MessageBox.Show("Agent Installation:" + Environment.NewLine + "/InstallAgent - Silence installation of the Agent",
                                                "GalromexAgent - Installation Help", MessageBoxButtons.OK, MessageBoxIcon.Question);
                                Application.Exit();
                                return;

                            case "/InstallAgent":
                                break;
                        }

                        // DownloadLatestAgent is called only when no file exists at this temp
                        // path, so a file left by an earlier run is reused.
                        string msiPath = Path.GetTempPath() + String.Format("\\{0}", DynamicMsiFile);
                        if (!File.Exists(msiPath))
                            LocalInsaller.DownloadLatestAgent(DynamicAgentUrl);

                        if (args[0] == "/InstallAgent")
                        {
                            if (args.Length > 1)
                                selectedCustomerId = args[1];
                            // The integrator login and customer id are passed to
                            // SetIntegratorLogin before RunCommand starts the MSI with "/qn".
                            LocalInsaller.SetIntegratorLogin(customizedIntegratorLogin, selectedCustomerId, environmentParameters.EnvironmentStatus);
                            LocalInsaller.RunCommand(msiPath, "/qn");
                        }
                        else if (args[0] == "/InstallAgentAs")
                        {
                            if (args.Length > 2)
                                selectedCustomerId = args[2];

                            // CodeBase is a file URI, so UriBuilder.Path gives this executable's
                            // path; the relaunch passes /InstallAgent plus the customer id, so the
                            // new process takes the branch above.
                            UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                            LocalInsaller.RunCommandAs(uri.Path, "/InstallAgent " + selectedCustomerId, args[1]);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any failure in the argument modes is appended to log.txt in the
                        // application base directory, after which the program exits.
                        File.AppendAllText(AppDomain.CurrentDomain.BaseDirectory + "log.txt", "\r\nFailed to install, Error: " + ex.Message);
                    }

                    Application.Exit();
                    return;
                }

                try
                {
                    WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    // Without the administrator role the program restarts itself with the "runas"
                    // verb, which raises the Windows elevation prompt, and the current process
                    // exits; UnescapeDataString turns escapes such as %20 in the path back into
                    // characters.
                    if (!principal.IsInRole(WindowsBuiltInRole.Administrator))
                    {
                        //We want to check the UAC is enabled and verifies that the current user is in the administration group
                        //Then add highest privileges option
                        UriBuilder uri = new UriBuilder(Assembly.GetExecutingAssembly().CodeBase);
                        ProcessStartInfo procStartInfo = new ProcessStartInfo { FileName = Uri.UnescapeDataString(uri.Path), Verb = "runas" };
                        Process proc = new Process();
                        proc.StartInfo = procStartInfo;
                        proc.Start();

                        Application.Exit();
                        return;
                    }
                }
                catch (Exception ex)
                {
                    // Reached when Start throws, for example when the elevation prompt is
                    // declined; the program then ends.
                    Console.WriteLine(ex);
                    return;
                }

                try
                {
                    // Branding is loaded before MainForm is created, so the form can read the
                    // updated static icon, logo and color.
                    SetIconsAndColor();
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new MainForm());
                }
                catch (Exception ex)
                {
                    string errMessage;
                    string[] recipients = new string[] { "dev@vendor.example" };
                    string body = ex.Message + "\r\n" + ex.StackTrace + "\r\n" + ex.InnerException?.Message;
                    SendEmail("AgentDeploymentError", body, recipients, out errMessage);

                    Application.Exit();
                    return;
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Sends a separate HTML message to each recipient through one SmtpClient. A failed Send
        /// adds its message as a line to errMessage, and the method still returns true. It returns
        /// false, with errMessage replaced, only when building the client or a MailAddress throws,
        /// which also stops the remaining recipients.
        /// </summary>
        public static bool SendEmail(string subject, string body, string[] recipients, out string errMessage)
        {
            errMessage = "";
            try
            {
                SmtpClient smtpClient = new SmtpClient(Environment.GetEnvironmentVariable("AGENT_SMTP_HOST") ?? "smtp.vendor.example");
                MailAddress fromAddress = new MailAddress("noreply@vendor.example");
                foreach (var recipient in recipients)
                {
                    MailAddress toAddress = new MailAddress(recipient);
                    MailMessage message = new MailMessage(fromAddress, toAddress);
                    message.Body = body;
                    message.Subject = subject;
                    message.IsBodyHtml = true;

                    try
                    {
                        smtpClient.Send(message);
                    }
                    catch (Exception ex)
                    {
                        errMessage += ex.Message + Environment.NewLine;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                errMessage = ex.Message;
                return false;
            }
        }

        public static string GetEncryptedAgentID()
        {
            try
            {
                // A missing key makes OpenSubKey return null, and the resulting exception is
                // caught so null is returned; a missing or non-string value also gives null.
                return Registry.LocalMachine.OpenSubKey("SOFTWARE\\GALROMEX Networks\\AlphaAgent").GetValue("AgentId", null) as string;
            }
            catch (Exception) { }
            return null;
        }

        /// <summary>
        /// The AgentId value is deleted first and the service is restarted afterwards. If
        /// DeleteValue throws because the value is absent, or the service cannot be stopped, the
        /// catch ends the sequence silently and the service is not restarted.
        /// </summary>
        public static void ClearAgentIDAndRestartService()
        {
            try
            {
                //delete agnet
                Registry.LocalMachine.CreateSubKey("SOFTWARE\\GALROMEX Networks\\AlphaAgent").DeleteValue("AgentId");

                //restart service
                ServiceController service = new ServiceController("GalromexAgent");
                service.Stop();
                // Each wait allows up to one minute; a timeout throws and is swallowed by the
                // catch below.
                service.WaitForStatus(ServiceControllerStatus.Stopped, TimeSpan.FromMinutes(1));
                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, TimeSpan.FromMinutes(1));
            }
            catch (Exception) { }
        }

        /// <summary>
        /// When GetAccountLogos returns null, the icon, logo and "#FFFFFF" header color all keep
        /// their defaults.
        /// </summary>
        private static void SetIconsAndColor()
        {
            var customerInformation = GetAccountLogos();

            if (customerInformation == null) return;

            // An empty or missing color falls back to "#ffffff".
            HeaderColor = string.IsNullOrEmpty(customerInformation.AccountHeaderColor) ? "#ffffff" : customerInformation.AccountHeaderColor;

            using (WebClient wc = new WebClientExt(3000))
            {
                // The icon and logo downloads have their own try blocks, so a failed icon download
                // does not stop the logo download.
                try
                {
                    using (Stream stream = wc.OpenRead(customerInformation.IntegratorrTrayIconBlobAddress))
                    {
                        // The downloaded image is copied into a Bitmap, and GetHicon makes the
                        // icon handle that Icon.FromHandle wraps.
                        Bitmap trayIconBitmap = new Bitmap(Image.FromStream(stream));
                        ApplicationTrayIcon = Icon.FromHandle(trayIconBitmap.GetHicon());
                    }
                }
                catch { }

                try
                {
                    using (Stream stream = wc.OpenRead(customerInformation.AccountHeaderLogo))
                        ApplicationLogoImage = new Bitmap(Image.FromStream(stream));
                }
                catch { }
            }
        }

        /// <summary>
        /// Posts the integrator login as JSON to the branding endpoint and deserializes the reply;
        /// a failed request or bad JSON is swallowed, and both that case and an empty reply give
        /// null.
        /// </summary>
        private static AccountConnectionAndWhitelabel GetAccountLogos()
        {
            AccountConnectionAndWhitelabel customerInformation = null;

            using (WebClient wc = new WebClientExt(3000))
            {
                string uri = $"{ReportingDefaultAddress}/Agent/requestForInstallAgentBrandingIcons";
                var serializer = new JavaScriptSerializer();

                var integratorLoginRequest = new IntegratorLoginRequest { integratorEmail = customizedIntegratorLogin };
                wc.Headers[HttpRequestHeader.ContentType] = "application/json";
                wc.Encoding = Encoding.UTF8;

                string jsonData = serializer.Serialize(integratorLoginRequest);

                try
                {
                    string retVal = wc.UploadString(uri, "POST", jsonData);
                    // An empty reply means there is no branding for this login, so the defaults
                    // are kept.
                    if (retVal.Length == 0)
                        return null;

                    customerInformation = serializer.Deserialize<AccountConnectionAndWhitelabel>(retVal);
                }
                catch
                { }
            }

            return customerInformation;
        }
    }
}
