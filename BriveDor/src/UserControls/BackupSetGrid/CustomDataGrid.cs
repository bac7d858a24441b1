using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Utility;
using GarviNix;
using GarviNix.MFTEnumeration;
using GarviNix.Utility;
using UserControls.Utility;

namespace UserControls
{
    /// <summary>
    /// The backup set grid: the set's files and folders (Items, one row each in PathCollection)
    /// with their size and file count. Items can be added (dropped on the grid, or by the host
    /// through Items) and removed (context menu, Delete key); each change raises ItemsChanged and
    /// BackupSetGridChanged with what changed, then the sizes are worked out in the background
    /// (BackupSetSizeChanged) unless the host supplies them (RefreshItems, SizeCalculationStopped).
    /// A locked set (remote management) can't be changed.
    /// </summary>
    public class CustomDataGrid : UserControl
    {
        private readonly ListView lvwItems;
        private readonly BackgroundWorker sizeWorker;
        private ExtendedList<string> items;
        private readonly List<FileDetails> pathCollection = new List<FileDetails>();
        private ContextMenuStrip mnuGrid;
        private ToolStripMenuItem mnuAdd, mnuRemoveSelected, mnuRemoveAll, mnuArchiveCleanup;
        private bool restartSizeCalculation;

        public event EventHandler ItemsChanging;
        public event EventHandler ItemsChanged;
        public event EventHandler ItemsRemoveComplete;
        public event EventHandler<CompletedEventArgs> AllowChangeBackupSet;
        public event EventHandler<BackupSetGridChangedEventArgs> BackupSetGridChanged;
        public event EventHandler<BackupSetSizeChangedEventArgs> BackupSetSizeChanged;
        public event EventHandler<PermissionDeniedBackupSetAddedEventArgs> PermissionDeniedBackupSetAdded;
        public event EventHandler<ArchiveCleanupEventArgs> ArchiveCleanupClicked;
        public event MouseEventHandler DataGridMouseDown;
        public event EventHandler DataGridClicked;

        public CustomDataGrid()
        {
            lvwItems = new ListView();
            sizeWorker = new BackgroundWorker();
            SuspendLayout();
            lvwItems.Dock = DockStyle.Fill;
            lvwItems.View = View.Details;
            lvwItems.FullRowSelect = true;
            lvwItems.HideSelection = false;
            lvwItems.AllowDrop = true;
            lvwItems.Name = "lvwItems";
            lvwItems.Columns.Add("NAME", "Name", 320);
            lvwItems.Columns.Add("SIZE", "Size", 100, HorizontalAlignment.Right, -1);
            lvwItems.Columns.Add("FILES", LocalizationUtility.GetLocalizedMessage("FILES"), 80, HorizontalAlignment.Right, -1);
            lvwItems.MouseDown += (s, e) => { if (DataGridMouseDown != null) DataGridMouseDown(this, e); };
            lvwItems.MouseClick += lvwItems_MouseClick;
            lvwItems.KeyDown += lvwItems_KeyDown;
            lvwItems.DragEnter += (s, e) => e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) && !IsLocked ? DragDropEffects.Copy : DragDropEffects.None;
            lvwItems.DragDrop += lvwItems_DragDrop;
            lvwItems.Resize += (s, e) => FitColumns();

            sizeWorker.WorkerSupportsCancellation = true;
            sizeWorker.DoWork += sizeWorker_DoWork;
            sizeWorker.RunWorkerCompleted += sizeWorker_RunWorkerCompleted;

            Controls.Add(lvwItems);
            Name = "CustomDataGrid";
            Size = new Size(500, 250);
            ResumeLayout(false);
            Items = new ExtendedList<string>();
        }

        #region Properties

        public string UserName { get; set; }
        public string BACKUPSET_NAME { get; set; }

        /// <summary>
        /// The account keeps each item under its full source path on the server.
        /// </summary>
        public bool IsMirrorPath { get; set; }

