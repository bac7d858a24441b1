namespace UserControls
{
    /// <summary>
    /// Names the resources of the log viewer window (ViewLogs.resx: its icon), which ViewLogsThin
    /// (ViewLogsThin) reads through a ComponentResourceManager for this type.
    /// </summary>
    public class ViewLogs
    {
    }
}
