using System.Windows.Forms;
using TreeView.Controls.Tree;

namespace Client.TreeViews
{
    /// <summary>
    /// A node of the restore tab's tree of backed-up files: its path on the account's storage,
    /// the size, date and version the engine listed, and its check mark. The tree's columns show
    /// Name, Size, Version and Date.
    /// </summary>
    public abstract class BaseItem
    {
        private string _path = string.Empty;

        public abstract string Name { get; set; }

        /// <summary>The path on the account's storage ("/C/Users/x/file.txt"; a root's label).</summary>
        public string ItemPath
        {
            get { return _path; }
            set { _path = value ?? string.Empty; }
        }

        public string Size { get; set; } = string.Empty;
        public string Date { get; set; } = string.Empty;
        public string Version { get; set; } = string.Empty;
        public BaseItem Parent { get; set; }
        public CheckState IsChecked { get; set; }
        public bool IsFile { get; set; }
        public bool IsRoot { get; set; }
        public int nPortable { get; set; }
        public string DisplayName { get; set; }

        /// <summary>The model that lists this item's children.</summary>
        public ITreeModel Owner { get; set; }

        /// <summary>The tree compares and looks up items by their path.</summary>
        public override string ToString()
        {
            return ItemPath;
        }
    }

    /// <summary>The top node of the tree ("My Account", "My Device").</summary>
    public class RootItem : BaseItem
    {
        public RootItem(string name, ITreeModel owner)
        {
            ItemPath = name;
            DisplayName = name;
            IsRoot = true;
            Owner = owner;
        }

        public override string Name
        {
            get { return string.IsNullOrEmpty(DisplayName) ? ItemPath : DisplayName; }
            set { DisplayName = value; }
        }
    }

    public class FolderItem : BaseItem
    {
        public FolderItem(string path, BaseItem parent, ITreeModel owner)
        {
            ItemPath = path;
            Parent = parent;
            Owner = owner;
        }

        /// <summary>The last part of the path; a rename at the storage changes DisplayName.</summary>
        public override string Name
        {
            get { return string.IsNullOrEmpty(DisplayName) ? LastPart(ItemPath) : DisplayName; }
            set { DisplayName = value; }
        }

        internal static string LastPart(string path)
        {
            string trimmed = (path ?? string.Empty).TrimEnd('/', '\\');
            int slash = trimmed.LastIndexOfAny(new[] { '/', '\\' });
            return slash >= 0 ? trimmed.Substring(slash + 1) : trimmed;
        }
    }

    public class FileItem : BaseItem
    {
        public FileItem(string path, BaseItem parent, ITreeModel owner)
        {
            ItemPath = path;
            Parent = parent;
            Owner = owner;
            IsFile = true;
        }

        public override string Name
        {
            get { return string.IsNullOrEmpty(DisplayName) ? FolderItem.LastPart(ItemPath) : DisplayName; }
            set { DisplayName = value; }
        }
    }

    /// <summary>
    /// Stands under a folder while its children are being listed; it is no file or folder, so
    /// menus and restores pass it over.
    /// </summary>
    public class ExpanderItem : BaseItem
    {
        public ExpanderItem(BaseItem parent)
        {
            Parent = parent;
        }

        public override string Name
        {
            get { return UserControls.Utility.LocalizationUtility.GetLocalizationString("MSG_LOADING"); }
            set { }
        }
    }
}
