// Stand-in for kernel32.dll's profile (INI) and file calls (not Microsoft's code), for programs run
// under Mono where kernel32 can't be loaded: the same names and parameters as the P/Invokes, in
// managed code over plain text INI files ([section] lines and key=value lines, names without case).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Kernel32StandIn
{
    public static class Kernel32
    {
        private static readonly object FileLock = new object();

        /// <summary>Copies value (or def when the key is missing) into retVal, cut to size - 1 characters; returns its length.</summary>
        public static int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath)
        {
            string value = def ?? "";
            lock (FileLock)
            {
                List<string> lines = ReadLines(filePath);
                int index = FindKey(lines, section, key);
                if (index >= 0)
                    value = lines[index].Substring(lines[index].IndexOf('=') + 1);
            }
            if (value.Length > size - 1)
                value = value.Substring(0, Math.Max(0, size - 1));
            retVal.Clear().Append(value);
            return value.Length;
        }

        /// <summary>Sets key=val in section, adding the section and the file when missing; nonzero on success.</summary>
        public static long WritePrivateProfileString(string section, string key, string val, string filePath)
        {
            try
            {
                lock (FileLock)
                {
                    List<string> lines = ReadLines(filePath);
                    int index = FindKey(lines, section, key);
                    string line = key + "=" + val;
                    if (index >= 0)
                        lines[index] = line;
                    else
                    {
                        int sectionIndex = FindSection(lines, section);
                        if (sectionIndex < 0)
                        {
                            lines.Add("[" + section + "]");
                            lines.Add(line);
                        }
                        else
                        {
                            int end = sectionIndex + 1;
                            while (end < lines.Count && !lines[end].TrimStart().StartsWith("[")) end++;
                            while (end > sectionIndex + 1 && lines[end - 1].Trim().Length == 0) end--;
                            lines.Insert(end, line);
                        }
                    }
                    File.WriteAllText(filePath, string.Join("\r\n", lines) + "\r\n", new UTF8Encoding(false));
                }
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public static bool CopyFile(string lpExistingFileName, string lpNewFileName, bool bFailIfExists)
        {
            try
            {
                File.Copy(lpExistingFileName, lpNewFileName, !bFailIfExists);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static List<string> ReadLines(string filePath)
        {
            if (!File.Exists(filePath)) return new List<string>();
            return File.ReadAllText(filePath, Encoding.UTF8).Replace("\r\n", "\n").Split('\n')
                .Reverse().SkipWhile(l => l.Length == 0).Reverse().ToList();
        }

        private static int FindSection(List<string> lines, string section)
        {
            return lines.FindIndex(l => string.Equals(l.Trim(), "[" + section + "]", StringComparison.OrdinalIgnoreCase));
        }

        private static int FindKey(List<string> lines, string section, string key)
        {
            int index = FindSection(lines, section);
            if (index < 0) return -1;
            for (int i = index + 1; i < lines.Count && !lines[i].TrimStart().StartsWith("["); i++)
            {
                int equals = lines[i].IndexOf('=');
                if (equals > 0 && string.Equals(lines[i].Substring(0, equals).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }
    }
}
