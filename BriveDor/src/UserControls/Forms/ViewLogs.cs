namespace UserControls
{
    /// <summary>
    /// Names the resources of the log viewer window (ViewLogs.resx: its icon), which ViewLogsThin
    /// (007) reads through a ComponentResourceManager for this type.
    /// </summary>
    public class ViewLogs
    {
    }
}
