using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace BrimeRel.RemoteManage
{
    /// <summary>
    /// The remote reinstall: downloads the product's installer (DownloadLink) into the temporary
    /// folder and runs it with CommandlineAgs.
    /// </summary>
    class SetupDownloadManager
    {
        public string CommandlineAgs { get; set; }

        public bool DownloadAndInsatll()
        {
            Util util = new Util(Util.GetLocalPath(), AppDomain.CurrentDomain.BaseDirectory);
            try
            {
                string setup = Path.Combine(Path.GetTempPath(), ResourceDictionary.Resources.GetResource("SAppName") + "Setup.exe");
                using (WebClient client = new WebClient())
                {
                    client.DownloadFile(ResourceDictionary.Resources.GetResource("DownloadLink"), setup);
                }
                util.Write_Software_Update_Trace("Installer downloaded to " + setup + ", running it with " + CommandlineAgs);
                Process.Start(new ProcessStartInfo(setup, CommandlineAgs ?? string.Empty) { UseShellExecute = false, CreateNoWindow = true });
                return true;
            }
            catch (Exception ex)
            {
                util.Write_Software_Update_Trace("DownloadAndInsatll: " + ex.Message);
                return false;
            }
        }
    }
}
