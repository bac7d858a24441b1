using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace GarviNix.Utility
{
    /// <summary>
    /// AI assistant path provider for the Cline agent.
    /// Backs the <c>~/.cline</c> folder plus the Cline globalStorage dirs under
    /// VS Code and VS Code Insiders.
    /// </summary>
    public sealed class ClinePathProvider : IAiAssistantPathProvider
    {
        public static readonly string ProviderName = "Cline";

        // Combined matcher for the exclusion list; replaced when a new list is received.
        private static Regex _excludedItemsRegex = BuildMatcherFromTemplatedItems(BuildExcludedItemsList());

        /// <summary>
        /// Registers the single instance on first use of the type, after the static exclusion
        /// matcher has been built.
        /// </summary>
        static ClinePathProvider()
        {
            AiAssistantPathScanner.RegisterProvider(new ClinePathProvider());
        }

        public string Name { get { return ProviderName; } }

        public bool IsCDPEnabled { get; set; }

        // Application-level backup metadata: these describe the application as a whole rather than an individual profile.
        public string BackupSetName { get { return Constants.CLINE_BKSET; } }

        public string BackupDestination { get { return "AElmeRas_Win/" + BackupSetName + "/"; } }

        public int ExclusionListVersion { get { return 1; } }

        public string[] GetFolders()
        {
            // Discovery for Cline: look for the well-known Cline storage locations directly.
            try
            {
                string profileRoot = ResolveProfileRoot();
                IDLogger.WriteAITrace("ClinePathProvider: profileRoot=" + profileRoot);

                string roamingAppData = Path.Combine(profileRoot, "AppData", "Roaming");

                // The two globalStorage paths are also the install markers in
                // IsProviderApplicationInstalled; change both together.
                string[] candidates =
                {
                    Path.Combine(profileRoot, ".cline"),                                          // ~/.cline
                    Path.Combine(new[] { roamingAppData, "Code",          "User", "globalStorage", "saoudrizwan.claude-dev" }),  // %APPDATA%\Code\User\globalStorage\saoudrizwan.claude-dev
                    Path.Combine(new[] { roamingAppData, "Code - Insiders","User", "globalStorage", "saoudrizwan.claude-dev" }),  // %APPDATA%\Code - Insiders\User\globalStorage\saoudrizwan.claude-dev
                };
                // Trace-only pass; existence is checked again when filtering.
                foreach (string candidate in candidates)
                {
                    IDLogger.WriteAITrace("ClinePathProvider: candidate=\"" + candidate +
                        "\" exists=" + Directory.Exists(candidate));
                }

                // Normalize with a trailing separator and dedupe; only existing folders are kept.
                var valid = new List<string>();
                var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (string candidate in candidates)
                {
                    if (string.IsNullOrWhiteSpace(candidate)) continue;
                    if (!Directory.Exists(candidate)) continue;

                    // A trailing "/" or "\" is replaced by one "\", so each folder appears once
                    // however it was written.
                    string canonical = candidate.TrimEnd('\\', '/') + "\\";
                    if (seen.Add(canonical))
                    {
                        valid.Add(canonical);
                    }
                }

                IDLogger.WriteAITrace("ClinePathProvider: found " + valid.Count +
                    " folder(s): " + string.Join("; ", valid));
                return valid.ToArray();
            }
            catch (Exception ex)
            {
                // Any failure returns an empty array, so nothing is backed up for Cline on that
                // run.
                IDLogger.WriteAITrace("ClinePathProvider.GetFolders exception: " + ex);
                return new string[0];
            }
        }

        public List<string> GetExcludedFilesAndFolders()
        {
            // Cline's exclusion list (tmp/cache/log folders, log files, provider and secret stores) —
            // see BuildExcludedItemsList().
            return BuildExcludedItemsList();
        }

        /// <summary>
        /// Stores the exclusion list received for this provider.
        /// </summary>
        public void SetExcludedItems(List<string> items)
        {
            // Static matcher: a new list replaces the one every IsPathExcluded call uses, in a
            // single reference assignment.
            _excludedItemsRegex = BuildMatcherFromTemplatedItems(items);
        }

        // Converts a list (entries may start with the literal {ProfileRoot} placeholder) into the
        // combined matcher, expanding the placeholder against the live profile root first.
        private static Regex BuildMatcherFromTemplatedItems(List<string> items)
        {
            // Null or empty input skips profile resolution.
            if (items == null || items.Count == 0)
            {
                return Util.BuildCombinedRegex(items);
            }

            string profileRoot = ResolveProfileRoot();
            var expanded = new List<string>(items.Count);
            foreach (string item in items)
            {
                // Only a leading, ordinal "{ProfileRoot}" is expanded: with root "C:\Users\x",
                // "{ProfileRoot}\.cline\tmp\" becomes "C:\Users\x\.cline\tmp\".
                expanded.Add(!string.IsNullOrEmpty(item) && item.StartsWith("{ProfileRoot}", StringComparison.Ordinal)
                    ? profileRoot + item.Substring("{ProfileRoot}".Length)
                    : item);
            }
            return Util.BuildCombinedRegex(expanded);
        }

        public bool IsPathExcluded(string fullPath)
        {
            // No matcher means nothing is excluded; a null path throws from Regex.IsMatch.
            return _excludedItemsRegex != null && _excludedItemsRegex.IsMatch(fullPath);
        }

        /// <summary>
        /// Every entry is a wildcard, so the profile root only feeds ApplyProfileRootPlaceholder.
        /// </summary>
        private static List<string> BuildExcludedItemsList()
        {
            try
            {
                // Use the profile root as the constant prefix of every exclusion
                string profileRoot = ResolveProfileRoot();

                var items = new List<string>();
                // tmp/cache/log noise at any depth.
                items.Add(@"*\tmp\");
                items.Add(@"*\cache\");
                items.Add(@"*\.cache\");
                items.Add(@"*\logs\");

                // File-extension and plain filenames
                items.Add("*.log");
                // With no separator after "*", any file name ending in providers.json or
                // secrets.json matches, not only those exact names.
                items.Add("*providers.json");
                items.Add("*secrets.json");
                return Util.ApplyProfileRootPlaceholder(items, profileRoot);

            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClinePathProvider.GetExcludedFilesAndFolders exception: " + ex);
                return new List<string>();
            }
        }

        // Resolves the profile root of the user the backup runs for, looked up in the registry by user name,
        // falling back to the current process's profile.
        private static string ResolveProfileRoot()
        {
            // Not cached; each call repeats the registry scan and falls back to this process's
            // profile on any failure.
            try
            {
                string userName = Util.CurrentUser(Util.GetLocalPath());
                if (!string.IsNullOrWhiteSpace(userName))
                {
                    string fromProfileList = GetProfilePathByUserName(userName);
                    if (!string.IsNullOrWhiteSpace(fromProfileList))
                    {
                        return fromProfileList;
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClinePathProvider.ResolveProfileRoot exception: " + ex.Message);
            }

            // Last-resort fallback: the profile of the account this process runs as.
            string fallback = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            IDLogger.WriteAITrace("ClinePathProvider.ResolveProfileRoot: using fallback UserProfile=" + fallback);
            return fallback;
        }

        /// <summary>
        /// First ProfileList entry whose final folder name equals userName, ignoring case; null if
        /// none matches or on error. GetValue expands REG_EXPAND_SZ values.
        /// </summary>
        private static string GetProfilePathByUserName(string userName)
        {
            try
            {
                using (var key = Registry.LocalMachine.OpenSubKey(
                    @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList"))
                {
                    if (key == null) return null;
                    foreach (string sid in key.GetSubKeyNames())
                    {
                        using (var profileKey = key.OpenSubKey(sid))
                        {
                            string path = profileKey?.GetValue("ProfileImagePath") as string;
                            if (string.IsNullOrWhiteSpace(path)) continue;
                            if (string.Equals(Path.GetFileName(path.TrimEnd('\\')), userName, StringComparison.OrdinalIgnoreCase))
                            {
                                return path;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClinePathProvider.GetProfilePathByUserName exception: " + ex.Message);
            }
            return null;
        }

        /// <summary>
        /// Only the VS Code globalStorage folders count; ~/.cline on its own does not make Cline
        /// installed.
        /// </summary>
        public bool IsProviderApplicationInstalled()
        {
            try
            {
                // Cline counts as installed when its globalStorage folder exists under
                // VS Code or VS Code Insiders.
                string profileRoot = ResolveProfileRoot();
                string roamingAppData = Path.Combine(profileRoot, "AppData", "Roaming");
                string[] vscodeDataRoots =
                {
                    Path.Combine(new[] { roamingAppData, "Code", "User", "globalStorage", "saoudrizwan.claude-dev" }),
                    Path.Combine(new[] { roamingAppData, "Code - Insiders", "User", "globalStorage", "saoudrizwan.claude-dev" }),
                };
                foreach (string root in vscodeDataRoots)
                {
                    bool exists = Directory.Exists(root);
                    IDLogger.WriteAITrace("ClinePathProvider.IsProviderApplicationInstalled: folder=\"" + root + "\" exists=" + exists);
                    if (exists) return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClinePathProvider.IsProviderApplicationInstalled exception: " + ex);
                return false;
            }
        }

        public void PostRestoreExecute()
        {
            // Nothing to do after a restore for Cline.
        }

        public bool IsProviderApplicationRunning()
        {
            // Cline inside VS Code has no process of its own; only the standalone CLI process is detected.
            try
            {
                // Entries are process names without ".exe"; more names can be added to this array.
                foreach (string candidate in new[] { "cline-cli" })
                {
                    Process[] processes = Process.GetProcessesByName(candidate);
                    try
                    {
                        if (processes.Length > 0) return true;
                    }
                    finally
                    {
                        // Handles are released on every path, including the early return.
                        foreach (Process process in processes) process.Dispose();
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClinePathProvider.IsProviderApplicationRunning exception: " + ex.Message);
                // Errors report not running.
                return false;
            }
        }
    }
}
