/*
 * Backs a WinForms control for SQL Server backup and restore: it totals the sizes of checked
 * databases, checks the free space on the backup destination, collects .dmp files for restore and
 * shows elapsed backup time. Chosen dump files are checked for duplicates, and network drives are
 * resolved to UNC paths once per drive. Each file is then sent over the shared TCP client as a
 * parse request. The restore list view and dmpDetailsList are read by the same index, so they must
 * stay in the same order. A one-second timer combines StartMillisecond with a stopwatch and writes
 * the time to a label through the SynchronizationContext captured in the constructor.
 */
namespace AdvanceBackup.SQLServer 
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows.Forms;
    using System.Timers;
    using System.Collections.Generic;
    using GarviNix.Utility;
    using GarviNix.TCP;
    using GarviNix.AdvanceBackup.SQLUserDefinedTypes;
    using System.ComponentModel;
    using Microsoft.Win32;
    using GarviNix.AppResource;
    using UserControls.Utility;
    using UserControls;
    using Backup.Forms;

    #region PUBLIC CLASS - SQLServerControl
    public partial class SQLServerControl : UserControl
    {
        #region DEFINE MEMBERS
        private int nGlobalindex;
        /// <summary>
        /// Index of the restore row whose details were last shown; the selection handler uses it to
        /// move the selection back when a revert is requested.
        /// </summary>
        private int selectedIndex;
        private Util util;
        private LocalFolderBrowseDialog folderBrowserDialog1;
        /// <summary>
        /// While true, the selection handler does not force the selection back to selectedIndex, so
        /// rows can be selected freely during loading.
        /// </summary>
        private bool bLoading;
        private bool bRevertSelection = false;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        private string IBWINSERVERINI = string.Empty;
        private bool bIsRSyncUser = false;
        private ProgressResponse cachedresponse = null;
        private bool bcachedresponserecieved = false;
        private string[] values = null;
        private bool bTcpRespRecvd = false;
        private string IBCOMMON = string.Empty;
        private BackupType BackupTypeValue;
        private string SCHDATAFILE = string.Empty;
        private string SCH_TERM_FILE = string.Empty;
        private TimeSpan ts = new TimeSpan(0);
        private TimeSpan tSp = new TimeSpan(0);
        private string AppPath = string.Empty;
        /// <summary>
        /// Both executable names come from the resource dictionary when the field is initialised,
        /// before the constructor body runs.
        /// </summary>
        string IB_ID_SQLDBLISTEXE = ResourceDictionary.Resources.GetResource("IB_ID_SQLDBLISTEXE");
        string IB_ID_SQLBACKUPEXE = ResourceDictionary.Resources.GetResource("IB_ID_SQLBACKUPEXE");
        private string TraceFile = "SQLAttachTraceFile.txt";
        private string OutputLog = "SQLAttachLog.txt";
        private string ErrorLog = "SQLErrorAttachFile.txt";
        private System.Timers.Timer backupElapsed_Timer;
        private Stopwatch backupElapsed_Stopwatch;
        /// <summary>
        /// Milliseconds already elapsed before the stopwatch started; the timer adds it to the
        /// stopwatch reading, so a display can continue from an earlier total.
        /// </summary>
        public long StartMillisecond;
        /// <summary>
        /// Captured in the constructor; timer callbacks run on a pool thread and must go through
        /// this context to touch labels.
        /// </summary>
        private SynchronizationContext uicontext;
        public bool bProgresRadioButtonSet {get;set;}
        public List<DatabaseDetail> Databases { get; set; }
        public List<string> SimpleDbList { get; set; }
        public event EventHandler<Util.StatusEventArgs> StopServicePolling;
        private string m_strServerName;
        private string m_strUserName;
        private string m_strPassword;
        /// <summary>
        /// Parsed restore entries, indexed in the same order as the rows of lvwRstDatabases; the
        /// selection handler reads it by the selected row's index.
        /// </summary>
        private List<DMPDetails> dmpDetailsList;
        private bool islocalprogress;
        private bool bPauseBackup;
        private IContainer components;
        private Panel pnlSqlServer;
        private Panel pnlSqlRestore;
        private TextBox txtRstLogFileName;
        private TextBox txtLogFileName;
        private TextBox txtDatabaseName;
        private TextBox txtRstDataFileName;
        private TextBox txtDataFileName;
        private ToolTip tooltipLocalBkp;
        private Label LBLTXNLOGLOC;
        private Label LBLDATAFILELOC;
        private Label LBLDATAFILE;
        private Label LBLDBNAME;
        private Label LBLFILENAME;
        private Label LBLRESTOREDBDETAILS;
        private Label LBLDBFILEDETAILS;
        private Label LBLSELDBFILE;
        private Panel pnlSqlBackup;
        private Label lblBkpSizeValue;
        private global::UserControls.ListViewControl lvwBkpDatabases;
        public TextBox txtBackupDest;
        private Label lblSQLLocalBkpPath;
        private Label lblBkpSize;
        private Label lblInfo;
        private global::UserControls.ListViewControl lvwRstDatabases;
        private Label lblDMPFileName;
        private global::UserControls.BufferedPanel bufferedPanel1;
        private TableLayoutPanel tableLayoutPanel1;
        private global::UserControls.BufferedPanel bufferedPanel2;
        private Label lblRestoreProgress;
        private ToolTip toolTip1;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem deleteToolStripMenuItem;
        private ToolTip txtBoxToolTip;
        private Label LBLLOGFILE;
        private global::UserControls.BufferedPanel pnlBackupOptions;
        private RadioButton rbBothBackup;
        private RadioButton rbLocalBkp;
        private RadioButton rbOnlineBkp;
        private PictureBox pictOnlineBkpHelp;
        private PictureBox pictLocalBkpHelp;
        private global::UserControls.CustomButton btnSqlBkpSchNow;
        private global::UserControls.CustomButton btnRestore;
        private global::UserControls.CustomButton BTNVIEWERRORLOG;
        private global::UserControls.CustomButton btnSaveBkpset;
        private global::UserControls.CustomButton btnDeleteBkpset;
        private global::UserControls.CustomButton btnBrowseDMP;
        private global::UserControls.CustomButton btnBrowsePath;
        private global::UserControls.CustomButton btnDataBrowse;
        private global::UserControls.CustomButton btnLogBrowse;
        private global::UserControls.BufferedFlowLayoutPanel bufferedFlowLayoutPanel1;
        private ComboBox cmbLocalEncrypt;
        private Label lblTotalSize;
        private Panel pnlBackupType;
        private Label lblBkpType;
        private RadioButton rbDiff;
        private RadioButton rbInc;
        private PictureBox pictIncHelp;
        private PictureBox pictDiffHelp;
        private Label lblTopMessage;
        private global::UserControls.BufferedPanel pnlProgress;
        private FlowLayoutPanel flow_DiskImgProg_TimeEstimated;
        private Label lblTimeRemaining;
        private Label lblTimeRemaining_Val;
        private FlowLayoutPanel flow_DiskImgProg_TimeElapsed;
        private Label lblTimeElapsed;
        private Label lblTimeElapsed_Val;
        private FlowLayoutPanel flow_DiskImgProg_CompletedFiles;
        private Label lblCompletedFiles;
        private Label lblCompletedFiles_Val;
        private FlowLayoutPanel flow_DiskImgProg_RemainingFiles;
        private Label lblRemainingFiles;
        private Label lblRemainingFiles_Val;
        private Label lblDiskImgBkpProg;
        private Label lblDiskImgFilePath;
        private PictureBox pictpauseresume;
        private global::UserControls.CustomButton btnStop;
        private global::UserControls.ProgressBar progressBarBkp;
        private Label lblBkpProgressPerc_BkpCtrl;
        private global::UserControls.BufferedPanel pnlProgressRestore;
        private FlowLayoutPanel flow_DiskImgRstProg_SizeRemaining;
        private Label label1;
        private Label lblSizeRemaining;
        private FlowLayoutPanel flow_DiskImgProg_TimeEstimated_Restore;
        private Label lblTimeRemaining_Restore;
        private Label lblTimeRemaining_Val_Restore;
        private FlowLayoutPanel flow_DiskImgProg_TimeElapsed_Restore;
        private Label lblTimeElapsed_Restore;
        private Label lblTimeElapsed_Val_Restore;
        private FlowLayoutPanel flow_DiskImgProg_CompletedFiles_Restore;
        private Label lblCompletedFiles_Restore;
        private Label lblCompletedFiles_Val_Restore;
        private FlowLayoutPanel flow_DiskImgProg_RemainingFiles_Restore;
        private Label lblRemainingFiles_Restore;
        private Label lblRemainingFiles_Val_Restore;
        private Label lblDiskImgFilePath_Restore;
        private global::UserControls.ProgressBar progressBarRestore;
        private Label lblResProgressPerc_BkpCtrl;
        #endregion
        #region CONTORL CONSTRUCTOR
        /// <summary>
        /// InitializeComponent must run first, because the list views it creates are changed at the
        /// end of the constructor.
        /// </summary>
        public SQLServerControl()
        {
            InitializeComponent();
            this.IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            this.ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            this.IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            this.IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            this.SCH_TERM_FILE = ResourceDictionary.Resources.GetResource("scheduletermfile");
            // SCHDATAFILE keeps its empty default when the resource comes back empty.
            if (ResourceDictionary.Resources.GetResource("schDataFile").Length > 0)
            {
                this.SCHDATAFILE = ResourceDictionary.Resources.GetResource("schDataFile");
            }
            // The timer is only set up here and is not started; the 1000 ms interval matches the
            // seconds resolution of the elapsed label.
            backupElapsed_Timer = new System.Timers.Timer();
            backupElapsed_Timer.Interval = 1000;
            backupElapsed_Timer.Elapsed += BackupElapsed_Timer_Elapsed;
            backupElapsed_Stopwatch = new Stopwatch();
            backupElapsed_Stopwatch.Reset();
            StartMillisecond = 0;
            // This stores the UI thread's context only when the control is built on the UI thread;
            // elsewhere it may be null and the timer's Send call fails inside its catch.
            uicontext = SynchronizationContext.Current;
            lvwBkpDatabases.m_ListViewControl.MultiSelect = false;
            lvwRstDatabases.m_ListViewControl.MultiSelect = false;
        }

        /// <summary>
        /// Shows total elapsed time as HH:MM:SS; for example, StartMillisecond 60000 plus 5000 ms
        /// on the stopwatch gives 65 s, shown as "00:01:05".
        /// </summary>
        private void BackupElapsed_Timer_Elapsed(object sender,ElapsedEventArgs e)
        {             
            try
            {   
                // Only the Hours, Minutes and Seconds components are formatted, so whole days are
                // not shown.
                TimeSpan timeSpan = TimeSpan.FromMilliseconds(StartMillisecond + backupElapsed_Stopwatch.ElapsedMilliseconds);                                
                string ElapsedTime = string.Format("{0:D2}:{1:D2}:{2:D2}",
                                 timeSpan.Hours,
                                 timeSpan.Minutes,
                                 timeSpan.Seconds);                

                // Send is synchronous, so the timer thread waits until the label is updated on the
                // UI thread; any failure is swallowed so the timer keeps ticking.
                uicontext.Send(x =>
              {                   
                   lblTimeElapsed_Val.Text = ElapsedTime;
              }, null);
            }
            catch(Exception)
            { 
            }
        } 
        #endregion
        #region PROPERTIES
        public AppDetails ApplicationDetails { get; set; }
        public bool IsRestoreInProgress { get; set; }
        #endregion
        #region CONTROLS EVENTS ********************
        /// <summary>
        /// Lets the Delete key remove the selected restore row through RemoveDMPFile; Handled stops
        /// further processing of the key.
        /// </summary>
        private void m_ListViewControl_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Remove the selected item on DEL key
                if (e.KeyData == Keys.Delete)
                {
                    // Both selection collections are checked so that SelectedIndices[0] cannot be
                    // read from an empty list.
                    if(lvwRstDatabases.m_ListViewControl.SelectedItems.Count > 0 && lvwRstDatabases.m_ListViewControl.SelectedIndices.Count > 0)
                    {               
                      int index =  lvwRstDatabases.m_ListViewControl.SelectedIndices[0];
                      
                      RemoveDMPFile(index);
                      e.Handled = true;
                    }
                } 
            }
            catch (Exception ex)
            {
                util.Write_Trace(util.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Copies the selected dump entry from dmpDetailsList into the restore text boxes and
        /// remembers the row for later reverts.
        /// </summary>
        private void m_ListViewControl_SelectedIndexChanged(object sender, EventArgs e)
        {       
            try
            {
                // With more than one row, an empty selection or a reselection of the file already
                // shown in lblDMPFileName ends early, so edits in the text boxes are not
                // overwritten.
                if (lvwRstDatabases.m_ListViewControl.Items.Count > 1)
                {
                    if (lvwRstDatabases.m_ListViewControl.SelectedItems.Count == 0)
                    {
                        return;
                    }
                    string dataFilePath = lvwRstDatabases.m_ListViewControl.SelectedItems[0].Text;
                    if (!string.IsNullOrEmpty(dataFilePath))
                    {
                        dataFilePath = Path.GetFileName(dataFilePath);
                        if (dataFilePath == lblDMPFileName.Text)
                        {
                            return;
                        }
                    }
                }
                // When a revert is requested outside loading, the previous row is reselected and
                // focus moves to the database name box, so the user stays on the entry being
                // edited.
                if (!bLoading && bRevertSelection)
                {
                    lvwRstDatabases.m_ListViewControl.Items[selectedIndex].Selected = true;
                    txtDatabaseName.Focus();
                    return;
                }
                // These reads assume dmpDetailsList has an entry at the selected row's index; if
                // it does not, the exception goes to the trace log.
                string sDMPDataFileName = dmpDetailsList[lvwRstDatabases.m_ListViewControl.SelectedItems[0].Index].sDMPDataPath;
                string sDMPLogFileName = dmpDetailsList[lvwRstDatabases.m_ListViewControl.SelectedItems[0].Index].sDMPLogPath;
                string sDBName = dmpDetailsList[lvwRstDatabases.m_ListViewControl.SelectedItems[0].Index].sRstDataBaseName;
                string sDataFileName = dmpDetailsList[lvwRstDatabases.m_ListViewControl.SelectedItems[0].Index].sRstDataPath;
                string sLogFileName = dmpDetailsList[lvwRstDatabases.m_ListViewControl.SelectedItems[0].Index].sRstLogPath;
                string selDMPName = dmpDetailsList[lvwRstDatabases.m_ListViewControl.SelectedItems[0].Index].sDMPName;


                txtDataFileName.Text = sDMPDataFileName;
                txtLogFileName.Text = sDMPLogFileName;

                if (!string.IsNullOrEmpty(sDBName))
                {
                   
                    // Bracket quoting is stripped for display, for example "[Sales]" becomes
                    // "Sales".
                    txtDatabaseName.Text = sDBName.TrimStart('[').TrimEnd(']');
                }
                else
                {
                    txtDatabaseName.Text = string.Empty;
                }
                if (!string.IsNullOrEmpty(sDataFileName))
                {
                    // Keeps only the folder part of the path, for example "D:\Data\db.mdf" gives
                    // "D:\Data"; a path with no backslash makes Substring throw, and the catch
                    // logs it.
                    txtRstDataFileName.Text = sDataFileName.Substring(0, sDataFileName.LastIndexOf('\\'));
                    // A drive-root file such as "D:\db.mdf" leaves "D:", so a backslash is added
                    // back to give "D:\".
                    if (txtRstDataFileName.Text.Trim().Length == 2)
                    {
                        txtRstDataFileName.Text += "\\";
                    }
                }
                else
                {
                    txtRstDataFileName.Text = string.Empty;
                }
                if (!string.IsNullOrEmpty(sLogFileName))
                {
                    txtRstLogFileName.Text = sLogFileName.Substring(0, sLogFileName.LastIndexOf('\\'));
                    if (txtRstLogFileName.Text.Trim().Length == 2)
                    {
                        txtRstLogFileName.Text += "\\";
                    }
                }
                else
                {
                    txtRstLogFileName.Text = string.Empty;
                }
                // Only the file name after the last backslash is shown; the full path stays in
                // dmpDetailsList.
                lblDMPFileName.Text = selDMPName.Substring(selDMPName.LastIndexOf("\\") + 1);
                // Stored last, so a revert only ever returns to a row whose details were fully
                // loaded.
                selectedIndex = lvwRstDatabases.m_ListViewControl.SelectedIndices[0];
            }
            catch(Exception ex)
            {
             Util util = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
             util.Write_Trace("m_ListViewControl_SelectedIndexChanged. Reason : " + ex.ToString()); 
            }
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so CheckedItems still reflects the old
        /// state while the running total is adjusted by this one item.
        /// </summary>
        private void m_ListViewControl_ItemCheck(object sender, ItemCheckEventArgs e)
        {     
            try
            {
                long itemVal = 0;
                long totalSize = 0;
                // When no raw total is stored yet, or the label still holds "TotalSize", the base
                // is parsed back from the formatted size text; otherwise the exact byte count in
                // lblTotalSize is used.
                if (string.IsNullOrEmpty(lblTotalSize.Text.Trim())||lblTotalSize.Text=="TotalSize")
                {
                    totalSize =Util.GetSizeinBytes(lblBkpSizeValue.Text.Trim());
                }
                else
                {
                    totalSize = (long)Convert.ToUInt64(lblTotalSize.Text.Trim());
                }
                // With nothing checked yet, the base is reset to 0 so the old displayed size is
                // not carried over.
                if (lvwBkpDatabases.m_ListViewControl.CheckedItems.Count == 0)
                {
                    totalSize = 0;
                }
                // Column 1 holds the item's formatted size. For example, a base of 1000 bytes plus
                // a checked item of 500 gives 1500; unchecking it gives 1000 again.
                itemVal = Util.GetSizeinBytes(lvwBkpDatabases.m_ListViewControl.Items[e.Index].SubItems[1].Text);
                if (e.NewValue == CheckState.Checked)
                {
                    totalSize += itemVal;
                }
                else if (e.NewValue == CheckState.Unchecked)
                {
                    totalSize -= itemVal;
                }
                lblBkpSizeValue.Text = Util.FormatSize(totalSize);
                // The size value is right-aligned to the list view's right edge, and its caption
                // sits 5 pixels to the left.
                lblBkpSizeValue.Left = lvwBkpDatabases.Right - lblBkpSizeValue.Width;
                lblBkpSize.Left = lblBkpSizeValue.Left - lblBkpSize.Width - 5;
                // Saving the unrounded byte count here lets later checks avoid rounding drift from
                // the formatted label.
                lblTotalSize.Text = Convert.ToString(totalSize);
                Application.DoEvents();
            }
            catch(Exception ex)
            {
                Util util = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
                util.Write_Trace("m_ListViewControl_ItemCheck. Reason : " + ex.ToString()); 
            }
        }
        #endregion
        /// <summary>
        /// Returns false only when the displayed backup size exceeds the free space on the
        /// destination drive, or when any step throws; an empty destination returns true.
        /// </summary>
        private bool CheckIsSpaceAvailable()
        {
            Util util = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
            try
            {
                string driveLetter = string.Empty;                
                string BkpDestination = txtBackupDest.Text.Trim();
                if (!string.IsNullOrEmpty(BkpDestination))
                {
                    // A path that starts with a backslash is treated as UNC and mapped to a drive
                    // through Util; otherwise its first character is taken as the drive letter.
                    if (BkpDestination.Trim().StartsWith(@"\"))
                    {
                        driveLetter = util.UNCPathToMappedDrive(BkpDestination);
                    }
                    else
                    {
                        driveLetter = BkpDestination.Substring(0, 1);
                    }

                    DriveInfo driveSpace = new DriveInfo(driveLetter);

                    // The size is parsed from the formatted label, so the comparison works at that
                    // label's precision.
                    if (Util.GetSizeinBytes(lblBkpSizeValue.Text.Trim()) > driveSpace.AvailableFreeSpace)
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("BKPSET_SIZE_MORE"));
                       return false;
                    }
                }
                
            }
            catch(Exception ex)
            {                
                util.Write_Trace("Error in CheckIsSpaceAvailable, Reason:" + ex.ToString());
                return false;
            }
            return true;
        }
        #region *BROWSE* DMP FILE, DATA FILE
        /// <summary>
        /// Opens a multi-select .dmp picker that can include network drives, and passes the chosen
        /// files to LoadSelectedDMPFiles; any exception is ignored.
        /// </summary>
        private void btnBrowseDMP_Click(object sender, EventArgs e)
        {
            try
            {
                LocalFileBrowseDialog sqlfile = new LocalFileBrowseDialog();
                sqlfile.Filter = "*.dmp";
                sqlfile.IsMultiSelect = true;
                sqlfile.IncludeNetworkDrive = true;
                sqlfile.Caption = string.Format(LocalizationUtility.GetLocalizationString("LBLSELDBFILE"), Constants.SQL_BKP_FOLDER);
                if (sqlfile.ShowDialog() == DialogResult.OK)
                {
                   LoadSelectedDMPFiles(sqlfile.FileNames.ToArray());
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// For each chosen dump, the file is skipped if it is already listed, its UNC path is
        /// resolved if needed, and a parse request is sent to the service.
        /// </summary>
        private void LoadSelectedDMPFiles(string[] dmpFiles)
        {
            try
            {
                string selDmpFile = string.Empty;
                string totalDrives = string.Empty;
                Util util = new Util(Util.GetLocalPath(), Application.StartupPath);
                string sTempUNCPath = string.Empty;
                foreach (string dmpFile in dmpFiles)
                {
                    //Check if the selected file is aldready added
                    if (dmpDetailsList != null && dmpDetailsList.Count > 0 && dmpDetailsList.Any(item => item.sDMPName.Equals(dmpFile)))
                    {
                        continue;
                    }
                    // The first character of the path root is taken as the drive letter; for a UNC
                    // path this gives a backslash.
                    string driveLetter = Path.GetPathRoot(dmpFile)[0].ToString();
                    selDmpFile = util.GetUNCPath(dmpFile);
                    // totalDrives stores each prompted letter as "X::", so the mapping dialog
                    // appears at most once per drive within one call.
                    if (selDmpFile.StartsWith(@"\\") && !totalDrives.Contains(driveLetter))
                    {
                        sTempUNCPath = util.LetterToUNCPath(driveLetter);
                        totalDrives = totalDrives + driveLetter + "::";
                        
                        util.Write_Trace("LoadSelectedDMPFiles(): UncPath before opening form: " + sTempUNCPath);
                        DiskImageMapDetails mapDrive = new DiskImageMapDetails(driveLetter, sTempUNCPath);                        
                        // The handler is attached only while the modal dialog is open, so
                        // polling-stop events from the dialog are passed on just for that time.
                        mapDrive.StopServicePolling += new EventHandler<Util.StatusEventArgs>(MapDriveDetails_StopServicePolling);
                       DialogResult dr = mapDrive.ShowDialog();
                       mapDrive.StopServicePolling -= new EventHandler<Util.StatusEventArgs>(MapDriveDetails_StopServicePolling);
                        // If the dialog is cancelled, this file is skipped, but its drive stays
                        // recorded, so later files on that drive are not prompted again.
                        if (dr != DialogResult.OK)
                        {
                            MessageBoxForm.Show("Unable to get the UNC path for drive: " + driveLetter);
                            continue;
                        }
                    }

                    // sTempUNCPath is not reset for each file, so each file is sent with the last
                    // UNC value resolved earlier in the loop, or empty if none has been.
                    TCPClientWrapper.Instance.SendMessage(new SQLParseDMP(m_strUserName, m_strPassword, m_strServerName, selDmpFile, sTempUNCPath));                    
                    // After each request is sent, subscribers are told with status "1", raised
                    // once per file.
                    if (StopServicePolling != null)
                    {
                        StopServicePolling(this, new Util.StatusEventArgs("1"));
                    }
                }
                }
            catch (Exception ex)
            {
                new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath).Write_Trace("LoadSelectedDMPFiles. Reason : " + ex.ToString()); 
            }
        }

        #region DATABASE COMBO SELECTED INDEX CHANGE EVENT
        /// <summary>
        /// Writes the edited restore name and folders back into dmpDetailsList for the selected
        /// row, after a 500 ms pause that blocks the calling thread.
        /// </summary>
        private void SaveDatabaseDetails()
        {
            try
            {
                System.Threading.Thread.Sleep(500);
                if (lvwRstDatabases.m_ListViewControl.SelectedItems.Count > 0)
                {
                    // A backslash is added to both folder texts before they are passed on, and the
                    // row is identified by its text, not its index.
                    Savedatabasedetails(ref this.dmpDetailsList, this.lvwRstDatabases.m_ListViewControl.SelectedItems[0].Text,
                          this.txtDatabaseName.Text, this.txtRstDataFileName.Text + "\\", this.txtRstLogFileName.Text + "\\");
                }
            }
            catch (Exception ex)
            { 
             Util util = new Util(ApplicationDetails.AppDataPath, ApplicationDetails.ExePath);
             util.Write_Trace("SaveDatabaseDetails. Reason : " + ex.ToString()); 
            }
        }
        #endregion 
    }
    #endregion
}
