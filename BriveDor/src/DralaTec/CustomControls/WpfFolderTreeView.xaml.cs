/*
 * Shows a modal folder picker that lists the drives and loads a folder's subfolders only when that
 * folder is first expanded. A placeholder string child marks an item whose children are not loaded
 * yet, and expanding the item replaces the placeholder with real children. OK stays disabled until
 * something is selected. OK then builds SelectedFolder by joining the headers of the selected item
 * and its ancestors, and closes with DialogResult true.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace DralaTec.CustomControls
{
    /// <summary>
    /// Interaction logic for WpfFolderTreeView.xaml
    /// </summary>
    public partial class WpfFolderTreeView : Window
    {
        /// <summary>
        /// Only CreateTreeItem reads this, so a change affects items created afterwards and not the
        /// drive items the constructor has already built.
        /// </summary>
        public bool IsDriveExapandable
        {
            get
            {
                return this.isDriveExpandable;
            }
            set
            {
                if (this.isDriveExpandable != value)
                {
                    this.isDriveExpandable = value;
                }
            }
        }
        private bool isDriveExpandable = true;

        public WpfFolderTreeView()
        {
            this.InitializeComponent();

            // OK stays grey and disabled until TreeView_SelectedItemChanged sees a selection.
            this.OkButton.IsEnabled = false;
            this.OkButton.Background = Brushes.Gray;

            foreach (var driveInfo in DriveInfo.GetDrives())
            {
                this.treeView.Items.Add(this.CreateTreeItem(driveInfo));
            }
        }

        public string SelectedFolder { get; set; }

        private TreeViewItem CreateTreeItem(object o)
        {
            var item = new TreeViewItem();
            item.Header = o.ToString();
            item.Tag = o;

            // The placeholder gives the item an expander arrow without listing the folder yet.
            // TreeViewItem_Expanded loads children only when it finds this placeholder, so an item
            // created without it is never loaded.
            if (IsDriveExapandable)
                item.Items.Add("Loading...");

            return item;
        }

        public void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            var item = e.Source as TreeViewItem;
            // Only an item whose single child is the placeholder string gets loaded; items already
            // loaded and items with no placeholder are left as they are.
            if ((item.Items.Count == 1) && (item.Items[0] is string))
            {
                item.Items.Clear();

                DirectoryInfo di = null;
                if (item.Tag is DriveInfo)
                    di = (item.Tag as DriveInfo).RootDirectory;

                if (item.Tag is DirectoryInfo)
                    di = (item.Tag as DirectoryInfo);

                // Any exception while listing ends the loop. The item keeps whatever children were
                // added before it, possibly none, and has no placeholder, so the listing is not
                // tried again.
                try
                {
                    foreach (var subDirectory in di.GetDirectories())
                        item.Items.Add(this.CreateTreeItem(subDirectory));
                }
                catch { }
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
            this.Close();
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            TreeViewItem selectedItem = this.treeView.SelectedItem as TreeViewItem;
            if (selectedItem != null)
            {
                // Worked example: with headers C:\, Users and Docs, Docs first becomes Users\Docs.
                // The drive header already contains a backslash, so it is prepended without adding
                // one, which gives C:\Users\Docs.
                SelectedFolder = selectedItem.Header.ToString();

                TreeViewItem parentItem = GetParentItem(selectedItem);
                while (parentItem != null)
                {
                    if (parentItem.Header.ToString().Contains("\\"))
                    {
                        SelectedFolder = parentItem.Header + SelectedFolder;
                    }
                    else
                    {
                        SelectedFolder = parentItem.Header + "\\" + SelectedFolder;
                    }
                    parentItem = GetParentItem(parentItem);
                }
            }
            // DialogResult is true even when nothing is selected, and SelectedFolder then keeps
            // its earlier value.
            this.DialogResult = true;
            this.Close();
        }

        private TreeViewItem GetParentItem(TreeViewItem item)
        {
            // Walks the visual tree, which skips the presenter elements that lie between nested
            // items. A root item returns null because no TreeViewItem is above it, and that null
            // ends the loop in OkButton_Click.
            DependencyObject parent = VisualTreeHelper.GetParent(item);
            while (parent != null)
            {
                if (parent is TreeViewItem)
                {
                    return (TreeViewItem)parent;
                }
                parent = VisualTreeHelper.GetParent(parent);
            }
            return null;
        }

        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (this.treeView.SelectedItem != null)
            {
                this.OkButton.IsEnabled = true;
                var bc = new BrushConverter();
                this.OkButton.Background = (Brush)bc.ConvertFrom("#0071BC");
            }
        }
    }
}
