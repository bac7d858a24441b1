/*
 * Sorts the restore tree by the chosen grid column and supports type-ahead selection.
 * SortRestoreTree starts at the first child of the tree root, and SortTree walks that subtree
 * depth first. At each node it splits the children into folders and files, orders each group with
 * SortColumn and the comparer picked for the column, then hands folders-then-files to
 * AddTreeItems, which clears and re-adds the children on the UI context. SortColumn resolves the
 * column through the static keyValuePairs map of lowercased localized headers, while
 * SortTreeDetails switches on SortByColumnName directly for flat TreeDetails lists. Every comparer
 * turns an exception into 0, so values that cannot be read count as equal.
 */
using GarviNix;
using GarviNix.Utility;
using BriveDor.ViewModels;
using BriveDor.ViewModels.BaseViewModels;
using BriveDorModels.RestoreModel;
using LordeRex;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TreeControls.Tree;

namespace BriveDor.ViewModels.Restore
{
    public partial class RestoreGridViewModel : BaseViewModel, ITreeModel
    {
        #region Public variable

        /// <summary>
        /// Static, so one list is shared by every instance of this view model; each of these three
        /// lists starts with a single element.
        /// </summary>
        public static List<string> SearchPages = new List<string> { "0" };

        public static List<string> SearchRefIds = new List<string> { "0" };

        public static List<string> SearchFrestypes = new List<string> { "" };

        public void SortRestoreTree()
        {
            try
            {
                // Nothing is sorted when the root is missing or has no children; only the root's
                // first child and its subtree are reordered.
                if (_treeList.Root != null && _treeList.Root.Children != null && _treeList.Root.Children.Count > 0)
                {
                    if (_treeList.Root.Children[0] != null)
                    {
                        TreeNode node = _treeList.Root.Children[0];
                        SortTree(node);
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged with the class and method name and then swallowed, so a sort
                // that fails partway leaves whatever order had been reached.
                ObjUtil.Write_UITrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, ex));
            }
        }

