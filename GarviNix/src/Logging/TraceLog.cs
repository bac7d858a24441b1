namespace GarviNix.Logging
{
    /// <summary>
    /// Logical name for all trace logs.
    /// </summary>
    public enum TraceLog
    {
        /// <summary>EFS Trace Files</summary>
        EFSTrace,
        /// <summary>UI Trace Files</summary>
        UITrace,
        /// <summary>Trace Files</summary>
        Trace,
        /// <summary>Local Trace Files</summary>
        LocalTrace,
        /// <summary>Taytrace Tracefile</summary>
        TrayTrace,
        /// <summary>For EVS configurator to log errors while connecting to commcell services</summary>
        EVSError
    }
}
