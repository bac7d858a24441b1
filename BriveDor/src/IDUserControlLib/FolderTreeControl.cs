using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using IDUserControlLib.ViewModels.FolderSelection;

namespace IDUserControlLib
{
    /// <summary>
    /// The folder tree of TreeViewWindow: a TreeView over DirectoryNodeViewModel nodes, with
    /// check boxes when several items may be chosen. SelectedTreeItem is the highlighted node.
    /// </summary>
    public class FolderTreeControl : UserControl
    {
        public TreeView treeView { get; private set; }

        public FolderTreeControl(ObservableCollection<DirectoryNodeViewModel> nodes, bool showCheckBoxes)
        {
            FrameworkElementFactory row = new FrameworkElementFactory(typeof(StackPanel));
            row.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);
            if (showCheckBoxes)
            {
                FrameworkElementFactory check = new FrameworkElementFactory(typeof(CheckBox));
                check.SetBinding(CheckBox.IsCheckedProperty, new Binding("IsChecked") { Mode = BindingMode.TwoWay });
                check.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 4, 0));
                row.AppendChild(check);
            }
            FrameworkElementFactory name = new FrameworkElementFactory(typeof(TextBlock));
            name.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            row.AppendChild(name);

            Style itemStyle = new Style(typeof(TreeViewItem));
            itemStyle.Setters.Add(new Setter(TreeViewItem.IsExpandedProperty, new Binding("IsExpanded") { Mode = BindingMode.TwoWay }));
            itemStyle.Setters.Add(new Setter(TreeViewItem.IsSelectedProperty, new Binding("IsSelected") { Mode = BindingMode.TwoWay }));

            treeView = new TreeView
            {
                ItemsSource = nodes,
                ItemTemplate = new HierarchicalDataTemplate(typeof(DirectoryNodeViewModel)) { ItemsSource = new Binding("Children"), VisualTree = row },
                ItemContainerStyle = itemStyle,
                MinWidth = 420,
                MinHeight = 360
            };
            Content = treeView;
        }

        /// <summary>
        /// The highlighted node; setting it highlights the node (and expands its parents).
        /// </summary>
        public DirectoryNodeViewModel SelectedTreeItem
        {
            get { return treeView.SelectedItem as DirectoryNodeViewModel; }
            set
            {
                if (value == null)
                    return;
                for (DirectoryNodeViewModel up = value.Parent; up != null; up = up.Parent)
                    up.IsExpanded = true;
                value.IsSelected = true;
            }
        }
    }
}
