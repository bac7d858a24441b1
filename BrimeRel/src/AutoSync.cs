/*
 * Loads the common folder and application id from the resource dictionary and runs archive cleanup
 * on a fixed schedule. StartAutoCleanup blocks its calling thread in an endless loop. The first
 * cleanup runs after 20 seconds and each later one after a day. The method returns false only when
 * an exception escapes the loop.
 */
using GarviNix.Utility;
using GarviNix.Utility.AutoSync;
using System;

namespace BrimeRel
{
    public class AutoSync
    {
        Util objUtil;
        string IBCOMMON = string.Empty, APPPATH = string.Empty, EXEPATH = string.Empty, GUID = string.Empty, APPLICATIONID = string.Empty;
        public AutoSync(string sAppPath, string sExePath)
        {
            APPPATH = sAppPath;
            EXEPATH = sExePath;
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            APPLICATIONID = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Id");
            objUtil = new Util(APPPATH, EXEPATH);
        }

        /// <summary>
        /// Runs on the caller's thread and never returns normally. Any exception from a cleanup
        /// pass ends the whole schedule, not just that pass.
        /// </summary>
        public bool StartAutoCleanup(string guid)
        {
            try
            {
                ArchiveCleanup objArchiveCleanup = new ArchiveCleanup(APPPATH, EXEPATH, APPLICATIONID);
                int iInterval = 20000;
                while(true)
                {
                    System.Threading.Thread.Sleep(iInterval);
                    objArchiveCleanup.AutoArchiveCleanup(guid);
                    // After the first 20-second delay, the interval becomes 86,400,000 ms, which
                    // is 24 hours.
                    iInterval = 86400000; // One Day
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in StartAutoCleanup + " + ex.Message);
                return false;
            }
        }
    }
}
