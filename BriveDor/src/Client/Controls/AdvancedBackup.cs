using System;
using System.Drawing;
using System.Windows.Forms;
using GarviNix.Utility;

namespace AdvanceBackup
{
    /// <summary>The screens of the server backup tab.</summary>
    public enum AdvanceScreen
    {
        SelectItems,
        HomePage,
        MsSqlBackup,
        MsSqlRestore,
        ExchangeBackup,
        ExchangeRestore,
        BlackBerryBackup,
        BlackBerryRestore,
        OracleBackup,
        OracleRestore,
        HyperVBackup,
        HyperVRestore,
        SharePointBackup,
        SharePointRestore,
        SystemBackup,
        SystemRestore,
        VMwareBackup,
        VMwareRestore,
        Office,
        Office365Backup,
        Office365Restore
    }

    /// <summary>The signed-in account the screens work for.</summary>
    public class AppDetails
    {
        public string AppDataPath { get; set; }
        public string ExePath { get; set; }
        public string UserName { get; set; }
    }

    /// <summary>A backup set to schedule, and whether it backs up to a local drive.</summary>
    public class ScheduleEventArgs : EventArgs
    {
        public string BackupSet { get; set; }
        public bool IsLocalBackup { get; set; }
    }

    /// <summary>Whether the screen shows the versions panel.</summary>
    public class VersionInfoArgs : EventArgs
    {
        public VersionInfoArgs(bool visible)
        {
            Visible = visible;
        }

        public bool Visible { get; private set; }
    }

    /// <summary>
    /// The server backup tab: its home page offers the server screens it has (SQL Server's
    /// backup and restore) and opens the chosen one; the window follows the screen
    /// (Navigated), schedules its backup sets (LaunchSchedulerScreen) and is told when the service
    /// polling must pause.
    /// </summary>
    public class AdvancedBackup : UserControl
    {
        public delegate void LaunchScheduleHandler(ScheduleEventArgs e);
        public delegate void ScreenNavigationHandler(AdvanceScreen screen);
        public delegate void RefreshScheduleHandler();
        public delegate bool OFF365ShareHandler();

        public event LaunchScheduleHandler LaunchSchedulerScreen;
        public event ScreenNavigationHandler Navigated;
        public event RefreshScheduleHandler RefreshSchedulerScreen;
        public event EventHandler<VersionInfoArgs> VersionInfoVisibleChanged;
        public event EventHandler<Util.StatusEventArgs> StopServicePolling;
        public event EventHandler HandleServiceStopped;
        public event OFF365ShareHandler IsOFF365_SHAREEnabled;

        private readonly Label lblHeader = new Label();
        private readonly FlowLayoutPanel pnlHome = new FlowLayoutPanel();
        private AdvanceScreen currentScreen = AdvanceScreen.SelectItems;

        public AdvancedBackup()
        {
            lblHeader.Dock = DockStyle.Top;
            lblHeader.Height = 30;
            lblHeader.Font = new Font("Arial", 14F, FontStyle.Bold, GraphicsUnit.Pixel);
            pnlHome.Dock = DockStyle.Fill;
            pnlHome.Padding = new Padding(20);
            // Only the screens this tab has (SQL Server's); the other servers have none here.
            foreach (AdvanceScreen screen in new[] { AdvanceScreen.MsSqlBackup, AdvanceScreen.MsSqlRestore })
            {
                AdvanceScreen target = screen;
                Button open = new Button { Width = 160, Height = 60, Tag = target, Text = ScreenTitle(target) + (target == AdvanceScreen.MsSqlRestore ? " restore" : string.Empty) };
                open.Click += (s, e) => CurrentScreen = target;
                pnlHome.Controls.Add(open);
            }
            Controls.Add(pnlHome);
            Controls.Add(lblHeader);
        }

        public AppDetails ApplicationDetails { get; set; }
        public bool IsFromLocalBackup { get; set; }
        public bool IsRestoreInProgress { get; set; }

        public string HeaderText
        {
            get { return lblHeader.Text; }
            set { lblHeader.Text = value; }
        }

        public bool IsHomeScreenVisible
        {
            get { return currentScreen == AdvanceScreen.HomePage || currentScreen == AdvanceScreen.SelectItems; }
        }

