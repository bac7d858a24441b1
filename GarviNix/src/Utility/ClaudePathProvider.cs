using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;

using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GarviNix.Utility
{
    /// <summary>
    /// <see cref="IAiAssistantPathProvider"/> for the Claude desktop application: the folders
    /// to back up, the items to exclude from them, install/running detection, and the
    /// path fixups needed after a restore.
    /// </summary>
    public sealed class ClaudePathProvider : IAiAssistantPathProvider
    {
        public static readonly string ProviderName = "Claude";
        private static readonly System.Text.Encoding Utf8NoBom = new System.Text.UTF8Encoding(false);
        /// <summary>
        /// Folder name patterns for the MSIX package folder and its data folder
        /// (<c>%LOCALAPPDATA%\Claude-Data\{PFN}</c>), tried in order.
        /// </summary>
        private static readonly string[] ClaudeDataFolderPatterns = new string[] { "Claude_*", "anthropicpbc.claude_*" };
        /// <summary>
        /// Static fields initialize in textual order before the static constructor runs, so
        /// ClaudeDataFolderPatterns must stay above this line. If it were still null here, the
        /// folder lookups would throw inside their try blocks and quietly fall back to the fixed
        /// names. This initializer also lets IsPathExcluded work before any SetExcludedItems call.
        /// </summary>
        private static PathExclusionMatcher _excludedItemsMatcher = BuildMatcherFromTemplatedItems(BuildExcludedItemsList());

        static ClaudePathProvider()
        {
            // Registration happens when the type is first touched, which
            // AiAssistantProviderBootstrapper.RegisterAll forces.
            AiAssistantPathScanner.RegisterProvider(new ClaudePathProvider());
        }

        public string Name { get { return ProviderName; } }

        public bool IsCDPEnabled { get; set; }

        public string BackupSetName { get { return Constants.CLAUDE_BKSET; } }

        public string BackupDestination { get { return "AElmeRas_Win/" + BackupSetName + "/"; } }

        /// <summary>
        /// Bump this whenever <see cref="BuildExcludedItemsList"/>'s contents change.
        /// </summary>
        public int ExclusionListVersion { get { return 1; } }
		
        public string[] GetFolders()
        {
            try
            {
                string profileRoot = ResolveProfileRoot();
                IDLogger.WriteAITrace("ClaudePathProvider: profileRoot=" + profileRoot);

                string localAppData = Path.Combine(profileRoot, "AppData", "Local");
                string roamingAppData = Path.Combine(profileRoot, "AppData", "Roaming");
                // GetMsixFolder and GetClaudeDataFolder return a fixed fallback path even when
                // nothing is installed. The Directory.Exists filter below drops that path.
                string[] candidates = new string[]
                {
                    GetMsixFolder(localAppData),            // Cowork (MSIX) — contains LocalCache\Roaming\Claude
                    GetClaudeDataFolder(localAppData),          // Cowork (MSIX) - persistent user data
                    Path.Combine(roamingAppData, "Claude"),     // Desktop config
                    Path.Combine(profileRoot, ".claude"),       // CLI home
                    Path.Combine(profileRoot, "Claude"),
                    Path.Combine(localAppData, "Claude-3p"),
                    Path.Combine(profileRoot, "Documents", "Claude"),
                };

                foreach (string candidate in candidates)
                {
                    IDLogger.WriteAITrace("ClaudePathProvider: candidate=\"" + candidate + "\" exists=" + Directory.Exists(candidate));
                }

                List<string> existing = new List<string>();
                HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (string candidate in candidates)
                {
                    if (string.IsNullOrWhiteSpace(candidate) || !Directory.Exists(candidate)) continue;
                    // Each path is normalized to one trailing backslash, so the case-insensitive
                    // set collapses spellings of the same folder: "...\Roaming\Claude/" and
                    // "...\roaming\claude" become one entry, and the first spelling is kept. Only
                    // exact duplicates collapse; nesting is not checked.
                    string normalized = candidate.TrimEnd('\\', '/') + "\\";
                    if (seen.Add(normalized)) existing.Add(normalized);
                }

                IDLogger.WriteAITrace("ClaudePathProvider: found " + existing.Count + " folder(s): " + string.Join("; ", existing));
                return existing.ToArray();
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.GetFolders exception: " + ex);
                // Any failure yields no folders at all.
                return new string[0];
            }
        }

        /// <summary>
        /// Returns a freshly built, placeholder-templated list on each call. It does not change the
        /// active matcher.
        /// </summary>
        public List<string> GetExcludedFilesAndFolders()
        {
            return BuildExcludedItemsList();
        }

		/// <summary>
		/// Replaces the active matcher. Entries may start with the {ProfileRoot} placeholder. A
		/// null or empty list leaves a matcher that excludes nothing.
		/// </summary>
		public void SetExcludedItems(List<string> items)
		{
			_excludedItemsMatcher = BuildMatcherFromTemplatedItems(items);
		}

		/// <summary>
		/// Builds the matcher from <paramref name="items"/> after substituting
		/// the literal <c>{ProfileRoot}</c> placeholder with the profile root
		/// resolved on this machine (<see cref="ResolveProfileRoot"/>).
		/// </summary>
        private static PathExclusionMatcher BuildMatcherFromTemplatedItems(List<string> items)
        {
			// Build returns its shared empty matcher here, so the profile-root lookup is skipped.
			if (items == null || items.Count == 0)
                return PathExclusionMatcher.Build(items);
			string profileRoot = ResolveProfileRoot();
			var instantiated = new List<string>(items.Count);
			foreach (string item in items)
			{
				instantiated.Add(!string.IsNullOrEmpty(item) && item.StartsWith("{ProfileRoot}", StringComparison.Ordinal)
					? profileRoot + item.Substring("{ProfileRoot}".Length)
					: item);
			}
			return PathExclusionMatcher.Build(instantiated);
        }

	    public bool IsPathExcluded(string fullPath)
        {
			// fullPath is compared as given. The prefix and folder-name checks only recognize '\'
			// as a separator, so paths must use '\' for those checks to apply.
			return _excludedItemsMatcher != null && _excludedItemsMatcher.IsMatch(fullPath);
        }

        /// <summary>
        /// Returns the exclusion patterns for every Claude data location: rooted paths
        /// below the MSIX, roaming, Claude-3p and CLI folders, followed by install-wide
        /// wildcard patterns. The list is passed through <c>Util.ApplyProfileRootPlaceholder</c>
        /// so that it does not depend on this machine's profile root; the placeholder is
        /// substituted back in <see cref="BuildMatcherFromTemplatedItems"/> for matching.
        /// </summary>
        private static List<string> BuildExcludedItemsList()
        {
            try
            {
                string profileRoot = ResolveProfileRoot();
                string localAppData = Path.Combine(profileRoot, "AppData", "Local");
                string exclMsixFolder = GetMsixFolder(localAppData);
                string exclRoamingClaudeDir = Path.Combine(exclMsixFolder, "LocalCache", "Roaming", "Claude");
                string exclDataFolder = GetClaudeDataFolder(localAppData);
				string exclHomeClaudeDir = Path.Combine(profileRoot,".claude");
                string exclNormalRoaming = Path.Combine(Path.Combine(profileRoot, "AppData", "Roaming"), "Claude");
                string exclNormalLocalAppData = Path.Combine(localAppData, "Claude-3p");

                // The child lists below are applied to these four roots only. The CLI home
                // (.claude) and the MSIX package root get only their own entries further down.
                string[] allRooted = new string[] { exclRoamingClaudeDir, exclDataFolder, exclNormalRoaming, exclNormalLocalAppData };
                // Folder entries end in '\' and file entries don't. PathExclusionMatcher trims the
                // separator from wildcard-free entries, so both kinds exclude the named item and
                // anything below it.
                string[] childItems =
                {
                    "Cache", "Code Cache", "GPUCache", "blob_storage", "IndexedDB",
                    "Network", "sentry", "Crashpad", "statsig", "claude-code",
                    "Local Storage", "Session Storage", "vm_bundles", "Partitions",
                    "npm-cache", "ccd-session-secrets", "git-shadow", "Shared Dictionary",
                    "WebStorage",
                    "DawnGraphiteCache", "DawnWebGPUCache", "model-catalog",
                    "GPUPersistentCache", "GrShaderCache", "ShaderCache"
                };
                string[] childFiles =
                {
                    "Local State", "buddy-tokens.json",
                    "Preferences", "DIPS", "DIPS-wal", "SharedStorage",
					"declarative_performance_observer.db", "declarative_performance_observer.db-journal"
                };

                List<String>rel = new List<String>();
                // Each root gets 25 folders, 8 files and one claude-code-sessions\*\deleted_*
                // pattern: 34 entries per root, 136 over four roots. The session pattern has
                // interior wildcards, so it lands in the matcher's combined regex.
                foreach (string rootBase in allRooted)
                {
                    foreach (string item in childItems)
                    {
                        rel.Add(Path.Combine(rootBase, item)+ "\\");
                    }

                    foreach (string file in childFiles)
                    {
                        rel.Add(Path.Combine(rootBase, file));
                    }

                    // deleted session entries
                    rel.Add(Path.Combine(rootBase, "claude-code-sessions", "*", "deleted_*"));
                }

                rel.Add(Path.Combine(exclRoamingClaudeDir, "EBWebView") + "\\");
                rel.Add(Path.Combine(exclDataFolder, "EBWebView") + "\\");
				rel.Add(Path.Combine(exclNormalLocalAppData, "EBWebView") + "\\");
				// ------------------------------------------------------------
				// Claude Cowork (MSIX)
				// %LOCALAPPDATA%\Packages\Claude_pzs8sxrjxfjjc
				// ------------------------------------------------------------
				rel.Add(System.IO.Path.Combine(exclMsixFolder, "SystemAppData", "Helium"));
				// --------------------------------------------------------
				// Claude CLI
				// %UserProfile%\.claude
				// --------------------------------------------------------
				rel.Add(Path.Combine(exclHomeClaudeDir, "shell-snapshots") + "\\");
				rel.Add(Path.Combine(exclHomeClaudeDir, "todos") + "\\");
				rel.Add(Path.Combine(exclHomeClaudeDir, "file-history") + "\\");
				rel.Add(Path.Combine(exclHomeClaudeDir, "ide") + "\\");
				rel.Add(Path.Combine(exclHomeClaudeDir, "plugins", "cache") + "\\");
				rel.Add(Path.Combine(exclHomeClaudeDir, "plugins", "repos") + "\\");

				// ------------------------------------------------
				// Claude-3p cache dir
				// ------------------------------------------------
				rel.Add(Path.Combine(exclNormalLocalAppData, "configLibrary") + "\\");

				// --------------------------------------------------------
				// Install-wide wildcard fallback
				// --------------------------------------------------------
				rel.Add("*\\tmp\\");
				// This is a pure suffix, so any path ending in credentials.json is excluded,
				// including names like "x-credentials.json".
				rel.Add("*credentials.json");
				// The second '*' sends this pattern to the combined regex instead of a fast shape.
				rel.Add("*host-creds-*.json");
				// Folder-name globs match a path component equal to the name in any case, anywhere
				// in the backed-up tree. So "*\cache\" also covers every "Cache" folder and any
				// file named "cache", including under Documents\Claude.
				rel.Add("*\\cache\\");
				rel.Add("*\\.cache\\");
				rel.Add("*\\vm_bundles\\");
				rel.Add("*\\claude-code-vm\\");
				rel.Add("*\\node_modules\\");
				rel.Add("*\\logs\\");
				// Excludes any file ending in .log, whatever folder it is in.
				rel.Add("*.log");
				
				return Util.ApplyProfileRootPlaceholder(rel, profileRoot);
				}
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.GetExcludedFilesAndFolders exception: " + ex);
                // A failure gives an empty list, which builds a matcher that excludes nothing.
                return new List<string>();
            }
        }

        /// <summary>
        /// Uses the profile folder of the effective backup user, looked up by folder name in the
        /// ProfileList registry key; otherwise this process's own profile. Every caller repeats the
        /// registry walk.
        /// </summary>
        private static string ResolveProfileRoot()
        {
            try
            {
				// The effective backup user, mapped to its profile folder.
				string user = Util.CurrentUser(Util.GetLocalPath());
				if (!string.IsNullOrWhiteSpace(user))
				{
                    string byUser = GetProfilePathByUserName(user);
                    if (!string.IsNullOrWhiteSpace(byUser)) return byUser;
				}
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.ResolveProfileRoot exception: " + ex.Message);
            }
            // Reached when the user is blank, unmatched, or the lookup throws. When this process
            // runs under a different account than the backup user, this is that account's profile.
            string local = System.Environment.GetFolderPath(System.Environment.SpecialFolder.UserProfile);
			IDLogger.WriteAITrace("***Claude ClaudePathProvider.ResolveProfileRoot: using fallback UserProfile=" + local);
			return local;
        }

        private static string GetProfilePathByUserName(string userName)
        {
            try
            {
                using (RegistryKey profileList = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows NT\CurrentVersion\ProfileList"))
                {
                    if (profileList == null) return null;
                    foreach (string subKeyName in profileList.GetSubKeyNames())
                    {
                        using (RegistryKey subKey = profileList.OpenSubKey(subKeyName))
                        {
                            string profileImagePath = subKey?.GetValue("ProfileImagePath") as string;
                            if (string.IsNullOrWhiteSpace(profileImagePath)) continue;
                            if (string.Equals(Path.GetFileName(profileImagePath.TrimEnd('\\')), userName, StringComparison.OrdinalIgnoreCase))
                                return profileImagePath;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.GetProfilePathByUserName exception: " + ex.Message);
            }
            return null;
        }

        private static string GetMsixFolder(string localAppData)
        {
            // Resolve the real Cowork (MSIX) package folder by pattern, falling back
            // to the known package folder name when none is found.
            try
            {
                string packagesFolder = Path.Combine(localAppData, "Packages");
                if (Directory.Exists(packagesFolder))
                {
                    foreach (string pattern in ClaudeDataFolderPatterns)
                    {
                        // The first pattern with any match wins, and within it the first directory
                        // returned. Directory.GetDirectories does not guarantee an order when
                        // several folders match.
                        string[] matches = Directory.GetDirectories(packagesFolder, pattern);
                        if (matches.Length > 0) return matches[0];
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.GetMsixFolder filesystem exception: " + ex);
            }
            // The fallback is returned whether or not it exists; callers check existence before
            // use.
            return Path.Combine(localAppData, "Packages", "Claude_pzs8sxrjxfjjc");
        }

        private static string GetClaudeDataFolder(string localAppData)
        {
            // Resolve the real Cowork (MSIX) data folder by pattern, falling back
            // to the known folder name when none is found.
            try
            {
                string claudeDataFolder = Path.Combine(localAppData, "Claude-Data");
                if (Directory.Exists(claudeDataFolder))
                {
                    foreach (string pattern in ClaudeDataFolderPatterns)
                    {
                        string[] matches = Directory.GetDirectories(claudeDataFolder, pattern);
                        if (matches.Length > 0) return matches[0];
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.GetClaudeDataFolder filesystem exception: " + ex);
            }
            // Same rule as GetMsixFolder: this is returned even when the folder is absent.
            return Path.Combine(localAppData, "Claude-Data", "Claude_pzs8sxrjxfjjc");
        }

        /// <summary>
        /// True if the Claude desktop <b>application</b> itself is installed: its executable in
        /// one of the known per-user locations, an MSIX package folder that still holds an
        /// executable, or an uninstall registry entry. Data folders alone are not counted.
        /// Any unexpected exception returns false.
        /// </summary>
        public bool IsProviderApplicationInstalled()
        {
            try
            {
                string profileRoot = ResolveProfileRoot();
                string localAppData = Path.Combine(profileRoot, "AppData", "Local");

                // The application binary under AppData\Local\AnthropicClaude or
                // AppData\Local\Programs\Claude.
                string[] directExePaths = new string[]
                {
                    Path.Combine(localAppData, "AnthropicClaude", "Claude.exe"),
                    Path.Combine(localAppData, "Programs", "Claude", "Claude.exe")
                };
                foreach (string exe in directExePaths)
                {
					bool found = File.Exists(exe);
					IDLogger.WriteAITrace("ClaudePathProvider.IsProviderApplicationInstalled: exe=\"" + exe + "\" exists=" + found);
					if (found) return true;
                }

                // MSIX/Cowork package folder present with at least one executable somewhere in its tree.
                string msixFolder = GetMsixFolder(localAppData);
                if (!string.IsNullOrWhiteSpace(msixFolder) && Directory.Exists(msixFolder))
                {
                    // Walks the whole package tree. An access-denied subfolder throws to the outer
                    // catch, which returns false without reaching the registry check.
                    bool hasExe = Directory.GetFiles(msixFolder, "*.exe", SearchOption.AllDirectories).Length > 0;
					IDLogger.WriteAITrace("ClaudePathProvider.IsProviderApplicationInstalled: msixFolder=\"" + msixFolder + "\" hasExe=" + hasExe);
					if (hasExe) return true;
                }

                // Uninstall registry (HKLM, both 64- and 32-bit views).
				if (IsListedInUninstallRegistry(Registry.LocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", "Claude")
					|| IsListedInUninstallRegistry(Registry.LocalMachine, @"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall", "Claude"))
				{
					// Reached when any uninstall entry's DisplayName contains "Claude" in either
					// HKLM view, so any product with that substring counts. HKCU is not consulted.
					return true;
				}
                
                return false;
            }
            catch (Exception ex)
            {
				IDLogger.WriteAITrace("ClaudePathProvider.IsProviderApplicationInstalled exception: " + ex);
                return false;
            }
        }

        /// <summary>
        /// True if any subkey of <paramref name="uninstallKeyPath"/> under <paramref name="hive"/>
        /// has a <c>DisplayName</c> containing <paramref name="displayNameContains"/>
        /// (case-insensitive). Quiet on a key/subkey that simply doesn't exist.
        /// </summary>
        private static bool IsListedInUninstallRegistry(RegistryKey hive, string uninstallKeyPath, string displayNameContains)
        {
            try
            {
                using (RegistryKey uninstallKey = hive.OpenSubKey(uninstallKeyPath))
                {
                    // A missing key counts as "not listed"; only other failures are logged.
                    if (uninstallKey == null) return false;
                    foreach (string subKeyName in uninstallKey.GetSubKeyNames())
                    {
                        using (RegistryKey subKey = uninstallKey.OpenSubKey(subKeyName))
                        {
                            string displayName = subKey?.GetValue("DisplayName") as string;
                            if (!string.IsNullOrWhiteSpace(displayName)
                                && displayName.IndexOf(displayNameContains, StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.IsListedInUninstallRegistry exception: " + ex.Message);
            }
            return false;
        }
		
		public void PostRestoreExecute()
		{
			try {
				// Rewrite absolute paths in the restored configuration that still point
				// at the original machine's profile root.
				string profileRoot = ResolveProfileRoot();
                string localAppData = Path.Combine(profileRoot, "AppData", "Local");
				// Only the two MSIX locations are rewritten; Roaming\Claude, .claude and the other
				// backup folders are not.
				string roamingClaudeResolved = Path.Combine(GetMsixFolder(localAppData), "LocalCache", "Roaming", "Claude");
                string claudeDataResolved    = GetClaudeDataFolder(localAppData);

                // Scheduled tasks are fixed before the config, but the two steps are independent.
                // One exception, such as malformed JSON, aborts every remaining file and root,
                // because the only catch is outside this loop.
                foreach (string root in new string[] { roamingClaudeResolved, claudeDataResolved })
                {
                    RewriteScheduledTasksUnderRoot(root, profileRoot);
                    RewriteCoworkConfigUnderRoot(root, profileRoot);
                }
			}
			catch (Exception ex)
			{
				IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute exception: " + ex);
			}
		}

        /// <summary>
        /// Walks every scheduled-tasks.json under <paramref name="roamingRoot"/>\local-agent-mode-sessions
        /// and rewrites any scheduledTasks[].filePath that no longer exists after a restore.
        /// </summary>
        private static void RewriteScheduledTasksUnderRoot(string roamingRoot, string profileRoot)
        {
            string sessionsRoot = Path.Combine(roamingRoot, "local-agent-mode-sessions");
            if (!Directory.Exists(sessionsRoot))
            {
                IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: \"" + sessionsRoot + "\" does not exist, nothing to do");
                return;
            }

            string[] taskFiles = Directory.GetFiles(sessionsRoot, "scheduled-tasks.json", SearchOption.AllDirectories);
            // There is no return here: with no files, the loop below simply does nothing.
            if (taskFiles.Length == 0)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: no \"scheduled-tasks.json\" found under \"" + sessionsRoot + "\", nothing to do");
            }

            foreach (string sessionFile in taskFiles)
            {
                RewriteScheduledTasksFile(sessionFile, profileRoot);
            }
        }

        /// <summary>
        /// Rewrites a single claude_desktop_config.json's coworkUserFilesPath from a backed-up,
        /// foreign-machine path to the corresponding path under <paramref name="profileRoot"/>.
        /// No-op if the path already exists here or has no "\Claude" marker to rewrite from.
        /// </summary>
        private static void RewriteCoworkConfigUnderRoot(string roamingRoot, string profileRoot)
        {
            string configPath = Path.Combine(roamingRoot, "claude_desktop_config.json");
            if (!File.Exists(configPath))
            {
                IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: \"" + configPath + "\" does not exist, nothing to do");
                return;
            }

            JObject settings = JObject.Parse(File.ReadAllText(configPath));
            JToken pathToken = settings["coworkUserFilesPath"];
            if (pathToken == null || pathToken.Type != JTokenType.String)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: no \"coworkUserFilesPath\" string found in \"" + configPath + "\"");
                return;
            }

            string originalPath = pathToken.Value<string>();
            // Checked as a directory, unlike the task paths, which are checked as files.
            if (Directory.Exists(originalPath))
            {
                IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: coworkUserFilesPath=\"" + originalPath + "\" already exists, nothing to do");
                return;
            }

            string resolvedPath;
            /* TryRewriteFromClaudeMarker looks for the case-insensitive marker "\Claude" in the
               path and re-roots from there to the new profile root */
			if (!TryRewriteFromClaudeMarker(originalPath, profileRoot, out resolvedPath))
            {
                IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: coworkUserFilesPath=\"" + originalPath + "\" does not exist and has no \"\\Claude\" marker to rewrite from, leaving as-is");
                return;
            }

            // Unlike task paths, the rewritten folder is stored without checking that it exists.
            settings["coworkUserFilesPath"] = resolvedPath;
            // The whole file is reserialized, indented, as UTF-8 without a BOM; the original
            // formatting is not kept.
            SecureFile.WriteAllText(configPath, settings.ToString(Newtonsoft.Json.Formatting.Indented), Utf8NoBom);
            IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: coworkUserFilesPath rewritten from \"" + originalPath + "\" to \"" + resolvedPath + "\" in \"" + configPath + "\"");
        }

        private static void RewriteScheduledTasksFile(string sessionFilePath, string profileRoot)
        {
            JObject session = JObject.Parse(File.ReadAllText(sessionFilePath));
            JArray tasks = session["scheduledTasks"] as JArray;
            if (tasks == null)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: no \"scheduledTasks\" array found in \"" + sessionFilePath + "\"");
                return;
            }

            bool anyChanged = false;
            foreach (JToken task in tasks)
            {
                JToken filePathToken = task["filePath"];
                if (filePathToken == null || filePathToken.Type != JTokenType.String) continue;

                string taskId = task["id"]?.Value<string>() ?? "<unknown>";
                string originalPath = filePathToken.Value<string>();

                // An existing path is kept even if it lies outside the new profile.
                if (File.Exists(originalPath))
                {
                    IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: task \"" + taskId + "\" filePath=\"" + originalPath + "\" already exists, nothing to do");
                    continue;
                }

                string resolvedPath;
				/* TryRewriteFromClaudeMarker looks for the case-insensitive marker "\Claude" in the
				   path and re-roots from there to the new profile root */
				if (!TryRewriteFromClaudeMarker(originalPath, profileRoot, out resolvedPath))
                {
                    IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: task \"" + taskId + "\" filePath=\"" + originalPath + "\" does not exist and has no \"\\Claude\" marker to rewrite from, leaving as-is");
                    continue;
                }

                // A task is rewritten only when the new path exists, so a file that is still
                // missing keeps its original path.
                if (!File.Exists(resolvedPath))
                {
                    IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: task \"" + taskId + "\" rewritten filePath=\"" + resolvedPath + "\" does not exist either, leaving original filePath=\"" + originalPath + "\" unchanged");
                    continue;
                }

                task["filePath"] = resolvedPath;
                anyChanged = true;
                IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: task \"" + taskId + "\" filePath rewritten from \"" + originalPath + "\" to \"" + resolvedPath + "\"");
            }

            // Writes only when something changed, so untouched files keep their formatting.
            if (anyChanged)
            {
                SecureFile.WriteAllText(sessionFilePath, session.ToString(Newtonsoft.Json.Formatting.Indented), Utf8NoBom);
                IDLogger.WriteAITrace("ClaudePathProvider.PostRestoreExecute: saved updated filePath entries to \"" + sessionFilePath + "\"");
            }
        }

        /// <summary>
        /// Rewrites a backed-up (foreign-machine) absolute path by replacing everything
        /// before its "\Claude" marker with <paramref name="newProfileRoot"/> (or less, when a
        /// longer tail exists under the new root), keeping the portion from the marker on intact
        /// (e.g. "C:\Users\12345\AppData\...\Claude\subfolder\file.md" ->
        ///        newRoot\Claude\subfolder\file.md).
        /// </summary>
        private static bool TryRewriteFromClaudeMarker(string originalPath, string newProfileRoot, out string resolvedPath)
        {
			resolvedPath = originalPath;
            if (string.IsNullOrEmpty(originalPath)) return false;

            // Finds the first "\Claude" in any case, including inside longer names like
            // "\Claude-Data". Each tail starting at a separator up to the last such marker is
            // tried under the new root, longest first, and the first that exists is used, so
            // "C:\Users\old\Documents\Claude\notes\a.md" becomes "C:\Users\new\Documents\Claude\notes\a.md".
            // If none exists, everything before the first marker is dropped.
            int markerIndex = originalPath.IndexOf("\\Claude", StringComparison.OrdinalIgnoreCase);
            if (markerIndex < 0) return false;

            string remainder = originalPath.Substring(markerIndex); // starts with "\Claude" (original casing preserved)
            string rewritten = newProfileRoot.TrimEnd('\\') + remainder;
            int lastMarker = originalPath.LastIndexOf("\\Claude", StringComparison.OrdinalIgnoreCase);
            for (int i = originalPath.IndexOf('\\'); i >= 0 && i <= lastMarker; i = originalPath.IndexOf('\\', i + 1))
            {
                string candidate = newProfileRoot.TrimEnd('\\') + originalPath.Substring(i);
                if (File.Exists(candidate) || Directory.Exists(candidate)) { rewritten = candidate; break; }
            }

            // Don't bother if this would rewrite to exactly what's already there (original was already local).
            if (string.Equals(rewritten, originalPath, StringComparison.OrdinalIgnoreCase)) return false;

            // Reached only when the result differs ignoring case. On every false return,
            // resolvedPath still holds the original.
            resolvedPath = rewritten;
            return true;
        }

        /// <summary>
        /// True only while a <c>Claude</c> process is actually running — not merely installed
        /// (see <see cref="IsProviderApplicationInstalled"/>).
        /// </summary>
        public bool IsProviderApplicationRunning()
        {
            try
            {
                // The name is given without ".exe". Any process of that name on the machine
                // counts, in any session.
                Process[] processes = Process.GetProcessesByName("Claude");
                try
                {
                    return processes.Length > 0;
                }
                finally
                {
                    // The count is taken before the handles are disposed, and every returned
                    // Process is disposed even on return.
                    foreach (Process p in processes)
                    {
                        p.Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("ClaudePathProvider.IsProviderApplicationRunning exception: " + ex.Message);
                return false;
            }
        }
    }
}
