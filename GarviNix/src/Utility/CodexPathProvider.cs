using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace GarviNix.Utility
{
    /// <summary>
    /// AI assistant path provider for the OpenAI Codex CLI.
    /// Backs the <c>~/.codex</c> folder.
    /// </summary>
    public sealed class CodexPathProvider : IAiAssistantPathProvider
    {
        public static readonly string ProviderName = "Codex";

        // Combined matcher for the exclusion list; replaced when a new list is received.
        private static Regex _excludedItemsRegex = BuildMatcherFromTemplatedItems(BuildExcludedItemsList());

        /// <summary>
        /// Registration happens on first use of the type, after the static matcher field is
        /// initialized.
        /// </summary>
        static CodexPathProvider()
        {
            AiAssistantPathScanner.RegisterProvider(new CodexPathProvider());
        }

        public string Name { get { return ProviderName; } }

        public bool IsCDPEnabled { get; set; }

        // Application-level backup metadata: these describe the application as a whole rather than an individual profile.
        public string BackupSetName { get { return Constants.CODEX_BKSET; } }

        public string BackupDestination { get { return "AElmeRas_Win/" + BackupSetName + "/"; } }

        public int ExclusionListVersion { get { return 1; } }

        public string[] GetFolders()
        {
            // Discovery for Codex: Codex keeps everything under the user's own ~/.codex folder.
            try
            {
                string profileRoot = ResolveProfileRoot();
                IDLogger.WriteAITrace("CodexPathProvider: profileRoot=" + profileRoot);
                // Single candidate, but the shared filter still applies: it must exist and gets a
                // trailing "\".
                string[] candidates = { Path.Combine(profileRoot, ".codex"), /* ~/.codex */ };
                foreach (string candidate in candidates)
                {
                    IDLogger.WriteAITrace("CodexPathProvider: candidate=\"" + candidate +
                        "\" exists=" + Directory.Exists(candidate));   
                }
                // Normalize with a trailing separator and dedupe; only existing folders are kept.
                var valid = new List<string>();
                var seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (string candidate in candidates)
                {
                    if (string.IsNullOrWhiteSpace(candidate)) continue;
                    if (!Directory.Exists(candidate)) continue;
                    // For example "C:\Users\x\.codex" becomes "C:\Users\x\.codex\".
                    string canonical = candidate.TrimEnd('\\', '/') + "\\";
                    if (seen.Add(canonical))
                    {
                        valid.Add(canonical);
                    }
                }

                IDLogger.WriteAITrace("CodexPathProvider: found " + valid.Count +
                    " folder(s): " + string.Join("; ", valid));
                return valid.ToArray();
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("CodexPathProvider.GetFolders exception: " + ex);
                // Any failure returns an empty array rather than throwing.
                return new string[0];
            }
        }

        public List<string> GetExcludedFilesAndFolders()
        {
            // Locked and machine-local Codex files: the state_5.sqlite database and its WAL/SHM files,
            // .codex-global-state.json* temp files, the auth.json token cache,
            // and cache/log folders via the relative rules.
            return BuildExcludedItemsList();
        }

        /// <summary>
        /// Stores the exclusion list received for this provider.
        /// </summary>
        public void SetExcludedItems(List<string> items)
        {
            // Replaces the static matcher for every instance in one reference assignment.
            _excludedItemsRegex = BuildMatcherFromTemplatedItems(items);
        }

        // Converts a list (entries may start with the literal {ProfileRoot} placeholder) into the
        // combined matcher, expanding the placeholder against the live profile root first.
        private static Regex BuildMatcherFromTemplatedItems(List<string> items)
        {
            // Null or empty lists skip the profile lookup.
            if (items == null || items.Count == 0)
            {
                return Util.BuildCombinedRegex(items);
            }

            string profileRoot = ResolveProfileRoot();
            var expanded = new List<string>(items.Count);
            foreach (string item in items)
            {
                // Expands only a leading, case-sensitive "{ProfileRoot}": with root "C:\Users\x",
                // "{ProfileRoot}\.codex\auth.json" becomes "C:\Users\x\.codex\auth.json".
                expanded.Add(!string.IsNullOrEmpty(item) && item.StartsWith("{ProfileRoot}", StringComparison.Ordinal)
                    ? profileRoot + item.Substring("{ProfileRoot}".Length)
                    : item);
            }
            return Util.BuildCombinedRegex(expanded);
        }

        public bool IsPathExcluded(string fullPath)
        {
            // A null matcher excludes nothing; a null path throws ArgumentNullException.
            return _excludedItemsRegex != null && _excludedItemsRegex.IsMatch(fullPath);
        }

        private static List<string> BuildExcludedItemsList()
        {
            try
            {
                // Use the profile root as the constant prefix of every exclusion entry below.
                string profileRoot = ResolveProfileRoot();
                // Must match the folder GetFolders returns and the one PostRestoreExecute works
                // in, or these entries never apply.
                string codexRoot = Path.Combine(profileRoot, ".codex");

                var items = new List<string>();
                // Directory-level exclusions directly under ~/.codex.
                items.Add(Path.Combine(codexRoot, "packages") + @"\");
                items.Add(Path.Combine(codexRoot, "computer-use") + @"\");
                items.Add(Path.Combine(codexRoot, ".tmp") + @"\");
                items.Add(Path.Combine(codexRoot, "plugins", ".plugin-appserver") + @"\");

                // SQLite state database.
                items.Add(Path.Combine(codexRoot, "state_5.sqlite"));
                items.Add(Path.Combine(codexRoot, "sqlite") + @"\");

                // Global-state JSON and its temp files.
                items.Add(Path.Combine(codexRoot, ".codex-global-state.json") + "*");
                items.Add(Path.Combine(codexRoot, "auth.json"));

                // Runtime caches and files at any depth.
                items.Add("*\\cache\\");
                items.Add("*\\log\\");
                items.Add("*\\shell_snapshots\\");
                items.Add("*\\process_manager\\");
                items.Add("*models_cache.json");
                // WAL and SHM sidecars for both .db and .sqlite databases, at any depth.
                items.Add("*.db-wal");
                items.Add("*.db-shm");
                items.Add("*.sqlite-wal");
                items.Add("*.sqlite-shm");
                items.Add("*.sock");
                // Codex executable, anywhere.
                items.Add("*codex.exe");
                return Util.ApplyProfileRootPlaceholder(items, profileRoot);
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("CodexPathProvider.GetExcludedFilesAndFolders exception: " + ex);
                // On failure an empty list goes to callers and to the static matcher.
                return new List<string>();
            }
        }

        // Resolves the profile root of the user the backup runs for, looked up in the registry by user name,
        // falling back to the current process's profile.
        private static string ResolveProfileRoot()
        {
            // Not cached: each call repeats the registry scan; on any failure the fallback below
            // is used.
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
                IDLogger.WriteAITrace("CodexPathProvider.ResolveProfileRoot exception: " + ex.Message);
            }

            // Last-resort fallback: the profile of the account this process runs as.
            string fallback = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            IDLogger.WriteAITrace("CodexPathProvider.ResolveProfileRoot: using fallback UserProfile=" + fallback);
            return fallback;
        }

        /// <summary>
        /// First ProfileList entry whose final folder name equals userName, ignoring case; null if
        /// none matches or the key can't be read.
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
                IDLogger.WriteAITrace("CodexPathProvider.GetProfilePathByUserName exception: " + ex.Message);
            }
            return null;
        }

        public bool IsProviderApplicationInstalled()
        {
            // Codex counts as installed when codex.exe or codex.cmd is found in a folder on PATH.
            try
            {
                // Reads this process's PATH, not that of the user whose profile is resolved
                // elsewhere. A missing PATH is treated as empty.
                string pathValue = Environment.GetEnvironmentVariable("PATH") ?? string.Empty;
                string[] pathExtensions = { "codex.exe", "codex.cmd" };
                foreach (string dir in pathValue.Split(Path.PathSeparator))
                {
                    // Empty entries, as from ";;" or a trailing ";", are skipped.
                    if (string.IsNullOrWhiteSpace(dir)) continue;
                    foreach (string ext in pathExtensions)
                    {
                        string full;
                        try
                        {
                            // Path.Combine throws ArgumentException for entries with invalid path
                            // characters, such as a directory written with its surrounding quotes;
                            // those entries are skipped.
                            full = Path.Combine(dir.Trim(), ext);
                        }
                        catch (ArgumentException)
                        {
                            continue;
                        }
                        if (File.Exists(full))
                        {
                            IDLogger.WriteAITrace("CodexPathProvider.IsProviderApplicationInstalled: found=\"" + full + "\"");
                            return true;
                        }
                    }
                }
                IDLogger.WriteAITrace("CodexPathProvider.IsProviderApplicationInstalled: codex.exe/codex.cmd not found on PATH");
                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("CodexPathProvider.IsProviderApplicationInstalled exception: " + ex);
                return false;
            }
        }

        public void PostRestoreExecute()
        {
            // After a restore, move any existing state_5.sqlite aside with a timestamp suffix so Codex
            // builds a fresh one on next launch, then cap the number of retained old copies.
            try
            {
                // Nothing happens when no database exists at this path; pruning runs only after a
                // successful move.
                string stateDbPath = Path.Combine(Path.Combine(ResolveProfileRoot(), ".codex"), "state_5.sqlite");
                if (!File.Exists(stateDbPath))
                {
                    IDLogger.WriteAITrace("CodexPathProvider.PostRestoreExecute: \"" + stateDbPath + "\" does not exist, nothing to do");
                    return;
                }

                // Local time to the second, in the exact format PruneOldStateDbBackups parses;
                // change both together. The name is "state_5.sqlite.old" followed by
                // yyyyMMddHHmmss.
                string backupName = stateDbPath + ".old" + DateTime.Now.ToString("yyyyMMddHHmmss");
                SecureFile.Move(stateDbPath, backupName);
                IDLogger.WriteAITrace("CodexPathProvider.PostRestoreExecute: renamed \"" + stateDbPath + "\" to \"" + backupName + "\"");

                PruneOldStateDbBackups(stateDbPath);
            }
            catch (Exception ex)
            {
                // Failures are logged, not rethrown; pruning is skipped when the move throws.
                IDLogger.WriteAITrace("CodexPathProvider.PostRestoreExecute exception: " + ex);
            }
        }

        // Each PostRestoreExecute() call leaves one new timestamped "state_5.sqlite.old<yyyyMMddHHmmss>" copy behind,
        // so only the most recent MaxStateDbBackups of them are kept, deleting anything older.
        private const int MaxStateDbBackups = 5;

        /// <summary>
        /// Keeps the newest MaxStateDbBackups copies, counting the one just created.
        /// </summary>
        private static void PruneOldStateDbBackups(string stateDbPath)
        {
            try
            {
                string dir = Path.GetDirectoryName(stateDbPath);
                string prefix = Path.GetFileName(stateDbPath) + ".old";
                if (string.IsNullOrEmpty(dir) || !Directory.Exists(dir)) return;

                // Order by the timestamp encoded in each file's name.
                var backups = new List<KeyValuePair<DateTime, string>>();
                // Files whose suffix after "state_5.sqlite.old" is not exactly yyyyMMddHHmmss are
                // ignored and never deleted.
                foreach (string candidate in Directory.GetFiles(dir, prefix + "*"))
                {
                    DateTime stamp;
                    if (DateTime.TryParseExact(Path.GetFileName(candidate).Substring(prefix.Length),
                        "yyyyMMddHHmmss", null, System.Globalization.DateTimeStyles.None, out stamp))
                    {
                        backups.Add(new KeyValuePair<DateTime, string>(stamp, candidate));
                    }
                }
                // The ascending sort puts the oldest first: with 7 copies, excess is 2, the two
                // oldest are deleted and 5 remain.
                if (backups.Count <= MaxStateDbBackups) return;

                backups.Sort((a, b) => a.Key.CompareTo(b.Key));
                int excess = backups.Count - MaxStateDbBackups;
                for (int i = 0; i < excess; i++)
                {
                    // If a delete throws, the loop stops and the remaining excess copies stay
                    // until the next run.
                    SecureFile.Delete(backups[i].Value);
                    IDLogger.WriteAITrace("CodexPathProvider.PruneOldStateDbBackups: deleted oldest backup \"" + backups[i].Value + "\"");
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("CodexPathProvider.PruneOldStateDbBackups exception: " + ex);
            }
        }

        public bool IsProviderApplicationRunning()
        {
            try
            {
                // Matches codex, without extension, in every session; errors report not running.
                Process[] processes = Process.GetProcessesByName("codex");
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
                IDLogger.WriteAITrace("CodexPathProvider.IsProviderApplicationRunning exception: " + ex.Message);
                return false;
            }
        }
    }
}
