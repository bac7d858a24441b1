// Stand-in for the outside WPF tree-list library (TreeControls.Tree): the item a tree node shows.
namespace TreeControls.Tree
{
    /// <summary>
    /// What a node of the tree list shows: a folder, file, drive or other resource of a backup
    /// listing, with its path, size, date and version.
    /// </summary>
    public class TreeDetails
    {
        public enum ResourceType
        {
            Root,
            Account,
            Device,
            Drive,
            Folder,
            FOLDER = Folder,
            File,
            FILE = File,
            Files,
            Resource,
            Datacenter,
            DataCenter = Datacenter,
            Hyperv,
            AllShares,
            AllBackupSets,
            NameSpace,
            Message
        }

        public string Name { get; set; }
        public string FullPath { get; set; }
        public ResourceType ResType { get; set; }
        public string Type { get; set; }
        public string Size { get; set; }
        public string FormattedSize { get; set; }
        public string ModifiedDate { get; set; }
        public string Version { get; set; }
        public string Indexes { get; set; }
        public string Wlib { get; set; }
        public string RefId { get; set; }

        /// <summary>
        /// Whatever the listing keeps with the item.
        /// </summary>
        public object Tag { get; set; }

        /// <summary>
        /// The item is a part of a large file kept in parts (or a folder holding such parts).
        /// </summary>
        public bool IsFilePart { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
