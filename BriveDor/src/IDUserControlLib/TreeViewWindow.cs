using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IDUserControlLib.ViewModels.FolderSelection;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.Views.Windows;
using IDUserControlLib.Views.Windows.NetworkPathBox;
using BriveDor.ViewModels.FolderSelection;

namespace BriveDor.ViewModels.FolderSelection
{
    /// <summary>
    /// What a TreeViewWindow was opened with and what it answers beside the tree (the window's
    /// data context).
    /// </summary>
    public class FileFolderSelectionViewModel
    {
        /// <summary>
        /// The window picks where a restore goes (set by the restore screen while it is open).
        /// </summary>
        public bool IsRestoreButtonVisible { get; set; }

        /// <summary>
        /// Name proposed for a new folder.
        /// </summary>
        public string DefaultName { get; set; }

        /// <summary>
        /// The Outlook data file chosen before (PST selection), highlighted when the tree opens.
        /// </summary>
        public string SelectedPstFileName { get; set; }

        /// <summary>
        /// Path typed by the user (search box), taken when no node is highlighted.
        /// </summary>
        public string SearchText { get; set; }
    }
}

namespace IDUserControlLib
{
    /// <summary>
    /// The folder-selection window: the computer's drives (and, where the selection allows it,
    /// the network) as a tree of folders and, for file selections, files. With folderMode the
    /// user checks several items (SelectedItems); otherwise CustomTree.SelectedTreeItem is the
    /// chosen one. ShowDialog answers true for OK.
    /// </summary>
    public class TreeViewWindow : DialogWindow
    {
        private readonly bool folderMode;

        public FolderTreeControl CustomTree { get; private set; }
        public ObservableCollection<DirectoryNodeViewModel> TreeNodes { get; private set; }
        public FileFolderSelectionViewModel windowContext { get; private set; }

        /// <summary>
        /// Checked paths (folderMode), after OK.
        /// </summary>
        public List<string> SelectedItems { get; private set; }

        /// <summary>
        /// The network path and credentials the user connected from this window.
        /// </summary>
        public string NetworkMapDrivePath { get; private set; }
        public string NetworkUserName { get; private set; }
        public string NetworkPassword { get; private set; }

        /// <param name="folderMode">several items are checked instead of one highlighted</param>
        /// <param name="mapDrive">the network is listed whatever the selection type</param>
        /// <param name="folderOnly">files are not listed whatever the selection type</param>
        /// <param name="dirNodeViewModel">the root node to show instead of the computer</param>
        /// <param name="driveFilters">paths checked when the window opens</param>
        /// <param name="searchEnabled">a box where a path can be typed</param>
        /// <param name="searchText">path highlighted (and typed in the box) when the window opens</param>
        public TreeViewWindow(string title, string defaultName, bool folderMode, bool mapDrive, bool folderOnly = false, DirectoryNodeViewModel dirNodeViewModel = null,
            FolderSelectionType folderSelectionType = FolderSelectionType.Standard, bool searchEnabled = false, List<string> driveFilters = null,
            FileSelectionType fileSelectionType = FileSelectionType.None, bool independentFileSearchEnabled = false, string searchText = "")
        {
            this.folderMode = folderMode;
            Title = title;
            ResizeMode = ResizeMode.CanResize;
            windowContext = new FileFolderSelectionViewModel { DefaultName = defaultName, SearchText = searchText };
            DataContext = windowContext;
            SelectedItems = new List<string>();
            DirectoryNodeViewModel.SelectedList = driveFilters != null ? driveFilters.ToList() : new List<string>();

            Func<string, bool> fileFilter = FileFilterFor(folderSelectionType, fileSelectionType, folderMode && !folderOnly);
            TreeNodes = new ObservableCollection<DirectoryNodeViewModel>();
            DirectoryNodeViewModel root = dirNodeViewModel ?? new DirectoryNodeViewModel(Environment.MachineName, string.Empty, DirectoryNodeType.Computer, null, false) { FileFilter = fileFilter };
            if (dirNodeViewModel == null)
            {
                foreach (DirectoryNodeViewModel drive in DirectoryNodeViewModel.CreateDriveNodes(root))
                {
                    drive.FileFilter = fileFilter;
                    root.AddChildNode(drive);
                }
                if (mapDrive || ListsNetwork(folderSelectionType))
                    root.AddChildNode(new DirectoryNodeViewModel("Network", @"\\", DirectoryNodeType.Network, root, true));
                root.IsExpanded = true;
            }
            TreeNodes.Add(root);

            DockPanel panel = new DockPanel { Margin = new Thickness(12) };
            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(0, 8, 0, 0) };
            Button network = new Button { Content = "\\\\", MinWidth = 40, Margin = new Thickness(8, 0, 0, 0) };
            network.Click += (s, e) => ConnectNetworkPath();
            Button ok = new Button { Content = LocalizationUtility.GetLocalizedMessage("OK"), MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsDefault = true };
            ok.Click += (s, e) => Accept();
            Button cancel = new Button { Content = LocalizationUtility.GetLocalizedMessage("CANCEL"), MinWidth = 80, Margin = new Thickness(8, 0, 0, 0), IsCancel = true };
            buttons.Children.Add(network);
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            DockPanel.SetDock(buttons, Dock.Bottom);
            panel.Children.Add(buttons);
            if (searchEnabled || independentFileSearchEnabled)
            {
                TextBox search = new TextBox { Margin = new Thickness(0, 0, 0, 8), Text = searchText ?? string.Empty };
                search.TextChanged += (s, e) => windowContext.SearchText = search.Text;
                DockPanel.SetDock(search, Dock.Top);
                panel.Children.Add(search);
            }
            CustomTree = new FolderTreeControl(TreeNodes, folderMode);
            panel.Children.Add(CustomTree);
            Content = panel;
            SizeToContent = SizeToContent.Manual;
            Width = 480;
            Height = 520;

