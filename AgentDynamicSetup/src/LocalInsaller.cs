using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Web.Script.Serialization;
using Microsoft.Win32;

namespace AgentDynamicSetup
{
    /// <summary>
    /// Installs the agent on this computer: the account's environment, the MSI download, the integrator
    /// values the agent reads on its first start, and msiexec (as this user or as another one).
    /// </summary>
    static class LocalInsaller
    {
        public const string AgentRegistryKey = "SOFTWARE\\GALROMEX Networks\\AlphaAgent";

        public static EnvironmentProperties GetAccountEnvironment(string integratorLogin)
        {
            using (WebClient wc = new WebClientExt(10000))
            {
                var serializer = new JavaScriptSerializer();
                wc.Headers[HttpRequestHeader.ContentType] = "application/json";
                wc.Encoding = Encoding.UTF8;
                try
                {
                    string retVal = wc.UploadString($"{Program.ReportingDefaultAddress}/Agent/requestForAccountEnvironment", "POST",
                                                    serializer.Serialize(new IntegratorLoginRequest { integratorEmail = integratorLogin }));
                    return serializer.Deserialize<EnvironmentProperties>(retVal) ?? new EnvironmentProperties();
                }
                catch (Exception ex)
                {
                    Trace.TraceWarning("Failed to get the account environment: " + ex.Message);
                    return new EnvironmentProperties();
                }
            }
        }

        /// <summary>Downloads the MSI into the temp folder, where the callers look for it.</summary>
        public static string DownloadLatestAgent(string url)
        {
            string msiPath = Path.GetTempPath() + String.Format("\\{0}", Path.GetFileName(new Uri(url).LocalPath));
            using (WebClient wc = new WebClientExt())
                wc.DownloadFile(url, msiPath);
            return msiPath;
        }

        public static void SetIntegratorLogin(string integratorLogin, string customerId, string environmentStatus)
        {
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(AgentRegistryKey))
            {
                key.SetValue("IntegratorLogin", integratorLogin ?? "");
                key.SetValue("CustomerId", customerId ?? "");
                key.SetValue("EnvironmentStatus", environmentStatus ?? "");
            }
        }

        /// <summary>Runs the MSI through msiexec and waits for it; returns msiexec's exit code.</summary>
        public static int RunCommand(string path, string args)
        {
            using (Process proc = Process.Start(new ProcessStartInfo("msiexec.exe", "/i \"" + path + "\" " + args) { UseShellExecute = false }))
            {
                proc.WaitForExit();
                return proc.ExitCode;
            }
        }

        /// <summary>Starts the program as the user of the encrypted "user password domain" credentials.</summary>
        public static void RunCommandAs(string path, string args, string creds)
        {
            string[] credentials = DecryptCredentials(creds);
            SecureString password = new SecureString();
            foreach (char c in credentials[1])
                password.AppendChar(c);

            Process.Start(new ProcessStartInfo(Uri.UnescapeDataString(path), args)
            {
                UserName = credentials[0],
                Password = password,
                Domain = credentials[2],
                UseShellExecute = false,
                LoadUserProfile = true,
                WorkingDirectory = Path.GetDirectoryName(Uri.UnescapeDataString(path))
            });
        }

        /// <summary>The user, password and domain of LogonScriptCredDialog's encrypted string.</summary>
        public static string[] DecryptCredentials(string creds)
        {
            string[] parts = Encryption.Decrypt(creds, "<encryption-passphrase>", "<encryption-salt>").Split(' ');
            return new string[] { parts[0], parts[1], parts[2] == "\"\"" ? "" : parts[2] };
        }
    }
}
