using System.Collections.Generic;
using System.IO;

namespace DralaTec.CustomControls.TreeView.TreeViewReferences
{
    /// <summary>
    /// One entry of a folder.
    /// </summary>
    public class FileData
    {
        public string Name { get; set; }
        public string Path { get; set; }
        public FileAttributes Attributes { get; set; }
    }

    /// <summary>
    /// Lists a folder's entries (folders and files) one by one, as the tree's models read them.
    /// </summary>
    public static class FastDirectoryEnumerator
    {
        public static IEnumerable<FileData> EnumerateFiles(string path)
        {
            foreach (FileSystemInfo info in new DirectoryInfo(path).EnumerateFileSystemInfos())
                yield return new FileData { Name = info.Name, Path = info.FullName, Attributes = info.Attributes };
        }
    }
}
