using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using NetworkResourceEnumerator;

namespace IDUserControlLib.ViewModels.FolderSelection
{
    /// <summary>
    /// A node of the folder-selection tree: the computer, a drive, the network, a server, a share,
    /// a folder or a file. Children are read when the node is first expanded. Checked nodes (in
    /// a window that selects several items) are listed in SelectedList; a node unchecked under a
    /// checked one is listed in the checked node's RemovedNodes.
    /// </summary>
    public class DirectoryNodeViewModel : INotifyPropertyChanged
    {
        private static readonly DirectoryNodeViewModel Placeholder = new DirectoryNodeViewModel();
        private static readonly ConcurrentDictionary<string, bool> drivesReady = new ConcurrentDictionary<string, bool>(StringComparer.OrdinalIgnoreCase);

        private bool isExpanded;
        private bool isSelected;
        private bool isChecked;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Full paths of the checked nodes.
        /// </summary>
        public static List<string> SelectedList { get; set; } = new List<string>();

        /// <summary>
        /// Computers of the network ("\\NAME"), listed under the Network node.
        /// </summary>
        public static List<string> AllNetworkDevices { get; set; } = new List<string>();

        public string Name { get; set; }
        public string FullPath { get; set; }
        public DirectoryNodeType NodeType { get; set; }
        public DirectoryNodeViewModel Parent { get; set; }
        public ObservableCollection<DirectoryNodeViewModel> Children { get; private set; }

        /// <summary>
        /// Lower-case paths (shares end with a backslash) unchecked under this node.
        /// </summary>
        public List<string> RemovedNodes { get; private set; }

        /// <summary>
        /// Which files the folders list; none when null.
        /// </summary>
        public Func<string, bool> FileFilter { get; set; }

