using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using UserControls.Utility;

namespace Client.Forms
{
    /// <summary>
    /// The Sync tab: the signed-in user's sync folder (DownloadLocationPath in the user's sync
    /// configuration) with its change link, and sync on or off. A change is reported to the window
    /// (SyncFolderChanged, SyncStatusUpdated), which tells the service.
    /// </summary>
    public class SyncSettings : UserControl
    {
        public event EventHandler<Util.StatusEventArgs> SyncStatusUpdated;
        public event EventHandler<Util.StatusEventArgs> SyncFolderChanged;

        private readonly Label lblTitle = new Label();
        private readonly Label lblFolder = new Label();
        private readonly LinkLabel lnkChange = new LinkLabel();
        private readonly CheckBox chkEnable = new CheckBox();
        private bool loading;

        public SyncSettings()
        {
            lblTitle.SetBounds(0, 0, 600, 24);
            lblTitle.Font = new Font("Arial", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
            lblFolder.SetBounds(0, 40, 600, 20);
            lnkChange.SetBounds(0, 64, 200, 20);
            chkEnable.SetBounds(0, 100, 400, 24);
            lblTitle.Text = LocalizationUtility.GetLocalizationString("LBL_MAINUI_SYNC_HEADER");
            lnkChange.Text = LocalizationUtility.GetLocalizationString("TT_BROWSE");
            chkEnable.Text = LocalizationUtility.GetLocalizationString("MSG_ID_SYNC_ENABLE");
            lnkChange.LinkClicked += lnkChange_LinkClicked;
            chkEnable.CheckedChanged += chkEnable_CheckedChanged;
            Controls.AddRange(new Control[] { lblTitle, lblFolder, lnkChange, chkEnable });
        }

        private static string ConfigPath
        {
            get { return Sync.PathEngine.GetSyncConfigFullFilePath(UserDetails.GetUserDetailsObj().sUsername); }
        }

        /// <summary>Shows the tab with the signed-in user's current values.</summary>
        public void Launch()
        {
            string config = ConfigPath;
            if (string.IsNullOrEmpty(config))
                return;
            loading = true;
            try
            {
                lblFolder.Text = Sync.UserSettingsReaderWriter.GetConfigurationValue(config, Sync.ConfigurationKey.DownloadLocationPath);
                chkEnable.Checked = Sync.UserSettingsReaderWriter.GetConfigurationValue(config, Sync.ConfigurationKey.LoggedInStatus) == "1";
            }
            finally
            {
                loading = false;
            }
            Form main = Application.OpenForms["Main_UI"];
            if (main != null)
                main.Activate();
        }

        private void lnkChange_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            using (FolderBrowserDialog dialog = new FolderBrowserDialog())
            {
                dialog.SelectedPath = lblFolder.Text;
                if (dialog.ShowDialog(this) != DialogResult.OK || string.IsNullOrEmpty(ConfigPath))
                    return;
                Sync.UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, Sync.ConfigurationKey.DownloadLocationPath, dialog.SelectedPath);
                lblFolder.Text = dialog.SelectedPath;
                if (SyncFolderChanged != null)
                    SyncFolderChanged(this, new Util.StatusEventArgs(dialog.SelectedPath));
            }
        }

        private void chkEnable_CheckedChanged(object sender, EventArgs e)
        {
            if (loading || string.IsNullOrEmpty(ConfigPath))
                return;
            string status = chkEnable.Checked ? "1" : "0";
            Sync.UserSettingsReaderWriter.SetConfigurationValue(ConfigPath, Sync.ConfigurationKey.LoggedInStatus, status);
            if (SyncStatusUpdated != null)
                SyncStatusUpdated(this, new Util.StatusEventArgs(status));
        }

        /// <summary>Removes the desktop shortcut to the sync folder (at sign-out).</summary>
        public void DeleteShortcut()
        {
            try
            {
                string shortcut = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory), Util.ProductName + " Sync.lnk");
                if (File.Exists(shortcut))
                    File.Delete(shortcut);
            }
            catch (Exception ex)
            {
                new Util().Write_Trace("SyncSettings.DeleteShortcut: " + ex.Message);
            }
        }

        /// <summary>Ends the sync program started for the previously signed-in user.</summary>
        public void StopPrevUserSyncExe(string previousUser)
        {
            try
            {
                string exe = Path.GetFileNameWithoutExtension(ResourceDictionary.Resources.GetResource("CmdLineSyncEXEName"));
                if (string.IsNullOrEmpty(exe) || string.IsNullOrEmpty(previousUser) || previousUser == UserDetails.GetUserDetailsObj().sUsername)
                    return;
                foreach (Process process in Process.GetProcessesByName(exe))
                {
                    using (process)
                        process.Kill();
                }
            }
            catch (Exception ex)
            {
                new Util().Write_Trace("SyncSettings.StopPrevUserSyncExe: " + ex.Message);
            }
        }
    }
}
