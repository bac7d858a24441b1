using System;
using System.Collections.Generic;
using System.IO;

namespace Client.Utility
{
    /// <summary>
    /// Finds where the user dropped files dragged out of the restore tree: the drag carries an
    /// empty marker file (DragFileName) and the watchers on this computer's fixed drives see where
    /// it is created; that folder is the restore's destination (StartDragDropRestore).
    /// </summary>
    public class WatcherSystem
    {
        public delegate void RestoreStart(string sTargetPath);
        public event RestoreStart StartDragDropRestore;

        /// <summary>The marker file's name.</summary>
        public const string DragFileName = "IBDragDropRestore.tmp";

        private readonly List<FileSystemWatcher> watchers = new List<FileSystemWatcher>();

        public WatcherSystem()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (drive.DriveType != DriveType.Fixed || !drive.IsReady)
                        continue;
                    FileSystemWatcher watcher = new FileSystemWatcher(drive.RootDirectory.FullName, DragFileName);
                    watcher.IncludeSubdirectories = true;
                    watcher.Created += Watcher_Created;
                    watchers.Add(watcher);
                }
                catch (Exception)
                {
                    // A drive that cannot be watched takes no drops.
                }
            }
        }

        /// <summary>Watches while a drag from the restore tree is on.</summary>
        public bool Enabled
        {
            set
            {
                foreach (FileSystemWatcher watcher in watchers)
                {
                    try { watcher.EnableRaisingEvents = value; }
                    catch (Exception) { }
                }
            }
        }

        private void Watcher_Created(object sender, FileSystemEventArgs e)
        {
            Enabled = false;
            string folder = Path.GetDirectoryName(e.FullPath);
            try { File.Delete(e.FullPath); }
            catch (Exception) { }
            if (StartDragDropRestore != null)
                StartDragDropRestore(folder);
        }
    }

    /// <summary>Names the local backup's restore set files use (Main_UI's local tree).</summary>
    public static class LocalBackup
    {
    }
}
