using System;
using System.Collections.Generic;
using System.IO;
using GarviNix.AppResource;
using Newtonsoft.Json;

namespace GarviNix.Utility
{
    /// <summary>
    /// Static registry for AI assistant path scanning.
    /// Call RegisterProvider() once at startup to plug in each provider.
    /// </summary>
    public static class AiAssistantPathScanner
    {
        /// <summary>
        /// _lock guards _providers, _cache, _excludedItems and _cdpStatus. Provider methods are
        /// called outside it, except in EnsureCache.
        /// </summary>
        static readonly object _lock = new object();
        static readonly string IBCommonPath = string.Empty;
        static readonly Dictionary<string, IAiAssistantPathProvider> _providers = new Dictionary<string, IAiAssistantPathProvider>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, string[]> _cache = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, ExcludedItemsEntry> _excludedItems = new Dictionary<string, ExcludedItemsEntry>(StringComparer.OrdinalIgnoreCase);
        private const string ExcludedItemsFileName = "AiAssistantExcludedItems.json";

        private const string CDPStatusFileName = "AICDPStatus.json";

        private static readonly Dictionary<string, bool> _cdpStatus = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Tracks the logged-in Windows username captured at the last CDP status load/save.
        /// Compared against the current Windows username to detect OS-level
        /// user switches via CheckForProfileChange().
        /// </summary>
        private static string _lastKnownProfileName = string.Empty;

        /// <summary>
        /// Initializes the static path scanner and loads persisted exclusion and CDP state.
        /// </summary>
        static AiAssistantPathScanner()
        {
            try
            {
                IBCommonPath = Util.GetLocalPath() + ResourceDictionary.Resources.GetResource("IBCOMMON");
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner static constructor exception: " + ex);
            }

            try
            {
                // This is the baseline for CheckForProfileChange. If it fails, the field keeps its
                // initial value.
                _lastKnownProfileName = Util.CurrentUser(Util.GetLocalPath());
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner static constructor (profile name) exception: " + ex);
            }

            // These run inside the type initializer, which finishes before any RegisterProvider
            // call can run, so no provider is registered yet. Both loads only fill the static
            // tables, and RegisterProvider later applies those values to each provider.
            LoadExcludedItems();
            LoadCDPStatus();
        }

