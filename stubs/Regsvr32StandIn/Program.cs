// Stand-in for regsvr32.exe (not Microsoft's code): "regsvr32 [/s] [/u] <dll>". A real DLL registers
// its own classes; this stand-in records one class per DLL, its CLSID made from the DLL's full path,
// under HKCR\CLSID\{clsid}\InprocServer32 (default value = the DLL path, as COM reads it).
// /u removes it again. A missing file fails like a DLL that can't be loaded (exit code 3).
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace Regsvr32StandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            bool unregister = args.Any(a => a.Equals("/u", StringComparison.OrdinalIgnoreCase));
            bool silent = args.Any(a => a.Equals("/s", StringComparison.OrdinalIgnoreCase));
            string dllPath = args.LastOrDefault(a => !(a.Length == 2 && a[0] == '/'));
            if (dllPath == null)
            {
                Console.Error.WriteLine("usage: regsvr32 [/s] [/u] <dll>");
                return 1;
            }
            if (!File.Exists(dllPath))
            {
                Console.Error.WriteLine("LoadLibrary(\"" + dllPath + "\") failed: the module could not be found");
                return 3;
            }

            string clsid;
            using (MD5 md5 = MD5.Create())
                clsid = new Guid(md5.ComputeHash(Encoding.UTF8.GetBytes(dllPath.ToLowerInvariant()))).ToString("B").ToUpperInvariant();

            if (unregister)
            {
                Registry.ClassesRoot.DeleteSubKeyTree("CLSID\\" + clsid, false);
                if (!silent) Console.WriteLine("DllUnregisterServer in " + dllPath + " succeeded.");
                return 0;
            }
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKey("CLSID\\" + clsid + "\\InprocServer32"))
            {
                key.SetValue(null, dllPath);
                key.SetValue("ThreadingModel", "Apartment");
            }
            if (!silent) Console.WriteLine("DllRegisterServer in " + dllPath + " succeeded.");
            return 0;
        }
    }
}