        /// <summary>The screen shown; setting it opens that screen and tells the window.</summary>
        public AdvanceScreen CurrentScreen
        {
            get { return currentScreen; }
            set
            {
                if (value == AdvanceScreen.Office && IsOFF365_SHAREEnabled != null && !IsOFF365_SHAREEnabled())
                    return;
                currentScreen = value;
                HeaderText = IsHomeScreenVisible ? string.Empty : ScreenTitle(value);
                pnlHome.Visible = IsHomeScreenVisible;
                if (VersionInfoVisibleChanged != null)
                    VersionInfoVisibleChanged(this, new VersionInfoArgs(!IsHomeScreenVisible));
                if (Navigated != null)
                    Navigated(value);
                ShowSqlServer(value == AdvanceScreen.MsSqlBackup || value == AdvanceScreen.MsSqlRestore);
            }
        }

        /// <summary>The SQL Server screen, made when first opened.</summary>
        public SQLServer.SQLServerControl SqlServerControl { get; private set; }

        /// <summary>
        /// Shows the SQL Server screen (backup or restore, as CurrentScreen says), which asks for
        /// the SQL login first; back to the home page when it is not opened. Hides it otherwise.
        /// </summary>
        private void ShowSqlServer(bool show)
        {
            if (!show)
            {
                if (SqlServerControl != null)
                    SqlServerControl.Visible = false;
                return;
            }
            if (SqlServerControl == null)
            {
                SqlServerControl = new SQLServer.SQLServerControl { Dock = DockStyle.Fill, Visible = false };
                SqlServerControl.LaunchSchedulerScreen += e => { if (LaunchSchedulerScreen != null) LaunchSchedulerScreen(e); };
                SqlServerControl.RefreshSchedulerScreen += () => { if (RefreshSchedulerScreen != null) RefreshSchedulerScreen(); };
                SqlServerControl.VersionInfoVisibleChanged += (s, e) => { if (VersionInfoVisibleChanged != null) VersionInfoVisibleChanged(this, e); };
                SqlServerControl.StopServicePolling += (s, e) => { if (StopServicePolling != null) StopServicePolling(this, e); };
                Controls.Add(SqlServerControl);
                SqlServerControl.BringToFront();
            }
            SqlServerControl.ApplicationDetails = ApplicationDetails;
            SqlServerControl.Reset();
            SqlServerControl.Visible = true;
            if (!SqlServerControl.Launch(currentScreen == AdvanceScreen.MsSqlBackup, IsFromLocalBackup))
                CurrentScreen = AdvanceScreen.HomePage;
        }

        /// <summary>Back to the home page (the tab was opened anew).</summary>
        public void ResetControls()
        {
            CurrentScreen = AdvanceScreen.HomePage;
            if (RefreshSchedulerScreen != null)
                RefreshSchedulerScreen();
        }

        /// <summary>Asks the window to schedule a server backup set.</summary>
        public void ScheduleBackupSet(string backupSet, bool isLocal)
        {
            if (LaunchSchedulerScreen != null)
                LaunchSchedulerScreen(new ScheduleEventArgs { BackupSet = backupSet, IsLocalBackup = isLocal });
        }

        /// <summary>While a long server job runs the service polling pauses ("1"), then resumes.</summary>
        public void SetServicePolling(bool paused)
        {
            if (StopServicePolling != null)
                StopServicePolling(this, new Util.StatusEventArgs(paused ? "1" : "0"));
        }

        /// <summary>The service went away during a server job.</summary>
        public void OnServiceStopped()
        {
            if (HandleServiceStopped != null)
                HandleServiceStopped(this, EventArgs.Empty);
        }

        private static string ScreenTitle(AdvanceScreen screen)
        {
            switch (screen)
            {
                case AdvanceScreen.MsSqlBackup: case AdvanceScreen.MsSqlRestore: return "SQL Server";
                case AdvanceScreen.ExchangeBackup: case AdvanceScreen.ExchangeRestore: return "Exchange Server";
                case AdvanceScreen.SharePointBackup: case AdvanceScreen.SharePointRestore: return "SharePoint";
                case AdvanceScreen.OracleBackup: case AdvanceScreen.OracleRestore: return "Oracle";
                case AdvanceScreen.HyperVBackup: case AdvanceScreen.HyperVRestore: return "Hyper-V";
                case AdvanceScreen.VMwareBackup: case AdvanceScreen.VMwareRestore: return "VMware";
                case AdvanceScreen.Office: return "Microsoft 365";
                case AdvanceScreen.SystemBackup: case AdvanceScreen.SystemRestore: return "System";
                default: return string.Empty;
            }
        }
    }
}

namespace Client.Forms
{
    /// <summary>Items dropped on the backup set or on a server screen.</summary>
    public class ItemDragDroppedEventArgs : EventArgs
    {
        public string[] Items { get; set; }
    }
}
