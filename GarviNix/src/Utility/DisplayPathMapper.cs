/*
 * Rewrites UNC paths, including the \\?\UNC\, \??\UNC\ and bare UNC\ forms, to a mapped drive
 * letter for display. ForSelectedPath picks the drive mapping whose letter matches a chosen path
 * and keeps its normalized UNC root; Map then replaces that root with the letter. When no mapping
 * applies, the shared None instance is used; its empty root makes Map only normalize the prefix.
 */
using System;
using System.Collections.Generic;

namespace GarviNix.Utility
{
    /// <summary>
    /// Maps NT path strings (\\?\UNC\server\share\..., UNC\server\share\...) to display paths.
    /// Mapped network drives use their letter instead of UNC.
    /// </summary>
    public class DisplayPathMapper
    {
        /// <summary>
        /// Shared instance with an empty root and drive, for which IsMappedDrive is false.
        /// </summary>
        public static readonly DisplayPathMapper None = new DisplayPathMapper(string.Empty, string.Empty);

        private readonly string _uncRoot;
        private readonly string _drive;

        private DisplayPathMapper(string uncRoot, string drive)
        {
            _uncRoot = uncRoot;
            _drive = drive;
        }

        public bool IsMappedDrive { get { return _uncRoot.Length > 0; } }

        public string UncRoot { get { return _uncRoot; } }

        public string Drive { get { return _drive; } }

        /// <summary>
        /// Builds a mapper for the selected path (e.g. E:\...).
        /// </summary>
        public static DisplayPathMapper ForSelectedPath(string selectedPath, IEnumerable<MapDetails> maps)
        {
            if (string.IsNullOrWhiteSpace(selectedPath) || maps == null)
                return None;

            selectedPath = selectedPath.Trim();
            // Only drive-letter paths qualify: "E:\Docs" passes, while "\\srv\share" or "E" return
            // None.
            if (selectedPath.Length < 2 || !char.IsLetter(selectedPath[0]) || selectedPath[1] != ':')
                return None;

            string selectedDrive = selectedPath.Substring(0, 1);

            foreach (MapDetails map in maps)
            {
                if (map == null || string.IsNullOrEmpty(map.LocalPath) || string.IsNullOrEmpty(map.RemotePath))
                    continue;

                // Only the first character of LocalPath is compared, ignoring case, so LocalPath
                // "e:" matches the selected path "E:\Docs".
                string localDrive = map.LocalPath.Substring(0, 1);
                if (!localDrive.Equals(selectedDrive, StringComparison.OrdinalIgnoreCase))
                    continue;

                // A RemotePath of "\\?\UNC\srv\share\" becomes "\\srv\share"; remote paths that
                // are still not UNC after normalizing are skipped.
                string unc = NormalizeNtPath(map.RemotePath.Trim()).TrimEnd('\\');
                if (!unc.StartsWith(@"\\", StringComparison.Ordinal))
                    continue;

                // The first usable matching map wins; the drive is stored with its colon, for
                // example "E:".
                return new DisplayPathMapper(unc, selectedDrive + ":");
            }

            return None;
        }

        /// <summary>
        /// Converts \\?\UNC\server\share\path to X:\path when it matches the configured mapping.
        /// </summary>
        public string Map(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;

            path = NormalizeNtPath(path);

            if (_uncRoot.Length == 0 || !path.StartsWith(_uncRoot, StringComparison.OrdinalIgnoreCase))
                return path;

            // Prevents a partial name match: with root \\srv\share, "\\srv\shared\a" is left
            // alone, "\\srv\share\a" becomes "E:\a", and "\\srv\share" itself becomes "E:".
            if (path.Length > _uncRoot.Length && path[_uncRoot.Length] != '\\')
                return path;

            return _drive + path.Substring(_uncRoot.Length);
        }

        /// <summary>
        /// Converts Win32 long-path UNC prefixes to plain UNC paths.
        /// </summary>
        public static string NormalizeNtPath(string path)
        {
            if (string.IsNullOrEmpty(path))
                return path;

            // Both prefixes are 8 characters long, so "\\?\UNC\srv\s\f" becomes "\\srv\s\f"; for
            // "UNC\srv\s", 4 characters are dropped, giving "\\srv\s".
            if (path.StartsWith(@"\\?\UNC\", StringComparison.OrdinalIgnoreCase) ||
                path.StartsWith(@"\??\UNC\", StringComparison.OrdinalIgnoreCase))
                return @"\\" + path.Substring(8);

            if (path.StartsWith(@"UNC\", StringComparison.OrdinalIgnoreCase))
                return @"\\" + path.Substring(4);

            return path;
        }
    }
}