        public BackupSetType SelectedBackupSetType { get; set; }
        public bool IsOnlineBackupDataGrid { get; set; }
        public bool IsLocalBackupDataGrid { get; set; }
        public bool IsMappedDriveDataGrid { get; set; }
        public bool IsOnlineBackupSetLocked { get; set; }
        public bool IsLocalBackupSetLocked { get; set; }

        /// <summary>
        /// The set is taken by an advanced (server) backup of the same kind.
        /// </summary>
        public bool IsAdvancedBackup { get; set; }
        public bool IsAdvancedLocalBackup { get; set; }

        /// <summary>
        /// Set when the last items added lay on a mapped network drive (online grid); the host
        /// moves them to the mapped-drive set and clears it.
        /// </summary>
        public bool IsMappedDrivePasted { get; set; }

        /// <summary>
        /// Offers archive clean-up of the selected items in the context menu.
        /// </summary>
        public bool DisplayArchiveCleanup { get; set; }

        private bool sizeCalculationStopped;

        /// <summary>
        /// The host supplies the sizes (enumeration statistics): the grid does not work them out.
        /// </summary>
        public bool SizeCalculationStopped
        {
            get { return sizeCalculationStopped; }
            set
            {
                sizeCalculationStopped = value;
                if (value && sizeWorker.IsBusy)
                    sizeWorker.CancelAsync();
            }
        }

        /// <summary>
        /// Sizes are being worked out.
        /// </summary>
        public bool IsBusy
        {
            get { return sizeWorker.IsBusy; }
        }

        public List<FileDetails> PathCollection
        {
            get { return pathCollection; }
        }

        /// <summary>
        /// The set's items. Setting the list loads it (no change events); changes made to it
        /// afterwards are changes of the set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExtendedList<string> Items
        {
            get { return items; }
            set
            {
                if (items != null)
                    Unsubscribe(items);
                items = value ?? new ExtendedList<string>();
                Subscribe(items);
                pathCollection.Clear();
                foreach (string path in items)
                    pathCollection.Add(new FileDetails(path));
                ShowRows();
                StartSizeCalculation();
            }
        }

        private bool IsLocked
        {
            get { return (IsOnlineBackupDataGrid && IsOnlineBackupSetLocked) || (IsLocalBackupDataGrid && IsLocalBackupSetLocked); }
        }

        #endregion

        private void Subscribe(ExtendedList<string> list)
        {
            list.ItemAdded += Items_ItemAdded;
            list.ItemRangeAdded += Items_ItemRangeAdded;
            list.ItemRemoved += Items_ItemRemoved;
            list.ItemRangeRemoved += Items_ItemRangeRemoved;
            list.ItemsCleared += Items_ItemsCleared;
        }

        private void Unsubscribe(ExtendedList<string> list)
        {
            list.ItemAdded -= Items_ItemAdded;
            list.ItemRangeAdded -= Items_ItemRangeAdded;
            list.ItemRemoved -= Items_ItemRemoved;
            list.ItemRangeRemoved -= Items_ItemRangeRemoved;
            list.ItemsCleared -= Items_ItemsCleared;
        }

        private void Items_ItemAdded(object sender, ListChangedEventArgs<string> e)
        {
            // ItemAdded comes before the item is stored: handle it once the call returns.
            BeginInvokeIfCreated(() => OnItemsAdded(new List<string> { e.item }));
        }

        private void Items_ItemRangeAdded(object sender, ListChangedEventArgs<string> e)
        {
            OnItemsAdded(e.collection.ToList());
        }

        private void Items_ItemRemoved(object sender, ListChangedEventArgs<string> e)
        {
            OnItemsRemoved(new List<string> { e.item });
        }

        private void Items_ItemRangeRemoved(object sender, ListChangedEventArgs<string> e)
        {
            OnItemsRemoved(e.collection.ToList());
        }

