using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using UserControls.Utility;

namespace UserControls
{
    /// <summary>
    /// A details list (m_ListViewControl) with a "select all" check box over its first column,
    /// sorting by a clicked column (IsSorting), columns that share out the width as the control
    /// is resized (EnableDynamicColumns), and Search_Cache, the checked state of every item by
    /// its text, kept up to date by m_ListViewControl_ItemChecked.
    /// </summary>
    public class ListViewControl : UserControl
    {
        public ListView m_ListViewControl;
        public CheckBox chk_Selectall;

        /// <summary>
        /// Checked state of each item by its text, including items no longer shown.
        /// </summary>
        public Dictionary<string, bool> Search_Cache = new Dictionary<string, bool>();

        private int sortColumn = -1;
        private SortOrder sortOrder = SortOrder.None;
        private bool settingAll;
        private bool listHasCheckBoxes;

        public ListViewControl()
        {
            m_ListViewControl = new ListView();
            chk_Selectall = new CheckBox();
            SuspendLayout();
            m_ListViewControl.Dock = DockStyle.Fill;
            m_ListViewControl.View = View.Details;
            m_ListViewControl.FullRowSelect = true;
            // The lists are checked by default (the version and computer lists turn it off).
            m_ListViewControl.CheckBoxes = true;
            m_ListViewControl.BorderStyle = BorderStyle.None;
            m_ListViewControl.Name = "m_ListViewControl";
            m_ListViewControl.ItemChecked += m_ListViewControl_ItemChecked;
            m_ListViewControl.ColumnClick += m_ListViewControl_ColumnClick;
            m_ListViewControl.MouseMove += (s, e) => OnMouseMove(e);
            m_ListViewControl.MouseClick += (s, e) => OnMouseClick(e);
            m_ListViewControl.MouseDoubleClick += (s, e) => OnMouseDoubleClick(e);

            chk_Selectall.Name = "chk_Selectall";
            chk_Selectall.Size = new Size(15, 15);
            chk_Selectall.Location = new Point(5, 4);
            chk_Selectall.BackColor = Color.Transparent;
            chk_Selectall.Visible = false;
            chk_Selectall.Click += chk_Selectall_Click;

            Controls.Add(chk_Selectall);
            Controls.Add(m_ListViewControl);
            chk_Selectall.BringToFront();
            Name = "ListViewControl";
            Size = new Size(300, 200);
            ResumeLayout(false);
        }

        /// <summary>
        /// State of the select-all box; setting it checks or unchecks every item.
        /// </summary>
        public bool ChkSelectAll
        {
            get { return chk_Selectall.Checked; }
            set
            {
                chk_Selectall.Checked = value;
                SetAllChecked(value);
            }
        }

        public bool EnableDynamicColumns { get; set; }

        public bool IsSorting { get; set; }

        private bool versionColumn;

        /// <summary>
        /// Whether the search results carry a version column (accounts with file versions).
        /// Setting it gives the list the columns the search fills: name, the version (when
        /// true), size and date modified.
        /// </summary>
        public bool VersionColumn
        {
            get { return versionColumn; }
            set
            {
                versionColumn = value;
                m_ListViewControl.Columns.Clear();
                m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("SYNC_LV_COL_NAME"), 300);
                if (value)
                    m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("MAINUI_BCKUPSET_HEADER_VERSION"), 60);
                m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("MSG_CONT_BKPSET_SIZE"), 90);
                m_ListViewControl.Columns.Add(LocalizationUtility.GetLocalizationString("MSG_CONT_BKPSET_DATEMODIFIED"), 150);
            }
        }

        protected override void OnContextMenuStripChanged(EventArgs e)
        {
            m_ListViewControl.ContextMenuStrip = ContextMenuStrip;
            base.OnContextMenuStripChanged(e);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            m_ListViewControl.Font = Font;
            base.OnFontChanged(e);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // The select-all box shows when the list gets check boxes and hides when it loses them;
            // in between callers may show or hide it themselves.
            if (m_ListViewControl.CheckBoxes != listHasCheckBoxes)
            {
                listHasCheckBoxes = m_ListViewControl.CheckBoxes;
                chk_Selectall.Visible = listHasCheckBoxes;
            }
            if (EnableDynamicColumns)
                FitColumns();
        }

        /// <summary>
        /// Shares the list's width among the columns in proportion to their present widths.
        /// </summary>
        private void FitColumns()
        {
            int total = 0;
            foreach (ColumnHeader column in m_ListViewControl.Columns)
                total += Math.Max(1, column.Width);
            int available = m_ListViewControl.ClientSize.Width - 2;
            if (total <= 0 || available <= 0)
                return;
            int used = 0;
            for (int i = 0; i < m_ListViewControl.Columns.Count; i++)
            {
                ColumnHeader column = m_ListViewControl.Columns[i];
                int width = i == m_ListViewControl.Columns.Count - 1 ? available - used : Math.Max(1, column.Width) * available / total;
                column.Width = Math.Max(20, width);
                used += column.Width;
            }
        }

        private void chk_Selectall_Click(object sender, EventArgs e)
        {
            SetAllChecked(chk_Selectall.Checked);
        }

        private void SetAllChecked(bool value)
        {
            if (!m_ListViewControl.CheckBoxes)
                return;
            settingAll = true;
            try
            {
                m_ListViewControl.BeginUpdate();
                foreach (ListViewItem item in m_ListViewControl.Items)
                    item.Checked = value;
            }
            finally
            {
                m_ListViewControl.EndUpdate();
                settingAll = false;
            }
        }

        /// <summary>
        /// Records an item's checked state in Search_Cache and keeps the select-all box in step
        /// (checked only when every item is).
        /// </summary>
        public void m_ListViewControl_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (e.Item == null)
                return;
            Search_Cache[e.Item.Text] = e.Item.Checked;
            if (!settingAll)
                chk_Selectall.Checked = m_ListViewControl.Items.Count > 0 && m_ListViewControl.CheckedItems.Count == m_ListViewControl.Items.Count;
        }

        private void m_ListViewControl_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            if (!IsSorting)
                return;
            if (e.Column == sortColumn)
                sortOrder = sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            else
            {
                sortColumn = e.Column;
                sortOrder = SortOrder.Ascending;
            }
            m_ListViewControl.ListViewItemSorter = new ItemComparer(sortColumn, sortOrder);
            m_ListViewControl.Sort();
        }

        /// <summary>
        /// Orders items by the text of one column, numbers by value.
        /// </summary>
        private class ItemComparer : IComparer
        {
            private readonly int column;
            private readonly SortOrder order;

            public ItemComparer(int column, SortOrder order)
            {
                this.column = column;
                this.order = order;
            }

            public int Compare(object x, object y)
            {
                string a = Text((ListViewItem)x), b = Text((ListViewItem)y);
                double da, db;
                int result = double.TryParse(a, out da) && double.TryParse(b, out db)
                    ? da.CompareTo(db)
                    : string.Compare(a, b, StringComparison.CurrentCultureIgnoreCase);
                return order == SortOrder.Descending ? -result : result;
            }

            private string Text(ListViewItem item)
            {
                return column < item.SubItems.Count ? item.SubItems[column].Text : string.Empty;
            }
        }
    }
}