            Loaded += (s, e) => Highlight(string.IsNullOrEmpty(windowContext.SelectedPstFileName) ? searchText : windowContext.SelectedPstFileName);
        }

        private static bool ListsNetwork(FolderSelectionType type)
        {
            return type == FolderSelectionType.FileAndNetwork || type == FolderSelectionType.All || type == FolderSelectionType.MAPDRIVE || type == FolderSelectionType.BACKUP;
        }

        /// <summary>
        /// Which files the folders list, or null for none.
        /// </summary>
        public static Func<string, bool> FileFilterFor(FolderSelectionType folderSelectionType, FileSelectionType fileSelectionType, bool filesByMode)
        {
            switch (fileSelectionType)
            {
                case FileSelectionType.PSTFile:
                    return f => f.EndsWith(".pst", StringComparison.OrdinalIgnoreCase);
                case FileSelectionType.Imageonly:
                    return f => f.EndsWith(".img", StringComparison.OrdinalIgnoreCase);
                case FileSelectionType.None:
                case FileSelectionType.FOLDERS:
                    break;
                default:
                    return f => true;
            }
            switch (folderSelectionType)
            {
                case FolderSelectionType.File:
                case FolderSelectionType.FileAndNetwork:
                case FolderSelectionType.All:
                case FolderSelectionType.SelectOneFile:
                case FolderSelectionType.FileAndFolderSelect_BackupWindow:
                    return f => true;
                case FolderSelectionType.PSTSelectionType:
                    return f => f.EndsWith(".pst", StringComparison.OrdinalIgnoreCase);
                default:
                    return filesByMode ? (f => true) : null;
            }
        }

        /// <summary>
        /// Expands the tree down to path and highlights the deepest node found.
        /// </summary>
        private void Highlight(string path)
        {
            if (string.IsNullOrEmpty(path) || TreeNodes.Count == 0)
                return;
            DirectoryNodeViewModel node = TreeNodes[0];
            DirectoryNodeViewModel found = null;
            while (node != null)
            {
                node.IsExpanded = true;
                node = node.Children.FirstOrDefault(c => !string.IsNullOrEmpty(c.FullPath)
                    && path.StartsWith(c.FullPath.TrimEnd('\\'), StringComparison.OrdinalIgnoreCase)
                    && (path.Length == c.FullPath.TrimEnd('\\').Length || path[c.FullPath.TrimEnd('\\').Length] == '\\'));
                if (node != null)
                    found = node;
            }
            if (found != null)
                CustomTree.SelectedTreeItem = found;
        }

        /// <summary>
        /// Connects a network path with credentials and adds it under the network node.
        /// </summary>
        private void ConnectNetworkPath()
        {
            VerifyNetworkPathWindow window = new VerifyNetworkPathWindow(true, string.Empty) { Owner = this };
            window.ShowDialog();
            if (!window.status)
                return;
            NetworkMapDrivePath = window.VerifyNetworkPathWindowVM.UNCPath;
            NetworkUserName = window.VerifyNetworkPathWindowVM.Username;
            NetworkPassword = window.VerifyNetworkPathWindowVM.Password;
            DirectoryNodeViewModel networkRoot = TreeNodes[0].Children.FirstOrDefault(c => c.IsNetworkRoot);
            DirectoryNodeViewModel parent = networkRoot ?? TreeNodes[0];
            DirectoryNodeViewModel share = new DirectoryNodeViewModel(NetworkMapDrivePath, NetworkMapDrivePath, DirectoryNodeType.MappedDrive, parent, true) { FileFilter = TreeNodes[0].FileFilter };
            parent.AddChildNode(share);
            CustomTree.SelectedTreeItem = share;
        }

        private void Accept()
        {
            if (folderMode)
            {
                SelectedItems = DirectoryNodeViewModel.SelectedList.Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            }
            else if (CustomTree.SelectedTreeItem == null)
            {
                string typed = windowContext.SearchText;
                if (string.IsNullOrEmpty(typed) || !(Directory.Exists(typed) || File.Exists(typed)))
                    return;
                Highlight(typed);
                if (CustomTree.SelectedTreeItem == null)
                    return;
            }
            DialogResult = true;
        }
    }
}