        /// <summary>
        /// Clearing the list is the host's reload of the set (BackupCntrl.LoadBackupSet clears it
        /// before reading the set again), as replacing Items is: no user change, so nothing is
        /// reported for saving — the set on disk would be emptied before it is read.
        /// </summary>
        private void Items_ItemsCleared(object sender, EventArgs e)
        {
            pathCollection.Clear();
            ShowRows();
            StartSizeCalculation();
        }

        private void BeginInvokeIfCreated(Action action)
        {
            if (IsHandleCreated)
                BeginInvoke(action);
            else
                action();
        }

        private void OnItemsAdded(List<string> added)
        {
            if (ItemsChanging != null)
                ItemsChanging(this, EventArgs.Empty);
            bool allowed = !IsLocked;
            if (AllowChangeBackupSet != null)
                AllowChangeBackupSet(this, new CompletedEventArgs(allowed));
            if (!allowed)
            {
                Unsubscribe(items);
                items.RemoveRange(added);
                Subscribe(items);
                return;
            }
            foreach (string path in added)
            {
                if (!pathCollection.Any(p => p.Path == path))
                    pathCollection.Add(new FileDetails(path));
            }
            IsMappedDrivePasted = IsOnlineBackupDataGrid && added.Any(IsOnNetworkDrive);
            ShowRows();

            List<string> denied = added.Where(path => !CanRead(path)).ToList();
            if (denied.Count > 0 && PermissionDeniedBackupSetAdded != null)
                PermissionDeniedBackupSetAdded(this, new PermissionDeniedBackupSetAddedEventArgs(denied));
            if (ItemsChanged != null)
                ItemsChanged(this, EventArgs.Empty);
            if (BackupSetGridChanged != null)
                BackupSetGridChanged(this, new BackupSetGridChangedEventArgs(BackupSetChangeType.Added, added));
            StartSizeCalculation();
        }

        private void OnItemsRemoved(List<string> removed)
        {
            pathCollection.RemoveAll(p => removed.Contains(p.Path));
            ShowRows();
            if (ItemsChanged != null)
                ItemsChanged(this, EventArgs.Empty);
            if (BackupSetGridChanged != null)
                BackupSetGridChanged(this, new BackupSetGridChangedEventArgs(BackupSetChangeType.Removed, removed));
            if (ItemsRemoveComplete != null)
                ItemsRemoveComplete(this, EventArgs.Empty);
            CalculateBackupsetSize();
        }

