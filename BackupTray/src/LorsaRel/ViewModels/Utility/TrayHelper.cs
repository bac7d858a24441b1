using System;
using System.Collections.Generic;
using GarviNix.Utility;

namespace LorsaRel.ViewModels.Utility
{
    /// <summary>
    /// Base of the tray's helpers (quota, scheduler, sync): the data folder (LOCALPATH), the program
    /// folder (FILEPATHNAME) and a Util over them, shared by all helpers, and each helper's copy of
    /// the settings it caches (IniParams).
    /// </summary>
    public class TrayHelper
    {
        public static string LOCALPATH = Util.GetLocalPath();
        public static string FILEPATHNAME = AppDomain.CurrentDomain.BaseDirectory;
        public static Util objUtil = new Util(LOCALPATH, FILEPATHNAME);

        public Dictionary<string, string> IniParams { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Reads the folders again, once the product's resources are loaded.
        /// </summary>
        public static void SetLocalPath()
        {
            LOCALPATH = Util.GetLocalPath();
            FILEPATHNAME = AppDomain.CurrentDomain.BaseDirectory;
            objUtil = new Util(LOCALPATH, FILEPATHNAME);
        }

        /// <summary>
        /// Sets the key, whether or not it is cached already.
        /// </summary>
        public void AddToIniParams(string key, string value)
        {
            lock (IniParams)
            {
                IniParams[key] = value;
            }
        }
    }
}
