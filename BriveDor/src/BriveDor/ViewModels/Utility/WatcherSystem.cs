namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// The restore tree's drag and drop onto this computer: Client.Utility.WatcherSystem finds the
    /// folder the item was dropped in, and this hands it on with the item being dragged.
    /// </summary>
    public class WatcherSystem
    {
        public delegate void RestoreStart(string targetPath, object dragItem);
        public event RestoreStart StartDragDropRestore;

        private readonly Client.Utility.WatcherSystem watcher = new Client.Utility.WatcherSystem();

        /// <summary>
        /// The tree item the user drags (set by the view when the drag starts).
        /// </summary>
        public object DragItem { get; set; }

        public WatcherSystem()
        {
            watcher.StartDragDropRestore += targetPath => StartDragDropRestore?.Invoke(targetPath, DragItem);
        }
    }
}