        private static bool IsOnNetworkDrive(string path)
        {
            try
            {
                string root = Path.GetPathRoot(path);
                return !string.IsNullOrEmpty(root) && (root.StartsWith("\\\\") || new DriveInfo(root).DriveType == DriveType.Network);
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        private static bool CanRead(string path)
        {
            try
            {
                if (Directory.Exists(path))
                    Directory.GetFileSystemEntries(path);
                else if (File.Exists(path))
                    File.Open(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite).Dispose();
                return true;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
            catch (IOException)
            {
                return true;
            }
        }

        private void ShowRows()
        {
            lvwItems.BeginUpdate();
            try
            {
                lvwItems.Items.Clear();
                foreach (FileDetails file in pathCollection)
                {
                    ListViewItem row = new ListViewItem(file.Path);
                    row.SubItems.Add(file.Size);
                    row.SubItems.Add(file.Count);
                    row.Tag = file;
                    lvwItems.Items.Add(row);
                }
            }
            finally
            {
                lvwItems.EndUpdate();
            }
            FitColumns();
        }

        /// <summary>
        /// Shows the rows' sizes again (after PathCollection entries were changed).
        /// </summary>
        public override void Refresh()
        {
            foreach (ListViewItem row in lvwItems.Items)
            {
                FileDetails file = (FileDetails)row.Tag;
                row.SubItems[1].Text = file.Size;
                row.SubItems[2].Text = file.Count;
            }
            base.Refresh();
        }

        private void FitColumns()
        {
            int rest = lvwItems.ClientSize.Width - lvwItems.Columns[1].Width - lvwItems.Columns[2].Width - 4;
            if (rest > 100)
                lvwItems.Columns[0].Width = rest;
        }

        /// <summary>
        /// Adds the context menu: add, remove selected, remove all and, when offered, archive
        /// clean-up of the selected items. Without editable only archive clean-up is offered.
        /// </summary>
        public void AddContextMenu(bool editable)
        {
            if (mnuGrid == null)
            {
                mnuGrid = new ContextMenuStrip();
                mnuAdd = new ToolStripMenuItem("Add files / folders", null, (s, e) => RaiseDataGridClicked());
                mnuRemoveSelected = new ToolStripMenuItem(LocalizationUtility.GetLocalizedMessage("MSG_DEL_SEL_ITEM").Trim(), null, (s, e) => RemoveSelected());
                mnuRemoveAll = new ToolStripMenuItem(LocalizationUtility.GetLocalizedMessage("MSG_DEL_ALL_ITEM"), null, (s, e) => RemoveAll());
                mnuArchiveCleanup = new ToolStripMenuItem(LocalizationUtility.GetLocalizedMessage("MSG_LOG_OPTYPE_8"), null, (s, e) => RaiseArchiveCleanup());
                mnuGrid.Items.AddRange(new ToolStripItem[] { mnuAdd, mnuRemoveSelected, mnuRemoveAll, mnuArchiveCleanup });
                mnuGrid.Opening += mnuGrid_Opening;
                lvwItems.ContextMenuStrip = mnuGrid;
            }
            mnuAdd.Available = mnuRemoveSelected.Available = mnuRemoveAll.Available = editable;
        }

        private void mnuGrid_Opening(object sender, CancelEventArgs e)
        {
            bool selected = lvwItems.SelectedItems.Count > 0;
            // Off the items, the menu the window gives the grid (View Exclusions, Archive Cleanup).
            if (!selected && ContextMenuStrip != null) { e.Cancel = true; ContextMenuStrip.Show(Cursor.Position); return; }
            mnuAdd.Enabled = !IsLocked;
            mnuRemoveSelected.Enabled = selected && !IsLocked;
            mnuRemoveAll.Enabled = pathCollection.Count > 0 && !IsLocked;
            mnuArchiveCleanup.Visible = DisplayArchiveCleanup;
            mnuArchiveCleanup.Enabled = selected;
        }

        private void lvwItems_MouseClick(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && lvwItems.GetItemAt(e.X, e.Y) == null)
                RaiseDataGridClicked();
        }

        /// <summary>
        /// A click on the empty grid: the host lets the user choose items.
        /// </summary>
        private void RaiseDataGridClicked()
        {
            if (DataGridClicked != null)
                DataGridClicked(this, EventArgs.Empty);
        }

        private void lvwItems_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
                RemoveSelected();
        }

        private void lvwItems_DragDrop(object sender, DragEventArgs e)
        {
            string[] dropped = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (dropped == null || IsLocked)
                return;
            List<string> added = dropped.Where(path => !items.Contains(path)).ToList();
            if (added.Count > 0)
                items.AddRange(added);
        }

        private List<string> SelectedPaths()
        {
            return lvwItems.SelectedItems.Cast<ListViewItem>().Select(row => ((FileDetails)row.Tag).Path).ToList();
        }

        private void RemoveSelected()
        {
            List<string> selected = SelectedPaths();
            if (selected.Count == 0 || IsLocked)
                return;
            if (MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_DELETEBKPSET"), selected.Count), string.Empty, MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                items.RemoveRange(selected);
        }

        private void RemoveAll()
        {
            if (pathCollection.Count == 0 || IsLocked)
                return;
            if (MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_DELETE_ALLITEMS"), string.Empty, MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                items.Clear();
        }

        private void RaiseArchiveCleanup()
        {
            List<string> selected = SelectedPaths();
            if (selected.Count > 0 && ArchiveCleanupClicked != null)
                ArchiveCleanupClicked(this, new ArchiveCleanupEventArgs(selected));
        }

        /// <summary>
        /// Shows the enumeration statistics the service keeps for the set: one entry per item, in
        /// the set's order.
        /// </summary>
        public void RefreshItems(object sender, UpdateStatsToMainUIEventArgs e)
        {
            if (e == null || e.stats == null)
                return;
            for (int i = 0; i < pathCollection.Count && i < e.stats.Count; i++)
            {
                Statistics stats = e.stats[i];
                if (stats == null)
                    continue;
                pathCollection[i].Size = stats.Size ?? string.Empty;
                pathCollection[i].Count = stats.Count ?? string.Empty;
            }
            Refresh();
            CalculateBackupsetSize();
        }

        /// <summary>
        /// Forgets the shown sizes and counts (the set's statistics are being worked out anew).
        /// </summary>
        public void ClearPathCollection()
        {
            foreach (FileDetails file in pathCollection)
                file.Size = file.Count = string.Empty;
            Refresh();
        }

        /// <summary>
        /// Adds up the rows' sizes and reports the set's total (BackupSetSizeChanged).
        /// </summary>
        public void CalculateBackupsetSize()
        {
            long total = pathCollection.Sum(file => Util.GetSizeinBytes(file.Size));
            if (BackupSetSizeChanged != null)
                BackupSetSizeChanged(this, new BackupSetSizeChangedEventArgs(BACKUPSET_NAME, Util.FormatSize(total)));
        }

        private void StartSizeCalculation()
        {
            if (SizeCalculationStopped || pathCollection.Count == 0)
                return;
            if (sizeWorker.IsBusy)
            {
                restartSizeCalculation = true;
                sizeWorker.CancelAsync();
                return;
            }
            Cursor = Cursors.WaitCursor;
            sizeWorker.RunWorkerAsync(pathCollection.Where(f => string.IsNullOrEmpty(f.Size)).Select(f => f.Path).ToList());
        }

        /// <summary>
        /// Size and file count of each path: a file's length, or the sum over a folder's tree
        /// (unreadable folders are skipped).
        /// </summary>
        private void sizeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            Dictionary<string, KeyValuePair<long, long>> result = new Dictionary<string, KeyValuePair<long, long>>();
            foreach (string path in (List<string>)e.Argument)
            {
                long size = 0, count = 0;
                if (File.Exists(path))
                {
                    size = new FileInfo(path).Length;
                    count = 1;
                }
                else if (Directory.Exists(path))
                {
                    Stack<string> folders = new Stack<string>();
                    folders.Push(path);
                    while (folders.Count > 0)
                    {
                        if (sizeWorker.CancellationPending)
                        {
                            e.Cancel = true;
                            return;
                        }
                        string folder = folders.Pop();
                        try
                        {
                            foreach (string file in Directory.GetFiles(folder))
                            {
                                size += new FileInfo(file).Length;
                                count++;
                            }
                            foreach (string child in Directory.GetDirectories(folder))
                                folders.Push(child);
                        }
                        catch (UnauthorizedAccessException)
                        {
                        }
                        catch (IOException)
                        {
                        }
                    }
                }
                result[path] = new KeyValuePair<long, long>(size, count);
            }
            e.Result = result;
        }

        private void sizeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Cursor = Cursors.Default;
            if (!e.Cancelled && e.Error == null && !SizeCalculationStopped)
            {
                Dictionary<string, KeyValuePair<long, long>> result = (Dictionary<string, KeyValuePair<long, long>>)e.Result;
                foreach (FileDetails file in pathCollection)
                {
                    KeyValuePair<long, long> value;
                    if (result.TryGetValue(file.Path, out value))
                    {
                        file.Size = Util.FormatSize(value.Key);
                        file.Count = value.Value.ToString();
                    }
                }
                Refresh();
                CalculateBackupsetSize();
            }
            if (restartSizeCalculation)
            {
                restartSizeCalculation = false;
                StartSizeCalculation();
            }
        }
    }
}
