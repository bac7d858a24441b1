using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace GarviNix.Utility
{
    /// <summary>
    /// Settings files in the INI format ("[section]" lines, then "key=value" lines), read and
    /// written in managed code. Section and key names match without case, as Windows does.
    /// </summary>
    public partial class Util
    {
        /// <summary>
        /// One lock for every settings file, so a read never sees a half-written file from
        /// another thread of this process.
        /// </summary>
        private static readonly object m_IniLock = new object();

        /// <summary>
        /// Value of key in section of the file, or null when the file, section or key is absent.
        /// </summary>
        private static string ReadIniValue(string filePath, string section, string key)
        {
            lock (m_IniLock)
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    return null;
                }
                bool inSection = false;
                foreach (string rawLine in File.ReadAllLines(filePath))
                {
                    string line = rawLine.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                        continue;
                    }
                    if (!inSection || line.StartsWith(";"))
                    {
                        continue;
                    }
                    int pos = line.IndexOf('=');
                    if (pos > 0 && string.Equals(line.Substring(0, pos).Trim(), key, StringComparison.OrdinalIgnoreCase))
                    {
                        return line.Substring(pos + 1).Trim();
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Every key and value of a section, in file order. Empty when absent.
        /// </summary>
        private static List<KeyValuePair<string, string>> ReadIniSection(string filePath, string section)
        {
            List<KeyValuePair<string, string>> result = new List<KeyValuePair<string, string>>();
            lock (m_IniLock)
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    return result;
                }
                bool inSection = false;
                foreach (string rawLine in File.ReadAllLines(filePath))
                {
                    string line = rawLine.Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        inSection = string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase);
                        continue;
                    }
                    int pos = line.IndexOf('=');
                    if (inSection && pos > 0 && !line.StartsWith(";"))
                    {
                        result.Add(new KeyValuePair<string, string>(line.Substring(0, pos).Trim(), line.Substring(pos + 1).Trim()));
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sets key in section, adding the section, the file and its folder when missing. A null
        /// value removes the key. Values are kept on one line: line breaks become spaces.
        /// </summary>
        private static void WriteIniValue(string filePath, string section, string key, string value)
        {
            lock (m_IniLock)
            {
                string folder = Path.GetDirectoryName(filePath);
                if (!string.IsNullOrEmpty(folder) && !Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                List<string> lines = File.Exists(filePath) ? File.ReadAllLines(filePath).ToList() : new List<string>();
                string newLine = value == null ? null : key + "=" + value.Replace("\r", " ").Replace("\n", " ");
                int sectionStart = -1;
                int sectionEnd = lines.Count;
                for (int i = 0; i < lines.Count; i++)
                {
                    string line = lines[i].Trim();
                    if (line.StartsWith("[") && line.EndsWith("]"))
                    {
                        if (sectionStart >= 0)
                        {
                            sectionEnd = i;
                            break;
                        }
                        if (string.Equals(line.Substring(1, line.Length - 2).Trim(), section, StringComparison.OrdinalIgnoreCase))
                        {
                            sectionStart = i;
                        }
                    }
                }
                if (sectionStart < 0)
                {
                    if (newLine == null)
                    {
                        return;
                    }
                    lines.Add("[" + section + "]");
                    lines.Add(newLine);
                }
                else
                {
                    int keyLine = -1;
                    for (int i = sectionStart + 1; i < sectionEnd; i++)
                    {
                        int pos = lines[i].IndexOf('=');
                        if (pos > 0 && string.Equals(lines[i].Substring(0, pos).Trim(), key, StringComparison.OrdinalIgnoreCase))
                        {
                            keyLine = i;
                            break;
                        }
                    }
                    if (keyLine >= 0)
                    {
                        if (newLine == null)
                        {
                            lines.RemoveAt(keyLine);
                        }
                        else
                        {
                            lines[keyLine] = newLine;
                        }
                    }
                    else if (newLine != null)
                    {
                        // After the last non-blank line of the section.
                        int insertAt = sectionEnd;
                        while (insertAt > sectionStart + 1 && string.IsNullOrWhiteSpace(lines[insertAt - 1]))
                        {
                            insertAt--;
                        }
                        lines.Insert(insertAt, newLine);
                    }
                }
                // Written beside it and put in its place, so another process never reads it half written.
                string temp = filePath + "." + System.Diagnostics.Process.GetCurrentProcess().Id + ".tmp";
                File.WriteAllLines(temp, lines);
                if (File.Exists(filePath))
                {
                    File.Replace(temp, filePath, null);
                }
                else
                {
                    File.Move(temp, filePath);
                }
            }
        }

        /// <summary>
        /// Reads key from section of the settings file sPath + sFile. An empty file name means the
        /// per-user file IBWINSERVERINI and an empty section ELMERAIDRIVE. A missing key leaves
        /// sValue as it was and returns false.
        /// </summary>
        public bool ReadUserProfile(string sPath, string sFile, string sSection, string sKey, ref string sValue)
        {
            try
            {
                string value = ReadIniValue(ProfileFile(sPath, sFile), string.IsNullOrEmpty(sSection) ? ELMERAIDRIVE : sSection, sKey);
                if (value == null)
                {
                    return false;
                }
                sValue = value;
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in ReadUserProfile(" + sKey + "): " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Writes key into section of the settings file sPath + sFile (created when missing).
        /// </summary>
        public bool WriteUserProfile(string sPath, string sFile, string sSection, string sKey, string sValue)
        {
            try
            {
                WriteIniValue(ProfileFile(sPath, sFile), string.IsNullOrEmpty(sSection) ? ELMERAIDRIVE : sSection, sKey, sValue ?? string.Empty);
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in WriteUserProfile(" + sKey + "): " + ex.Message);
                return false;
            }
        }

        private string ProfileFile(string sPath, string sFile)
        {
            string folder = sPath ?? string.Empty;
            if (folder.Length > 0 && !folder.EndsWith("\\") && !folder.EndsWith("/"))
            {
                folder += "\\";
            }
            return folder + (string.IsNullOrEmpty(sFile) ? IBWINSERVERINI : sFile);
        }

        public bool ReadFromIni(string sPath, string sFile, string sSection, string sKey, ref string sValue)
        {
            return ReadUserProfile(sPath, sFile, sSection, sKey, ref sValue);
        }

        public bool WriteIntoIni(string sPath, string sFile, string sSection, string sKey, string sValue)
        {
            return WriteUserProfile(sPath, sFile, sSection, sKey, sValue);
        }

        /// <summary>
        /// Settings of a disk image (its Backup.ini next to the image).
        /// </summary>
        public bool ReadDiskBackupIniFile(string sPath, string sFile, string sSection, string sKey, ref string sValue)
        {
            return ReadUserProfile(sPath, sFile, sSection, sKey, ref sValue);
        }

        /// <summary>
        /// Value of key in section of the file at filePath; empty when absent.
        /// </summary>
        public string ReadIniFile(string filePath, string sSection, string sKey)
        {
            return ReadIniValue(filePath, sSection, sKey) ?? string.Empty;
        }

        /// <summary>
        /// Same argument order as the Windows call: section, key, value, file.
        /// </summary>
        public bool WritePrivateProfileString(string sSection, string sKey, string sValue, string filePath)
        {
            try
            {
                WriteIniValue(filePath, sSection, sKey, sValue);
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in WritePrivateProfileString(" + sKey + "): " + ex.Message);
                return false;
            }
        }

        private string UserServerIniPath(string userName)
        {
            return APPDATA_PATH + IBCOMMON + "\\" + userName + "\\";
        }

        /// <summary>
        /// Per-account setting: key of the ELMERAIDRIVE section in IBCOMMON\&lt;user&gt;\IBWINSERVERINI.
        /// </summary>
        public bool ReadUserServerProfile(string userName, string sKey, ref string sValue)
        {
            return ReadUserProfile(UserServerIniPath(userName), IBWINSERVERINI, ELMERAIDRIVE, sKey, ref sValue);
        }

        public bool WriteUserServerProfile(string sKey, string sValue, string userName)
        {
            return WriteUserProfile(UserServerIniPath(userName), IBWINSERVERINI, ELMERAIDRIVE, sKey, sValue);
        }

        /// <summary>
        /// Server setting of an account: key in the account's folder below sPath
        /// (sPath + user + "\" + sFile). True when a non-empty value was found.
        /// </summary>
        public bool ReadServerProfile(string sPath, string sFile, string sSection, string sKey, string userName, string password, ref string sValue)
        {
            string folder = sPath ?? string.Empty;
            if (folder.Length > 0 && !folder.EndsWith("\\") && !folder.EndsWith("/"))
            {
                folder += "\\";
            }
            string value = string.Empty;
            if (ReadUserProfile(folder + userName + "\\", sFile, sSection, sKey, ref value) && !string.IsNullOrEmpty(value))
            {
                sValue = value;
                return true;
            }
            return false;
        }

        private const string TCPPORT_KEY = "TCPPORT";

        /// <summary>
        /// Port the local service listens on, as the service stored it; "" before it started.
        /// </summary>
        public string ReadPortFromIni()
        {
            string port = string.Empty;
            ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, TCPPORT_KEY, ref port);
            return port;
        }

        public bool WritePortToIni(string port)
        {
            return WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, TCPPORT_KEY, port);
        }

        /// <summary>
        /// Two-factor state of an account: "1" on, "0" off, "" unknown.
        /// </summary>
        public string Get2FAValue(string userName)
        {
            string value = string.Empty;
            ReadUserServerProfile(userName, "TWOFA", ref value);
            return value;
        }

        public bool Set2FAValue(string userName, string value)
        {
            return WriteUserServerProfile("TWOFA", value, userName);
        }
    }

    /// <summary>
    /// Forms of Util calls that take the result through out instead of ref.
    /// </summary>
    public static class UtilOutExtensions
    {
        public static bool ReadUserProfile(this Util util, string sPath, string sFile, string sSection, string sKey, out string sValue)
        {
            sValue = string.Empty;
            return util.ReadUserProfile(sPath, sFile, sSection, sKey, ref sValue);
        }

        public static bool Read_File(this Util util, string folder, string fileName, out string sValue)
        {
            sValue = string.Empty;
            return util.Read_File(folder, fileName, ref sValue);
        }

        public static bool Read_File_Line(this Util util, string folder, string fileName, out string sValue)
        {
            sValue = string.Empty;
            return util.Read_File_Line(folder, fileName, ref sValue);
        }

        public static bool ReadUTF8file(this Util util, string folder, string fileName, out string sValue, int nLines)
        {
            sValue = string.Empty;
            return util.ReadUTF8file(folder, fileName, ref sValue, nLines);
        }

        public static bool VerifyAndReassignFileName(this Util util, string folder, string prefix, string extension, out string fileName)
        {
            fileName = string.Empty;
            return util.VerifyAndReassignFileName(folder, prefix, extension, ref fileName);
        }

        public static bool ReadBackupSetContent(this Util util, string name, string userName, out List<string> items)
        {
            items = new List<string>();
            return util.ReadBackupSetContent(name, userName, ref items);
        }
    }
}
