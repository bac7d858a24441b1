/*
 * Hosts a Windows Forms CustomTreeView inside this WPF control and keeps its checked paths in the
 * SelectedTreeViewItems dependency property. Static events on BackupViewModel drive the control:
 * some rebuild the tree, some switch exclude mode, and one copies the tree's items back into the
 * property. The tree is created only by TreeView_Loaded, reached through LoadTree or a folder-view
 * check, and each rebuild seeds the new tree from the current selection. Because the events are
 * static, subscriptions are renewed on Loaded and dropped on Unloaded, so a control removed from
 * the visual tree stops receiving them.
 */
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels;
using BriveDor.ViewModels.Backup;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;

namespace DralaTec.CustomControls.TreeView
{
    /// <summary>
    /// Interaction logic for BackupTreeView.xaml
    /// </summary>
    ///
    public partial class BackupTreeView : UserControl
    {
        /// <summary>
        /// Null until TreeView_Loaded first runs, and replaced by a new instance on each later run.
        /// </summary>
        CustomTreeView customTreeView;

        /// <summary>
        /// Exclude mode recorded here so that a tree built later by TreeView_Loaded is created in
        /// the same mode; the set and de-set handlers keep it in step with the live tree.
        /// </summary>
        public bool cansetExclude = false;

        /// <summary>
        /// Captured at construction so that LoadTree can run the rebuild on the thread that created
        /// the control.
        /// </summary>
        private SynchronizationContext uiContext;

        /// <summary>
        /// Host of the current tree, kept so the next rebuild can remove it from the grid and
        /// dispose it.
        /// </summary>
        private WindowsFormsHost treeViewHost;

        public BackupTreeView()
        {
            this.InitializeComponent();
            // Each instance gets its own list, so this control does not write into the single
            // default list held in the property metadata.
            this.SelectedTreeViewItems = new ExtendedList<string>();
            // These are static events, so the control drops them when unloaded and takes them
            // again when loaded.
            this.Loaded += this.BackupTreeView_Loaded;
            this.Unloaded += this.BackupTreeView_Unloaded;
            BackupViewModel.OnCheckingFolderView += ModifyBackupSetViewModel_OnCheckingFolderView;
            BackupViewModel.OnCheckingEntireComputer += ModifyBackupSetViewModel_OnCheckingEntireComputer;
            BackupViewModel.OnSavingTree += ModifyBackupSetViewModel_OnSavingTree;
            BackupViewModel.OnSetExcludeView += ModifyBackupSetViewModel_OnSetExcludeView;
            BackupViewModel.OnLoadTree += BackupViewModel_OnLoadTree;
            
            this.uiContext = SynchronizationContext.Current;
        }

        private void BackupTreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // Removing first keeps each handler subscribed exactly once: the constructor has
            // already added them before the first Loaded, and Loaded can fire again after an
            // Unloaded.
            this.BackupTreeView_Unloaded(sender, e);
            BackupViewModel.OnCheckingFolderView += ModifyBackupSetViewModel_OnCheckingFolderView;
            BackupViewModel.OnCheckingEntireComputer += ModifyBackupSetViewModel_OnCheckingEntireComputer;
            BackupViewModel.OnSavingTree += ModifyBackupSetViewModel_OnSavingTree;
            BackupViewModel.OnSetExcludeView += ModifyBackupSetViewModel_OnSetExcludeView;
            BackupViewModel.OnLoadTree += BackupViewModel_OnLoadTree;
        }

        private void BackupTreeView_Unloaded(object sender, RoutedEventArgs e)
        {
            BackupViewModel.OnCheckingFolderView -= ModifyBackupSetViewModel_OnCheckingFolderView;
            BackupViewModel.OnCheckingEntireComputer -= ModifyBackupSetViewModel_OnCheckingEntireComputer;
            BackupViewModel.OnSavingTree -= ModifyBackupSetViewModel_OnSavingTree;
            BackupViewModel.OnSetExcludeView -= ModifyBackupSetViewModel_OnSetExcludeView;
            BackupViewModel.OnLoadTree -= BackupViewModel_OnLoadTree;
        }

        /// <summary>
        /// Returns true only after the rebuild has finished, because LoadTree blocks until then.
        /// </summary>
        private bool BackupViewModel_OnLoadTree()
        {
            this.LoadTree();
            return true;
        }

        /// <summary>
        /// Turns exclude mode off both on the current tree, if there is one, and for any tree built
        /// later.
        /// </summary>
        public void ModifyBackupSetViewModel_OnDeSetExcludeView()
        {
            if (customTreeView != null)
            {
                customTreeView.setcanExcludefiles(false);             
            }
            cansetExclude = false;
        }

        /// <summary>
        /// Applies the mode to the live tree at once and records it for trees built by later
        /// rebuilds.
        /// </summary>
        private void ModifyBackupSetViewModel_OnSetExcludeView()
        {
            if (customTreeView != null)
            {
                customTreeView.setcanExcludefiles(true);
             }
            cansetExclude = true;
        }

        private void ModifyBackupSetViewModel_OnSavingTree()
        {
            // Copies the tree's list into the property so the view model sees the current checked
            // paths when it saves.
            this.SelectedTreeViewItems = customTreeView.Items;
        }

        private void ModifyBackupSetViewModel_OnCheckingEntireComputer()
        {
        }

        public void LoadTree()
        {
            // Send runs the rebuild synchronously on the captured context, so a caller on another
            // thread waits until the new tree is in the grid.
            this.uiContext.Send(x => TreeView_Loaded(this, new RoutedEventArgs()), null);
        }

