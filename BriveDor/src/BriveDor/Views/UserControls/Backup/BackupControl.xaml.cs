/*
 * Drives the backup item grid: it sets up the grid's context menu, replaces the grid's plain-click
 * selection with toggling, and opens the archive cleanup dialog. The dialog opens when
 * ViewModelService raises LoadArchiveCleanupWindow, and only while ArchiveCleanupVisibility is
 * Visible; that property also drives the menu's cleanup entry. A plain left click on a row adds
 * that row to the selection or removes it. Clicks on scrollbars, or with Ctrl or Shift held, fall
 * through to the grid's own handling. Each time the menu opens, its entries are set again from the
 * row count, clipboard, lock state and current user.
 */
using GarviNix.Enums;
using GarviNix.JsonClasses.ResponseClasses.login;
using GarviNix.Models.Backup;
using GarviNix.Utility;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.ViewModels.Utility;
using BriveDor.Views.UserControls.Utility.Reusable;
using BriveDor.Views.Windows;
using BriveDor.Views.Windows.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace BriveDor.Views.UserControls.Backup
{
    /// <summary>
    /// Interaction logic for BackupControl.xaml
    /// </summary>
    public partial class BackupControl : System.Windows.Controls.UserControl
    {
        public BackupControl()
        {
            InitializeComponent();
            // The handler is attached to the shared ViewModelService instance, so each constructed
            // control reacts to every raise of the event.
            ViewModelService.Instance.LoadArchiveCleanupWindow += Instance_LoadArchiveCleanupWindow;
        }

        void Instance_LoadArchiveCleanupWindow(List<string> selectedBackupSetItems)
        {
            // A control with cleanup hidden ignores the request, so the dialog only opens from a
            // view that offers cleanup.
            if (ArchiveCleanupVisibility == System.Windows.Visibility.Visible)
            {
                ArchiveCleanupWindow archiveCleanupWindow = new ArchiveCleanupWindow(selectedBackupSetItems);
                archiveCleanupWindow.Owner = System.Windows.Window.GetWindow(this);
                // The owning window is disabled before ShowDialog, which blocks this handler until
                // the dialog closes.
                archiveCleanupWindow.Owner.IsEnabled = false;
                archiveCleanupWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
                archiveCleanupWindow.ShowDialog();
            }
        }

        #region Dependency properties

        /// <summary>
        /// Text for the grid header; it has no default value.
        /// </summary>
        public static readonly DependencyProperty GridHeaderTextBlockProperty = DependencyProperty.Register("GridHeaderTextBlock", typeof(string), typeof(BackupControl));
        public string GridHeaderTextBlock
        {
            get { return (string)GetValue(GridHeaderTextBlockProperty); }
            set { SetValue(GridHeaderTextBlockProperty, value); }
        }

        /// <summary>
        /// This and the next two Visibility properties default to Collapsed, so each one stays
        /// hidden until a host sets it to Visible.
        /// </summary>
        public static readonly DependencyProperty FullScreenExpandVisibilityProperty = DependencyProperty.Register("FullScreenExpandVisibility",
                typeof(Visibility), typeof(BackupControl), new FrameworkPropertyMetadata(Visibility.Collapsed));

        public Visibility FullScreenExpandVisibility
        {
            get { return (Visibility)GetValue(FullScreenExpandVisibilityProperty); }
            set { SetValue(FullScreenExpandVisibilityProperty, value); }
        }

        public static readonly DependencyProperty CollapseButtonVisibilityProperty = DependencyProperty.Register("CollapseButtonVisibility",
               typeof(Visibility), typeof(BackupControl), new FrameworkPropertyMetadata(Visibility.Collapsed));

        public Visibility CollapseButtonVisibility
        {
            get { return (Visibility)GetValue(CollapseButtonVisibilityProperty); }
            set { SetValue(CollapseButtonVisibilityProperty, value); }
        }

        public static readonly DependencyProperty ArchiveCleanupVisibilityProperty = DependencyProperty.Register("ArchiveCleanupVisibility",
               typeof(Visibility), typeof(BackupControl), new FrameworkPropertyMetadata(Visibility.Collapsed));

        public Visibility ArchiveCleanupVisibility
        {
            get { return (Visibility)GetValue(ArchiveCleanupVisibilityProperty); }
            set { SetValue(ArchiveCleanupVisibilityProperty, value); }
        }

        #endregion

        #region Event Handlers

        private void ContextMenu_ContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            try
            {
                // Marking ContextMenuOpening handled stops the menu from opening, so the menu is
                // cancelled outright while modifyButton is hidden.
                if (!this.modifyButton.IsVisible)
                {
                    e.Handled = true;
                    return;
                }

                // The DataContext is expected to be a DataSourceProvider whose Data is a
                // BackupGridViewModel. If that cast fails, the catch below swallows it and the
                // menu opens with whatever visibilities were already set.
                bool isLocked = ((ViewModels.Backup.BackupGridViewModel)((System.Windows.Data.DataSourceProvider)this.DataContext).Data).IsBackupContentLocked;
                archiveCleanup.Visibility = this.ArchiveCleanupVisibility;

                // Paste is offered only when the clipboard yields at least one entry and the
                // backup content is not locked.
                bool pastePermission = GarviNix.Utility.Util.CopyFromClipboard().Count > 0 && !isLocked;
                refreshItem.Visibility = UtilDedup.Instance.IsDedupServerUser(ViewModels.Utility.CurrentUserData.Username)
                                                        ? Visibility.Collapsed : Visibility.Visible;

                // Remove, remove-all and copy-all act on grid rows, so they appear only while the
                // grid has items.
                removeSelectedItem.Visibility = removeAllItem.Visibility = copyAllItem.Visibility = backupGrid.HasItems ? Visibility.Visible : Visibility.Collapsed;
                pasteItem.Visibility = pastePermission ? Visibility.Visible : Visibility.Collapsed;

                // On an empty grid, archive cleanup is hidden even when ArchiveCleanupVisibility
                // is Visible.
                if (!backupGrid.HasItems && archiveCleanup.Visibility == Visibility.Visible)
                    archiveCleanup.Visibility = Visibility.Collapsed;

                // With no rows, nothing to paste and no cleanup entry, the menu is cancelled even
                // if the refresh entry would show.
                if (!backupGrid.HasItems && !pastePermission && archiveCleanup.Visibility == Visibility.Collapsed)
                    e.Handled = true;
            }
            catch (Exception) { }
        }

        private void TextBlock_MouseUp(object sender, MouseButtonEventArgs e)
        {
            // Clicking the header text only collapses: when the collapse button is shown and the
            // expander is checked, it unchecks the expander and never checks it again.
            if (this.CollapseButtonVisibility == System.Windows.Visibility.Visible)
            {
                if (expander.IsChecked == true)
                {
                    expander.IsChecked = false;
                }
            }
        }

        private void BackupItemsOuterGrid_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Scrollbar drags and Ctrl or Shift clicks return before e.Handled is set, so the
                // DataGrid applies its normal range and multi-select behaviour.
                if (IsMouseOverScrollbar(backupGrid, e) || IsModifierKeyPressed())
                {
                    return;
                }

                // Traverse the visual tree to find the DataGridRow under the mouse
                DataGridRow dgr = TryFindParent<DataGridRow>((DependencyObject)e.OriginalSource);

                // A click outside any row trims a multi-selection to the last item in
                // SelectedItems. For example, with A, B and C in that collection, only C stays
                // selected.
                if (dgr == null)
                {
                    if (backupGrid.SelectedItems.Count > 0)
                    {
                        object lastItem = backupGrid.SelectedItems[backupGrid.SelectedItems.Count - 1];
                        backupGrid.SelectedItems.Clear();
                        backupGrid.SelectedItem = lastItem;
                    }
                }
                else
                {
                    // A row click toggles just that row: with A and B selected, clicking C gives
                    // A, B and C, and clicking B then gives A and C.
                    if (backupGrid.SelectedItems.Contains(dgr.Item))
                    {
                        // If the item is already selected, remove it from selection
                        backupGrid.SelectedItems.Remove(dgr.Item);
                    }
                    else
                    {
                        // If the item is not selected, select it
                        backupGrid.SelectedItems.Add(dgr.Item);
                    }
                }

                // A row click is marked handled so that the grid does not replace the toggled
                // selection. Other clicks keep routing to the grid.
                e.Handled = dgr != null;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Alt is not checked, so an Alt click still goes through the toggle logic.
        /// </summary>
        private bool IsModifierKeyPressed()
        {
            // Check if Ctrl or Shift key is pressed
            return Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl) ||
                           Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        }

        /// <summary>
        /// Climbs the visual tree recursively, starting at the parent of child, so child itself is
        /// never tested. It returns the nearest ancestor of type T, or null once the root is
        /// passed.
        /// </summary>
        public static T TryFindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);

            if (parent == null)
                return null;

            T parentT = parent as T;
            if (parentT == null)
            {
                parentT = TryFindParent<T>(parent);
            }
            return parentT;
        }

        /// <summary>
        /// Hit-tests the grid at the mouse position and walks up from the visual that was hit,
        /// returning true at the first ScrollBar found.
        /// </summary>
        private bool IsMouseOverScrollbar(DataGrid dataGrid, MouseEventArgs e)
        {
            try
            {
                HitTestResult hitTest = VisualTreeHelper.HitTest(dataGrid, e.GetPosition(dataGrid));
                // A point where nothing was hit counts as not over a scrollbar.
                if (hitTest == null)
                {
                    return false;
                }

                DependencyObject dependencyObject = hitTest.VisualHit;
                while (dependencyObject != null)
                {
                    if (dependencyObject is System.Windows.Controls.Primitives.ScrollBar)
                    {
                        return true;
                    }

                    dependencyObject = VisualTreeHelper.GetParent(dependencyObject);
                }

                return false;
            }
            catch (Exception)
            {
                // On any failure the click is treated as not over a scrollbar, so the toggle logic
                // still runs.
                return false;
            }
        }

        #endregion

    }
}
