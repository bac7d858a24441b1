/*
 * Static methods that write trace text through one shared Util instance, which the static
 * constructor builds from Util.GetLocalPath() and the application's startup folder. Each method
 * returns the Util call's bool result.
 */
using System;

namespace GarviNix.Utility
{
    public static class IDLogger
    {
        private static readonly Util util;

        static IDLogger()
        {
            // This runs once, before first use; if it throws, calls to the methods fail before
            // reaching their try blocks.
            util = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
        }

        public static bool WriteTrace(string buffer)
        {
            try
            {
                // Exceptions from the write are caught and turned into a false return instead of
                // reaching the caller.
                return util.Write_Trace(buffer);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool WriteLocalTrace(string buffer)
        {
            try
            {
                return util.Write_LocalTrace(buffer);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool WriteAITrace(string buffer)
        {
            try
            {
                return util.Write_Trace(buffer);
            }
            catch (Exception)
            {
                return false;
            }
        }

        public static bool WriteEFSTrace(string buffer)
        {
            try
            {
                return util.Write_EFSTrace(buffer);
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
