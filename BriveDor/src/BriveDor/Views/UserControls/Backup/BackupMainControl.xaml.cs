/*
 * Sets up the backup screen with a BackupViewModel built from this control, and moves keyboard
 * focus when either half of the layout is clicked.
 */
using GarviNix.Security;
using GarviNix.Security.Controller;
using BriveDor.ViewModels.Backup;
using BriveDor.ViewModels.PersonalInfo;
using BriveDor.Views.Windows.Utility;
using MIRIVIK;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BriveDor.Views.UserControls.Backup
{
    /// <summary>
    /// Interaction logic for BackupMainControl.xaml
    /// </summary>
    public partial class BackupMainControl : System.Windows.Controls.UserControl
    {
        public BackupMainControl()
        {
            InitializeComponent();
            this.DataContext = new BackupViewModel(this);
        }

        #region Move Keyboard Focus

        private void LeftGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            rbtnOnline.Focus();
        }

        private void RightGrid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // The backup grid inside the nested BackupControl gets focus only while the
            // mapped-drive view is hidden.
            if (!MappedDriveBackup.IsVisible)
                backUpControl.backupGrid.Focus();
        }

        private void UserControl_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Pressing Enter on the focused EditButton runs its command with a null parameter if
            // the command can execute, and marks the key handled so no other element reacts to it.
            if (e.Key == Key.Return && EditButton.IsFocused)
            {
                if(EditButton.Command != null && EditButton.Command.CanExecute(null))
                {
                    EditButton.Command.Execute(null);
                    e.Handled = true;
                }
            }
        }

        #endregion
    }
}