        private void ModifyBackupSetViewModel_OnCheckingFolderView()
        {
            // Rebuilds only when a tree has already been built; before the first LoadTree this
            // event has no effect.
            if (this.customTreeView != null)
            {
                TreeView_Loaded(this, new RoutedEventArgs());
            }
        }

        #region Properties

        internal bool IsMappedDrivesRequired { get; set; }

        internal Dictionary<string, DriveType> DrivesInfo { get; set; }

        public bool ShouldDisplayExcludeContextMenuItem
        {
            get { return (bool)this.GetValue(ShouldDisplayExcludeContextMenuItemProperty); }
            set { this.SetValue(ShouldDisplayExcludeContextMenuItemProperty, value); }
        }

        public static readonly DependencyProperty ShouldDisplayExcludeContextMenuItemProperty =
            DependencyProperty.Register("ShouldDisplayExcludeContextMenuItem", typeof(bool), typeof(BackupTreeView),
            new FrameworkPropertyMetadata(false));

        private static void SelectedTreeView_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = d as BackupTreeView;
            if (ctrl != null)
            {
                ctrl.OnSelectedTreeViewChanged(e);
            }
        }

        private void OnSelectedTreeViewChanged(DependencyPropertyChangedEventArgs e)
        {
        }

        public ExtendedList<string> SelectedTreeViewItems
        {
            get { return (ExtendedList<string>)this.GetValue(SelectedTreeViewItemsProperty); }
            set { this.SetValue(SelectedTreeViewItemsProperty, value); }
        }

        public static readonly DependencyProperty SelectedTreeViewItemsProperty =
            DependencyProperty.Register("SelectedTreeViewItems", typeof(ExtendedList<string>), typeof(BackupTreeView),
            new PropertyMetadata(new ExtendedList<string>()));

        public List<string> ExcludedFolders
        {
            get { return (List<string>)this.GetValue(ExcludedFoldersProperty); }
            set { this.SetValue(ExcludedFoldersProperty, value); }
        }

        public static readonly DependencyProperty ExcludedFoldersProperty =
            DependencyProperty.Register("ExcludedFolders", typeof(List<string>), typeof(BackupTreeView),
            new PropertyMetadata(new List<string>()));

        public List<string> ExcludedFiles
        {
            get { return (List<string>)this.GetValue(ExcludedFilesProperty); }
            set { this.SetValue(ExcludedFilesProperty, value); }
        }

        public static readonly DependencyProperty ExcludedFilesProperty =
            DependencyProperty.Register("ExcludedFiles", typeof(List<string>), typeof(BackupTreeView),
            new PropertyMetadata(new List<string>()));

        public List<string> PartialExcludedFolders
        {
            get { return (List<string>)this.GetValue(PartialExcludedFoldersProperty); }
            set { this.SetValue(PartialExcludedFoldersProperty, value); }
        }

        public static readonly DependencyProperty PartialExcludedFoldersProperty =
            DependencyProperty.Register("PartialExcludedFolders", typeof(List<string>), typeof(BackupTreeView),
            new PropertyMetadata(new List<string>()));

        public List<string> PartialExcludedFiles
        {
            get { return (List<string>)this.GetValue(PartialExcludedFilesProperty); }
            set { this.SetValue(PartialExcludedFilesProperty, value); }
        }

        public static readonly DependencyProperty PartialExcludedFilesProperty =
            DependencyProperty.Register("PartialExcludedFiles", typeof(List<string>), typeof(BackupTreeView),
            new PropertyMetadata(new List<string>()));

        #endregion

        #region EventHandlers

        /// <summary>
        /// Each call builds a new tree and replaces the earlier host in the grid with a new
        /// one. The new tree starts from a copy of the current selection, so checked paths
        /// carry over.
        /// </summary>
        private void TreeView_Loaded(object sender, RoutedEventArgs e)
        {
            // The flag is fixed when the tree is constructed, so a later mode change reaches this
            // tree only through setcanExcludefiles.
            if (cansetExclude)
            {
                customTreeView = new CustomTreeView(this, true);
            }
            else
            {
                customTreeView = new CustomTreeView(this, false);
            }
            

            customTreeView.CancelExpandThreads = false;
            customTreeView.IsEnumRunning = false;
            
            // The tree gets a copy, so its edits do not change SelectedTreeViewItems until
            // ItemsChanged, a save or OK assigns the tree's list back.
            customTreeView.Items = new ExtendedList<string>(this.SelectedTreeViewItems);
           

            customTreeView.Name = "customTreeView";
        

            customTreeView.BorderStyle = System.Windows.Forms.BorderStyle.None;

            // Each change in the tree writes its list into the property, which keeps bindings on
            // SelectedTreeViewItems current.
            customTreeView.ItemsChanged += this.Treeview_SelectionChanged;

            // Null on the first run. Later runs remove and dispose the old host before the new one
            // is added, so the grid holds one tree at a time.
            if (this.treeViewHost != null)
            {
                this.treeViewGrid.Children.Remove(this.treeViewHost);
                this.treeViewHost.Dispose();
            }

            var treeViewHolder = new WindowsFormsHost();
            treeViewHolder.Child = customTreeView;
            this.treeViewHost = treeViewHolder;

            this.treeViewGrid.Children.Add(treeViewHolder);            
        }

        public void Treeview_SelectionChanged(object sender, EventArgs e)
        {
            // After this assignment the property and the tree share one list object, until the
            // next rebuild gives the tree a fresh copy.
            this.SelectedTreeViewItems = customTreeView.Items;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
        }

        private void Ok_Click(object sender, RoutedEventArgs e)
        {
            // OK commits the tree's current list to the property in the same way a save does.
            this.SelectedTreeViewItems = customTreeView.Items;
        }

        private void UserControl_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        #endregion EventHandlers
    }
}
