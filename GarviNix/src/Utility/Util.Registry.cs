using System;
using System.Collections.Generic;
using Microsoft.Win32;

namespace GarviNix.Utility
{
    /// <summary>
    /// Registry access by hive name ("HKEY_LOCAL_MACHINE", "HKEY_CURRENT_USER"). Mono keeps the
    /// registry in files, so this works off Windows too.
    /// </summary>
    public partial class Util
    {
        private static RegistryKey HiveKey(string hive)
        {
            switch ((hive ?? string.Empty).Trim().TrimEnd('\\').ToUpperInvariant())
            {
                case "HKEY_LOCAL_MACHINE":
                case "HKLM":
                    return Microsoft.Win32.Registry.LocalMachine;
                case "HKEY_CURRENT_USER":
                case "HKCU":
                    return Microsoft.Win32.Registry.CurrentUser;
                case "HKEY_USERS":
                    return Microsoft.Win32.Registry.Users;
                case "HKEY_CLASSES_ROOT":
                    return Microsoft.Win32.Registry.ClassesRoot;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The value, or null when the hive, key or value is missing.
        /// </summary>
        public static object ReadFromRegistry(string hive, string subKey, string valueName)
        {
            try
            {
                RegistryKey root = HiveKey(hive);
                if (root == null)
                {
                    return null;
                }
                using (RegistryKey key = root.OpenSubKey(subKey.Trim('\\')))
                {
                    return key == null ? null : key.GetValue(valueName);
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a value, creating the key. kind "DWORD" stores a number, "QWORD" a 64-bit
        /// number, anything else a string.
        /// </summary>
        public static bool WriteIntoRegistry(string hive, string subKey, string valueName, string value, string kind)
        {
            try
            {
                RegistryKey root = HiveKey(hive);
                if (root == null)
                {
                    return false;
                }
                using (RegistryKey key = root.CreateSubKey(subKey.Trim('\\')))
                {
                    if (string.Equals(kind, "DWORD", StringComparison.OrdinalIgnoreCase))
                    {
                        key.SetValue(valueName, int.Parse(value), RegistryValueKind.DWord);
                    }
                    else if (string.Equals(kind, "QWORD", StringComparison.OrdinalIgnoreCase))
                    {
                        key.SetValue(valueName, long.Parse(value), RegistryValueKind.QWord);
                    }
                    else
                    {
                        key.SetValue(valueName, value ?? string.Empty, RegistryValueKind.String);
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool WriteIntoRegistry(string hive, string subKey, string valueName, string value)
        {
            return WriteIntoRegistry(hive, subKey, valueName, value, "String");
        }

        /// <summary>
        /// Deletes a value below root; a null root means both the machine and the user hive.
        /// </summary>
        public static bool DeleteValueFromRegistry(string subKey, string valueName, RegistryKey root)
        {
            bool deleted = false;
            RegistryKey[] roots = root != null ? new RegistryKey[] { root } : new RegistryKey[] { Microsoft.Win32.Registry.LocalMachine, Microsoft.Win32.Registry.CurrentUser };
            foreach (RegistryKey hive in roots)
            {
                try
                {
                    using (RegistryKey key = hive.OpenSubKey(subKey.Trim('\\'), true))
                    {
                        if (key != null && key.GetValue(valueName) != null)
                        {
                            key.DeleteValue(valueName, false);
                            deleted = true;
                        }
                    }
                }
                catch
                {
                }
            }
            return deleted;
        }

        /// <summary>
        /// Adds the names of the sub keys of subKey to names.
        /// </summary>
        public static bool ReadSubKeysFromRegistry(string hive, string subKey, ref List<string> names)
        {
            try
            {
                RegistryKey root = HiveKey(hive);
                using (RegistryKey key = root == null ? null : root.OpenSubKey(subKey.Trim('\\')))
                {
                    if (key == null)
                    {
                        return false;
                    }
                    if (names == null)
                    {
                        names = new List<string>();
                    }
                    names.AddRange(key.GetSubKeyNames());
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps the device id and server root of an account as D_ID and SR_ROOT below
        /// Software\&lt;IDREGPATH&gt;\&lt;user&gt; of the current user, and also of the machine
        /// when the service writes them.
        /// </summary>
        public bool WriteDeviceIdToRegistry(string deviceId, string serverRoot, string userName, bool bFromService)
        {
            string subKey = "Software\\" + IDREGPATH + "\\" + userName + "\\";
            bool ok = WriteIntoRegistry("HKEY_CURRENT_USER", subKey, "D_ID", deviceId, "String")
                & WriteIntoRegistry("HKEY_CURRENT_USER", subKey, "SR_ROOT", serverRoot, "String");
            if (bFromService)
            {
                ok &= WriteIntoRegistry("HKEY_LOCAL_MACHINE", subKey, "D_ID", deviceId, "String")
                    & WriteIntoRegistry("HKEY_LOCAL_MACHINE", subKey, "SR_ROOT", serverRoot, "String");
            }
            return ok;
        }
    }
}
