// Stand-in for the Visual C++ 2015-2022 redistributable installers VC_redist.x64.exe / VC_redist.x86.exe
// (not Microsoft's code). The cloud stand-in serves this exe under those names inside the sync
// dependency zips. Run as VC_redist.<arch>.exe [/SILENT ...], it records the runtime as installed
// where installed programs are listed: HKLM\SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall.
using System;
using System.IO;
using System.Reflection;
using Microsoft.Win32;

namespace VcRedistStandIn
{
    public static class Program
    {
        public const string UninstallKeyPath = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Uninstall";

        public static int Main(string[] args)
        {
            string name = Path.GetFileNameWithoutExtension(Assembly.GetEntryAssembly().Location);
            string architecture = name.EndsWith("x64", StringComparison.OrdinalIgnoreCase) ? "x64"
                : name.EndsWith("x86", StringComparison.OrdinalIgnoreCase) ? "x86" : null;
            if (architecture == null)
            {
                Console.Error.WriteLine("run me as VC_redist.x64.exe or VC_redist.x86.exe");
                return 1;
            }

            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(UninstallKeyPath + "\\VC_redist." + architecture))
            {
                key.SetValue("DisplayName", "Microsoft Visual C++ 2015-2022 Redistributable (" + architecture + ") - 14.40.33810");
                key.SetValue("DisplayVersion", "14.40.33810.0");
                key.SetValue("Publisher", "VcRedistStandIn");
            }
            Console.WriteLine("installed VC++ runtime (" + architecture + ")");
            return 0;
        }
    }
}
