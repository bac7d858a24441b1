/*
 * Lists the contents of a remote folder by running an external command-line utility and returning
 * its raw standard output. Both public methods take the same path. They read credentials from the
 * user's configuration file and verify the login through EVSAPI, reading the dedup flag and server
 * name from the XML reply. Then they pick one of two executables and encode the password and key
 * with GetEncodedString. Finally they build the arguments, hand them to Utf8CommandEncryptor, and
 * run the utility up to MAX_RETRIES times. The encoded values are also written back to the
 * configuration file.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Sync;
using System.Net.NetworkInformation;
using System.Xml;

namespace Sync
{
    #region FolderListExplorer Class

    /// <summary>
    /// Retrieves and lists folders for an BriveDor user by invoking an external utility process.
    /// </summary>
    public class FolderListExplorer
    {
        #region Constants

        /// <summary>
        /// Path to the EVS Standalone Dedup Utility.
        /// </summary>
        private const string EVS_SDUTIL_EXE = @"cmd_sdutil\idevsutil.exe";

        /// <summary>
        /// Path to the EVS Standalone Utility.
        /// </summary>
        private const string EVS_SUTIL_EXE = @"cmd_sutil\idevsutil.exe";

        /// <summary>
        /// Maximum number of retry attempts for EVS command execution.
        /// </summary>
        private const int MAX_RETRIES = 2;

        /// <summary>
        /// Short wait interval before retrying process execution.
        /// </summary>
        private const int SHORT_WAIT = 2000;

        #endregion

        #region Public Methods

        /// <summary>
        /// Retrieves the list of folders for the specified user and file path.
        /// </summary>
        /// <param name="sBriveDorUserName">BriveDor user name.</param>
        /// <param name="sFilePath">Path to query for folders.</param>
        /// <returns>Raw output from the EVS process.</returns>
        public static string GetFolderList(string sBriveDorUserName, string sFilePath)
        {
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "FolderListExplorer::GetFolderList - Started.");
            // This value is reached through the PathEngine type rather than an instance, so it is
            // shared process-wide and set before any configuration lookup.
            PathEngine.PathEngineValues.BriveDorUserName = sBriveDorUserName;
            string evsOutput = string.Empty;

            string Configurationfilepath = PathEngine.GetSyncConfigFullFilePath(sBriveDorUserName);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Config file path: {Configurationfilepath}");

            // The dedup state is kept as the text "True" or "False". It is compared as text when
            // choosing the executable below.
            string DedupAccount = "False";
            string sServerDNS = string.Empty;

            // Validate login info
            string sUserName = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.SUserId);
            string sPassword = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.SPassword);
            // The plain password from configuration is used for this login check. Its encoded form
            // later becomes the utility's --password-file value.
            string apiResponse = EVSAPI.GetSyncAccountInfo(sUserName, sPassword, Configurationfilepath);

            TraceWriter.Write(TraceWriter.TraceType.FAILURE, "FolderListExplorer::GetFolderList : Response : " + apiResponse);
            XmlDocument xmlDoc = new XmlDocument();
            // LoadXml throws XmlException on text that is not XML. This happens before the try
            // block below, so such an exception reaches the caller.
            xmlDoc.LoadXml(apiResponse);

            XmlNode loginNode = xmlDoc.SelectSingleNode("//login");
            // The login is valid only when a login element exists anywhere in the reply and its
            // message is exactly "SUCCESS". For example, "success" or a missing attribute both
            // return the invalid-login text.
            if (loginNode == null || loginNode.Attributes["message"] == null || loginNode.Attributes["message"].Value != "SUCCESS")
            {
                evsOutput = "Error : Invalid login Details";
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderList : Error : Invalid CLU Path");
                return evsOutput;
            }

            // Check dedup flag
            XmlAttribute dedupAttr = loginNode.Attributes["dedup"];
            if (dedupAttr != null)
            {
                // Only "on", in any letter case, selects the dedup utility. Any other value, or no
                // attribute at all, keeps the standard one.
                DedupAccount = dedupAttr.Value.Equals("on", StringComparison.OrdinalIgnoreCase) ? "True" : "False";
            }
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "DedupAccount: " + DedupAccount);

            // Resolve server DNS
            if (loginNode.Attributes["evssrvr"] == null)
            {
                // This block runs only when evssrvr is missing, so serverAttr is null here and the
                // method returns "Error : Invalid ServerDNS". When the attribute exists, its value
                // is read on the line after the block.
                XmlAttribute serverAttr = loginNode.Attributes["evssrvr"];
                if (serverAttr == null)
                {
                    evsOutput = "Error : Invalid ServerDNS";
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "FolderListExplorer::GetFolderList : Error : Invalid ServerDNS");
                    return evsOutput;
                }
                sServerDNS = serverAttr.Value;
            }
            sServerDNS = loginNode.Attributes["evssrvr"].Value;
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "sServerDNS: " + sServerDNS);

            // Normalize path
            if (string.IsNullOrWhiteSpace(sFilePath) || sFilePath == "/")
            {
                // Every listing is rooted under "elmera/". For example, "" or "/" becomes
                // "elmera/", and "/photos" becomes "elmera/photos".
                sFilePath = "elmera/";
            }
            else if (!sFilePath.StartsWith("elmera/", StringComparison.OrdinalIgnoreCase))
            {
                // The check ignores letter case, so "Elmera/x" is kept as it is. Only leading
                // slashes are stripped, so a path with "elmera/" after a slash is not doubled.
                sFilePath = "elmera/" + sFilePath.TrimStart('/');
            }
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Normalized sFilePath: {sFilePath}");

            // Choose EVS exe path depending on dedup
            string ApplicationPath = PathEngine.GetApplicationPath();
            // A null application path ends the call with "Error : Invalid CLU Path". Otherwise
            // every trailing separator is trimmed and exactly one is added, so "C:\App" and
            // "C:\App\\" both become "C:\App\".
            if (ApplicationPath != null)
            {
                ApplicationPath = ApplicationPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            }
            else
            {
                ApplicationPath = string.Empty;
                evsOutput = "Error : Invalid CLU Path";
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderList : Error : Invalid CLU Path ");
                return evsOutput;
            }
            // Both executables have the same file name in different subfolders. For example, a
            // dedup account gives "C:\App\cmd_sdutil\idevsutil.exe".
            string EVSCLUPath = ApplicationPath + (DedupAccount == "True" ? EVS_SDUTIL_EXE : EVS_SUTIL_EXE);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Using exe path: {EVSCLUPath}");

            // Get encoded password and encryption key
            string sEncodedPassword = GetEncodedString(Configurationfilepath, sPassword, EVSCLUPath);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Using sEncodedPassword.");
            string sEncryptionKey = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.EncryptionKey);
            string sEncodedEncryptionKey = GetEncodedString(Configurationfilepath, sEncryptionKey, EVSCLUPath);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Using sEncodedEncryptionKey.");
            // Both encoded values are saved before the listing runs, so they stay in the
            // configuration file even if the listing later fails.
            UserSettingsReaderWriter.SetConfigurationValue(Configurationfilepath, ConfigurationKey.EncodedPassword, sEncodedPassword);
            UserSettingsReaderWriter.SetConfigurationValue(Configurationfilepath, ConfigurationKey.EncodedEncryptionKey, sEncodedEncryptionKey);

            // Generate EVS command arguments
            string evsCommand = GetFolderListCommand(Configurationfilepath, sFilePath, sServerDNS, sEncodedPassword, sEncodedEncryptionKey);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Generated EVS Command.");

            // Encrypt command into an argument file
            var encryptor = new Utf8CommandEncryptor();
            // argFilePath is handed to DeleteArgumentFiles both on the early exit below and after
            // the run loop.
            string evsArgumentPath = encryptor.EncryptCommand(evsCommand, out string argFilePath);
            if (evsArgumentPath == "")
            {
                encryptor.DeleteArgumentFiles(argFilePath);
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderList : Error :Encrypted Command is empty ");
                // evsOutput is still empty here, so the caller gets an empty string with no
                // "Error" prefix.
                return evsOutput;
            }
            int retryCount = 0;

            try
            {
                // The loop runs the utility at most twice. Example: run 1 exits with code 1 while
                // the network is up, so retryCount becomes 1 with no wait. Run 2 also exits with
                // 1, retryCount becomes 2, and the second run's output is returned.
                while (retryCount < MAX_RETRIES)
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Starting EVS process. Attempt: {retryCount + 1}");

                    using (Process process = new Process())
                    {
                        // UseShellExecute must be false for stream redirection. Both streams are
                        // decoded as UTF-8.
                        process.StartInfo = new ProcessStartInfo
                        {
                            FileName = EVSCLUPath,
                            Arguments = evsArgumentPath,
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            RedirectStandardError = true,
                            RedirectStandardOutput = true,
                            StandardOutputEncoding = System.Text.Encoding.UTF8,
                            StandardErrorEncoding = System.Text.Encoding.UTF8
                        };

                        // Stderr lines go only to the trace and are never part of the returned
                        // text.
                        process.ErrorDataReceived += HandleProcessError().Invoke;

                        process.Start();
                        // Stderr is drained asynchronously while stdout is read on this thread, so
                        // a full stderr pipe cannot stall the utility while stdout is being read.
                        process.BeginErrorReadLine();

                        var output = new System.Text.StringBuilder();
                        char[] buffer = new char[4096];

                        while (!process.HasExited)
                        {
                            // ReadBlock waits until the buffer is full or the stream ends, so this
                            // loop can read past the exit of the process. Each 4096-char chunk is
                            // kept as read, so whitespace at chunk borders is preserved.
                            int read = process.StandardOutput.ReadBlock(buffer, 0, buffer.Length);
                            if (read > 0)
                            {
                                var part = new string(buffer, 0, read);
                                // The phrase is removed only when it lies wholly inside one chunk.
                                // A phrase split across two chunks, or text from the ReadToEnd
                                // after the loop, is kept.
                                output.Append(part.Replace("connection established", ""));
                            }

                            process.Refresh();
                        }

                        // ReadToEnd collects whatever is left after exit. A failed run's output
                        // stays in evsOutput unless the network-down branch clears it.
                        evsOutput = output.Append(process.StandardOutput.ReadToEnd()).ToString();

                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"EVS Process Exit Code: {process.ExitCode}");

                        // The exit code alone decides success; the output text is not inspected.
                        if (process.ExitCode == 0)
                        {
                            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "EVS process executed successfully.");
                            break; // success, exit retry loop
                        }
                        // With no network interface up, the output is discarded and the loop waits
                        // 2000 ms before the next run. If both runs end here, the method returns
                        // an empty string.
                        if (!NetworkInterface.GetIsNetworkAvailable())
                        {
                            System.Threading.Thread.Sleep(SHORT_WAIT);
                            evsOutput = string.Empty;
                            retryCount++;
                            continue;
                        }
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION,
                       $"EVS process failed. Retrying ({retryCount + 1}/{MAX_RETRIES})...");
                        retryCount++;
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                // Any output is replaced with the literal text "OutOfMemoryException". Other
                // exceptions return their full ToString text, stack trace included.
                evsOutput = "OutOfMemoryException";
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderList : OutOfMemoryException occurred.");
            }
            catch (Exception ex)
            {
                evsOutput = ex.ToString();
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderList : Exception - {ex}");
            }
            // The catch blocks do not return, so this cleanup runs on every path that got past
            // argument creation.
            encryptor.DeleteArgumentFiles(argFilePath);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"FolderListExplorer::GetFolderList : Final evsOutput Sent");
            return evsOutput;
        }
        #endregion

        #region Helper Methods

        /// <summary>
        /// Handles error output from the EVS process.
        /// </summary>
        /// <returns>DataReceivedEventHandler for error stream.</returns>
        private static DataReceivedEventHandler HandleProcessError() => (sender, e) =>
        {
            // Each call to HandleProcessError builds a new handler. A null Data, which marks the
            // end of the stream, is not logged, and neither are empty lines.
            if (!string.IsNullOrEmpty(e.Data))
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "HandleProcessError : " + e.Data);
            }
        };

        /// <summary>
        /// Extracts <item .../> lines from the input XML string.
        /// </summary>
        /// <param name="input">Raw XML string.</param>
        /// <returns>Item lines as a newline-separated string.</returns>
        private static string ExtractItemLines(string input)
        {
            // Null, blank, or input with no match all return an empty string.
            if (string.IsNullOrWhiteSpace(input))
                return string.Empty;

            // At least one character must lie between "<item" and "/>". So `<list><item
            // n="a"/><item n="b"/></list>` yields two lines, while a bare `<item/>` yields none.
            string pattern = @"<item[^>]+/>";
            var matches = System.Text.RegularExpressions.Regex.Matches(input, pattern);

            if (matches.Count == 0)
                return string.Empty;

            // Matches are joined with "\n" only, not Environment.NewLine.
            return string.Join("\n", matches.Cast<System.Text.RegularExpressions.Match>().Select(m => m.Value));
        }
        /// <summary>
        /// Generates the EVS command arguments for folder listing.
        /// </summary>
        /// <param name="Configurationfilepath">Config file path.</param>
        /// <param name="sFilePath">Path to list folders for.</param>
        /// <param name="sServer">Server DNS.</param>
        /// <param name="sPassword">Encoded password.</param>
        /// <param name="sEncryptionKey">Encoded encryption key.</param>
        /// <returns>Formatted command string.</returns>
        private static string GetFolderListCommand(string Configurationfilepath, string sFilePath, string sServer, string sPassword, string sEncryptionKey)
        {
            // When called from GetFolderList the path is already normalized, so this default
            // applies only to a blank path.
            if (string.IsNullOrWhiteSpace(sFilePath))
                sFilePath = "elmera/";

            string args = string.Empty;

            // The user name is read again from the configuration file rather than passed in.
            string sUserName = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.SUserId);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Retrieved UserName: {sUserName}");
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Retrieved Sync Server DNS: {sServer}");
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Retrieved Encoded Password.");
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Retrieved Encoded Encryption Key.");

            string ProxyString = MakeProxyString(Configurationfilepath);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Generated Proxy String.");

            string EVSPort = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.EVSPort);
            // The code treats "NoFileorKey" as a missing port and uses 443 in that case only. Any
            // other value, even an empty one, is used as read.
            if (EVSPort == "NoFileorKey")
            {
                EVSPort = "443";
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "EVSPort not found, defaulting to 443.");
            }
            else TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Retrieved EVS Port: {EVSPort}");

            // On OS version 6.2 or later, --acl is added; otherwise the two argument strings are
            // the same.
            Version windowsVersion = new Version(6, 2);
            if (Environment.OSVersion.Version >= windowsVersion)
            {
                // The key, password file and user name are quoted. For example, user u, server s1
                // and path elmera/docs end in "u"@s1::elmera/docs. An empty proxy string gives
                // "--proxy=" with nothing after it.
                args = $@"--acl --xml-output --encode --auth-list --folder --proxy={ProxyString} --port={EVSPort} --pvt-key=""{sEncryptionKey}"" --password-file=""{sPassword}"" ""{sUserName}""@{sServer}::{sFilePath}"; ;
            }
            else
            {
                args = $@"--xml-output --encode --auth-list --folder --proxy={ProxyString} --port={EVSPort} --pvt-key=""{sEncryptionKey}"" --password-file=""{sPassword}"" ""{sUserName}""@{sServer}::{sFilePath}"; ;
            }
            return args;
        }

        /// <summary>
        /// Works the same way as GetFolderList, including the retry loop and the error strings. The
        /// difference is that the path set comes from a files-from list, and the remote root is
        /// fixed at "elmera/".
        /// </summary>
        public static string GetFolderListWithSize(string sBriveDorUserName, string FileFromPath)
        {
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "FolderListExplorer::GetFolderListWithSize - Started.");
            PathEngine.PathEngineValues.BriveDorUserName = sBriveDorUserName;
            string evsOutput = string.Empty;

            string Configurationfilepath = PathEngine.GetSyncConfigFullFilePath(sBriveDorUserName);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Config file path: {Configurationfilepath}");

            string DedupAccount = "False";
            string sServerDNS = string.Empty;

            // Validate login info
            string sUserName = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.SUserId);
            string sPassword = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.SPassword);
            string apiResponse = EVSAPI.GetSyncAccountInfo(sUserName, sPassword, Configurationfilepath);
            
           TraceWriter.Write(TraceWriter.TraceType.FAILURE, "FolderListExplorer::GetFolderListWithSize : Response : " + apiResponse);
            XmlDocument xmlDoc = new XmlDocument();
            // As in GetFolderList, a reply that is not XML throws here, before the try block, and
            // reaches the caller.
            xmlDoc.LoadXml(apiResponse);

            XmlNode loginNode = xmlDoc.SelectSingleNode("//login");
            if (loginNode == null || loginNode.Attributes["message"] == null || loginNode.Attributes["message"].Value != "SUCCESS")
            {
                evsOutput = "Error : Invalid login Details";
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderListWithSize : Error : Invalid CLU Path");
                return evsOutput;
            }

            // Check dedup flag
            XmlAttribute dedupAttr = loginNode.Attributes["dedup"];
            if (dedupAttr != null)
            {
                DedupAccount = dedupAttr.Value.Equals("on", StringComparison.OrdinalIgnoreCase) ? "True" : "False";
            }
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "DedupAccount: " + DedupAccount);

            // Resolve server DNS
            if (loginNode.Attributes["evssrvr"] == null)
            {
                XmlAttribute serverAttr = loginNode.Attributes["evssrvr"];
                if (serverAttr == null)
                {
                    evsOutput = "Error : Invalid ServerDNS";
                    TraceWriter.Write(TraceWriter.TraceType.FAILURE, "FolderListExplorer::GetFolderListWithSize : Error : Invalid ServerDNS");
                    return evsOutput;
                }
                sServerDNS = serverAttr.Value;
            }
            sServerDNS = loginNode.Attributes["evssrvr"].Value;
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "sServerDNS: " + sServerDNS);
            
            // Choose EVS exe path depending on dedup
            string ApplicationPath = PathEngine.GetApplicationPath();
            if (ApplicationPath != null)
            {
                ApplicationPath = ApplicationPath.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            }
            else
            {
                ApplicationPath = string.Empty;
                evsOutput = "Error : Invalid CLU Path";
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderListWithSize : Error : Invalid CLU Path ");
                return evsOutput;
            }
            string EVSCLUPath = ApplicationPath + (DedupAccount == "True" ? EVS_SDUTIL_EXE : EVS_SUTIL_EXE);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Using exe path: {EVSCLUPath}");

            // Get encoded password and encryption key
            string sEncodedPassword = GetEncodedString(Configurationfilepath, sPassword, EVSCLUPath);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Using sEncodedPassword.");
            string sEncryptionKey = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.EncryptionKey);
            string sEncodedEncryptionKey = GetEncodedString(Configurationfilepath, sEncryptionKey, EVSCLUPath);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Using sEncodedEncryptionKey.");
            UserSettingsReaderWriter.SetConfigurationValue(Configurationfilepath, ConfigurationKey.EncodedPassword, sEncodedPassword);
            UserSettingsReaderWriter.SetConfigurationValue(Configurationfilepath, ConfigurationKey.EncodedEncryptionKey, sEncodedEncryptionKey);

            // Generate EVS command arguments
            string evsCommand = GetFolderListwithSizeCommand(Configurationfilepath, sServerDNS, sEncodedPassword, sEncodedEncryptionKey, FileFromPath);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Generated EVS Command.");

            // Encrypt command into an argument file
            var encryptor = new Utf8CommandEncryptor();
            // The files-from path was already rewritten inside the command builder, so only the
            // encrypted command string is used from here on.
            string evsArgumentPath = encryptor.EncryptCommand(evsCommand, out string argFilePath);
            if (evsArgumentPath == "")
            {
                encryptor.DeleteArgumentFiles(argFilePath);
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderListWithSize : Error :Encrypted Command is empty ");
                // evsOutput is still empty at this point, so the caller gets an empty string.
                return evsOutput;
            }
            int retryCount = 0;

            try
            {
                while (retryCount < MAX_RETRIES)
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Starting EVS process. Attempt: {retryCount + 1}");

                    using (Process process = new Process())
                    {
                        process.StartInfo = new ProcessStartInfo
                        {
                            FileName = EVSCLUPath,
                            Arguments = evsArgumentPath,
                            UseShellExecute = false,
                            CreateNoWindow = true,
                            RedirectStandardError = true,
                            RedirectStandardOutput = true,
                            StandardOutputEncoding = System.Text.Encoding.UTF8,
                            StandardErrorEncoding = System.Text.Encoding.UTF8
                        };

                        process.ErrorDataReceived += HandleProcessError().Invoke;

                        process.Start();
                        process.BeginErrorReadLine();

                        var output = new System.Text.StringBuilder();
                        char[] buffer = new char[4096];

                        while (!process.HasExited)
                        {
                            // A run can end with exit code 0 while stdout is still being read,
                            // because ReadBlock returns only on a full buffer or end of stream.
                            // The ReadToEnd after the loop then adds nothing.
                            int read = process.StandardOutput.ReadBlock(buffer, 0, buffer.Length);
                            if (read > 0)
                            {
                                var part = new string(buffer, 0, read);
                                output.Append(part.Replace("connection established", ""));
                            }

                            process.Refresh();
                        }

                        evsOutput = output.Append(process.StandardOutput.ReadToEnd()).ToString();

                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"EVS Process Exit Code: {process.ExitCode}");

                        if (process.ExitCode == 0)
                        {
                            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "EVS process executed successfully.");
                            break; // success, exit retry loop
                        }
                        if (!NetworkInterface.GetIsNetworkAvailable())
                        {
                            System.Threading.Thread.Sleep(SHORT_WAIT);
                            evsOutput = string.Empty;
                            retryCount++;
                            continue;
                        }
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION,
                       $"EVS process failed. Retrying ({retryCount + 1}/{MAX_RETRIES})...");
                        retryCount++;
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                evsOutput = "OutOfMemoryException";
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderListWithSize : OutOfMemoryException occurred.");
            }
            catch (Exception ex)
            {
                evsOutput = ex.ToString();
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, $"FolderListExplorer::GetFolderListWithSize : Exception - {ex}");
            }
            encryptor.DeleteArgumentFiles(argFilePath);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"FolderListExplorer::GetFolderListWithSize : Final evsOutput Sent");
            return evsOutput;
        }

        /// <summary>
        /// Builds arguments that list folder sizes for every path named in the files-from list,
        /// always under the fixed root elmera/. Unlike GetFolderListCommand, the password file, key
        /// and user name are not quoted; only the list path is.
        /// </summary>
        private static string GetFolderListwithSizeCommand(string Configurationfilepath, string sServer, string sPassword, string sEncryptionKey, string FileFromPath)
        {
            string args = string.Empty;

            string sUserName = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.SUserId);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Retrieved UserName: {sUserName}");
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Retrieved Sync Server DNS: {sServer}");
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Retrieved Encoded Password.");
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Retrieved Encoded Encryption Key.");

            string ProxyString = MakeProxyString(Configurationfilepath);
            TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Generated Proxy String.");

            string EVSPort = UserSettingsReaderWriter.GetConfigurationValue(Configurationfilepath, ConfigurationKey.EVSPort);
            if (EVSPort == "NoFileorKey")
            {
                EVSPort = "443";
                TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "EVSPort not found, defaulting to 443.");
            }
            else TraceWriter.Write(TraceWriter.TraceType.INFORMATION, $"Retrieved EVS Port: {EVSPort}");

            // Every colon is removed and backslashes become forward slashes. For example,
            // C:\Temp\list.txt becomes C/Temp/list.txt.
            FileFromPath = FileFromPath.Replace(":", "").Replace("\\", "/");

            Version windowsVersion = new Version(6, 2);

            if (Environment.OSVersion.Version >= windowsVersion)
            {
                args = $@"--acl --xml-output --encode --list-folder-size --admin-access --password-file={sPassword} --proxy={ProxyString} --port={EVSPort} --pvt-key={sEncryptionKey} --files-from=""{FileFromPath}"" {sUserName}@{sServer}::elmera/";
            }
            else
            {
                // This string differs from the newer-OS one only by lacking --acl. Its leading
                // space is part of the string.
                args = $@" --xml-output --encode --list-folder-size --admin-access --password-file={sPassword} --proxy={ProxyString} --port={EVSPort} --pvt-key={sEncryptionKey} --files-from=""{FileFromPath}"" {sUserName}@{sServer}::elmera/";
            }
            return args;
        }

        /// <summary>
        /// Builds the proxy connection string based on user proxy settings.
        /// </summary>
        /// <param name="SyncConfigPath">Path to the user sync configuration file.</param>
        /// <returns>Formatted proxy string (empty if no proxy).</returns>
        internal static string MakeProxyString(string SyncConfigPath)
        {
            // Any setting other than Manual or AutoDetect (in any letter case) means no proxy. The
            // result is then empty, which leaves --proxy= with no value.
            string proxySettings = UserSettingsReaderWriter.GetConfigurationValue(SyncConfigPath, ConfigurationKey.ProxySettings);

            if (!proxySettings.Equals("Manual", StringComparison.OrdinalIgnoreCase) &&
                !proxySettings.Equals("AutoDetect", StringComparison.OrdinalIgnoreCase))
            {
                return string.Empty;
            }

            string proxyServer = UserSettingsReaderWriter.GetConfigurationValue(SyncConfigPath, ConfigurationKey.ProxyServer);
            string proxyPort = UserSettingsReaderWriter.GetConfigurationValue(SyncConfigPath, ConfigurationKey.ProxyPort);
            string proxyUser = UserSettingsReaderWriter.GetConfigurationValue(SyncConfigPath, ConfigurationKey.UserIdforProxy);
            string proxyPass = UserSettingsReaderWriter.GetConfigurationValue(SyncConfigPath, ConfigurationKey.PasswordforProxy);

            // Server and port are both required. If either reads as "NoFileorKey", the result is
            // empty even in Manual mode.
            if (proxyServer == "NoFileorKey" || proxyPort == "NoFileorKey")
                return string.Empty;

            proxyUser = (proxyUser == "NoFileorKey") ? string.Empty : proxyUser;
            proxyPass = (proxyPass == "NoFileorKey") ? string.Empty : proxyPass;

            // Credentials are added when either one is present. Examples: user u with no password
            // gives "u:@proxy:8080"; only password p gives ":p@proxy:8080"; neither gives
            // "proxy:8080".
            return (!string.IsNullOrEmpty(proxyUser) || !string.IsNullOrEmpty(proxyPass))
                ? $"{proxyUser}:{proxyPass}@{proxyServer}:{proxyPort}"
                : $"{proxyServer}:{proxyPort}";
        }

        /// <summary>
        /// Encodes a string using the EVS utility encryption.
        /// </summary>
        /// <param name="sConfigurationfilepath">Path to the configuration file.</param>
        /// <param name="strValue">Value to encode.</param>
        /// <param name="sEVSCLUPath">Path to EVS executable.</param>
        /// <returns>Encoded string output.</returns>
        internal static string GetEncodedString(string sConfigurationfilepath, string strValue, string sEVSCLUPath)
        {
            // The value is encrypted by EVSAPI, prefixed, and passed to the utility's
            // --string-encode option. The utility's reply, with its "Encoded string=" label
            // removed, is the result.
            string encryptedValue = "ENCODE_PREFIX_PLACEHOLDER" + EVSAPI.EncryptString(strValue);
            string encodedString = string.Empty;

            string argument = $"--string-encode={encryptedValue}";
            string output = string.Empty;

            string tempDir = System.IO.Path.GetTempPath();
            DateTime now = DateTime.Now;
            // The name is "Arg" followed by the local time, with the year and then two-digit
            // month, day, hour, minute and second, and a three-digit millisecond.
            string fileName = $"Arg{now.Year}{now.Month:D2}{now.Day:D2}{now.Hour:D2}{now.Minute:D2}{now.Second:D2}{now.Millisecond:D3}";
            string uniqueFileName = System.IO.Path.Combine(tempDir, fileName);
            try
            {
                // The argument is passed through a UTF-8 file named by --utf8-cmd instead of on
                // the command line.
                System.IO.File.WriteAllText(uniqueFileName, argument, System.Text.Encoding.UTF8);

                Process process = new Process();
                process.StartInfo.FileName = sEVSCLUPath;
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.CreateNoWindow = true;
                process.StartInfo.RedirectStandardOutput = true;
                process.StartInfo.RedirectStandardError = true;
                process.StartInfo.StandardOutputEncoding = System.Text.Encoding.UTF8;
                process.StartInfo.StandardErrorEncoding = System.Text.Encoding.UTF8;
                process.StartInfo.Arguments = $"--utf8-cmd=\"{uniqueFileName}\"";

                var sb = new System.Text.StringBuilder();

                // The handler is empty, so stderr is read only to keep its pipe drained, and its
                // lines are dropped.
                process.ErrorDataReceived += (sender, e) =>
                {
                };

                process.Start();
                process.BeginErrorReadLine();

                // ReadToEnd blocks until the utility closes stdout, so the first pass normally
                // collects everything. Trim strips surrounding whitespace and newlines from each
                // piece before it is appended.
                while (!process.HasExited)
                {
                    System.Threading.Thread.Sleep(100);
                    sb.Append(process.StandardOutput.ReadToEnd().Trim());
                    process.Refresh();
                }

                sb.Append(process.StandardOutput.ReadToEnd().Trim());
                process.Close();
                process.Dispose();
                output = sb.ToString();
                // Every occurrence of the label is removed, not just a leading one. Output without
                // the label is returned whole.
                encodedString = output.Replace("Encoded string=", "");
            }
            catch (Exception)
            {

            }

            // Any exception above leaves encodedString empty. Each of up to 5 attempts waits 200
            // ms before trying, and the loop stops after the first successful delete. If the file
            // is absent or deletion keeps failing, all 5 waits run, about one second.
            for (int i = 0; i < 5; i++) // try multiple times within 1 sec
            {
                System.Threading.Thread.Sleep(200);
                try
                {
                    if (System.IO.File.Exists(uniqueFileName))
                    {
                        System.IO.File.Delete(uniqueFileName);
                        break;
                    }
                }
                catch { }
            }

            return encodedString;

        }


        #endregion
    }
    #endregion
}
