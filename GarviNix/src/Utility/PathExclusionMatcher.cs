using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace GarviNix.Utility
{
    /// <summary>
    /// Precompiled matcher for exclusion checks.
    ///
    /// Pattern shapes are classified once, at build time:
    ///   * no-wildcard glob            -> literal prefix, matched on the '\' component boundary
    ///   * "*\name\" folder-name glob  -> case-insensitive path-component lookup
    ///   * pure suffix glob ("*.log")  -> case-insensitive suffix check
    ///   * everything else             -> one combined Regex (<see cref="Util.BuildCombinedRegex"/>)
    /// </summary>
    public sealed class PathExclusionMatcher
	{
		private readonly string[] _literalPrefixes;   // no-wildcard subtree globs
		private readonly HashSet<string> _segmentNames;  // lone-segment globs
		private readonly string[] _suffixes;          // pure-suffix globs
		private readonly Regex _fallbackRegex;        // all other globs

		/// <summary>
		/// Shared by every null or empty build; it matches nothing.
		/// </summary>
		private static readonly PathExclusionMatcher Empty = new PathExclusionMatcher(new string[0], new HashSet<string>(StringComparer.OrdinalIgnoreCase), new string[0], null);

        private PathExclusionMatcher(string[] literalPrefixes, HashSet<string> segmentNames, string[] suffixes, Regex fallbackRegex)
        {
			_literalPrefixes = literalPrefixes;
            _segmentNames = segmentNames;
			_suffixes = suffixes;
			_fallbackRegex = fallbackRegex;
		}

		/// <summary>
		/// Builds a matcher from exclusion glob patterns, dispatching each pattern
		/// to the cheapest matching shape.
		/// </summary>
		public static PathExclusionMatcher Build(List<string> items)
		{
            if (items == null || items.Count == 0)
                return Empty;
			var literalPrefixes = new List<string>();
			var segmentNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			var suffixes = new List<string>();
			var fallback = new List<string>();
            foreach (string item in items)
            {
                if (string.IsNullOrWhiteSpace(item)) continue;
				int firstStar = item.IndexOf('*');
				if (firstStar < 0)
				{
					// "C:\a\Cache\" becomes "C:\a\Cache", which matches "C:\a\Cache" and
					// "C:\a\Cache\x" but not "C:\a\CacheX".
					literalPrefixes.Add(item.TrimEnd('\\'));   // the trailing separator becomes the component boundary in IsMatch
					continue;
				}
				string folderName;
				if (TryGetSingleSegmentName(item, firstStar, out folderName))
				{
					segmentNames.Add(folderName);
					continue;
				}
				string suffix;
				if (TryGetPureSuffix(item, firstStar, out suffix))
				{
					suffixes.Add(suffix);
					continue;
				}
                fallback.Add(item);
            }
			Regex fallbackRegex = fallback.Count > 0 ? Util.BuildCombinedRegex(fallback) : null;
			return new PathExclusionMatcher(literalPrefixes.ToArray(), segmentNames, suffixes.ToArray(), fallbackRegex);
        }

		/// <summary>True if <paramref name="item"/> has the shape <c>*\name\</c> —
		/// a single folder name, without further wildcards or separators, that
		/// matches wherever it appears as a path component.</summary>
		private static bool TryGetSingleSegmentName(string item, int firstStar, out string name)
		{
			name = null;
			// The shortest accepted form is "*\x\", four characters; "*\tmp\" yields "tmp".
			if (firstStar != 0 || item.Length < 4
			 || item[1] != '\\'
			 || item[item.Length - 1] != '\\')
				return false;
			if (item.IndexOf('*', 1) >= 0)
				return false;
			// Separators are allowed only at index 1 and at the end, so "*\a\b\" falls through to
			// the regex.
			if (item.IndexOf('\\', 2) != item.Length - 1)
				return false;
			name = item.Substring(2, item.Length - 3);
			return name.Length > 0;
		}

		/// <summary>True if <paramref name="item"/> is <c>*literal</c> with no
		/// interior '*' or path separator.</summary>
		private static bool TryGetPureSuffix(string item, int firstStar, out string suffix)
		{
			suffix = null;
			// A '\' anywhere rules this shape out, so "*\logs\" never reaches here; "*.log" yields
			// ".log".
			if (firstStar != 0 || item.IndexOf('*', 1) >= 0 || item.IndexOf('\\') >= 0)
				return false;
			suffix = item.Substring(1);
			return suffix.Length > 0;
		}

        public bool IsMatch(string path)
        {
            if (string.IsNullOrEmpty(path))
                return false;
			// Cheapest checks come first; the order does not change the result. Folder names are
			// found by splitting on '\' only, so the last component matches too, whether it is a
			// file or a folder.
			foreach (string suffix in _suffixes)
            	if (path.EndsWith(suffix, StringComparison.OrdinalIgnoreCase))
					return true;
			// segment globs: any path component matching a folder name exactly
			if (_segmentNames.Count > 0)
				foreach (string seg in path.Split('\\'))
					if (seg.Length > 0 && _segmentNames.Contains(seg))
						return true;
            // The character after the prefix must be '\', so a prefix never matches a longer
            // sibling name.
            foreach (string prefix in _literalPrefixes)
            {
				if (path.Length < prefix.Length) continue; // quick shortcut
                if (path.Length == prefix.Length)
                {
					if (path.Equals(prefix, StringComparison.OrdinalIgnoreCase))
						return true;
				}
				else if (path[prefix.Length] == '\\' && path.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)) // quick match
				{
					return true;
                }
            }
			// Only patterns that no fast shape accepted reach the regex; null means there were
			// none.
			return _fallbackRegex != null && _fallbackRegex.IsMatch(path); // heavy regex only for the remaining cases
        }
    }
}
