using System;
using System.Diagnostics;
using System.IO;
using System.Xml;

namespace Sync
{
    /// <summary>
    /// The cloud drive's quota: the sync account's engine (cmd_sutil or cmd_sdutil idevsutil.exe,
    /// as FolderListExplorer runs it) answers --get-quota with
    /// &lt;item message="SUCCESS" totalquota="..." usedquota="..."/&gt;. Both values are empty when
    /// the account or the engine cannot be reached.
    /// </summary>
    public class QuotaCalculation
    {
        public string TotalQuota { get; private set; } = string.Empty;
        public string UsedQuota { get; private set; } = string.Empty;

        public QuotaCalculation GetUsedQuota(string sBriveDorUserName)
        {
            string configPath = PathEngine.GetSyncConfigFullFilePath(sBriveDorUserName);
            string userName = UserSettingsReaderWriter.GetConfigurationValue(configPath, ConfigurationKey.SUserId);
            string password = UserSettingsReaderWriter.GetConfigurationValue(configPath, ConfigurationKey.SPassword);
            XmlDocument login = new XmlDocument();
            login.LoadXml(EVSAPI.GetSyncAccountInfo(userName, password, configPath));
            XmlNode node = login.SelectSingleNode("//login");
            if (node == null || node.Attributes["message"] == null || node.Attributes["message"].Value != "SUCCESS" || node.Attributes["evssrvr"] == null)
                return this;
            bool dedup = node.Attributes["dedup"] != null && node.Attributes["dedup"].Value.Equals("on", StringComparison.OrdinalIgnoreCase);
            string exe = Path.Combine(PathEngine.GetApplicationPath(), dedup ? @"cmd_sdutil\idevsutil.exe" : @"cmd_sutil\idevsutil.exe");
            string port = UserSettingsReaderWriter.GetConfigurationValue(configPath, ConfigurationKey.EVSPort);
            string command = $@"--xml-output --encode --get-quota --proxy={FolderListExplorer.MakeProxyString(configPath)} --port={(port == UserSettingsReaderWriter.NoFileorKey ? "443" : port)} "
                + $@"--pvt-key=""{FolderListExplorer.GetEncodedString(configPath, UserSettingsReaderWriter.GetConfigurationValue(configPath, ConfigurationKey.EncryptionKey), exe)}"" "
                + $@"--password-file=""{FolderListExplorer.GetEncodedString(configPath, password, exe)}"" ""{userName}""@{node.Attributes["evssrvr"].Value}::elmera/";
            Utf8CommandEncryptor encryptor = new Utf8CommandEncryptor();
            string arguments = encryptor.EncryptCommand(command, out string argumentFile);
            try
            {
                if (string.IsNullOrEmpty(arguments))
                    return this;
                using (Process process = Process.Start(new ProcessStartInfo { FileName = exe, Arguments = arguments, UseShellExecute = false, CreateNoWindow = true, RedirectStandardOutput = true }))
                {
                    string output = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    int start = output.IndexOf("<item", StringComparison.Ordinal);
                    int end = start < 0 ? -1 : output.IndexOf("/>", start, StringComparison.Ordinal);
                    if (end < 0)
                        return this;
                    XmlDocument item = new XmlDocument();
                    item.LoadXml(output.Substring(start, end + 2 - start));
                    XmlElement quota = item.DocumentElement;
                    if (quota.GetAttribute("message") == "SUCCESS")
                    {
                        TotalQuota = quota.GetAttribute("totalquota");
                        UsedQuota = quota.GetAttribute("usedquota");
                    }
                }
            }
            finally
            {
                encryptor.DeleteArgumentFiles(argumentFile);
            }
            return this;
        }
    }
}
