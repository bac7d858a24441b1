using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using BriveDor.DiskImageBackup;
using Client.Utility;
using Client.Forms;
using GarviNix.AdvanceBackup.DiskImage;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using GarviNix.Utility.TaskBarAnimator;
using Newtonsoft.Json;
using UserControls;
using UserControls.Utility;

namespace Backup.Controls
{
    public partial class DiskImageControl : UserControl
    {
        #region Fields

        /// <summary>
        /// Credentials and path of the network location picked in NetworkPathForBrowser; the
        /// restore's net use request reads them through the class.
        /// </summary>
        public static string strUsername = string.Empty;
        public static string strPassword = string.Empty;
        public static string sUserEnteredUNC = string.Empty;

        private string serverName;
        private string sTempUserName = string.Empty;
        private string IBID_DISKIMAGEBACKUPEXE = string.Empty;
        private string IBIDDISKIMAGEDATA = string.Empty;
        private string IBIDSYSTEMIMAGEDATA = string.Empty;

        private BackgroundWorker worker;
        private RestoreUtil restoreUtil;
        private Parser m_XmlParser = new Parser();
        private OpType opTypeActive;
        private DisconnectForm form;

        private bool bProgresRadioButtonSet;
        private bool bShowDummyProgress;
        private bool isProgressMessageReceived;
        private bool bNetUseRespReceived;
        private bool DiskImgMapWinShown;
        private bool bckupstopped;
        private bool launched;
        private bool bcachedresponserecieved;
        private TCPMessage cachedresponse;
        private string strRestoreDiskImagePath = string.Empty;
        private string strRestoreDestDrivePath = string.Empty;
        private string diskImageDestinationPath = string.Empty;
        private long g_size;
        private int nPrgCnt;
        private DateTime startTime;
        private string sessionLog = string.Empty;

        /// <summary>
        /// The restore's session log file name, made once per restore.
        /// </summary>
        private string sSessionlog
        {
            get
            {
                if (string.IsNullOrEmpty(sessionLog))
                    Util.CreateTimeStampFile(ref sessionLog);
                return sessionLog;
            }
        }

        public bool RestoreTab { get; set; }
        public bool RestoreHDDTab { get; set; }

        #endregion

        #region Events

        public event LaunchDiskImgHandler LaunchDiskImgBkpRst;
        public event AdvanceBackup.AdvancedBackup.LaunchScheduleHandler LaunchSchedulerScreen;
        public event EventHandler<Util.StatusEventArgs> StopServicePolling;
        public event EventHandler DiskImageRestoreClick;
        public event EventHandler HideShowPanels;
        public event EventHandler HandleServiceStopped;

        #endregion

        #region Constructor

