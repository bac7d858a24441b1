using GarviNix.Utility;

namespace GarviNix.Service
{
    /// <summary>
    /// What the service knows about its own setup.
    /// </summary>
    public static class ServiceInterface
    {
        /// <summary>
        /// The folder that holds the service's configuration and data (IBCOMMON and the rest).
        /// </summary>
        public static string GetConfDirPath
        {
            get { return Util.GetLocalPath(); }
        }
    }
}