        public bool IsNetworkRoot
        {
            get { return NodeType == DirectoryNodeType.Network; }
        }

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded == value)
                    return;
                isExpanded = value;
                if (isExpanded && Children.Count == 1 && Children[0] == Placeholder)
                    LoadChildren();
                Raise(nameof(IsExpanded));
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                isSelected = value;
                Raise(nameof(IsSelected));
            }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set { SetIsChecked(value, true); }
        }

        private DirectoryNodeViewModel()
        {
            Children = new ObservableCollection<DirectoryNodeViewModel>();
            RemovedNodes = new List<string>();
        }

        /// <param name="lazyLoad">true for a node whose children are read when it is expanded</param>
        public DirectoryNodeViewModel(string name, string fullPath, DirectoryNodeType nodeType, DirectoryNodeViewModel parent, bool lazyLoad)
            : this()
        {
            Name = name;
            FullPath = fullPath;
            NodeType = nodeType;
            Parent = parent;
            if (parent != null)
                FileFilter = parent.FileFilter;
            if (lazyLoad && nodeType != DirectoryNodeType.File)
                Children.Add(Placeholder);
        }

        public void AddChildNode(DirectoryNodeViewModel node)
        {
            if (Children.Count == 1 && Children[0] == Placeholder)
                Children.Clear();
            node.Parent = this;
            Children.Add(node);
            if (isChecked && !node.isChecked)
                node.SetIsChecked(true, false);
        }

        /// <summary>
        /// Checks or unchecks the node and everything under it. A node checked by the user is
        /// listed in SelectedList instead of its children; one unchecked under a checked node is
        /// noted in that node's RemovedNodes.
        /// </summary>
        public void SetIsChecked(bool value, bool byUser)
        {
            if (isChecked == value && !byUser)
                return;
            isChecked = value;
            foreach (DirectoryNodeViewModel child in Children.Where(c => c != Placeholder))
                child.SetIsChecked(value, false);
            if (byUser)
            {
                SelectedList.RemoveAll(p => p.StartsWith(FullPath, StringComparison.OrdinalIgnoreCase));
                if (value)
                {
                    SelectedList.Add(FullPath);
                }
                else
                {
                    for (DirectoryNodeViewModel up = Parent; up != null; up = up.Parent)
                    {
                        if (!up.RemovedNodes.Contains(KeyOf(FullPath)))
                            up.RemovedNodes.Add(KeyOf(FullPath));
                        if (up.isChecked)
                        {
                            up.isChecked = false;
                            SelectedList.Remove(up.FullPath);
                            SelectedList.AddRange(up.Children.Where(c => c.isChecked).Select(c => c.FullPath));
                            up.Raise(nameof(IsChecked));
                        }
                    }
                }
            }
            Raise(nameof(IsChecked));
        }

        private static string KeyOf(string path)
        {
            string key = path.ToLowerInvariant();
            return key.StartsWith(@"\\") && !key.EndsWith(@"\") ? key + @"\" : key;
        }

        /// <summary>
        /// Notes on a worker thread which drives answer, so that the tree need not wait on a slow
        /// or disconnected one.
        /// </summary>
        public static void CreateDrivesInfo()
        {
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                bool ready;
                try
                {
                    ready = drive.IsReady;
                }
                catch (Exception)
                {
                    ready = false;
                }
                drivesReady[drive.Name] = ready;
            }
        }

        /// <summary>
        /// The children of the computer node: its drives (answering ones only), mapped network
        /// drives as Device, removable ones as RemovableStorageSource.
        /// </summary>
        public static IEnumerable<DirectoryNodeViewModel> CreateDriveNodes(DirectoryNodeViewModel computer)
        {
            if (drivesReady.Count == 0)
                CreateDrivesInfo();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                bool ready;
                if (!drivesReady.TryGetValue(drive.Name, out ready) || !ready)
                    continue;
                DirectoryNodeType type = drive.DriveType == DriveType.Network ? DirectoryNodeType.Device
                    : drive.DriveType == DriveType.Removable ? DirectoryNodeType.RemovableStorageSource
                    : DirectoryNodeType.Drive;
                yield return new DirectoryNodeViewModel(drive.Name, drive.Name, type, computer, true);
            }
        }

        private void LoadChildren()
        {
            Children.Clear();
            try
            {
                switch (NodeType)
                {
                    case DirectoryNodeType.Computer:
                        foreach (DirectoryNodeViewModel drive in CreateDriveNodes(this))
                            AddChildNode(drive);
                        break;
                    case DirectoryNodeType.Network:
                        foreach (string server in AllNetworkDevices)
                            AddChildNode(new DirectoryNodeViewModel(server.TrimStart('\\'), server, DirectoryNodeType.MappedDrive, this, true));
                        break;
                    default:
                        if (NodeType == DirectoryNodeType.MappedDrive && Parent != null && Parent.IsNetworkRoot)
                        {
                            foreach (string share in new NetResourceEnum().GetNetworkSharedPathsofServer(FullPath))
                                AddChildNode(new DirectoryNodeViewModel(share.Substring(share.LastIndexOf('\\') + 1), share, DirectoryNodeType.MappedDrive, this, true));
                            break;
                        }
                        string folder = FullPath.EndsWith(@"\") ? FullPath : FullPath + @"\";
                        foreach (string dir in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.OrdinalIgnoreCase))
                            AddChildNode(new DirectoryNodeViewModel(Path.GetFileName(dir.TrimEnd('\\', '/')), folder + Path.GetFileName(dir.TrimEnd('\\', '/')), DirectoryNodeType.Directory, this, true));
                        if (FileFilter != null)
                        {
                            foreach (string file in Directory.GetFiles(folder).Where(f => FileFilter(f)).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                                AddChildNode(new DirectoryNodeViewModel(Path.GetFileName(file), folder + Path.GetFileName(file), DirectoryNodeType.File, this, false));
                        }
                        break;
                }
            }
            catch (Exception)
            {
                // A folder that cannot be read shows no children.
            }
            foreach (DirectoryNodeViewModel child in Children)
            {
                if (SelectedList.Any(p => string.Equals(p.TrimEnd('\\'), child.FullPath.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)))
                    child.isChecked = true;
            }
        }

        private void Raise(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override string ToString()
        {
            return Name;
        }
    }
}