        public DiskImageControl()
        {
            InitializeComponent();
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            SCH_TERM_FILE = ResourceDictionary.Resources.GetResource("scheduletermfile");
            IBID_DISKIMAGEBACKUPEXE = ResourceDictionary.Resources.GetResource("IBID_DISKIMAGEEXE");
            IBIDDISKIMAGEDATA = ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA");
            IBIDSYSTEMIMAGEDATA = ResourceDictionary.Resources.GetResource("IBIDSYSTEMIMAGEDATA");
            objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            sTempUserName = GlobalOp.sUsername;
            restoreUtil = new RestoreUtil(GlobalOp.sUsername, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            worker = new BackgroundWorker();

            // The drive list: name, label, size, free space and the volume id (hidden).
            listView_DrivesList.m_ListViewControl.Columns.Add("   Name", 120);
            listView_DrivesList.m_ListViewControl.Columns.Add("Label", 150);
            listView_DrivesList.m_ListViewControl.Columns.Add("Total size", 110);
            listView_DrivesList.m_ListViewControl.Columns.Add("Free space", 110);
            listView_DrivesList.m_ListViewControl.Columns.Add("Drive ID", 0);
            // The disk lists: name, device, size, then index, raw size, media type (the code hides
            // the raw columns).
            foreach (ListViewControl diskList in new[] { lvwBackupHDD, lvwRestoreHDD })
            {
                diskList.m_ListViewControl.Columns.Add("   Disk", 100);
                diskList.m_ListViewControl.Columns.Add("Device", 180);
                diskList.m_ListViewControl.Columns.Add("Size", 95);
                diskList.m_ListViewControl.Columns.Add("Index", 0);
                diskList.m_ListViewControl.Columns.Add("Bytes", 0);
                diskList.m_ListViewControl.Columns.Add("Media type", 130);
            }
            lvwBackupHDD.m_ListViewControl.Columns.Add("", 0);
            lvwBackupHDD.m_ListViewControl.CheckBoxes = true;

            uicontext = SynchronizationContext.Current;
            backupElapsed_Stopwatch = new Stopwatch();
            backupElapsed_Timer = new System.Timers.Timer(1000);
            backupElapsed_Timer.Elapsed += BackupElapsed_Timer_Elapsed;
        }

        #endregion

        #region Host interface

        public DiskImageOpType bDiskImageRunning
        {
            get { return bdiskimagerunning; }
            set { bdiskimagerunning = value; }
        }

        /// <summary>
        /// Set by the host when the service reports the running backup stopped, which ends the
        /// wait in the Backup Now click.
        /// </summary>
        public bool BckupStopped
        {
            get { return bckupstopped; }
            set { bckupstopped = value; }
        }

        public bool Launched
        {
            get { return launched; }
        }

        public bool ShowResult
        {
            get { return showresult; }
            set { showresult = value; }
        }

        /// <summary>
        /// The host's service connection is up: the control listens to it.
        /// </summary>
        public void ClientCreated()
        {
            TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
            TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
            TCPClientWrapper.Instance.ServerStopped -= Instance_ServerStopped;
            TCPClientWrapper.Instance.ServerStopped += Instance_ServerStopped;
        }

        public void ClientDisposed()
        {
            TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
            TCPClientWrapper.Instance.ServerStopped -= Instance_ServerStopped;
        }

        #endregion

        #region Drives and disks

        /// <summary>
        /// Fills the destination combo with "--", each ready drive and "Network"; with
        /// bLoadDrivesList the source drive list is filled again too.
        /// </summary>
        private void AddDrivesToCmbbox(bool bLoadDrivesList)
        {
            try
            {
                string selected = cmbbox_Drives.Text;
                List<DriveInfoDetails> drives = new DiskImageUtil().FillDrivesListView() ?? new List<DriveInfoDetails>();
                cmbbox_Drives.SelectedIndexChanged -= cmbbox_Drives_SelectedIndexChanged;
                cmbbox_Drives.Items.Clear();
                cmbbox_Drives.Items.Add("--");
                foreach (DriveInfoDetails drive in drives)
                    cmbbox_Drives.Items.Add(drive.DriveName.Substring(0, 1));
                cmbbox_Drives.Items.Add("Network");
                int index = cmbbox_Drives.FindStringExact(selected);
                cmbbox_Drives.SelectedIndex = index < 0 ? 0 : index;
                cmbbox_Drives.SelectedIndexChanged += cmbbox_Drives_SelectedIndexChanged;

                if (bLoadDrivesList)
                {
                    ListView list = listView_DrivesList.m_ListViewControl;
                    list.Items.Clear();
                    foreach (DriveInfoDetails drive in drives)
                    {
                        ListViewItem item = new ListViewItem(drive.DriveName);
                        item.SubItems.Add(drive.VolumeLabel);
                        item.SubItems.Add(Util.FormatSize(drive.TotalSize));
                        item.SubItems.Add(Util.FormatSize(drive.FreeSpace));
                        item.SubItems.Add(string.Empty);
                        list.Items.Add(item);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.AddDrivesToCmbbox: " + ex.ToString());
            }
        }

        /// <summary>
        /// The target destination of an encrypted local backup: every ready drive.
        /// </summary>
        private void AddDrivesToCmbboxExp()
        {
            try
            {
                string selected = cmbTargetDestDrive.Text;
                cmbTargetDestDrive.Items.Clear();
                foreach (DriveInfoDetails drive in new DiskImageUtil().FillDrivesListView() ?? new List<DriveInfoDetails>())
                    cmbTargetDestDrive.Items.Add(drive.DriveName);
                int index = cmbTargetDestDrive.FindStringExact(selected);
                if (index >= 0)
                    cmbTargetDestDrive.SelectedIndex = index;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.AddDrivesToCmbboxExp: " + ex.ToString());
            }
        }

        private void FillHDDBackupListView()
        {
            this.Cursor = Cursors.WaitCursor;
            UpdateHDDBackupListView(restoreUtil.GetDiskInformation());
        }

        /// <summary>
        /// The volume id ("\\?\Volume{...}\") of a drive given by its letter, or "" when unknown.
        /// </summary>
        private string GetDriveID(string driveLetter)
        {
            try
            {
                ManagementScope storage = new ManagementScope(@"\\.\root\Microsoft\Windows\Storage");
                using (var searcher = new ManagementObjectSearcher(storage, new ObjectQuery("SELECT Path FROM MSFT_Volume WHERE DriveLetter = '" + driveLetter.Substring(0, 1) + "'")))
                {
                    foreach (ManagementObject volume in searcher.Get())
                        return Convert.ToString(volume["Path"]);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.GetDriveID: " + ex.Message);
            }
            return string.Empty;
        }

        /// <summary>
        /// Used space of the checked drives: the image holds their data.
        /// </summary>
        private long GetRequiredSize()
        {
            List<DriveInfoDetails> drives = new DiskImageUtil().FillDrivesListView() ?? new List<DriveInfoDetails>();
            long size = 0;
            foreach (ListViewItem item in listView_DrivesList.m_ListViewControl.CheckedItems)
            {
                DriveInfoDetails drive = drives.FirstOrDefault(d => d.DriveName.Equals(item.Text.Trim(), StringComparison.OrdinalIgnoreCase));
                if (drive != null)
                    size += drive.TotalSize - drive.FreeSpace;
            }
            return size;
        }

        /// <summary>
        /// A drive by its name ("E" or "E:\\"), as DriveInfo gives it: on Windows its own; elsewhere
        /// a drive of the disk image list (fixed, ready, of that size), and an unknown name throws
        /// as DriveInfo does.
        /// </summary>
        public sealed class Volume
        {
            private readonly DriveInfo drive;
            private readonly DriveInfoDetails details;

            public Volume(string name)
            {
                if (Path.DirectorySeparatorChar == '\\')
                    drive = new DriveInfo(name);
                else
                    details = (new DiskImageUtil().FillDrivesListView() ?? new List<DriveInfoDetails>()).FirstOrDefault(d => char.ToUpperInvariant(d.DriveName[0]) == char.ToUpperInvariant(name[0]));
                if (drive == null && details == null)
                    throw new ArgumentException("The drive name does not exist", "name");
            }

            public bool IsReady { get { return drive == null || drive.IsReady; } }
            public long TotalSize { get { return drive == null ? details.TotalSize : drive.TotalSize; } }
            public DriveType DriveType { get { return drive == null ? DriveType.Fixed : drive.DriveType; } }
        }

        /// <summary>
        /// Whole size of the checked disks (column 4 holds the bytes).
        /// </summary>
        private long GetRequiredSizeHDD()
        {
            long size = 0;
            foreach (ListViewItem item in lvwBackupHDD.m_ListViewControl.CheckedItems)
            {
                long diskSize;
                if (long.TryParse(item.SubItems[4].Text, out diskSize))
                    size += diskSize;
            }
            return size;
        }

        /// <summary>
        /// Free bytes at the chosen destination (drive or network path); -1 with a message when it
        /// can't be read. The result is also left in g_size for the caller's wait loop.
        /// </summary>
        private long GetDestinationFreeSize()
        {
            string destination = string.Empty;
            try
            {
                destination = (string)this.Invoke(new Func<string>(() => lbSelectedPath.Text));
                if (destination.StartsWith(@"\\"))
                {
                    List<string> errors = new List<string>();
                    string newUnc = string.Empty;
                    if (!objUtil.CheckNetUseCommand(destination, strUsername, strPassword, ref errors, ref newUnc, string.Empty))
                    {
                        string error = objUtil.GetErrorByPriority(errors);
                        this.Invoke(new MethodInvoker(() => MessageBoxForm.Show(error, ELMERAIDRIVE)));
                        g_size = -1;
                        return g_size;
                    }
                }
                g_size = objUtil.GetExpressFreeSpace(destination, sTempUserName, new List<string>());
                if (g_size < 0)
                {
                    this.Invoke(new MethodInvoker(() => MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("DISKIMG_SEL_DRIVE_NOT_READY"), destination), ELMERAIDRIVE)));
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.GetDestinationFreeSize: " + ex.Message);
                g_size = -1;
            }
            return g_size;
        }

        #endregion

        #region Backup set

        /// <summary>
        /// Saves the drive image set: the set entry, the checked drives ("C:\|volume id" a line)
        /// and its settings (destination, target, encryption) in the set's _bkpdata.txt.
        /// </summary>
        private bool SaveBackupSet()
        {
            List<string> drives = new List<string>();
            foreach (ListViewItem item in listView_DrivesList.m_ListViewControl.CheckedItems)
                drives.Add(item.Text.Trim() + "|" + item.SubItems[4].Text.Trim());
            return SaveDiskImageSet(Constants.DISKIMG_BKPSET, drives, "DiskImageLocalEnc");
        }

        /// <summary>
        /// Saves the whole-disk image set: the checked disks by index a line.
        /// </summary>
        private bool SaveBackupSetHDD()
        {
            List<string> disks = new List<string>();
            foreach (ListViewItem item in lvwBackupHDD.m_ListViewControl.CheckedItems)
                disks.Add(item.SubItems[3].Text.Trim());
            return SaveDiskImageSet(Constants.DISKIMG_BKPSET_HDD, disks, "DiskImageHDDLocalEnc");
        }

        private bool SaveDiskImageSet(string setName, List<string> items, string localEncKey)
        {
            try
            {
                string userName = GlobalOp.sUsername;
                if (rbLocalBkp.Checked)
                {
                    setName += "[Local]";
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, localEncKey, Convert.ToString(cmbLocalEncrypt.SelectedIndex));
                }
                diskImageDestinationPath = lbSelectedPath.Text.Trim();
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DiskImageCurrBackupSetName", setName);
                if (!objUtil.WriteBackupSetXML(setName, userName, BackupSetType.Drive))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_ERR_BKSETXML"));
                    return false;
                }
                objUtil.WriteBackupSetContent(setName, userName, items);
                string settings = "LocalPath=" + diskImageDestinationPath
                    + "\r\nTargetPath=" + cmbTargetDestDrive.Text
                    + "\r\nEncrypt=" + Convert.ToString(cmbLocalEncrypt.SelectedIndex)
                    + "\r\nUsername=" + strUsername
                    + "\r\nPassword=" + (string.IsNullOrEmpty(strPassword) ? string.Empty : Util.EncryptPwd(strPassword));
                if (!objUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + "\\" + userName + "\\", objUtil.GetBackupsetFilename(setName, userName, false) + "_bkpdata.txt", settings, Encoding.Unicode))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SQL_ERR_BKSET"));
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.SaveDiskImageSet: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Checks the drives of the saved drive image set and shows its destination.
        /// </summary>
        private void LoadBackupSet()
        {
            List<string> items = LoadDiskImageSet(Constants.DISKIMG_BKPSET);
            foreach (ListViewItem item in listView_DrivesList.m_ListViewControl.Items)
                item.Checked = items.Any(s => s.Split('|')[0].Equals(item.Text.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        private void LoadBackupSetHDD()
        {
            List<string> items = LoadDiskImageSet(Constants.DISKIMG_BKPSET_HDD);
            foreach (ListViewItem item in lvwBackupHDD.m_ListViewControl.Items)
                item.Checked = items.Contains(item.SubItems[3].Text.Trim());
        }

        private List<string> LoadDiskImageSet(string setName)
        {
            List<string> items = new List<string>();
            try
            {
                string userName = GlobalOp.sUsername;
                if (string.IsNullOrEmpty(userName))
                    return items;
                if (!objUtil.ReadBackupSetContent(setName + "[Local]", userName, ref items) || items.Count == 0)
                    objUtil.ReadBackupSetContent(setName, userName, ref items);
                string destination = objUtil.GetSQLBackupsetContent(userName, setName + "[Local]")["LocalPath"] as string
                    ?? objUtil.GetSQLBackupsetContent(userName, setName)["LocalPath"] as string;
                if (!string.IsNullOrEmpty(destination) && string.IsNullOrEmpty(lbSelectedPath.Text))
                {
                    lbSelectedPath.Text = destination;
                    lblSelectedPathDisplay.Text = destination.Length > 50 ? destination.Substring(0, 50) + "..." : destination;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.LoadDiskImageSet: " + ex.Message);
            }
            return items;
        }

        #endregion

        #region Backup retry

        /// <summary>
        /// Starts the drive image backup of the saved set again through the service, after the
        /// host allows it (no other backup or restore running).
        /// </summary>
        private void DoDiskImageBackup(string strDestination, string strSourceDrive, string strDriveId, bool bFullBackup)
        {
            try
            {
                if (LaunchDiskImgBkpRst != null && !LaunchDiskImgBkpRst("backup"))
                    return;
                string setName = Constants.DISKIMG_BKPSET + (rbLocalBkp.Checked ? "[Local]" : string.Empty);
                bdiskimagerunning = DiskImageOpType.Backup;
                EnableDisableCtrls(false);
                // The service's disk image request: operation, tool, its arguments (a dd-style copy of
                // the drive into the image), image, disk, disk type, image folder, system flag, device.
                string sCommand = string.Join("\r\n", GarviNix.BackupRestore.DiskImageBackup.BackupRequest(Application.StartupPath, strDestination, strSourceDrive, strDriveId));
                TCPClientWrapper.Instance.SendMessage(new ApplicationCommand("MAINUI", ApplicationCommands.DiskImage, sCommand, Process.GetCurrentProcess().Id, setName));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.DoDiskImageBackup: " + ex.ToString());
            }
        }

        #endregion

        #region Progress

        /// <summary>
        /// A console-output progress report of the imaging tool, as JSON.
        /// </summary>
        private DiskImageParserResponse Parse(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<DiskImageParserResponse>(json);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("DiskImageControl.Parse: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Shows a progress report of the imaging tool. When an encryption or upload stage follows
        /// the local image, the local image fills the first half of the bar.
        /// </summary>
        private void UpdateDiskImageProgress(ProgressResponse response, string payload, bool encrbasedonlocaldest)
        {
            DiskImageParserResponse progress = Parse(payload);
            if (progress == null)
                return;
            try
            {
                BackupProgressCtrl(true);
                bool restoring = response.OpType == OpType.Restore || response.OpType == OpType.RestoreHDD;
                bdiskimagerunning = restoring ? (response.OpType == OpType.Restore ? DiskImageOpType.Restore : DiskImageOpType.RestoreHDD) : DiskImageOpType.Backup;
                lblDiskImgBkpProg.Text = !string.IsNullOrEmpty(progress.ProgressStatus) ? progress.ProgressStatus
                    : (restoring ? "Image restore in progress..." : "Disk Image backup is in progress...");
                lblDiskImgBkpProg.Visible = true;
                if (!string.IsNullOrEmpty(progress.SourceDrive))
                {
                    lblDiskImgFilePath.Text = progress.SourceDrive + (string.IsNullOrEmpty(progress.DestinationDrive) ? string.Empty : "  >  " + progress.DestinationDrive);
                    lblDiskImgFilePath.Visible = true;
                }

                double percentage;
                if (double.TryParse(progress.ProgressPercentage, out percentage))
                {
                    int shown = (int)(encrbasedonlocaldest && !restoring ? percentage / 2 : percentage);
                    progressBarBkp.Visible = true;
                    progressBarBkp.Value = Math.Max(0, Math.Min(100, shown));
                    lblBkpProgressPerc_BkpCtrl.Text = shown + "%";
                    lblBkpProgressPerc_BkpCtrl.Left = progressBarBkp.Right + 15;
                    lblBkpProgressPerc_BkpCtrl.Visible = true;
                }

                flow_DiskImgProg_TimeElapsed.Visible = lblTimeElapsed.Visible = lblTimeElapsed_Val.Visible = true;
                TimeSpan elapsed = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                lblTimeElapsed_Val.Text = string.Format("{0:D2}:{1:D2}:{2:D2}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
                bool hasTimeLeft = !string.IsNullOrEmpty(progress.TotTimeLeft);
                flow_DiskImgProg_TimeEstimated.Visible = lblTimeRemaining.Visible = lblTimeRemaining_Val.Visible = hasTimeLeft;
                lblTimeRemaining_Val.Text = progress.TotTimeLeft;

                bool hasFiles = !string.IsNullOrEmpty(progress.CompletedFiles) || !string.IsNullOrEmpty(progress.RemainingFiles);
                flow_DiskImgProg_CompletedFiles.Visible = flow_DiskImgProg_RemainingFiles.Visible = hasFiles && !restoring;
                lblCompletedFiles_Val.Text = progress.CompletedFiles;
                lblRemainingFiles_Val.Text = progress.RemainingFiles;
                if (restoring)
                    lblRstSizeRemaining_Val.Text = progress.RemainingFiles;

                pictpauseresume.Visible = !restoring;
                btnStop.Visible = true;
                TaskBarHelper.ShowStatus(Convert.ToString(progressBarBkp.Value));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.UpdateDiskImageProgress: " + ex.Message);
            }
        }

        /// <summary>
        /// Shows the progress panel over the options, or hides it and clears it.
        /// </summary>
        private void BackupProgressCtrl(bool bShow)
        {
            if (bShow)
            {
                pnlProgress.Visible = true;
                pnlProgress.BringToFront();
                return;
            }
            pnlProgress.Visible = false;
            progressBarBkp.Value = 0;
            lblBkpProgressPerc_BkpCtrl.Text = string.Empty;
            lblDiskImgFilePath.Text = string.Empty;
            lblTimeElapsed_Val.Text = lblTimeRemaining_Val.Text = string.Empty;
            pictpauseresume.Visible = false;
            timer_BackupProgress.Enabled = false;
            ShowHideDummyProgress(false);
            TaskBarHelper.ShowStatus("0");
        }

        /// <summary>
        /// The restore's own progress items (size remaining) show only on the restore tabs; a
        /// restore can't be started twice.
        /// </summary>
        private void RestoreProgressCtrl(bool bShow)
        {
            bool restoring = bShow && (RestoreTab || RestoreHDDTab);
            flow_DiskImgRstProg_SizeRemaining.Visible = restoring;
            btnResore.Enabled = !restoring;
            if (!bShow)
            {
                lblRstSizeRemaining_Val.Text = string.Empty;
                sessionLog = string.Empty;
                isProgressMessageReceived = false;
                if (worker.IsBusy)
                    worker.CancelAsync();
            }
        }

        private void ShowHideDummyProgress(bool bShow)
        {
            bShowDummyProgress = bShow;
            pnlDummyProg.Location = new Point(pnlProgress.Left, pnlProgress.Top);
            pnlDummyProg.Visible = bShow;
            if (bShow)
                pnlDummyProg.BringToFront();
            else
                progressBarDummy.Value = 0;
        }

        /// <summary>
        /// Until the service's first progress report of a restore arrives, a moving bar shows the
        /// restore is being prepared.
        /// </summary>
        private void Worker_DoWork(object sender, DoWorkEventArgs e)
        {
            isProgressMessageReceived = false;
            int value = 0;
            while (!isProgressMessageReceived && !worker.CancellationPending)
            {
                worker.ReportProgress(value);
                value = (value + 5) % 100;
                Thread.Sleep(500);
            }
        }

        private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (isProgressMessageReceived)
                return;
            if (!bShowDummyProgress)
            {
                lblDummyProg.Text = "Preparing to restore...";
                ShowHideDummyProgress(true);
            }
            progressBarDummy.Value = e.ProgressPercentage;
        }

        private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            ShowHideDummyProgress(false);
        }

        private void BackupElapsed_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                TimeSpan elapsed = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);
                string text = string.Format("{0:D2}:{1:D2}:{2:D2}", elapsed.Hours, elapsed.Minutes, elapsed.Seconds);
                uicontext.Send(x => { lblTimeElapsed_Val.Text = text; }, null);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("DiskImageControl.BackupElapsed_Timer_Elapsed: " + ex.Message);
            }
        }

        private void timer_BackupProgress_Tick(object sender, EventArgs e)
        {
            // The upload stage after the local image (50%..100%) moves on until real progress
            // arrives.
            if (progressBarBkp.Value < 99)
                progressBarBkp.Value++;
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            timer1.Enabled = false;
        }

        #endregion

        #region Enable and align

        /// <summary>
        /// Locks or frees every input while a disk image job runs.
        /// </summary>
        private void EnableDisableCtrls(bool bEnable)
        {
            try
            {
                EnableDisableCtrls_BtnClick(bEnable);
                this.pictBackupTabHDD.Enabled = bEnable;
                this.lvwBackupHDD.Enabled = bEnable;
                this.lvwRestoreHDD.Enabled = bEnable;
                this.pnlRestorepOptions1.Enabled = bEnable;
                this.btnResore.Enabled = bEnable;
                this.pictRefreshList.Enabled = bEnable;
                this.pnlDestinationDrive.Enabled = bEnable;
            }
            catch { }
        }

        /// <summary>
        /// Switches the screen to the whole-disk restore view: the disks come from the service,
        /// which lists them with the rights to do so.
        /// </summary>
        private void RestoreHDDCtrlsAlign()
        {
            try
            {
                RestoreCtrlsAlign();
                RestoreTab = false;
                RestoreHDDTab = true;
                listView_DrivesList.Hide();
                lvwRestoreHDD.Location = listView_DrivesList.Location;
                lvwRestoreHDD.Size = listView_DrivesList.Size;
                lvwRestoreHDD.m_ListViewControl.CheckBoxes = false;
                lvwRestoreHDD.m_ListViewControl.MultiSelect = false;
                lvwRestoreHDD.m_ListViewControl.HideSelection = false;
                lvwRestoreHDD.Show();
                lvwRestoreHDD.BringToFront();
                pictRestoreTab.Image = Backup.Properties.Resources.restore_diskimg_02;
                pictRestoreTabHDD.Image = Backup.Properties.Resources.harddiskrestore_diskimg_01;
                lblDiskClone.Text = "Restore your backed up disk image";
                lblRestoreHDDDesc.Show();
                lblDrivesList.Text = "  Destination disk for restore";
                lblSelDiskImgFile.Text = "Select the downloaded Disk Image file";
                pnlHowTo.Location = new Point(lvwRestoreHDD.Right + 15, lvwRestoreHDD.Top - 2);
                pictDiskImgHelp5.Location = new Point(18, 45);
                pictDiskImgHelp6.Location = new Point(18, 105);
                pictDiskImgHelp5.Visible = pictDiskImgHelp6.Visible = true;
                pictDiskImgHelp3.Visible = pictDiskImgHelp2.Visible = pictDiskImgHelp4.Visible = false;
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.GetDiskList, string.Empty));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.RestoreHDDCtrlsAlign: " + ex.ToString());
            }
        }

        /// <summary>
        /// A disk restore needs a destination disk that is not the one the image is read from
        /// nor the one running the system.
        /// </summary>
        private bool IsHardDiskRestoreInputValid()
        {
            if (lvwRestoreHDD.m_ListViewControl.SelectedItems.Count <= 0)
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SELECT_DISK_FOR_RESTORE"), ELMERAIDRIVE);
                return false;
            }
            string diskIndex = lvwRestoreHDD.m_ListViewControl.SelectedItems[0].SubItems[3].Text.Trim();
            string imagePath = txtDiskImgFilePath.Text.Trim();
            if (!imagePath.StartsWith(@"\\") && diskIndex == restoreUtil.GetDrivePartitionIndex(imagePath.Substring(0, 2)))
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_SAME_SOURCE_DESTINATION"), ELMERAIDRIVE);
                return false;
            }
            string osDrive = Path.GetPathRoot(Environment.SystemDirectory).Substring(0, 2);
            if (diskIndex == restoreUtil.GetDrivePartitionIndex(osDrive))
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_DISK_RUNNING_LIVE_OS"), ELMERAIDRIVE);
                return false;
            }
            return true;
        }

