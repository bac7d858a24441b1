namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// The status a finished operation's summary record holds (Util.WriteToXMLFile), as the
    /// activity log reads it.
    /// </summary>
    public static class ServiceManager
    {
        public enum XMLStatus
        {
            Failure = 0,
            Success = 1,
            Stop_Request = 2
        }
    }
}
