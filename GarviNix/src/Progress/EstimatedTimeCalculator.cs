namespace GarviNix.Progress
{
    /// <summary>
    /// Estimate source a progress sender may pass to ProgressMessage.SendProgressMessage; the
    /// message computes its estimate itself (Util.CalculateEstimatedTime), so none is needed.
    /// </summary>
    public class EstimatedTimeCalculator
    {
    }
}
