// Stand-in for the Windows Script Host's file system object (not the maker's code): a folder's
// size is the sum of the sizes of the files in it and below it, as the script host gives it.
using System.IO;
using System.Linq;

namespace IWshRuntimeLibrary
{
    public class FileSystemObject
    {
        public Folder GetFolder(string path)
        {
            return new Folder(path);
        }
    }

    public class Folder
    {
        private readonly string path;

        public Folder(string path)
        {
            this.path = path.Replace('\\', Path.DirectorySeparatorChar);
            if (!Directory.Exists(this.path))
                throw new DirectoryNotFoundException(path);
        }

        public object Size
        {
            get { return new DirectoryInfo(path).EnumerateFiles("*", SearchOption.AllDirectories).Sum(f => f.Length); }
        }
    }
}