        private void SortTree(TreeNode treeNode)
        {
            try
            {
                // Leaf nodes end the recursion, which also keeps AddTreeItems from being called
                // with an empty list.
                if (treeNode.Children.Count == 0) return;

                // Children are sorted bottom-up, before this node's own list is rebuilt; each
                // recursive call replaces the grandchildren, not the collection being enumerated
                // here.
                foreach (TreeNode node in treeNode.Children)
                {
                    SortTree(node);
                }

                // Folders and files are sorted as separate groups so that folders come first
                // whatever column or direction is chosen.
                var sortFolders = treeNode.Children.Where(n => n.Tag.ResType == TreeDetails.ResourceType.Folder).ToList();

                sortFolders = SortColumn(sortFolders);

                var sortFiles = treeNode.Children.Where(n => n.Tag.ResType == TreeDetails.ResourceType.File).ToList();
                sortFiles = SortColumn(sortFiles);

                // The combined list of folders followed by files becomes the node's new child
                // order.
                sortFolders.AddRange(sortFiles);

                AddTreeItems(treeNode, sortFolders);
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, ex));
            }
        }

        /// <summary>
        /// This method adds tree items to tree node
        /// </summary>
        /// <param name="parent">parent tree node</param>
        /// <param name="children">list of treenodes</param>
        private void AddTreeItems(TreeNode parent, List<TreeNode> children)
        {
            try
            {
                // A null or empty list returns before anything is removed, so the existing
                // children stay in place.
                if (parent == null || children == null || children.Count == 0) return;

                //remove child items once refresh the node
                int count = parent.Children.Count;
                // Removing index 0 a number of times counted up front empties the collection
                // without indexing past its shrinking end.
                for (int i = 0; i < count; i++)
                {
                    parent.RemoveChildAt(0);
                }

                bool isExpanded = false;
                // A node that was opened before but is collapsed now is expanded only while its
                // children are added, and collapsed again at the end, so its visible state does
                // not change.
                if (parent.IsExpandedOnce && !parent.IsExpanded)
                {
                    isExpanded = true;
                    parent.IsExpanded = isExpanded;
                }
                // Send runs the add on the UI synchronization context and blocks until it
                // finishes, so the recursion below sees the new children in place.
                uiContext.Send(x => _treeList.AddChildren(parent, children), null);

                for (int i = 0; i < children.Count; i++)
                {
                    // ToList takes a snapshot because the recursive call first removes that
                    // child's current children and then re-adds them from this list; passing the
                    // live collection would hand it an emptied list. The whole subtree is re-added
                    // in the order its nodes already hold.
                    if (children[i].Children != null && children[i].Children.Count > 0)
                    {
                        AddTreeItems(children[i], children[i].Children.ToList());
                    }
                }

                if (isExpanded)
                {
                    parent.IsExpanded = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, ex));
            }
        }

        private List<TreeNode> SortColumn(List<TreeNode> nodeList)
        {
            try
            {
                // SortByColumnName is looked up in keyValuePairs, whose keys are the localized
                // column headers lowercased with ToLowerInvariant. A name not among the keys
                // throws KeyNotFoundException, which is logged, and the list comes back unsorted.
                switch (keyValuePairs[SortByColumnName])
                {
                    case "name":
                        // OrderBy and OrderByDescending are stable, so nodes the comparer reports
                        // equal, including those whose values failed to read, keep their incoming
                        // order.
                        nodeList = IsAscendingSort ? nodeList.OrderBy(item => item, new CompareTreeNodeNames()).ToList() : nodeList.OrderByDescending(item => item, new CompareTreeNodeNames()).ToList();
                        break;
                    case "size":
                        // CompareSizes returns 0 for any folder, so under a size sort the folder
                        // group keeps its existing order.
                        nodeList = IsAscendingSort ? nodeList.OrderBy(item => item, new CompareSizes()).ToList() : nodeList.OrderByDescending(item => item, new CompareSizes()).ToList();
                        break;
                    case "date modified":
                        nodeList = IsAscendingSort ? nodeList.OrderBy(item => item, new CompareModifiedDates()).ToList() : nodeList.OrderByDescending(item => item, new CompareModifiedDates()).ToList();
                        break;
                    case "version":
                        nodeList = IsAscendingSort ? nodeList.OrderBy(item => item, new CompareVersions()).ToList() : nodeList.OrderByDescending(item => item, new CompareVersions()).ToList();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, ex));
            }
            return nodeList;
        }

        private List<TreeDetails> SortTreeDetails(List<TreeDetails> nodeList)
        {
            // A null or empty input is returned as is.
            if (nodeList == null || nodeList.Count == 0) return nodeList;
            try
            {
                // Unlike SortColumn, this switches on SortByColumnName itself, so only the four
                // canonical values sort; any other value leaves the list in its incoming order.
                switch (SortByColumnName)
                {
                    case "name":
                        nodeList = IsAscendingSort ? nodeList.OrderBy(item => item, new CompareTreeDetailNames()).ToList() : nodeList.OrderByDescending(item => item, new CompareTreeDetailNames()).ToList();
                        break;
                    case "size":
                        nodeList = IsAscendingSort ? nodeList.OrderBy(item => item, new CompareTreeDetailSizes()).ToList() : nodeList.OrderByDescending(item => item, new CompareTreeDetailSizes()).ToList();
                        break;
                    case "date modified":
                        nodeList = IsAscendingSort ? nodeList.OrderBy(item => item, new CompareTreeDetailModifiedDates()).ToList() : nodeList.OrderByDescending(item => item, new CompareTreeDetailModifiedDates()).ToList();
                        break;
                    case "version":
                        nodeList = IsAscendingSort ? nodeList.OrderBy(item => item, new CompareTreeDetailVersions()).ToList() : nodeList.OrderByDescending(item => item, new CompareTreeDetailVersions()).ToList();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, ex));
            }
            return nodeList;
        }


        public class CompareTreeNodeNames : IComparer<TreeNode>
        {
            public int Compare(TreeNode node1, TreeNode node2)
            {
                try
                {
                    // String.Compare with ignoreCase true compares culture-sensitively and without
                    // regard to case, so "readme.txt" and "README.TXT" are equal. A null node or
                    // Tag throws, and the pair is then treated as equal.
                    return String.Compare(node1.Tag.Name, node2.Tag.Name, true);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public class CompareTreeDetailNames : IComparer<TreeDetails>
        {
            public int Compare(TreeDetails node1, TreeDetails node2)
            {
                try
                {
                    // Same case-insensitive rule as CompareTreeNodeNames, applied to TreeDetails
                    // directly.
                    return String.Compare(node1.Name, node2.Name, true);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public class CompareSizes : IComparer<TreeNode>
        {
            public int Compare(TreeNode node1, TreeNode node2)
            {
                int compare = 0;
                try
                {
                    // A folder on either side makes the pair equal, so sizes only order files
                    // against files.
                    if (node1.Tag.ResType == TreeDetails.ResourceType.Folder || node2.Tag.ResType == TreeDetails.ResourceType.Folder)
                    {
                        return 0;
                    }

                    // Sizes are compared as the numbers Util.GetSizeinBytes returns for the
                    // FormattedSize text, not as strings; equal values leave compare at 0.
                    if (Util.GetSizeinBytes(node1.Tag.FormattedSize) > Util.GetSizeinBytes(node2.Tag.FormattedSize)) //compare two sizes in bytes
                    {
                        compare = 1;
                    }
                    else if (Util.GetSizeinBytes(node1.Tag.FormattedSize) < Util.GetSizeinBytes(node2.Tag.FormattedSize))
                    {
                        compare = -1;
                    }
                }
                catch { }
                return compare;
            }
        }

        public class CompareTreeDetailSizes : IComparer<TreeDetails>
        {
            public int Compare(TreeDetails node1, TreeDetails node2)
            {
                int compare = 0;
                try
                {
                    // Same folder rule as CompareSizes.
                    if (node1.ResType == TreeDetails.ResourceType.Folder || node2.ResType == TreeDetails.ResourceType.Folder)
                    {
                        return 0;
                    }

                    if (Util.GetSizeinBytes(node1.FormattedSize) > Util.GetSizeinBytes(node2.FormattedSize)) //compare two sizes in bytes
                    {
                        compare = 1;
                    }
                    else if (Util.GetSizeinBytes(node1.FormattedSize) < Util.GetSizeinBytes(node2.FormattedSize))
                    {
                        compare = -1;
                    }
                }
                catch { }
                return compare;
            }
        }

        public class CompareModifiedDates : IComparer<TreeNode>
        {
            public int Compare(TreeNode node1, TreeNode node2)
            {
                try
                {
                    // DateTime.Parse reads ModifiedDate using the current culture's formats; text
                    // it cannot parse throws, and the pair counts as equal.
                    DateTime nodeFile1 = DateTime.Parse(node1.Tag.ModifiedDate);
                    return nodeFile1.CompareTo(DateTime.Parse(node2.Tag.ModifiedDate));
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public class CompareTreeDetailModifiedDates : IComparer<TreeDetails>
        {
            public int Compare(TreeDetails node1, TreeDetails node2)
            {
                try
                {
                    // Same parsing rule as CompareModifiedDates.
                    DateTime nodeFile1 = DateTime.Parse(node1.ModifiedDate);
                    return nodeFile1.CompareTo(DateTime.Parse(node2.ModifiedDate));
                }

                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public class CompareVersions : IComparer<TreeNode>
        {
            public int Compare(TreeNode node1, TreeNode node2)
            {
                int compare;
                try
                {
                    // Versions are compared as integers, so "10" sorts after "9", where a text
                    // comparison would put it first. A non-numeric or out-of-range version throws,
                    // and the pair is then treated as equal.
                    compare = Int32.Parse(node1.Tag.Version);
                    compare = compare.CompareTo(Int32.Parse(node2.Tag.Version));
                    return compare;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        public class CompareTreeDetailVersions : IComparer<TreeDetails>
        {
            public int Compare(TreeDetails node1, TreeDetails node2)
            {
                int compare;
                try
                {
                    // Same integer rule as CompareVersions.
                    compare = Int32.Parse(node1.Version);
                    compare = compare.CompareTo(Int32.Parse(node2.Version));
                    return compare;
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }
        #endregion

        #region Public methods
        internal void HandleKeyPressed(Key key)
        {
            // InvalidOperationException is swallowed without logging; any other exception is
            // logged.
            try
            {
                // ToCharString maps the key to the text to match; keys that yield no text are
                // ignored.
                var character = key.ToCharString();
                if (string.IsNullOrEmpty(character)) return;

                TreeNode selected = _treeList.SelectedItem as TreeNode;
                // IndexOf gives -1 when nothing is selected, so the forward search then starts at
                // item 0.
                int currentSelectedIndex = _treeList.Items.IndexOf(selected);
                // The first pass runs from the item after the selection to the end of the visible
                // items.
                for (int i = currentSelectedIndex + 1; i < _treeList.Items.Count; i++)
                {
                    TreeNode tn = _treeList.Items[i] as TreeNode;
                    if (tn == null) continue;

                    // OrdinalIgnoreCase matches the start of Name without regard to case or
                    // culture.
                    if (tn.Tag.Name.StartsWith(character, StringComparison.OrdinalIgnoreCase))
                    {
                        _treeList.ScrollIntoView(_treeList.Items[i]);
                        _treeList.SelectedItem = tn;
                        return;
                    }
                }

                // The wrap-around pass starts at item 1 and stops before the selected item, so
                // item 0 is reached only by the first pass when nothing is selected. If the
                // selection is the only match, it stays selected. Example: with items A(0), Bx(1),
                // C(2), By(3) and By selected, pressing B finds nothing after item 3, then finds
                // Bx at item 1; pressing B again moves forward to By.
                for (int i = 1; i < currentSelectedIndex; i++)
                {
                    TreeNode tn = _treeList.Items[i] as TreeNode;
                    if (tn == null) continue;

                    if (tn.Tag.Name.StartsWith(character, StringComparison.OrdinalIgnoreCase))
                    {
                        _treeList.ScrollIntoView(_treeList.Items[i]);
                        _treeList.SelectedItem = tn;
                        return;
                    }
                }
            }
            catch (InvalidOperationException) { }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, ex));
            }
        }

        /// <summary>
        /// Getting required columns for gridview
        /// </summary>
        private static Dictionary<string, string> keyValuePairs = new Dictionary<string, string>()
        {
            {
                LocalizationUtility.GetLocalizationString("MAINUI_BCKUPSET_HEADER_DATEMODIFIED").ToLowerInvariant(),
                "date modified"
            },
            {
                LocalizationUtility.GetLocalizationString("LBL_MAINUI_VERSION").ToLowerInvariant(),
                "version"
            },
            {
                LocalizationUtility.GetLocalizationString("MAINUI_BCKUPSET_HEADER_SIZE").ToLowerInvariant(),
                "size"
            },
            {
                LocalizationUtility.GetLocalizationString("LBLNAME").ToLowerInvariant(),
                "name"
            }
        };

        #endregion
    }
}
