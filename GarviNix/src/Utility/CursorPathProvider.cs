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
    /// AI assistant path provider for the Cursor IDE.
    /// Backs cursor folders (<c>~/.cursor</c> and the <c>%APPDATA%\Cursor</c>
    /// roaming-AppData subtree).
    /// </summary>
    public sealed class CursorPathProvider : IAiAssistantPathProvider
    {
        public static readonly string ProviderName = "Cursor";

        // Combined matcher for the exclusion list; replaced when a new list is received.
        private static Regex _excludedItemsRegex = BuildMatcherFromTemplatedItems(BuildExcludedItemsList());

        /// <summary>
        /// Runs once, on first use of the type, so the provider is registered only after something
        /// touches CursorPathProvider. The static field initializer above runs first, so the
        /// exclusion matcher already exists when the instance is registered.
        /// </summary>
        static CursorPathProvider()
        {
            AiAssistantPathScanner.RegisterProvider(new CursorPathProvider());
        }

        public string Name { get { return ProviderName; } }

        public bool IsCDPEnabled { get; set; }

        // Application-level backup metadata: these describe the application as a whole rather than an individual profile.
        public string BackupSetName { get { return Constants.CURSOR_BKSET; } }

        public string BackupDestination { get { return "AElmeRas_Win/" + BackupSetName + "/"; } }

        public int ExclusionListVersion { get { return 1; } }

        public string[] GetFolders()
        {
            // Discovery for Cursor: cursor data lives under the user's own profile —
            // ~/.cursor and the %APPDATA%\Cursor roaming-AppData subtree.
            try
            {
                string profileRoot = ResolveProfileRoot();
                IDLogger.WriteAITrace("CursorPathProvider: profileRoot=" + profileRoot);

                string roamingAppData = Path.Combine(profileRoot, "AppData", "Roaming");

                string[] candidates =
                {
                    Path.Combine(profileRoot, ".cursor"),                      // global config
                    Path.Combine(roamingAppData, "Cursor"),                    // %APPDATA%\Cursor
                };

                // Trace-only pass. The filter below calls Directory.Exists again, so a folder
                // created or removed in between follows the second check.
                foreach (string candidate in candidates)
                {
                    IDLogger.WriteAITrace("CursorPathProvider: candidate=\"" + candidate +
                        "\" exists=" + Directory.Exists(candidate));
                }

                // Normalize with a trailing separator and dedupe; only existing folders are kept.
                var valid = new List<string>();
                var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (string candidate in candidates)
                {
                    if (string.IsNullOrWhiteSpace(candidate)) continue;
                    if (!Directory.Exists(candidate)) continue;

                    // Strips any trailing "\" or "/" before adding one "\", so
                    // "C:\Users\x\.cursor/" and "C:\Users\x\.cursor" both become
                    // "C:\Users\x\.cursor\".
                    string canonical = candidate.TrimEnd('\\', '/') + "\\";
                    if (seen.Add(canonical))
                    {
                        valid.Add(canonical);
                    }
                }

                IDLogger.WriteAITrace("CursorPathProvider: found " + valid.Count +
                    " folder(s): " + string.Join("; ", valid));
                return valid.ToArray();
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("CursorPathProvider.GetFolders exception: " + ex);
                return new string[0];
            }
        }

        public List<string> GetExcludedFilesAndFolders()
        {
            // Cursor's exclusion list (caches, GPU cache, IndexedDB, Crashpad dumps, *.log files, etc.) —
            // see BuildExcludedItemsList().
            return BuildExcludedItemsList();
        }

        /// <summary>
        /// Stores the exclusion list received for this provider.
        /// </summary>
        public void SetExcludedItems(List<string> items)
        {
            // The matcher is static, so a new list applies to every instance. Replacing it is a
            // single reference assignment; a concurrent IsPathExcluded sees either the old or the
            // new matcher.
            _excludedItemsRegex = BuildMatcherFromTemplatedItems(items);
        }

        // Converts a list (entries may start with the literal {ProfileRoot} placeholder) into the
        // combined matcher, expanding the placeholder against the live profile root first.
        private static Regex BuildMatcherFromTemplatedItems(List<string> items)
        {
            // Null or empty lists skip the profile lookup and go straight to BuildCombinedRegex.
            if (items == null || items.Count == 0)
            {
                return Util.BuildCombinedRegex(items);
            }

            // The root is fixed when the list is set; a later change of root does not update the
            // matcher.
            string profileRoot = ResolveProfileRoot();
            var expanded = new List<string>(items.Count);
            foreach (string item in items)
            {
                // Only a leading, case-sensitive "{ProfileRoot}" is replaced; elsewhere it stays
                // literal. With root "C:\Users\x", "{ProfileRoot}\.cursor\CachedData\" becomes
                // "C:\Users\x\.cursor\CachedData\".
                expanded.Add(!string.IsNullOrEmpty(item) && item.StartsWith("{ProfileRoot}", StringComparison.Ordinal)
                    ? profileRoot + item.Substring("{ProfileRoot}".Length)
                    : item);
            }
            return Util.BuildCombinedRegex(expanded);
        }

        public bool IsPathExcluded(string fullPath)
        {
            // A null matcher excludes nothing. A null fullPath makes Regex.IsMatch throw
            // ArgumentNullException.
            return _excludedItemsRegex != null && _excludedItemsRegex.IsMatch(fullPath);
        }

        /// <summary>
        /// Entries ending in "\" name a folder; those without it, such as
        /// Network\TransportSecurity, name a file. The roots here must match the ones GetFolders
        /// backs up, or the entries never apply.
        /// </summary>
        private static List<string> BuildExcludedItemsList()
        {
            // Build cursor user-content exclusion list. Keep entries scoped to the well-known cache subfolders
            // so we don't accidentally exclude project content that happens to match.
            try
            {
                // Use the profile root as the constant prefix of every exclusion
                string profileRoot = ResolveProfileRoot();

                string roaming = Path.Combine(Path.Combine(profileRoot, "AppData", "Roaming"), "Cursor");
                string dotCursor = Path.Combine(profileRoot, ".cursor");

                var items = new List<string>();

                // %APPDATA%\Cursor — top-level Chromium-style caches and noise
                items.Add(Path.Combine(roaming, "Cache") + @"\");
                items.Add(Path.Combine(roaming, "Code Cache") + @"\");
                items.Add(Path.Combine(roaming, "GPUCache") + @"\");
                items.Add(Path.Combine(roaming, "blob_storage") + @"\");
                items.Add(Path.Combine(roaming, "Session Storage") + @"\");
                items.Add(Path.Combine(roaming, "IndexedDB") + @"\");
                items.Add(Path.Combine(roaming, "Network", "TransportSecurity"));
                items.Add(Path.Combine(roaming, "Crashpad") + @"\");
                items.Add(Path.Combine(roaming, "logs") + @"\");

                // ~/.cursor compile cache + installed agent CLI versions.
                items.Add(Path.Combine(dotCursor, "CachedData") + @"\");
                // This entry is rooted in %APPDATA%\Cursor\User\globalStorage.
                items.Add(Path.Combine(
                    roaming, "User", "globalStorage", "anysphere.cursor-agent-worker",
                    "agent-cli", ".local", "share", "cursor-agent", "versions") + @"\");

                // tmp/cache/log noise at any depth.
                items.Add(@"*\tmp\");
                items.Add(@"*\.cache\");
                items.Add(@"*\logs\");

                // Log files anywhere.
                items.Add("*.log");
                // The list is built from the same root handed to ApplyProfileRootPlaceholder;
                // BuildMatcherFromTemplatedItems expands only a leading {ProfileRoot} in whatever
                // comes back.
                return Util.ApplyProfileRootPlaceholder(items, profileRoot);

            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("CursorPathProvider.GetExcludedFilesAndFolders exception: " + ex);
                // On failure an empty list goes both to callers of GetExcludedFilesAndFolders and
                // to the static matcher.
                return new List<string>();
            }
        }

        // Resolves the profile root of the user the backup runs for, looked up in the registry by user name,
        // falling back to the current process's profile.
        private static string ResolveProfileRoot()
        {
            // Not cached: every caller repeats the registry scan. Lookup and registry errors are
            // logged and fall through to the fallback below.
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
                IDLogger.WriteAITrace("CursorPathProvider.ResolveProfileRoot exception: " + ex.Message);
            }

            // Last-resort fallback: the profile of the account this process runs as.
            string fallback = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            IDLogger.WriteAITrace("CursorPathProvider.ResolveProfileRoot: using fallback UserProfile=" + fallback);
            return fallback;
        }

        /// <summary>
        /// Returns the first ProfileList entry whose folder name equals userName, ignoring case, or
        /// null when none matches or the key can't be read.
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
                            // GetValue expands references such as %SystemDrive% by default, so a
                            // REG_EXPAND_SZ value comes back as a full path.
                            string path = profileKey?.GetValue("ProfileImagePath") as string;
                            if (string.IsNullOrWhiteSpace(path)) continue;
                            // Compares only the last folder name: "C:\Users\x\" trims to
                            // "C:\Users\x", whose file name is "x".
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
                IDLogger.WriteAITrace("CursorPathProvider.GetProfilePathByUserName exception: " + ex.Message);
            }
            return null;
        }

        public bool IsProviderApplicationInstalled()
        {
            try
            {
                // Cursor installs per-user into AppData\Local\Programs\cursor (or ...\Cursor);
                // otherwise fall back to the Uninstall registry entries.
                string profileRoot = ResolveProfileRoot();
                string localAppData = Path.Combine(profileRoot, "AppData", "Local");
                string[] exePaths =
                {
                    Path.Combine(localAppData, "Programs", "cursor", "Cursor.exe"),
                    Path.Combine(localAppData, "Programs", "Cursor", "Cursor.exe"),
                };
                foreach (string exePath in exePaths)
                {
                    bool exists = File.Exists(exePath);
                    IDLogger.WriteAITrace("CursorPathProvider.IsProviderApplicationInstalled: exe=\"" + exePath + "\" exists=" + exists);
                    if (exists) return true;
                }

                // Only HKLM is searched, in the native and WOW6432Node views; any DisplayName
                // containing "Cursor" in any case counts.
                if (IsListedInUninstallRegistry(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", "Cursor")
                    || IsListedInUninstallRegistry(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", "Cursor"))
                {
                    return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("CursorPathProvider.IsProviderApplicationInstalled exception: " + ex);
                return false;
            }
        }

        private static bool IsListedInUninstallRegistry(RegistryKey hive, string uninstallKeyPath, string displayNameContains)
        {
            try
            {
                using (var key = hive.OpenSubKey(uninstallKeyPath))
                {
                    if (key == null) return false;
                    foreach (string subKeyName in key.GetSubKeyNames())
                    {
                        using (var subKey = key.OpenSubKey(subKeyName))
                        {
                            string displayName = subKey?.GetValue("DisplayName") as string;
                            if (!string.IsNullOrWhiteSpace(displayName) &&
                                displayName.IndexOf(displayNameContains, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("CursorPathProvider.IsListedInUninstallRegistry exception: " + ex.Message);
            }
            return false;
        }

        public void PostRestoreExecute()
        {
            // Nothing to do after a restore for Cursor.
        }

        public bool IsProviderApplicationRunning()
        {
            try
            {
                // Matches processes named Cursor, without extension, in every session on the
                // machine. Disposing in finally releases handles even on the early return; on
                // error the answer is false.
                Process[] processes = Process.GetProcessesByName("Cursor");
                try
                {
                    return processes.Length > 0;
                }
                finally
                {
                    foreach (Process process in processes) process.Dispose();
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("CursorPathProvider.IsProviderApplicationRunning exception: " + ex.Message);
                return false;
            }
        }
    }
}