        private static void LoadExcludedItems()
        {
            try
            {
                var filePath = Path.Combine(IBCommonPath, ExcludedItemsFileName);

                if (File.Exists(filePath))
                {
                    var json = File.ReadAllText(filePath);
                    Dictionary<string, ExcludedItemsEntry> data = null;
                    // A file that does not parse leaves data null. The table is emptied and the
                    // file is left as it is. Each provider then finds no entry in
                    // RegisterProvider, recomputes its list and overwrites the file.
                    try { data = JsonConvert.DeserializeObject<Dictionary<string, ExcludedItemsEntry>>(json); }
                    catch (Exception versionedEx) { IDLogger.WriteAITrace("AiAssistantPathScanner.LoadExcludedItems: could not parse versioned format, treating as unversioned: " + versionedEx.Message); }
                    // Cleared first so that providers missing from the file lose any earlier
                    // entry.
                    lock (_lock) { _excludedItems.Clear(); }
                    if (data != null)
                        foreach (var kvp in data)
                            SetExcludedItems(kvp.Key, kvp.Value);

                    // An existing file is only read here, never rewritten.
                    return;
                }
                else
                {
                    // With no file, the current providers' own lists are written out. When called
                    // from the type initializer the snapshot is empty, so an empty object is saved
                    // and RegisterProvider fills in each provider later.
                    Dictionary<string, IAiAssistantPathProvider> snapshot;
                    lock (_lock)
                    {
                        _excludedItems.Clear();
                        snapshot = new Dictionary<string, IAiAssistantPathProvider>(_providers, StringComparer.OrdinalIgnoreCase);
                    }

                    // Providers are called on a copy, outside the lock.
                    foreach (var p in snapshot)
                    {
                        SetExcludedItems(p.Key, new ExcludedItemsEntry
                        {
                            Version = p.Value.ExclusionListVersion,
                            Items = p.Value.GetExcludedFilesAndFolders()
                        });
                    }
                    SaveExcludedItems();
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.LoadExcludedItems exception: " + ex);
            }
        }

        private static void SaveExcludedItems()
        {
            try
            {
                var filePath = Path.Combine(IBCommonPath, ExcludedItemsFileName);
                string json;
                // Serialized under the lock so that a concurrent SetExcludedItems cannot change
                // the dictionary mid-write. The file write happens after the lock is released.
                lock (_lock)
                {
                    json = JsonConvert.SerializeObject(_excludedItems, Formatting.Indented);
                }
                SecureFile.WriteAllText(filePath, json);
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.SaveExcludedItems exception: " + ex);
            }
        }

        private static void SetExcludedItems(string providerName, ExcludedItemsEntry entry)
        {
            // A JSON null entry, or an explicit null Items, deserializes to null despite the
            // initializer. Both become an empty list, so Items is never null when passed to
            // provider.SetExcludedItems.
            entry = entry ?? new ExcludedItemsEntry();
            entry.Items = entry.Items ?? new List<string>();

            lock (_lock)
            {
                _excludedItems[providerName] = entry;
            }
        }

        /// <summary>
        /// Returns true when any registered provider reports <paramref name="fullPath"/> as excluded.
        /// </summary>
        public static bool IsExcludedItem(string fullPath)
        {
            // Asks each provider's IsPathExcluded rather than reading the persisted lists in
            // _excludedItems.
            var snapshot = GetRegisteredProviderNames();

            foreach (var name in snapshot)
            {
                if (IsExcludedItem(name, fullPath))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when the provider reports <paramref name="fullPath"/> as excluded.
        /// </summary>
        public static bool IsExcludedItem(string providerName, string fullPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fullPath))
                    return false;

                IAiAssistantPathProvider provider = GetProvider(providerName);
                return provider != null && provider.IsPathExcluded(fullPath);
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.IsExcludedItem exception: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Registers an AI path provider and ensures its exclusion list is initialized.
        /// Also recomputes the exclusion list when the provider version changes.
        /// </summary>
        public static void RegisterProvider(IAiAssistantPathProvider provider)
        {
            if (provider is null) return;
            try
            {
                ExcludedItemsEntry entry;
                bool cdp;
                lock (_lock)
                {
                    // Registering the same name again replaces the provider and drops its cached
                    // folders, so the next query scans with the new instance. A null Name throws
                    // here and is only traced.
                    _providers[provider.Name] = provider;
                    _cache.Remove(provider.Name);
                    _excludedItems.TryGetValue(provider.Name, out entry);
                }

                // Only a stored version lower than the provider's triggers a recompute, and the
                // recompute replaces the persisted items entirely. An equal or higher stored
                // version is kept as it is.
                if (entry is null || entry.Version < provider.ExclusionListVersion)
                {
                    entry = new ExcludedItemsEntry
                    {
                        Version = provider.ExclusionListVersion,
                        Items = provider.GetExcludedFilesAndFolders()
                    };
                    SetExcludedItems(provider.Name, entry);
                    SaveExcludedItems();
                }

                provider.SetExcludedItems(entry.Items);

                lock (_lock)
                {
                    // A provider with no loaded flag gets false.
                    _cdpStatus.TryGetValue(provider.Name, out cdp);
                }
                provider.IsCDPEnabled = cdp;

                IDLogger.WriteAITrace("AiAssistantPathScanner: registered provider '" + provider.Name + "'");
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.RegisterProvider exception: " + ex);
            }
        }

        /// <summary>
        /// Returns the folder paths for the named provider, using a cached
        /// result when available. Pass forceGet: true to bypass the cache.
        /// </summary>
        public static string[] GetFolders(string providerName, bool forceGet = false)
        {
            try
            {
                // RefreshFolders refills the cache, which makes the EnsureCache call below a
                // no-op.
                if (forceGet)
                    RefreshFolders(providerName);

                EnsureCache(providerName);

                lock (_lock)
                {
                    // An unregistered name yields an empty array and leaves no cache entry.
                    return _cache.TryGetValue(providerName, out var folders) ? folders : new string[0];
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.GetFolders exception: " + ex);
                return new string[0];
            }
        }

        /// <summary>
        /// Clears and repopulates the cached folder list for the named provider
        /// by calling the provider's GetFolders().
        /// </summary>
        public static void RefreshFolders(string providerName)
        {
            try
            {
                lock (_lock)
                {
                    _cache.Remove(providerName);
                }

                EnsureCache(providerName);
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.RefreshFolders exception: " + ex);
            }
        }

        /// <summary>
        /// Returns true when <paramref name="fullPath"/> matches or is nested inside
        /// any registered AI assistant path across all providers.
        /// </summary>
        public static bool IsAnyAiAssistantPath(string fullPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fullPath))
                    return false;

                string[] names;
                lock (_lock)
                {
                    names = new string[_providers.Count];
                    _providers.Keys.CopyTo(names, 0);
                }
                // All caches are filled before any matching, so every provider is scanned even
                // when an earlier one would match.
                foreach (var name in names)
                    EnsureCache(name);
                foreach (var name in names)
                {
                    if (IsAssistantPathInternal(name, fullPath))
                        return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.IsAnyAiAssistantPath exception: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true when every dynamically scanned AI assistant path for the
        /// provider is already covered by one of <paramref name="selectedPaths"/>
        /// (i.e. each scanned path equals or is nested inside a selected path).
        /// When <paramref name="selectedPaths"/> contains an empty string, the
        /// provider's entire backup set was passed — the scanned list is already
        /// a subset of what gets backed up, so uploading it separately is redundant.
        /// Returns false when nothing was scanned or any scanned path is not
        /// covered by the selection.
        /// </summary>
        public static bool IsProviderFullyCoveredByList(string providerName, IEnumerable<string> selectedPaths)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(providerName) || selectedPaths is null) return false;

                EnsureCache(providerName);

                string[] scanned;
                lock (_lock)
                {
                    if (!_cache.TryGetValue(providerName, out scanned)) return false;
                }
                if (scanned is null || scanned.Length == 0) return false;

                var selected = new List<string>(selectedPaths);

                // Only an exact empty string means the whole set. Whitespace-only entries are
                // ignored below.
                if (selected.Contains("")) return true;

                var normalizedSelected = new List<string>();
                // Only trailing backslashes are trimmed, and whitespace is not, unlike
                // NormalizePath. Example: a selection of C:\Data\ covers the scans C:\Data and
                // C:\Data\x\, but not C:\Database.
                foreach (var p in selected)
                {
                    if (!string.IsNullOrWhiteSpace(p))
                        normalizedSelected.Add(p.TrimEnd(Path.DirectorySeparatorChar));
                }
                if (normalizedSelected.Count == 0) return false;

                foreach (var scan in scanned)
                {
                    // Blank scanned entries are skipped, so a list that holds only blanks counts
                    // as covered.
                    if (string.IsNullOrWhiteSpace(scan)) continue;
                    var normalizedScan = scan.TrimEnd(Path.DirectorySeparatorChar);
                    var covered = false;
                    foreach (var sel in normalizedSelected)
                    {
                        if (normalizedScan.Equals(sel, StringComparison.OrdinalIgnoreCase) ||
                            normalizedScan.StartsWith(sel + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        {
                            covered = true;
                            break;
                        }
                    }
                    if (!covered) return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.IsProviderFullyCoveredByList exception: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true when <paramref name="fullPath"/> is a proper ancestor of
        /// one or more AI assistant paths for the given provider.
        /// </summary>
        public static bool IsAncestorOfAiAssistantPath(string providerName, string fullPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fullPath))
                    return false;

                EnsureCache(providerName);

                string[] folders;
                lock (_lock)
                {
                    if (!_cache.TryGetValue(providerName, out folders)) return false;
                }
                var normalizedTest = NormalizePath(fullPath);

                foreach (var folder in folders)
                {
                    var normalizedFolder = NormalizePath(folder);
                    // Only a proper ancestor counts: C:\A is an ancestor of C:\A\B, but not of
                    // C:\A itself or of C:\AB. A drive root C:\ normalizes to C: and so counts as
                    // an ancestor of every folder on that drive.
                    if (!string.IsNullOrEmpty(normalizedFolder) &&
                        normalizedFolder.StartsWith(
                            normalizedTest + Path.DirectorySeparatorChar,
                            StringComparison.OrdinalIgnoreCase))
                        return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.IsAncestorOfAiAssistantPath exception: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true when <paramref name="fullPath"/> is a proper ancestor of
        /// an AI assistant path of any registered provider.
        /// </summary>
        public static bool IsAncestorOfAnyAiAssistantPath(string fullPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fullPath))
                    return false;

                var names = GetRegisteredProviderNames();

                foreach (var name in names)
                {
                    if (IsAncestorOfAiAssistantPath(name, fullPath))
                        return true;
                }

                return false;
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.IsAncestorOfAnyAiAssistantPath exception: " + ex);
                return false;
            }
        }

        /// <summary>
        /// Returns true when <paramref name="fullPath"/> matches or is nested
        /// inside any of the provider's scanned AI assistant paths.
        /// </summary>
        public static bool IsAiAssistantPath(string providerName, string fullPath)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(fullPath))
                    return false;

                EnsureCache(providerName);

                return IsAssistantPathInternal(providerName, fullPath);
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.IsAssistantPath exception: " + ex);
                return false;
            }
        }

