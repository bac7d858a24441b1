using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Sync
{
    /// <summary>
    /// Reads and writes one value of a sync configuration file: UTF-8 text, one "key=value" a line.
    /// </summary>
    public static class UserSettingsReaderWriter
    {
        /// <summary>
        /// What GetConfigurationValue gives when the file or the key is missing.
        /// </summary>
        public const string NoFileorKey = "NoFileorKey";

        private static readonly object fileLock = new object();

        public static string GetConfigurationValue(string sFilePath, string sKey)
        {
            lock (fileLock)
            {
                if (string.IsNullOrEmpty(sFilePath) || !File.Exists(sFilePath))
                    return NoFileorKey;
                foreach (string line in File.ReadAllLines(sFilePath, Encoding.UTF8))
                {
                    int pos = line.IndexOf('=');
                    if (pos > 0 && line.Substring(0, pos) == sKey)
                        return line.Substring(pos + 1);
                }
                return NoFileorKey;
            }
        }

        /// <summary>
        /// Replaces the key's line, or adds it; the file and its folder are made when missing.
        /// An empty path (no user signed in, PathEngine) names no file: nothing is written.
        /// </summary>
        public static void SetConfigurationValue(string sFilePath, string sKey, string sValue)
        {
            if (string.IsNullOrEmpty(sFilePath))
                return;
            lock (fileLock)
            {
                List<string> lines = File.Exists(sFilePath) ? new List<string>(File.ReadAllLines(sFilePath, Encoding.UTF8)) : new List<string>();
                string entry = sKey + "=" + (sValue ?? string.Empty);
                int index = lines.FindIndex(l => l.StartsWith(sKey + "=", StringComparison.Ordinal));
                if (index < 0)
                    lines.Add(entry);
                else
                    lines[index] = entry;
                Directory.CreateDirectory(Path.GetDirectoryName(sFilePath));
                File.WriteAllLines(sFilePath, lines, new UTF8Encoding(false));
            }
        }
    }
}
