/*
 * Code-behind for the settings view: it creates a SettingsViewModel as its data context and
 * subscribes handlers to that model's events. Through these handlers the model opens folder
 * pickers, focuses or scrolls grids and pushes a password into the password box. The model
 * receives the picker results as return values. The tree picker is bound two-way to the model's
 * selection and exclusion lists, so edits made in that window flow straight back into the model.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using System.Windows.Input;
using DralaTec.CustomControls;
using DralaTec.CustomControls.TreeView;
using BriveDor.ViewModels;
using BriveDor.ViewModels.Settings;
using BriveDor.ViewModels.Utility;

namespace DralaTec.UserControls.SettingsViews
{
    /// <summary>
    /// Interaction logic for SettingsViewUserControl.xaml
    /// </summary>
    public partial class SettingsViewUserControl : UserControl
    {
        /// <summary>
        /// Set once in the constructor; every event handler below reads this same instance.
        /// </summary>
        private SettingsViewModel vm = null;
        /// <summary>
        /// Defaults to false and is copied into the tree picker's IsMappedDrivesRequired each time
        /// it opens.
        /// </summary>
        public static readonly DependencyProperty IsMappedDrivesRequiredProperty = DependencyProperty.Register("IsMappedDrivesRequired", typeof(bool), typeof(SettingsViewUserControl), new FrameworkPropertyMetadata(false));
        public SettingsViewUserControl()
        {
            InitializeComponent();
            vm = new SettingsViewModel();
            this.DataContext = vm;
            // Each subscription hands the model a view-side callback; the model gets results back
            // only through the return values of these delegates.
            vm.OpenFileBrowserEvent += new SettingsViewModel.OpenFileBrowserCommand(InvokeBrowser);
            vm.OpenInsertFileBrowserEvent += new SettingsViewModel.OpenInsertFileBrowserCommand(vm_OpenInsertFileBrowserEvent);
            vm.SetFocusEvent += new SettingsViewModel.SetFocus(vm_SetFocusEvent);
            vm.ScrollToSelectionEvent += new SettingsViewModel.SetFocus(vm_ScrollToSelectionEvent);
            vm.PasswordSetEvent += new SettingsViewModel.PasswordSet(vm_ProxyPasswordSetEvent);
        }

        private void vm_ScrollToSelectionEvent()
        {
            try
            {
                // Scrolling only happens when a row is selected; any exception thrown while
                // scrolling is swallowed.
                if (FullPathGrid.SelectedItem != null)
                {
                    FullPathGrid.ScrollIntoView(FullPathGrid.SelectedItem);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the value both into the PasswordBox and into the model's password field.
        /// </summary>
        private void vm_ProxyPasswordSetEvent(string paasword)
        {
            this.UserPassword.Password = paasword;
            vm.password = paasword;
        }

        void vm_SetFocusEvent()
        {
            // The grid is switched to cell selection so that a single cell (the third column of
            // the last row) can be made current and put into edit mode. It is then switched back
            // to full-row selection.
            PartailGrid.SelectionUnit = DataGridSelectionUnit.Cell;
            PartailGrid.CurrentCell = new DataGridCellInfo(PartailGrid.Items[PartailGrid.Items.Count - 1], PartailGrid.Columns[2]);
            PartailGrid.SelectedIndex = PartailGrid.Items.Count;
            PartailGrid.BeginEdit();
            PartailGrid.SelectionUnit = DataGridSelectionUnit.FullRow;
        }

        private List<string> vm_OpenInsertFileBrowserEvent()
        {
            // Refreshes the model's drive map only when a drive now exists that is not already a
            // key. For example, a new drive letter triggers a refresh, but a drive that has been
            // removed does not.
            var drivesNames = DriveInfo.GetDrives().Select(x => x.Name).ToList();
            var localDrives = vm.DrivesInfo.Keys.ToList();
            if (drivesNames.Except(localDrives).Count() > 0)
            {
                vm.UpdateDrivesInfo();
            }
            var treeViewWindow = new SettingsTreeWindow();
            treeViewWindow.tree.IsMappedDrivesRequired =IsMappedDrivesRequired;
            treeViewWindow.tree.DrivesInfo = vm.DrivesInfo;
            // Five two-way bindings connect the tree to the model's selection and exclusion lists,
            // so changes made in the dialog are written back to the model.
            Binding binding = new Binding();
            binding.Source = vm;
            binding.Path = new System.Windows.PropertyPath("SelectedTreeViewItems");
            binding.Mode = BindingMode.TwoWay;
            treeViewWindow.tree.SetBinding(BackupTreeView.SelectedTreeViewItemsProperty, binding);
            binding = new System.Windows.Data.Binding();
            binding.Source = vm;
            binding.Path = new System.Windows.PropertyPath("ExcludedFolders");
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            treeViewWindow.tree.SetBinding(BackupTreeView.ExcludedFoldersProperty, binding);
            binding = new System.Windows.Data.Binding();
            binding.Source = vm;
            binding.Path = new System.Windows.PropertyPath("ExcludedFiles");
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            treeViewWindow.tree.SetBinding(BackupTreeView.ExcludedFilesProperty, binding);
            binding = new System.Windows.Data.Binding();
            binding.Source = vm;
            binding.Path = new System.Windows.PropertyPath("PartialExcludedFolders");
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            treeViewWindow.tree.SetBinding(BackupTreeView.PartialExcludedFoldersProperty, binding);
            binding = new System.Windows.Data.Binding();
            binding.Source = vm;
            binding.Path = new System.Windows.PropertyPath("PartialExcludedFiles");
            binding.Mode = System.Windows.Data.BindingMode.TwoWay;
            treeViewWindow.tree.SetBinding(BackupTreeView.PartialExcludedFilesProperty, binding);
            treeViewWindow.Owner = System.Windows.Window.GetWindow(this);
            treeViewWindow.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;
            treeViewWindow.ShowInTaskbar = false;
            // The current selection is captured before LoadTree and ShowDialog, so the result can
            // be compared with it afterwards.
            var oldSelectedList =  treeViewWindow.tree.SelectedTreeViewItems;
            treeViewWindow.tree.LoadTree();
            var dialogResult = treeViewWindow.ShowDialog();
            var newSelectedList = treeViewWindow.tree.SelectedTreeViewItems;
            // The selection counts as changed when any new item is missing from the old list or
            // the two counts differ. The first test catches additions; the count test catches
            // removals.
            if(dialogResult.Value && ((newSelectedList.Except(oldSelectedList).Count() > 0) || ( newSelectedList.Count()!=oldSelectedList.Count())))
            {
                List<string> tempList = newSelectedList.ToList();
                 List<string> TempCollection = new List<string>();
                 foreach (string temp in tempList)
                 {
                     // Empty entries are dropped, and one trailing backslash is trimmed. For
                     // example, "D:\Data\" becomes "D:\Data".
                     if (temp != "")
                     {
                         if (temp.EndsWith("\\"))
                         {
                             string tempString = temp.Substring(0, temp.Length - 1);
                             TempCollection.Add(tempString);
                         }
                         else
                         {
                             TempCollection.Add(temp);
                         }
                     }
                 }
                 return TempCollection;
            }
            // Returns null when the dialog is cancelled or the selection did not change.
            return null;
        }

        public bool IsMappedDrivesRequired
        {
            get { return (bool)GetValue(IsMappedDrivesRequiredProperty); }
            set { SetValue(IsMappedDrivesRequiredProperty, value); }
        }

        private string InvokeBrowser()
        {
            var window = new WpfFolderTreeView();
            window.Owner = System.Windows.Window.GetWindow(this);
            window.WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner;            
            if (window.ShowDialog().Value)
            {
                // SelectedFolder is read by reflection, and its value is returned as a string.
                return window.GetType().GetProperty("SelectedFolder").GetValue(window, null).ToString();
            }
            // Returns an empty string when the folder dialog is cancelled.
            return string.Empty;
        }

        private void CheckBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled in the preview phase keeps mouse clicks from reaching the
            // checkbox.
            e.Handled = true;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// When the edited row now matches another row by name and folder flag, the edited row is
        /// removed, which drops the duplicate.
        /// </summary>
        private void PartailGrid_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            // The count includes the edited row itself, so a count greater than one means another
            // row has the same FileName and IsFolder.
            if(vm.PartialPathNames.Contains(PartailGrid.SelectedItem) && vm.PartialPathNames.Where(x => x.FileName == ((SettingsModel)PartailGrid.SelectedItem).FileName && x.IsFolder == ((SettingsModel)PartailGrid.SelectedItem).IsFolder).Count() > 1)
            {
                    vm.PartialPathNames.Remove((SettingsModel)PartailGrid.SelectedItem);
           }

        }

        private void MPC_txt_KeyDown(object sender, KeyEventArgs e)
        {
            // Allows letters A–Z, top-row digits, numpad digits, minus and Backspace, and blocks
            // every other key. The checks rely on each of these Key ranges being contiguous.
            if(((int)e.Key < (int)Key.A || (int)e.Key > (int)Key.Z) && ((int)e.Key < (int)Key.D0 || (int)e.Key > (int)Key.D9) && ((int)e.Key < (int)Key.NumPad0 || (int)e.Key > (int)Key.NumPad9))
            {
                if (e.Key != Key.OemMinus && e.Key != Key.Back)
                    e.Handled = true;
            }
            // Shift plus a top-row digit is also blocked, so the symbols on those keys cannot be
            // typed.
            if(Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
            {
                if ((int)e.Key >= (int)Key.D0 && (int)e.Key <= (int)Key.D9)
                {
                    e.Handled = true;
                }
            }
        }

        private void MPC_txt_KeyUp(object sender, KeyEventArgs e)
        {
            // When the box is left empty or holds only whitespace, it is refilled with the machine
            // name in upper case.
            if (MPC_txt.Text.Trim().ToUpper() == "")
                MPC_txt.Text = Environment.MachineName.ToUpper();
        }
    }
}
