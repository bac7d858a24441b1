using System.Drawing;
using System.Windows.Forms;
using TreeView.Controls.Tree;
using TreeView.Controls.Tree.NodeControls;
using UserControls.Utility;

namespace Client.TreeViews
{
    /// <summary>
    /// A tree of folders and files with check boxes and the columns Name, Size, Version and
    /// Date modified, shown by the items' properties (BaseItem); the window sets its model.
    /// NodeControls: 0 check box, 1 name, 2 size, 3 date, 4 version.
    /// </summary>
    public class TreeControl : UserControl
    {
        public TreeViewAdv m_treeViewAdv;

        public TreeControl()
        {
            m_treeViewAdv = new TreeViewAdv();
            m_treeViewAdv.Dock = DockStyle.Fill;
            m_treeViewAdv.UseColumns = true;
            m_treeViewAdv.BackColor = Color.White;

            TreeColumn name = new TreeColumn(LocalizationUtility.GetLocalizationString("SYNC_LV_COL_NAME"), 300);
            TreeColumn size = new TreeColumn(LocalizationUtility.GetLocalizationString("MSG_CONT_BKPSET_SIZE"), 90);
            TreeColumn version = new TreeColumn(LocalizationUtility.GetLocalizationString("MAINUI_BCKUPSET_HEADER_VERSION"), 60);
            TreeColumn date = new TreeColumn(LocalizationUtility.GetLocalizationString("MSG_CONT_BKPSET_DATEMODIFIED"), 150);
            m_treeViewAdv.Columns.Add(name);
            m_treeViewAdv.Columns.Add(size);
            m_treeViewAdv.Columns.Add(version);
            m_treeViewAdv.Columns.Add(date);

            m_treeViewAdv.NodeControls.Add(new NodeCheckBox { DataPropertyName = "IsChecked", ParentColumn = name });
            m_treeViewAdv.NodeControls.Add(new NodeTextBox { DataPropertyName = "Name", ParentColumn = name });
            m_treeViewAdv.NodeControls.Add(new NodeTextBox { DataPropertyName = "Size", ParentColumn = size });
            m_treeViewAdv.NodeControls.Add(new NodeTextBox { DataPropertyName = "Date", ParentColumn = date });
            m_treeViewAdv.NodeControls.Add(new NodeTextBox { DataPropertyName = "Version", ParentColumn = version });
            Controls.Add(m_treeViewAdv);
        }
    }
}
