using System;
using System.Threading;
using System.Windows.Forms;

namespace Client
{
    static class Program
    {
        // For App Lock
        static string appGuid = @"3C2A9E51-7D4B-4F0E-9B8A-6E1F2D5C7A90";

        public static int appId = 1;
        public static string strFontName = "Arial";

        /// <summary>
        /// The main entry point of the client: no argument (normal start), "1" (first start after
        /// the install) or "settings" (opens the Settings tab; the tray sends it).
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                //Load resource fie
                GarviNix.AppResource.ResourceDictionary.Resources.LoadResources(appId);

                strFontName = GarviNix.Utility.Util.GetSysFont();
                GarviNix.Utility.Util.SetCurrentProfileUser(GarviNix.Utility.Util.GetCurrentProfilename());
                LoadLanguage();
                GarviNix.NamedPipes.FileWriterPipeClient.Instance.Initialize(GarviNix.Utility.Util.GetCurrentProfilename());
                if (strFontName.Trim() == "")
                {
                    strFontName = "Arial";
                }

                string argument = "";
                if (args.Length > 0)
                {
                    argument = args[0].Trim();
                }
                // One main window per profile: a second start in the same profile ends at once. Mono
                // keeps a named mutex to its own process: there the other copy is found by its process.
                using (Mutex mutex = new Mutex(false, @"Global\" + appGuid + appId + GarviNix.Utility.Util.GetCurrentProfilename()))
                {
                    if (!mutex.WaitOne(0, false) || (Environment.OSVersion.Platform != PlatformID.Win32NT
                        && GarviNix.Utility.Util.IsExeRunning(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("GUI_EXE_NAME"), GarviNix.Utility.Util.GetCurrentProfilename())))
                    {
                        return;
                    }
                    Application.Run(new Client.Forms.Main_UI(argument, mutex));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// The language the user chose (CurrentLanguage, saved before the window restarts), which
        /// the window's texts and layout follow.
        /// </summary>
        static void LoadLanguage()
        {
            Client.Utility.GlobalOperation GlobalOp = new Client.Utility.GlobalOperation();
            string sLanguage = string.Empty;
            new GarviNix.Utility.Util(GlobalOp.sAppPath, GlobalOp.sEXEPath).ReadUserProfile(GlobalOp.sAppPath + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\",
                GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI"), GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"), "CurrentLanguage", ref sLanguage);
            if (!string.IsNullOrEmpty(sLanguage))
                GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage = sLanguage;
        }
    }
}
