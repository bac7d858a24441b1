using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using AdvanceBackup;
using Backup.Forms;
using Client.TreeViews;
using Client.Utility;
using GarviNix.Utility;
using TreeView.Controls.Tree;

namespace Client.Forms
{
    public partial class Main_UI
    {
        /// <summary>
        /// Offers the account's computers to a new computer (AdoptPCHome): adopt one of them,
        /// or create a new location. True when the user went through with one of the two.
        /// </summary>
        public bool AdoptPC(List<ComboBoxItemDeviceID> deviceIDNodes)
        {
            try
            {
                using (AdoptPCHome adoptHome = new AdoptPCHome())
                {
                    adoptHome.FillPCDetails(deviceIDNodes);
                    return adoptHome.ShowDialog(this) == DialogResult.Yes;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("AdoptPC: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Files dragged out of the restore tree were dropped in a folder: they are restored there.
        /// </summary>
        private void WatcherSystem_StartDragDropRestore(string sTargetPath)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => WatcherSystem_StartDragDropRestore(sTargetPath)));
                return;
            }
            if (!bIsDragDropRestore)
                return;
            bIsDragDropRestore = false;
            UserDetails.GetUserDetailsObj().sDragDropTarget = sTargetPath;
            if (TVControl.EnumRstSet.Count == 0)
                return;
            bDoDragDropRestore = true;
            GlobalOperation globalOp = new GlobalOperation();
            new Util(globalOp.sAppPath, globalOp.sEXEPath).WriteintoUTF8file(globalOp.sAppPath + IBCOMMON + "\\" + globalOp.sUsername, "DragDropRestoreSet.txt",
                string.Join(Environment.NewLine, TVControl.EnumRstSet.ConvertAll(Util.ConvertToUnixPath)), true);
            btnRestoreNow_Click(this, EventArgs.Empty);
        }

        /// <summary>
        /// A check box of the restore tree was clicked: the mark goes down to the folder's items
        /// and up to its parents, and the restore set (the list beside the tree and its file)
        /// follows the checked paths.
        /// </summary>
        private void NodeCheck(object sender, TreeNodeAdvMouseEventArgs e)
        {
            try
            {
                BaseItem item = e.Node == null ? null : e.Node.Tag as BaseItem;
                if (item == null || item is ExpanderItem)
                    return;
                TVControl.SetCheckState(e.Node, item.IsChecked == CheckState.Checked ? CheckState.Checked : CheckState.Unchecked);
                TVControl.ParentCheck(e.Node);
                if (_treeView_Remote.Root.Children.Count > 0)
                    TVControl.EnumRstSetTmp = TVControl.EnumRstSet = TVControl.DeleteTreeNodes(_treeView_Remote.Root.Children[0], true);
                Sch_LV_Restoreset.BeginUpdate();
                Sch_LV_Restoreset.Items.Clear();
                foreach (string path in TVControl.EnumRstSet)
                    Sch_LV_Restoreset.Items.Add(new ListViewItem(path, path.EndsWith("/") ? 1 : 0));
                Sch_LV_Restoreset.EndUpdate();
                lbl_WaterMarkRstset_Mainfrm.Visible = Sch_LV_Restoreset.Items.Count == 0;
                TVControl.SaveRestoreSet(IsLocalTreeview, IsTrashSearch, IsSnapshotSearch);
                _treeView_Remote.Invalidate();
            }
            catch (Exception ex)
            {
                Write_Trace("NodeCheck: " + ex.Message);
            }
        }

        /// <summary>A node was clicked: it becomes the one the menus act on.</summary>
        private void NodeMouseClick(object sender, TreeNodeAdvMouseEventArgs e)
        {
            if (e.Node != null)
                _treeView_Remote.SelectedNode = e.Node;
        }

        /// <summary>A folder was opened: its new items take the marks of the restore set.</summary>
        private void _treeView_Expanded(object sender, TreeViewAdvEventArgs e)
        {
            try
            {
                BaseItem item = e.Node == null ? null : e.Node.Tag as BaseItem;
                if (item == null)
                    return;
                foreach (TreeNodeAdv child in e.Node.Children)
                    TVControl.TraverseRestoreColtree(child, ref TVControl.EnumRstSet, ref TVControl.EnumRstSetTmp);
                _treeView_Remote.Invalidate();
            }
            catch (Exception ex)
            {
                Write_Trace("_treeView_Expanded: " + ex.Message);
            }
        }

        /// <summary>A column header was clicked: the tree is sorted by it, the other way each click.</summary>
        private void _treeView_ColumnClicked(object sender, TreeColumnEventArgs e)
        {
            TreeColumn column = e.Column;
            if (column == null || !column.Sortable)
                return;
            column.SortOrder = column.SortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            _treeView_Remote.SortedColumn = column;
            _treeView_Remote.FullUpdate();
        }

        /// <summary>The server backup tab opened another screen.</summary>
        private void advancedBackup1_Navigated(AdvanceScreen screen)
        {
            pnl_AdvBkpVersions.Visible = !advancedBackup1.IsHomeScreenVisible;
        }

        private void advancedBackup1_VersionInfoVisibleChanged(object sender, VersionInfoArgs e)
        {
            pnl_AdvBkpVersions.Visible = e.Visible;
        }

        /// <summary>The versions a time-machine restore offers (4 to 10 most recent).</summary>
        private void bindVersionDetailToComboTimeMachineRst()
        {
            mnuTimeMachineRstVersionsCombo.ComboBox.BindingContext = this.BindingContext;
            mnuTimeMachineRstVersionsCombo.ComboBox.DataSource = null;
            mnuTimeMachineRstVersionsCombo.ComboBox.DataSource = VersionDetailsLst;
            mnuTimeMachineRstVersionsCombo.ComboBox.DisplayMember = "VersionString";
            mnuTimeMachineRstVersionsCombo.ComboBox.ValueMember = "VersionIndex";
            mnuTimeMachineRstVersionsCombo.SelectedIndex = -1;
        }

        /// <summary>
        /// The outline of a picture's drawn part (its pixels that are not transparent), for the
        /// visual-help pictures' shaped regions.
        /// </summary>
        private GraphicsPath Transparent(Image image)
        {
            GraphicsPath path = new GraphicsPath();
            Bitmap bitmap = new Bitmap(image);
            for (int y = 0; y < bitmap.Height; y++)
            {
                int start = -1;
                for (int x = 0; x <= bitmap.Width; x++)
                {
                    bool opaque = x < bitmap.Width && bitmap.GetPixel(x, y).A > 0;
                    if (opaque && start < 0)
                        start = x;
                    else if (!opaque && start >= 0)
                    {
                        path.AddRectangle(new Rectangle(start, y, x - start, 1));
                        start = -1;
                    }
                }
            }
            bitmap.Dispose();
            return path;
        }
    }
}

namespace Client.Forms
{
    /// <summary>The restore tab's sources, as the tree-type list holds them.</summary>
    public static class Restore
    {
        public enum Item_ROOT
        {
            MyComputer = 0,
            LocalFiles = 1
        }
    }
}
