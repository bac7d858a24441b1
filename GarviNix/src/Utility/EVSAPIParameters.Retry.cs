namespace GarviNix.Utility
{
    public partial class EVSAPIParameters
    {
        /// <summary>
        /// Set on a retried call; with EVSGlobals.bUse4437Port the engine is sent to the
        /// alternate port.
        /// </summary>
        public bool IsEVSRetry { get; set; }
    }
}