        /// <summary>
        /// The destination disk must hold the imaged disk: DiskSize of Backup.ini (or ImageSize,
        /// or the image file) plus the partition table image of a full disk.
        /// </summary>
        private bool IsHardDiskRestoreSizeValid(string strSystemImageBackup)
        {
            try
            {
                string imagePath = txtDiskImgFilePath.Text.Trim();
                string folder = imagePath.Substring(0, imagePath.LastIndexOf('\\') + 1);
                Func<string, string> readBytes = key =>
                {
                    string value = string.Empty;
                    objUtil.ReadDiskBackupIniFile(folder, "Backup.ini", "DiskBackup", key, ref value);
                    return value.Contains("bytes") ? value.Substring(0, value.LastIndexOf("bytes")).Trim() : value.Trim();
                };
                string imageSize = readBytes("DiskSize");
                if (string.IsNullOrEmpty(imageSize))
                    imageSize = readBytes("ImageSize");
                long required = !string.IsNullOrEmpty(imageSize) ? Convert.ToInt64(imageSize) : new FileInfo(imagePath).Length;
                if (strSystemImageBackup.Trim().ToLower() != "true" && readBytes("IsSinglePartition").ToLowerInvariant() != "true")
                {
                    string tableSize = readBytes(readBytes("DiskType") + "_Size");
                    if (!string.IsNullOrEmpty(tableSize))
                        required += Convert.ToInt64(tableSize);
                }
                long diskSize = Convert.ToInt64(lvwRestoreHDD.m_ListViewControl.SelectedItems[0].SubItems[4].Text);
                if (diskSize < required)
                {
                    MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_RESTORE_INSUFFICIENT_SPACE"), lvwRestoreHDD.m_ListViewControl.SelectedItems[0].Text, Util.FormatSize(required)), ELMERAIDRIVE);
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.IsHardDiskRestoreSizeValid: " + ex.Message);
                return false;
            }
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// Each showing takes the signed-in user; the first lists drives and disks, and a
        /// restore path received before then is applied now.
        /// </summary>
        private void DiskImageControl_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible)
                return;
            // The signed-in user's details: the control is made before anyone signs in.
            GlobalOp = new GlobalOperation();
            sTempUserName = GlobalOp.sUsername;
            restoreUtil = new RestoreUtil(GlobalOp.sUsername, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            if (launched)
                return;
            launched = true;
            this.Cursor = Cursors.WaitCursor;
            AddDrivesToCmbbox(true);
            AddDrivesToCmbboxExp();
            this.Cursor = Cursors.Default;
            if (bcachedresponserecieved)
            {
                RestoreCtrlsAlign();
                txtDiskImgFilePath.Text = strRestoreDiskImagePath;
                ListViewItem item = listView_DrivesList.m_ListViewControl.Items.Cast<ListViewItem>().FirstOrDefault(i => i.Text == strRestoreDestDrivePath);
                if (item != null)
                    item.Selected = true;
                bcachedresponserecieved = false;
            }
            else if (!RestoreTab && !RestoreHDDTab && !BackupHDDTab)
            {
                BackupCtrlsAlign();
            }
        }

        private void pictBackupTab_Click(object sender, EventArgs e)
        {
            BackupCtrlsAlign();
        }

        private void pictBackupTabHDD_Click(object sender, EventArgs e)
        {
            BackupHDDCtrlsAlign();
            if (lvwBackupHDD.m_ListViewControl.Items.Count == 0)
                FillHDDBackupListView();
        }

        private void pictRestoreTab_Click(object sender, EventArgs e)
        {
            RestoreCtrlsAlign();
        }

        private void pictRestoreTabHDD_Click(object sender, EventArgs e)
        {
            RestoreHDDCtrlsAlign();
        }

        private void rbLocalBackup_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbLocalBkp.Checked)
                return;
            pictEncryptLocalBackup.Enabled = lblEncryptLocalBackupData.Enabled = true;
            pnlDestinationDrive.Visible = pictEncryptLocalBackup.AccessibleName == "on" && !pnlProgress.Visible;
            if (BackupHDDTab)
                BackupHDDCtrlsAlign();
            else if (BackupTab)
                BackupCtrlsAlign();
        }

        private void rbOnlineBackup_CheckedChanged(object sender, EventArgs e)
        {
            if (!rbOnlineBkp.Checked)
                return;
            pictEncryptLocalBackup.Enabled = lblEncryptLocalBackupData.Enabled = false;
            pnlDestinationDrive.Visible = false;
            if (BackupHDDTab)
                BackupHDDCtrlsAlign();
            else if (BackupTab)
                BackupCtrlsAlign();
        }

        /// <summary>
        /// A drive letter makes that drive's root the destination; "Network" asks for a network
        /// location.
        /// </summary>
        private void cmbbox_Drives_SelectedIndexChanged(object sender, EventArgs e)
        {
            string choice = cmbbox_Drives.Text.Trim();
            if (choice == "Network")
            {
                linkLabelEdit_LinkClicked(linkLabelEdit, null);
                return;
            }
            serverName = null;
            string path = choice == "--" ? string.Empty : choice + @":\";
            lbSelectedPath.Text = lblSelectedPathDisplay.Text = path;
            lblSelectedBackupPath.Visible = lblSelectedPathDisplay.Visible = !string.IsNullOrEmpty(path);
        }

        private void cmbbox_Drives_DropDown(object sender, EventArgs e)
        {
            AddDrivesToCmbbox(false);
        }

        private void CmbTargetDestDrive_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(cmbTargetDestDrive.Text))
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DISKIMGLOCALBACKUPPATH", cmbTargetDestDrive.Text);
        }

        private void btnRefreshDrives_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            AddDrivesToCmbbox(false);
            AddDrivesToCmbboxExp();
            this.Cursor = Cursors.Default;
        }

        private void pictRefreshList_Click(object sender, EventArgs e)
        {
            this.Cursor = Cursors.WaitCursor;
            if (BackupHDDTab)
                FillHDDBackupListView();
            else if (RestoreHDDTab)
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.GetDiskList, string.Empty));
            else
            {
                AddDrivesToCmbbox(true);
                if (BackupTab)
                    LoadBackupSet();
            }
            this.Cursor = Cursors.Default;
        }

        private void pictRefreshList_MouseHover(object sender, EventArgs e)
        {
            tooltipLocalBkp.SetToolTip(pictRefreshList, "Refresh");
        }

        /// <summary>
        /// Picks the image file to restore.
        /// </summary>
        private void btnBrowseDiskImgFile_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog dialog = new OpenFileDialog())
            {
                dialog.Filter = "Disk Image (*.img)|*.img";
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                if (dialog.FileName.EndsWith("MBR.img") || dialog.FileName.EndsWith("GPT.img"))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("DISKIMG_SYS_MBR_GPT"));
                    return;
                }
                txtDiskImgFilePath.Text = dialog.FileName;
            }
        }

        /// <summary>
        /// Stops the local image job: the imaging tool reads "3" from its termination file.
        /// </summary>
        private void pictBkpstop_Click(object sender, EventArgs e)
        {
            try
            {
                objUtil.WriteintoUTF8file(GlobalOp.sLogPath, "sch_term_diskimg.txt", "3", true);
                TCPClientWrapper.Instance.SendMessage(new BkpRestStopCommand(GlobalOp.sUsername, true, "1"));
                BackupProgressCtrl(false);
                RestoreProgressCtrl(false);
                EnableDisableCtrls(true);
                bdiskimagerunning = DiskImageOpType.None;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in DiskImageControl.pictBkpstop_Click: " + ex.Message);
            }
        }

        private void pictBkpstop_MouseHover(object sender, EventArgs e)
        {
            tooltipLocalBkp.SetToolTip(pictBkpstop, "Stop");
        }

        private void pictLocalBkpHelp_Click(object sender, EventArgs e)
        {
            tooltipLocalBkp.SetToolTip(pictLocalBkpHelp, "The disk image is stored on the selected local or network destination.");
        }

        private void pictOnlineBkpHelp_Click(object sender, EventArgs e)
        {
            tooltipLocalBkp.SetToolTip(pictOnlineBkpHelp, "The disk image is created on the temporary local destination and then backed up to your account.");
        }

        private void pictRefreshHelp_Click(object sender, EventArgs e)
        {
            tooltipLocalBkp.SetToolTip(pictRefreshHelp, "Refresh the list of destination drives.");
        }

        /// <summary>
        /// The "how to" items open the disk image help.
        /// </summary>
        private void pictDiskImgHelp2_Click(object sender, EventArgs e)
        {
            OpenDiskImageHelp();
        }

        private void pictDiskImgHelp3_Click(object sender, EventArgs e)
        {
            OpenDiskImageHelp();
        }

        private void pictDiskImgHelp4_Click(object sender, EventArgs e)
        {
            OpenDiskImageHelp();
        }

        private void pictDiskImgHelp5_Click(object sender, EventArgs e)
        {
            OpenDiskImageHelp();
        }

        private void pictDiskImgHelp6_Click(object sender, EventArgs e)
        {
            OpenDiskImageHelp();
        }

        public void OpenDiskImageHelp()
        {
            try
            {
                Process.Start("https://www.backupvendor.example/disk-backup-faq");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("DiskImageControl.OpenDiskImageHelp: " + ex.Message);
            }
        }

        private void pnlDiskImage_Paint(object sender, PaintEventArgs e)
        {
            using (Pen pen = new Pen(Color.FromArgb(163, 175, 185)))
                e.Graphics.DrawRectangle(pen, 0, 0, pnlDiskImage.Width - 1, pnlDiskImage.Height - 1);
        }

        private void pnlDiskImage_Resize(object sender, EventArgs e)
        {
            pnlDiskImage.Invalidate();
        }

        #endregion
    }
}
