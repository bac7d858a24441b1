// Stand-in for the product's Microsoft Graph helper msgraph.exe (not the maker's code), started
// by GarviNix AdvanceBackupDataProvider.getToken as "Package_graph\msgraph.exe 1 <tenant id>": it asks
// the tenant (the Office 365 stand-in's store, stubs/office365lib) for an access token and leaves
// it in token.txt in the common data folder's IBCOMMON, where the caller reads it. A tenant whose
// store is missing gets no token (the old token file is removed) and the exit code 1.
using System;
using System.IO;
using System.Text;

namespace MsGraph
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // The product's common data folder (ResourceDictionary's ELMERAIDRIVE, which the
            // resource override file beside the program may replace, and IBCOMMON). Started as
            // "...\Package_graph\msgraph.exe", its folder ends at the last separator of either kind.
            string name = "ElmeRa", overrides = Path.Combine(Path.GetDirectoryName(typeof(Program).Assembly.Location.Replace('\\', '/')), "GarviNix.Resources.ini");
            foreach (string line in File.Exists(overrides) ? File.ReadAllLines(overrides) : new string[0])
                if (line.StartsWith("ELMERAIDRIVE="))
                    name = line.Substring("ELMERAIDRIVE=".Length).Trim();
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), name, "IBCOMMON");
            // The tenant's store, as stubs/office365lib keeps it.
            string store = Environment.GetEnvironmentVariable("OFFICE365_STANDIN_STORE");
            if (string.IsNullOrEmpty(store))
                store = Path.Combine(Path.GetTempPath(), "office365-standin");
            string tokenFile = Path.Combine(folder, "token.txt");
            if (File.Exists(tokenFile))
                File.Delete(tokenFile);
            string tenant = args.Length > 1 && args[0] == "1" ? args[1].Trim() : string.Empty;
            if (tenant.Length == 0 || !Directory.Exists(store))
            {
                Console.Error.WriteLine("msgraph stand-in: no tenant " + tenant);
                return 1;
            }
            Directory.CreateDirectory(folder);
            File.WriteAllText(tokenFile, "standin." + Convert.ToBase64String(Encoding.UTF8.GetBytes(tenant + ":" + Guid.NewGuid())));
            return 0;
        }
    }
}