        private static void EnsureCache(string providerName)
        {
            // The check, the provider scan and the store all happen under one lock. A cache fill
            // therefore calls GetFolders once, but every other scanner call waits while it runs.
            // The result is cached as returned, null included, until RefreshFolders or
            // RegisterProvider removes it.
            lock (_lock)
            {
                if (_cache.ContainsKey(providerName)) return;

                // Nothing is cached for an unknown name, so every later call retries and traces
                // again.
                if (!_providers.TryGetValue(providerName, out var provider))
                {
                    IDLogger.WriteAITrace("AiAssistantPathScanner: no provider registered for '" + providerName + "'");
                    return;
                }

                _cache[providerName] = provider.GetFolders();
            }
        }

        /// <summary>
        /// Reads the cache without filling it, so callers must call EnsureCache first or they get
        /// false.
        /// </summary>
        private static bool IsAssistantPathInternal(string providerName, string fullPath)
        {
            try
            {
                string[] folders;
                lock (_lock)
                {
                    if (!_cache.TryGetValue(providerName, out folders)) return false;
                }

                var normalizedTest = NormalizePath(fullPath);

                foreach (var folder in folders)
                {
                    var normalizedFolder = NormalizePath(folder);
                    if (string.IsNullOrEmpty(normalizedFolder)) continue;

                    // A match needs equality or a separator right after the folder, so C:\Data
                    // matches C:\Data\x but not C:\Database.
                    if (normalizedTest.Equals(normalizedFolder, StringComparison.OrdinalIgnoreCase) ||
                        normalizedTest.StartsWith(normalizedFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                        return true;
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.IsAssistantPathInternal exception: " + ex);
            }

            return false;
        }

        /// <summary>
        /// Returns a snapshot of all registered provider names.
        /// </summary>
        public static string[] GetRegisteredProviderNames()
        {
            lock (_lock)
            {
                var names = new string[_providers.Count];
                _providers.Keys.CopyTo(names, 0);
                return names;
            }
        }

        /// <summary>
        /// Returns true when <paramref name="name"/> matches a currently
        /// registered AI assistant provider name.
        /// </summary>
        public static bool IsRegisteredProviderName(string name)
        {
            if (string.IsNullOrEmpty(name)) return false;
            lock (_lock)
            {
                return _providers.ContainsKey(name);
            }
        }

        /// <summary>
        /// Returns the backup set name for the named provider.
        /// </summary>
        public static string GetBackupSetName(string providerName)
        {
            return GetProvider(providerName)?.BackupSetName ?? string.Empty;
        }

        /// <summary>
        /// Returns the provider backup set name referenced by an original backup set name.
        /// </summary>
        public static string GetBackupSetNameFromBackupset(string backupsetName)
        {
            if (string.IsNullOrWhiteSpace(backupsetName))
                return string.Empty;

            var names = GetRegisteredProviderNames();

            // If several backup set names are contained, the first in dictionary enumeration order
            // wins, and that order is not defined. Matching is case-sensitive.
            foreach (var name in names)
            {
                if (backupsetName.Contains(GetBackupSetName(name)))
                    return GetBackupSetName(name);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the backup destination path for the named provider.
        /// </summary>
        public static string GetBackupDestination(string providerName)
        {
            return GetProvider(providerName)?.BackupDestination ?? string.Empty;
        }

        /// <summary>
        /// Finalizes a restore operation via the provider.
        /// </summary>
        public static void PostRestoreExecute(string providerName)
        {
            GetProvider(providerName)?.PostRestoreExecute();
        }

        /// <summary>
        /// Returns the name of the provider whose backup set name is contained
        /// in an AI backup set name, or empty.
        /// </summary>
        public static string GetProviderNameForBackupset(string backupsetName)
        {
            // Only names starting with "AI" are considered, and this check is case-sensitive.
            if (backupsetName.StartsWith("AI"))
            {
                var names = GetRegisteredProviderNames();

                foreach (var name in names)
                {
                    IAiAssistantPathProvider provider = GetProvider(name);
                    if (backupsetName.Contains(provider?.BackupSetName))
                        return name;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns true when the provider's application process is running.
        /// </summary>
        public static bool IsProviderExeRunning(string providerName)
        {
            return GetProvider(providerName)?.IsProviderApplicationRunning() ?? false;
        }

        /// <summary>
        /// Returns true when CDP is enabled for any registered AI assistant provider.
        /// </summary>
        public static bool GlobalCDPStatus
        {
            // Reads the live provider flags, not the values loaded from the file.
            get
            {
                var names = GetRegisteredProviderNames();

                foreach (var name in names)
                {
                    if (GetCDPStatus(name))
                        return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the current CDP enabled flag for the named provider.
        /// </summary>
        public static bool GetCDPStatus(string providerName)
        {
            return GetProvider(providerName)?.IsCDPEnabled ?? false;
        }

        /// <summary>
        /// Returns the CDP enabled flag for the provider associated with a backup set name.
        /// </summary>
        public static bool GetCDPStatusFromBackupset(string backupsetName)
        {
            var providerName = GetProviderNameForBackupset(backupsetName);

            if (string.IsNullOrWhiteSpace(providerName))
                return false;

            return GetCDPStatus(providerName);
        }

        /// <summary>
        /// Updates the CDP enabled flag for the named provider and persists it.
        /// </summary>
        public static void UpdateCDP(string providerName, bool value)
        {
            try
            {
                // An unregistered name still triggers a save. _cdpStatus is not updated here; it
                // keeps the last loaded flags, and RegisterProvider applies those.
                IAiAssistantPathProvider provider = GetProvider(providerName);
                if (provider != null)
                    provider.IsCDPEnabled = value;

                SaveCDP();
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.UpdateCDP exception: " + ex);
            }
        }

        /// <summary>
        /// Flags are stored per Windows user, in a folder named after that user under IBCommonPath.
        /// The user is resolved again on every load and save.
        /// </summary>
        private static string GetCDPStatusFolderForCurrentProfile()
        {
            Util.SetCurrentProfileUser("");
            var currentWindowsUserName = Util.CurrentUser(Util.GetLocalPath());
            return Path.Combine(IBCommonPath, currentWindowsUserName);
        }

        /// <summary>
        /// Loads the persisted CDP flags for the current Windows user and applies them to the registered providers.
        /// </summary>
        public static void LoadCDPStatus()
        {
            try
            {
                var folder = GetCDPStatusFolderForCurrentProfile();
                var filePath = Path.Combine(folder, CDPStatusFileName);
                if (!File.Exists(filePath))
                {
                    // A user without a saved file gets CDP turned off for every registered
                    // provider.
                    lock (_lock) { _cdpStatus.Clear(); }
                    foreach (var name in GetRegisteredProviderNames())
                    {
                        var provider = GetProvider(name);
                        if (provider != null)
                            provider.IsCDPEnabled = false;
                    }
                    return;
                }

                var json = File.ReadAllText(filePath);
                var data = JsonConvert.DeserializeObject<Dictionary<string, bool>>(json);
                // A file holding JSON null leaves both the table and the provider flags unchanged.
                // A read or parse failure does the same, ending in the catch.
                if (data is null) return;

                lock (_lock)
                {
                    _cdpStatus.Clear();
                    // Names that are not yet registered are kept, so RegisterProvider can apply
                    // them later.
                    foreach (var kvp in data)
                        _cdpStatus[kvp.Key] = kvp.Value;
                }

                // Registered providers that are missing from the file keep their current flag.
                foreach (var kvp in data)
                {
                    var provider = GetProvider(kvp.Key);
                    if (provider != null)
                        provider.IsCDPEnabled = kvp.Value;
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.LoadCDPStatus exception: " + ex);
            }
        }

        /// <summary>
        /// Persists the CDP flags of the registered providers for the current Windows user.
        /// </summary>
        public static void SaveCDP()
        {
            try
            {
                var data = new Dictionary<string, bool>(StringComparer.OrdinalIgnoreCase);
                // Only registered providers are written, so any loaded flags for unregistered
                // names are dropped from the file.
                foreach (var name in GetRegisteredProviderNames())
                {
                    var provider = GetProvider(name);
                    if (provider != null)
                        data[name] = provider.IsCDPEnabled;
                }

                var folder = GetCDPStatusFolderForCurrentProfile();
                if (!Directory.Exists(folder))
                    Directory.CreateDirectory(folder);

                var filePath = Path.Combine(folder, CDPStatusFileName);
                var json = JsonConvert.SerializeObject(data, Formatting.Indented);
                SecureFile.WriteAllText(filePath, json);
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.SaveCDP exception: " + ex);
            }
        }

        private static IAiAssistantPathProvider GetProvider(string providerName)
        {
            lock (_lock)
            {
                return _providers.TryGetValue(providerName, out var provider) ? provider : null;
            }
        }

        private static string NormalizePath(string path)
        {
            if (string.IsNullOrWhiteSpace(path)) return string.Empty;
            // Trims surrounding whitespace and trailing separators of either kind, so " C:\A/\ "
            // becomes "C:\A". Null or blank input gives an empty string.
            return path.Trim().TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Persisted exclusion list of a provider. When Version is lower than the
        /// provider's ExclusionListVersion, the list is recomputed using GetExcludedFilesAndFolders().
        /// </summary>
        private sealed class ExcludedItemsEntry
        {
            /// <summary>
            /// A file entry without Version reads as 0, so it is recomputed on registration
            /// whenever the provider version is positive.
            /// </summary>
            public int Version { get; set; }
            public List<string> Items { get; set; } = new List<string>();
        }

        /// <summary>
        /// Detects OS-level user profile switches and refreshes all AI assistant provider
        /// state when the current Windows user has changed.
        /// </summary>
        public static void CheckForProfileChange()
        {
            try
            {
                var currentProfile = Util.CurrentUser(Util.GetLocalPath());
                // The names are compared ignoring case, so a change only in letter case is not
                // treated as a switch.
                if (string.Equals(_lastKnownProfileName, currentProfile, StringComparison.OrdinalIgnoreCase))
                    return;

                IDLogger.WriteAITrace(
                    $"AiAssistantPathScanner.CheckForProfileChange: profile changed from " +
                    $"'{_lastKnownProfileName}' to '{currentProfile}', refreshing all providers");

                // The name is updated before reloading, so if a later step throws, the switch is
                // not detected again on the next check.
                _lastKnownProfileName = currentProfile;

                // The exclusion file is shared by all users, so only the in-memory lists are
                // pushed to the providers again. CDP flags are reloaded for the new user, and
                // cached folder lists are rescanned.
                LoadCDPStatus();

                var names = GetRegisteredProviderNames();
                foreach (var name in names)
                {
                    var provider = GetProvider(name);
                    if (provider != null)
                    {
                        ExcludedItemsEntry ed;
                        lock (_lock) { _excludedItems.TryGetValue(name, out ed); }
                        if (ed != null)
                            provider.SetExcludedItems(ed.Items);

                        // Drops the folder list cached before the switch and rescans.
                        RefreshFolders(name);
                    }
                }
            }
            catch (Exception ex)
            {
                IDLogger.WriteAITrace("AiAssistantPathScanner.CheckForProfileChange exception: " + ex);
            }
        }
    }
}
