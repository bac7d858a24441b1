/*
 * Sets up and runs background operations from the client UI: a local backup, a backup of the
 * current backup set, snapshot listing and folder size for the remote tree's device, and an upload
 * or download bandwidth test. Every public operation method fills a new GlobalOperation with
 * operation type, argument, log, terminate and temp file names, then passes it to
 * ExecuteThread.ThreadInterface with new SearchMethods and RenameDetail objects. The shared state
 * is the open "Main_UI" form, found through Application.OpenForms, and the static
 * Main_UI.m_OperComplete.IsBWTestComplete flag. The folder-size and bandwidth methods read the
 * command's output file from the temp folder and parse it line by line with Parser.XMLParser. On
 * failure, the operations write to the trace log and, where they touch the form, marshal the call
 * onto its UI thread.
 */
using GarviNix.AppResource;
using GarviNix.Utility;
using System;
using System.IO;
using Client.Forms;
using Client.Utility;
using System.Windows.Forms;
using System.Diagnostics;
using UserControls;
using UserControls.Utility;
using static GarviNix.Utility.GlobalType;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

namespace Client.ClientEVSOperations
{
    /// <summary>
    /// Runs a local backup: the constructor gathers resource-defined file and key names, and
    /// cont_Backup builds the operation settings and starts it.
    /// </summary>
    class UILocalBackup
    {
        #region variable declaration

        public event ShowLogHandler ViewLog;//'A delegate for view log

        /// <summary>
        /// Window handle given to the constructor and passed on as GlobalOp.frmHandle.
        /// </summary>
        long m_Handle;
        /// <summary>
        /// These four names come from the resource dictionary and are combined with sAppPath and
        /// the user name to locate profile files and their section.
        /// </summary>
        private string IBWINSERVERINI = "";
        private string IBWINIDRIVEINI = "";
        private string ELMERAIDRIVE = "";
        private string IBCOMMON = "";
        /// <summary>
        /// Name of the file in the user's profile folder whose first line GetVSSTempPath reads.
        /// </summary>
        string OPENFILEPATH = string.Empty;
        /// <summary>
        /// Used as sNoMirrorPath when the form is in no-mirror mode; after the constructor it is
        /// never empty, since an empty argument becomes "/".
        /// </summary>
        string m_BackupPath = string.Empty;
        /// <summary>
        /// Prefix only until the constructor appends the current profile name, e.g. profile "Home"
        /// gives "LocalBackupSet_Home", which names the backup set file.
        /// </summary>
        public string LOCALBKPSET_NAME = "LocalBackupSet_";
        #endregion variable declaration

        #region Constructor
        /// <summary>
        /// Only stores values; nothing is run until cont_Backup is called.
        /// </summary>
        public UILocalBackup(long formhandle, string sBkpPath)
        {
            m_Handle = formhandle;
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            OPENFILEPATH = ResourceDictionary.Resources.GetResource("openfilepath");
            LOCALBKPSET_NAME = LOCALBKPSET_NAME + Util.GetCurrentProfilename();
            // Null and empty both fall back to the root "/".
            if (!string.IsNullOrEmpty(sBkpPath))
            {
                m_BackupPath = sBkpPath;
            }
            else
            {
                m_BackupPath = "/";
            }
        }
        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Fills GlobalOp with local-backup settings, resolves the destination under the form's
        /// portable path, and hands everything to ThreadInterface. A false result writes the
        /// verification text to the trace. An exception inside the try is traced and the form is
        /// told via LocalBackupEnd.
        /// </summary>
        public void cont_Backup()
        {
            ExecuteThread objThreadExecute = new ExecuteThread();
            SearchMethods objSearch = new SearchMethods();
            RenameDetail objRename = new RenameDetail();
            // The form is looked up by its name; the calls on it at the settings stage run before
            // the try block.
            Main_UI form = (Main_UI)Application.OpenForms["Main_UI"];
            LoginThinClient objLogin = new LoginThinClient();
            string sVerificationCheck = "";

            GlobalOperation GlobalOp = new GlobalOperation();
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            string sCompName = "";
            string sVSSTempPath = "";
            string sTimeStampFile = string.Empty;

            // Creates the timestamp file and returns its name by ref; it becomes the session file
            // below.
            Util.CreateTimeStampFile(ref sTimeStampFile);
            // The current user is part of the args file name, so each user gets a separate file.
            GlobalOp.sArgsFile = "LocalBackupArgs_" + Util.CurrentUser(GlobalOp.sLogPath) + ".txt";
            GlobalOp.OpType = "Backup";
            GlobalOp.OpName = "backup";
            GlobalOp.sOutputLog = "OutputFile_LocalBackup.txt";
            GlobalOp.sErrorLog = "ErrorFile_LocalBackup.txt";
            GlobalOp.sSourcePath = "/";
            GlobalOp.bIsLocalBackup = true;
            // Retry budget passed with the settings to ExecuteThread.
            GlobalOp.nTotRetryCount = 26;
            GlobalOp.frmHandle = m_Handle;

            // Terminate and bandwidth file names include the user name so they match this user's
            // run.
            GlobalOp.sTerminateFile = "Localbackup_term_" + GlobalOp.sUsername + ".txt";
            GlobalOp.sBWfile = "LocalBackup_BW_" + GlobalOp.sUsername + ".txt";
            GlobalOp.sLocalTemp = Util.CurrentUser(GlobalOp.sLogPath) + "\\LocalBackupTemp";
            GlobalOp.pWinProcess = Process.GetCurrentProcess();
            GlobalOp.bNoMirrorPath = form.IsNoMirrorPath();
            GlobalOp.sSessionFile = sTimeStampFile;
            GlobalOp.sBkpsetFile = GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\" + objUtil.GetBackupsetFilename(LOCALBKPSET_NAME, GlobalOp.sUsername, false) + ".txt";

            // Only in no-mirror mode is the chosen backup path sent; otherwise an empty string is
            // sent.
            if (GlobalOp.bNoMirrorPath)
            {
                GlobalOp.sNoMirrorPath = m_BackupPath;
            }
            else
            {
                GlobalOp.sNoMirrorPath = "";
            }

            // GetVSSTempPath returns "" on a read failure, so the application path is the fallback
            // temp location.
            sVSSTempPath = GetVSSTempPath(objUtil, GlobalOp);
            if (sVSSTempPath == "")
            {
                sVSSTempPath = GlobalOp.sAppPath;
            }
            GlobalOp.sVSSTempPath = sVSSTempPath;

            try
            {
                sCompName = objUtil.GetCompName(GlobalOp.sUsername);

                string MultiEngineBackup = string.Empty;

                // A missing or empty MULTIENGINE value counts as enabled, as does "1"; any other
                // value, such as "0", disables it.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", ref MultiEngineBackup);
                if (string.IsNullOrEmpty(MultiEngineBackup) || MultiEngineBackup == "1")
                    GlobalOp.IsMultiEngineBackup = true;
                else
                    GlobalOp.IsMultiEngineBackup = false;

                string sbuf = "";
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", ref sbuf);
                if (!UtilDedup.Instance.IsDedupServer)
                {
                    GlobalOp.sDestPath = form.GetPortablePath() + GlobalOp.sUsername + "\\" + sCompName + "\\";
                }
                else
                {
                    GlobalOp.sDestPath = form.GetPortablePath() + GlobalOp.sUsername + "\\" + objUtil.GetDeviceInfo(GlobalOp.sUsername).ServerRoot + "\\";
                }
                GlobalOp.sPortablePath = form.GetPortablePath() + GlobalOp.sUsername + "\\";
                GlobalOp.nPortable = UserDetails.IDRIVEAPPLICATION;

                // bIsLocalBackup was set true above, so under dedup this method takes the
                // ServerRoot as device ID, the same value used in the destination folder.
                if (UtilDedup.Instance.IsDedupServer)
                {
                    if (GlobalOp.bIsLocalBackup)
                    {
                        GlobalOp.deviceID = objUtil.GetDeviceInfo(GlobalOp.sUsername).ServerRoot;
                    }
                    else
                    {
                        GlobalOp.deviceID = objUtil.GetDeviceInfo(GlobalOp.sUsername).DeviceID;
                    }
                }

                // The last argument is null because no snapshot detail applies to a backup; on a
                // false result only non-empty verification text is traced.
                bool rVal = objThreadExecute.ThreadInterface(GlobalOp, objSearch, objRename, ref sVerificationCheck, false, null);
                if (!rVal)
                {
                    if (sVerificationCheck != "")
                    {
                        Write_Trace(sVerificationCheck);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                Write_Trace("cont_Backup: " + ex.Message);
                BackupEnd(form);
            }
        }

        /// <summary>
        /// Raises an event to update on UI directory and file backup transferring data
        /// </summary>
        /// <param name="status"></param>
        public event UpdateBackupStatus LocalBckupStatChngd = null;
        /// <summary>
        /// Forwards a status string to LocalBckupStatChngd subscribers; the null check avoids a
        /// NullReferenceException when nobody has subscribed.
        /// </summary>
        private void m_threadExecute_BckupRestStatusChanged(string status)
        {
            if (LocalBckupStatChngd != null)
            {
                LocalBckupStatChngd(status);
            }
        }
        #endregion Public methods
        #region private Methods
        /// <summary>
        /// LocalBackupEnd must run on the form's thread, so from a worker thread it is marshalled
        /// with Invoke, which waits until the form has run it.
        /// </summary>
        private void BackupEnd(Main_UI m_UIForm)
        {
            if (m_UIForm.InvokeRequired)
            {
                m_UIForm.Invoke((MethodInvoker)delegate ()
                {
                    m_UIForm.LocalBackupEnd();
                });
            }
            else
            {
                m_UIForm.LocalBackupEnd();
            }
        }

        /// <summary>
        /// Builds a new GlobalOperation and Util for each message and swallows any exception, so
        /// logging never throws to its caller.
        /// </summary>
        public void Write_Trace(string str)
        {
            try
            {
                GlobalOperation Global = new GlobalOperation();
                Util objUtil1 = new Util(Global.sLogPath, Global.sEXEPath);
                objUtil1.Write_Trace(str);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fetches value for temporary path required for VSS operations
        /// </summary>
        /// <param name="objUtil"></param>
        /// <param name="GlobalOp"></param>
        /// <returns></returns>
        private string GetVSSTempPath(Util objUtil, GlobalOperation GlobalOp)
        {
            // Reads one line from the OPENFILEPATH file in the user's profile folder; an exception
            // gives "", the same result the caller treats as no path.
            string sVSSTempPath = "";
            try
            {
                objUtil.Read_File_Line(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", OPENFILEPATH, ref sVSSTempPath);
                return sVSSTempPath;
            }
            catch (Exception)
            {
                return "";
            }

        }

        #endregion private Methods

        #region DateTime Methods
        /// <summary>
        /// Parameterless delegate that types the ViewLog event.
        /// </summary>
        public delegate void ShowLogHandler();

        #endregion DateTime Methods
    }

    /// <summary>
    /// Runs snapshot commands against the device selected in the remote tree view, both plain
    /// listing and folder size.
    /// </summary>
    class EVSSnapshot
    {
        /// <summary>
        /// Created once in the constructor from the local path and startup path; used for tracing
        /// and for reading the command output.
        /// </summary>
        Util objUtil;
        /// <summary>
        /// Set at the start of each public method; SetWaitCursor and SetArrowCursor depend on it
        /// already being set.
        /// </summary>
        Main_UI m_MainUI;
        /// <summary>
        /// Kept on the instance and passed by ref to ThreadInterface by both methods; this class
        /// never clears it between calls.
        /// </summary>
        string sVerificationCheck = "";

        public EVSSnapshot()
        {
            objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
        }

        /// <summary>
        /// Normalises the path, runs the snapshot command with the caller's ExecuteThread and
        /// snapshot detail, and reacts only to a failed run. If the failure text mentions the
        /// device being deleted from the account, it stops sync and logs off.
        /// </summary>
        public void ExecuteSnapshotCommand(ExecuteThread m_threadExecute, string m_sPath, SnapshotDetail snapshotDetails)
        {

            GlobalOperation Global = new GlobalOperation();
            SearchMethods objSearch = new SearchMethods();
            RenameDetail objRename = new RenameDetail();
            string Id = ResourceDictionary.Resources.GetResource("Id");
            SnapshotDetail objSnapshot = snapshotDetails;
            m_MainUI = (Main_UI)Application.OpenForms["Main_UI"];

            // The device ID comes from the remote tree, so the command targets whichever device
            // that tree shows.
            Global.deviceID = m_MainUI.TreeView_Remote.m_treeViewAdv.DeviceID;

            Global.OpType = "snap-shot";
            Global.sArgsFile = "Snapshot_Args.txt";
            Global.nTotRetryCount = 4;
            Global.frmHandle = 0;
            Global.pWinProcess = Process.GetCurrentProcess();
            Global.sTerminateFile = Util.CurrentUser(Global.sLogPath) + "\\IDTEMP\\Snapshot_term_" + Util.CurrentUser(Global.sLogPath) + ".txt";
            Global.sLocalTemp = Util.CurrentUser(Global.sLogPath) + "\\IDTEMP";
            Global.sOutputLog = "OutputFile_Snapshot.txt";
            Global.sErrorLog = "ErrorFile_Snapshot.txt";
            // Example: "My Account\Docs" becomes "My Account/Docs/"; a path already ending in "/"
            // gets no second slash.
            m_sPath = m_sPath.Replace("\\", "/");

            if (!m_sPath.EndsWith("/"))
                m_sPath = m_sPath + "/";

            // Exactly "My Account/" leaves sSourcePath at its GlobalOperation default.
            if ((m_sPath != "My Account/"))  // to differentiate "My Account" level and actual base
                Global.sSourcePath = m_sPath;

            // The inner if has no braces of its own and belongs to the failed-call branch; the
            // check lowercases the text first, so the match ignores case.
            if (!m_threadExecute.ThreadInterface(Global, objSearch, objRename, ref sVerificationCheck, false, objSnapshot))
                if (sVerificationCheck.ToLowerInvariant().Contains("device deleted from account"))
                {
                    Main_UI form = (Main_UI)Application.OpenForms["Main_UI"];
                    form.IsSnapshotSearch = false;                  // reset the flag before stoping the triggers
                    form.StopSync();
                    // Logoff uses the CloudDelete reason; the method returns right after.
                    form.LogOffFromAccount(LogOffAccountReason.CloudDelete);
                    return;
                }
        }

        /// <summary>
        /// Sets the wait cursor and processing caption, runs a snapshot command with the size flag
        /// set, and reads the output file. The last reported size and count are shown in a message
        /// box, then the caption and cursor are restored. The outer catch traces any exception
        /// thrown in between.
        /// </summary>
        public void cont_GetFolderSize(ExecuteThread m_threadExecute, string m_sPath, SnapshotDetail snapshotDetails)
        {
            try
            {
                string[] arrFile = null;
                string sTemp = "";
                string FolderSize = "";
                GlobalOperation Global = new GlobalOperation();
                Parser XmlParser = new Parser();
                string CaptionTxt = LocalizationUtility.GetLocalizedMessage("MSG_CALC_FOLDER_SIZE");

                string Id = ResourceDictionary.Resources.GetResource("Id");
                SearchMethods objSearch = new SearchMethods();
                RenameDetail objRename = new RenameDetail();
                SnapshotDetail objSnapshot = snapshotDetails;
                m_MainUI = (Main_UI)Application.OpenForms["Main_UI"];

                try
                {
                    // The cursor is set through Invoke when called off the UI thread; a failure
                    // there is traced and the operation still continues.
                    if (m_MainUI.TreeView_Remote.InvokeRequired)
                    {
                        m_MainUI.TreeView_Remote.Invoke((MethodInvoker)delegate ()
                        {
                            m_MainUI.TreeView_Remote.m_treeViewAdv.Cursor = Cursors.WaitCursor;
                        });
                    }
                    else
                    {
                        m_MainUI.TreeView_Remote.m_treeViewAdv.Cursor = Cursors.WaitCursor;
                    }
                }
                catch (Exception ex)
                {
                    Write_Trace("cont_GetFolderSize: " + ex.ToString());
                }

                m_MainUI.ShowProcessing(true, CaptionTxt);
                // Same settings pattern as ExecuteSnapshotCommand, but with separate args,
                // terminate and log file names so the two commands use separate files.
                Global.deviceID = m_MainUI.TreeView_Remote.m_treeViewAdv.DeviceID;
                Global.OpType = "snap-shot";
                Global.sArgsFile = "Snapshot_Args_GetFolderSize.txt";
                Global.nTotRetryCount = 4;
                Global.frmHandle = 0;
                Global.pWinProcess = Process.GetCurrentProcess();
                Global.sTerminateFile = Util.CurrentUser(Global.sLogPath) + "\\IDTEMP\\Snapshot_GetFolderSize_term_" + Util.CurrentUser(Global.sLogPath) + ".txt";
                Global.sLocalTemp = Util.CurrentUser(Global.sLogPath) + "\\IDTEMP";
                Global.sOutputLog = "OutputFile_Snapshot_GetFolderSize.txt";
                Global.sErrorLog = "ErrorFile_Snapshot_GetFolderSize.txt";
                m_sPath = m_sPath.Replace("\\", "/");

                if (!m_sPath.EndsWith("/"))
                    m_sPath = m_sPath + "/";

                if ((m_sPath != "My Account/"))  // to differentiate "My Account" level and actual base
                    Global.sSourcePath = m_sPath;

                // The flag travels to ThreadInterface inside objSearch, marking this run as a size
                // request.
                objSearch.snapshotSize = true;//Set the flag to True
                // Results are read only when the call succeeds and leaves no verification text.
                if (m_threadExecute.ThreadInterface(Global, objSearch, objRename, ref sVerificationCheck, false, objSnapshot))
                {
                    if (sVerificationCheck == "")
                    {
                        string sBuffer = "";
                        AttributeDetails tmpAttr = new AttributeDetails();
                        // Output path is sAppPath + "\" + sLocalTemp + "\" + the file name
                        // ExecuteThread reports in sOutData.
                        if (objUtil.ReadUTF8file(Global.sAppPath + "\\" + Global.sLocalTemp + "\\", m_threadExecute.sOutData, ref sBuffer, 0))
                        {
                            if (sBuffer != "")
                            {
                                // Splitting on both '\n' and '\r' turns "\r\n" into an empty
                                // entry, skipped below; Length > 1 means output with no line break
                                // at all is ignored.
                                arrFile = sBuffer.Split((new char[] { '\n', '\r' }));
                                if (arrFile.Length > 1)
                                {
                                    for (long i = 0; i < arrFile.Length; i++)
                                    {
                                        if (arrFile[i] != "")
                                        {
                                            sTemp = arrFile[i];
                                            // Text before the first '<' is dropped; an index of 0
                                            // or -1 leaves the line unchanged, and a line that
                                            // then fails the "<" ... "/>" test is skipped.
                                            int nXMLStart = sTemp.IndexOf('<');
                                            if (nXMLStart > 0)
                                            {
                                                sTemp = sTemp.Substring(nXMLStart);
                                            }
                                            if (sTemp.StartsWith("<") && sTemp.EndsWith("/>"))
                                            {
                                                // tmpAttr is reused across lines, so values from
                                                // earlier lines stay unless a later line overwrites
                                                // them.
                                                if (XmlParser.XMLParser(Global, sTemp, ref tmpAttr, null))
                                                {
                                                    // Each matching line overwrites FolderSize, so the
                                                    // last non-empty size in the output wins.
                                                    if (tmpAttr.fSize != "")
                                                    {
                                                        FolderSize = tmpAttr.fSize;
                                                    }
                                                    if (tmpAttr.fCount != "")
                                                    {
                                                        string sFolderCount = tmpAttr.fCount;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Example: "2048 Bytes" becomes "2048", which is converted to
                                    // an int64 string, parsed to a long and formatted by
                                    // Util.FormatSize.
                                    string sFolderBytesSize = FolderSize.Replace("Bytes", "").Trim();
                                    sFolderBytesSize = Util.FormatSize(long.Parse(Util.ConvertToType("int64", sFolderBytesSize)));
                                    // The count shown is whatever fCount tmpAttr holds after the
                                    // last parsed line.
                                    MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_FOLDERSIZANDCOUNT"), sFolderBytesSize, tmpAttr.fCount), "", MessageBoxFormButtons.OK);
                                }
                            }
                        }
                    }
                }

                // Clears the processing caption before restoring the arrow cursor, which uses the
                // same Invoke pattern as above.
                m_MainUI.ShowProcessing(false, CaptionTxt);

                try
                {
                    if (m_MainUI.TreeView_Remote.InvokeRequired)
                    {
                        m_MainUI.TreeView_Remote.Invoke((MethodInvoker)delegate ()
                        {
                            m_MainUI.TreeView_Remote.m_treeViewAdv.Cursor = Cursors.Arrow;
                        });
                    }
                    else
                    {
                        m_MainUI.TreeView_Remote.m_treeViewAdv.Cursor = Cursors.Arrow;
                    }
                }
                catch (Exception ex)
                {
                    Write_Trace("cont_GetFolderSize: " + ex.ToString());
                }
            }
            catch (Exception ex)
            {
                Write_Trace(ex.ToString());
            }
        }

        /// <summary>
        /// Uses the instance Util and swallows any exception so tracing cannot break the caller.
        /// </summary>
        public void Write_Trace(string str)
        {
            try
            {
                objUtil.Write_Trace(str);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Sets the cursor directly with no Invoke, so it must run on the UI thread after m_MainUI
        /// is assigned.
        /// </summary>
        private void SetWaitCursor()
        {
            m_MainUI.TreeView_Remote.m_treeViewAdv.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        }

        private void SetArrowCursor()
        {
            m_MainUI.TreeView_Remote.m_treeViewAdv.Cursor = System.Windows.Forms.Cursors.Arrow;
        }
    }

    /// <summary>
    /// Runs a backup of the form's current backup set; the fields and constructor match
    /// UILocalBackup, except that no backup set name is built.
    /// </summary>
    class UElmeRa
    {
        #region variable declaration

        public event ShowLogHandler ViewLog;//'A delegate for view log

        long m_Handle;
        private string IBWINSERVERINI = "";
        private string IBWINIDRIVEINI = "";
        private string ELMERAIDRIVE = "";
        private string IBCOMMON = "";
        string OPENFILEPATH = string.Empty;
        /// <summary>
        /// Used as sNoMirrorPath in no-mirror mode; an empty constructor argument becomes "/".
        /// </summary>
        string m_BackupPath = string.Empty;
        #endregion variable declaration

        #region Constructor
        /// <summary>
        /// Only stores the handle, resource names and backup path.
        /// </summary>
        public UElmeRa(long formhandle, string sBkpPath)
        {
            m_Handle = formhandle;
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            OPENFILEPATH = ResourceDictionary.Resources.GetResource("openfilepath");
            if (!string.IsNullOrEmpty(sBkpPath))
            {
                m_BackupPath = sBkpPath;
            }
            else
            {
                m_BackupPath = "/";
            }
        }

        #endregion Constructor

        #region Public methods

        /// <summary>
        /// Fills GlobalOp for the current backup set and builds the destination with
        /// BuildBackupDestination. For rsync users under application code 4 it checks
        /// private-encryption state, then calls ThreadInterface. Afterwards the remote tree
        /// selection moves to the first child of the root. Exceptions inside the try are traced and
        /// the form is told via BackupEnd.
        /// </summary>
        public void cont_Backup()
        {
            ExecuteThread objThreadExecute = new ExecuteThread();
            SearchMethods objSearch = new SearchMethods();
            RenameDetail objRename = new RenameDetail();
            Main_UI form = (Main_UI)Application.OpenForms["Main_UI"];
            LoginThinClient objLogin = new LoginThinClient();
            string sVerificationCheck = "";

            GlobalOperation GlobalOp = new GlobalOperation();
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            string sCompName = "";
            string sVSSTempPath = "";
            string sTimeStampFile = string.Empty;

            Util.CreateTimeStampFile(ref sTimeStampFile);
            // Fixed args file name, unlike the per-user name in UILocalBackup.
            GlobalOp.sArgsFile = "BackupArgs.txt";
            GlobalOp.OpType = "Backup";
            GlobalOp.OpName = "backup";
            GlobalOp.sOutputLog = "OutputFile_Backup.txt";
            GlobalOp.sErrorLog = "ErrorFile_Backup.txt";
            GlobalOp.sSourcePath = "/";
            // Retry budget passed to ExecuteThread, larger than the local backup's 26.
            GlobalOp.nTotRetryCount = 100;
            GlobalOp.frmHandle = m_Handle;
            // True only when the current set's type is BackupSetType.Mapped.
            GlobalOp.IsMappedDriveBackup = (objUtil.GetBackupsetType(form.m_CurrentBackupSet, GlobalOp.sUsername) == BackupSetType.Mapped);
            GlobalOp.sTerminateFile = "backup_term_" + GlobalOp.sUsername + ".txt";
            GlobalOp.sBWfile = "Backup_BW_" + GlobalOp.sUsername + ".txt";
            GlobalOp.sLocalTemp = Util.CurrentUser(GlobalOp.sLogPath) + "\\BackupTemp";
            GlobalOp.pWinProcess = Process.GetCurrentProcess();
            GlobalOp.bNoMirrorPath = form.IsNoMirrorPath();
            GlobalOp.sSessionFile = sTimeStampFile;
            // The backup set file is named from form.m_CurrentBackupSet instead of a profile-based
            // local set name.
            GlobalOp.sBkpsetFile = GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\" + objUtil.GetBackupsetFilename(form.m_CurrentBackupSet, GlobalOp.sUsername, false) + ".txt";

            if (GlobalOp.bNoMirrorPath)
            {
                GlobalOp.sNoMirrorPath = m_BackupPath;
            }
            else
            {
                GlobalOp.sNoMirrorPath = "";
            }

            // Same fallback as the local backup: no VSS temp path means the application path is
            // used.
            sVSSTempPath = GetVSSTempPath(objUtil, GlobalOp);
            if (sVSSTempPath == "")
            {
                sVSSTempPath = GlobalOp.sAppPath;
            }
            GlobalOp.sVSSTempPath = sVSSTempPath;
            // This device lookup runs before the try block, so an exception from it reaches the
            // caller and not the catch below.
            GlobalOp.deviceID = objUtil.GetDeviceInfo(GlobalOp.sUsername).DeviceID;
            try
            {
                sCompName = objUtil.GetCompName(GlobalOp.sUsername);

                string MultiEngineBackup = string.Empty;

                // Empty or "1" enables multi-engine backup; any other value disables it.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", ref MultiEngineBackup);
                if (string.IsNullOrEmpty(MultiEngineBackup) || MultiEngineBackup == "1")
                    GlobalOp.IsMultiEngineBackup = true;
                else
                    GlobalOp.IsMultiEngineBackup = false;

                string sbuf = "";
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", ref sbuf);

                // The ENCON value read just above goes in by ref together with user, rsync flag,
                // computer name and no-mirror path.
                GlobalOp.sDestPath = objUtil.BuildBackupDestination(UserDetails.GetUserDetailsObj().sUsername, UserDetails.GetUserDetailsObj().bIsRsyncUser, ref sbuf, sCompName, GlobalOp.sNoMirrorPath);

                // The encryption check runs only when IDRIVEAPPLICATION equals 4 and the user is
                // an rsync user.
                if (UserDetails.IDRIVEAPPLICATION == 4)
                {
                    if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                    {
                        string sTempValue = string.Empty;
                        objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", ref sTempValue);
                        if (sTempValue == "1") //private encryption
                        {
                            // ibwtemptxt is checked under sAppPath and ibwtempenctxt under
                            // sLogPath. If the first exists and the second does not, EVSEncode
                            // runs; if the first is missing, ENCON is reset to "0".
                            if (System.IO.File.Exists(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\ibwtemptxt"))
                            {
                                if (!System.IO.File.Exists(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\ibwtempenctxt"))
                                {
                                    EVSEncode objEncode = new EVSEncode(GlobalOp.sUsername, "stringencodekey", objUtil, UserDetails.IDRIVEAPPLICATION, true);
                                    objEncode.cont_EVSEncode();
                                }
                            }
                            else
                            {
                                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", "0");
                            }
                        }
                    }
                }

                // Unlike UILocalBackup, this method neither checks the return value nor traces the
                // verification text.
                objThreadExecute.ThreadInterface(GlobalOp, objSearch, objRename, ref sVerificationCheck, false, null);

                // The tree selection returns to the first child of the root, where it has one (the
                // service runs the backup; its end comes back to the form).
                if (form.TreeView_Remote.m_treeViewAdv.Root.Children.Count > 0)
                    form.TreeView_Remote.m_treeViewAdv.SelectedNode = form.TreeView_Remote.m_treeViewAdv.Root.Children[0];
                string sSummaryBuf = "";
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BKPSUMMARYMSG", ref sSummaryBuf);
            }
            catch (Exception ex)
            {
                // Only the message is traced, then the form's BackupEnd runs on its UI thread.
                Write_Trace("cont_Backup: " + ex.Message);
                BackupEnd(form);
            }
        }
        #endregion Public methods
        #region private Methods
        /// <summary>
        /// Marshals form.BackupEnd onto the UI thread with Invoke when called from another thread.
        /// </summary>
        private void BackupEnd(Main_UI m_UIForm)
        {
            if (m_UIForm.InvokeRequired)
            {
                m_UIForm.Invoke((MethodInvoker)delegate ()
                {
                    m_UIForm.BackupEnd();
                });
            }
            else
            {
                m_UIForm.BackupEnd();
            }
        }

        /// <summary>
        /// New GlobalOperation and Util per call; any exception is swallowed.
        /// </summary>
        public void Write_Trace(string str)
        {
            try
            {
                GlobalOperation Global = new GlobalOperation();
                Util objUtil = new Util(Global.sLogPath, Global.sEXEPath);
                objUtil.Write_Trace(str);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Fetches value for temporary path required for VSS operations
        /// </summary>
        /// <param name="objUtil"></param>
        /// <param name="GlobalOp"></param>
        /// <returns></returns>
        private string GetVSSTempPath(Util objUtil, GlobalOperation GlobalOp)
        {
            // One line from the OPENFILEPATH file in the user's profile folder, or "" on an
            // exception.
            string sVSSTempPath = "";
            try
            {
                objUtil.Read_File_Line(GlobalOp.sAppPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", OPENFILEPATH, ref sVSSTempPath);
                return sVSSTempPath;
            }
            catch (Exception)
            {
                return "";
            }

        }

        #endregion private Methods

        #region DateTime Methods
        /// <summary>
        /// Parameterless delegate typing this class's ViewLog event.
        /// </summary>
        public delegate void ShowLogHandler();

        #endregion DateTime Methods
    }

    /// <summary>
    /// Runs an upload or download bandwidth test and returns a localised message with the rate and
    /// an estimated time, or "" when there is no result.
    /// </summary>
    class EVSBWTest
    {
        private string sVerificationCheck = "";
        private string IBWINSERVERINI = "";
        private string IBWINIDRIVEINI = "";
        private string ELMERAIDRIVE = "";
        private string IBCOMMON = "";
        /// <summary>
        /// Pumps pending UI messages before loading the resource-defined names.
        /// </summary>
        public EVSBWTest()
        {
            Application.DoEvents();
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        }

        /// <summary>
        /// Static IsBWTestComplete acts as a one-at-a-time gate: while it is false the in-progress
        /// message is returned, and every later exit sets it back to true. The first output line
        /// with a transfer rate is converted to Mb/s and formatted.
        /// </summary>
        public string cont_BWTest(string strUpDnType)
        {
            string[] arrFile = null;
            string sTemp = "";
            string sFileName = "";
            string sBWRes = "";
            SearchMethods objSearch = new SearchMethods();
            RenameDetail objRename = new RenameDetail();
            Parser XmlParser = new Parser();
            ExecuteThread objThreadExecute = new ExecuteThread();
            GlobalOperation GlobalOp = new GlobalOperation();
            Util objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);

            try
            {
                if (!Main_UI.m_OperComplete.IsBWTestComplete)
                {
                    // Returns before touching the flag, so the running test keeps ownership of it.
                    return LocalizationUtility.GetLocalizedMessage("MSG_BWTEST_PROG");
                }
                Main_UI.m_OperComplete.IsBWTestComplete = false;
                // Only "upload", trimmed and in any case, selects upload; any other value runs the
                // download test.
                if (strUpDnType.Trim().ToLowerInvariant() == "upload")
                {
                    GlobalOp.OpType = "bandwidth_up";
                    sFileName = LocalizationUtility.GetLocalizedMessage("MSG_BWTEST_UPLOAD");
                }
                else
                {
                    GlobalOp.OpType = "bandwidth_dn";
                    sFileName = LocalizationUtility.GetLocalizedMessage("MSG_BWTEST_DNLOAD");
                }
                string sTempVal = "";
                // Each file name comes back by ref from VerifyAndReassignFileName for a base name
                // and extension; sTempVal is reset before each call.
                objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "BWTest_Args", ".txt", ref sTempVal);
                GlobalOp.sArgsFile = sTempVal;
                GlobalOp.sSourcePath = "";
                GlobalOp.nTotRetryCount = 4;
                GlobalOp.frmHandle = 0;
                GlobalOp.pWinProcess = Process.GetCurrentProcess();
                sTempVal = "";
                objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "BWTest_term_" + Util.CurrentUser(GlobalOp.sAppPath), ".txt", ref sTempVal);
                GlobalOp.sTerminateFile = sTempVal;
                GlobalOp.sLocalTemp = Util.CurrentUser(GlobalOp.sAppPath) + "\\IDTEMP";
                sTempVal = "";
                objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "OutputFile_BWTest", ".txt", ref sTempVal);
                GlobalOp.sOutputLog = sTempVal;
                sTempVal = "";
                objUtil.VerifyAndReassignFileName(GlobalOp.sAppPath, "ErrorFile_BWTest", ".txt", ref sTempVal);
                GlobalOp.sErrorLog = sTempVal;
                bool rVal = objThreadExecute.ThreadInterface(GlobalOp, objSearch, objRename, ref sVerificationCheck, false, null);
                if (rVal == true)
                {
                    if (sVerificationCheck == "")
                    {
                        string sBuffer = "";
                        AttributeDetails tmpAttr = new AttributeDetails();
                        // Same output path pattern as the folder-size read: sAppPath, temp folder,
                        // then sOutData.
                        if (objUtil.ReadUTF8file(GlobalOp.sAppPath + "\\" + GlobalOp.sLocalTemp + "\\", objThreadExecute.sOutData, ref sBuffer, 0))
                        {
                            if (sBuffer != "")
                            {
                                // Splitting on '\n' and '\r' leaves empty entries for "\r\n",
                                // which are skipped; output with no line break is ignored.
                                arrFile = sBuffer.Split((new char[] { '\n', '\r' }));
                                if (arrFile.Length > 1)
                                {
                                    for (long i = 0; i < arrFile.Length; i++)
                                    {
                                        if (arrFile[i] != "")
                                        {
                                            sTemp = arrFile[i];
                                            int nXMLStart = sTemp.IndexOf('<');
                                            if (nXMLStart > 0)
                                            {
                                                sTemp = sTemp.Substring(nXMLStart);
                                            }
                                            if (sTemp.StartsWith("<") && sTemp.EndsWith("/>"))
                                            {
                                                if (XmlParser.XMLParser(GlobalOp, sTemp, ref tmpAttr, null))
                                                {
                                                    Application.DoEvents();
                                                    // Lines without a transfer rate are skipped; the
                                                    // first line that has one produces the result.
                                                    if (tmpAttr.fTrfrate != "")
                                                    {
                                                        string sTrfRate = string.Empty;
                                                        decimal fSize = 0;
                                                        // Bytes per second become megabits: "512 kb/s" gives
                                                        // 512 * 8 / 1024 = 4, and "2 mb/s" gives 16. With
                                                        // neither unit, fSize stays 0 and the division below
                                                        // throws, which the catch turns into "".
                                                        if (tmpAttr.fTrfrate.Trim().ToLowerInvariant().Contains("kb/s"))
                                                        {
                                                            sTrfRate = tmpAttr.fTrfrate.Trim().ToLowerInvariant().Replace("kb/s", "");
                                                            fSize = Decimal.Parse(sTrfRate, CultureInfo.InvariantCulture) * 8 / 1024;
                                                        }
                                                        else if (tmpAttr.fTrfrate.Trim().ToLowerInvariant().Contains("mb/s"))
                                                        {
                                                            sTrfRate =  tmpAttr.fTrfrate.Trim().ToLowerInvariant().Replace("mb/s", "");
                                                            fSize = Decimal.Parse(sTrfRate, CultureInfo.InvariantCulture) * 8;
                                                        }
                                                        // Rounded to two decimals, e.g. 4 gives "4 Mb/s".
                                                        sTrfRate = (Math.Round(fSize, 2)) + " Mb/s";
                                                        sBWRes = sFileName + sTrfRate + "\n";
                                                        // Minutes for 136 units at this rate: at 4 Mb/s, 136
                                                        // / 240 = 0.5667, rounded to 0.57, so 0 minutes and
                                                        // (0.57 * 60) = 34.2, truncated to 34 seconds.
                                                        decimal fMin = Decimal.Divide(136, fSize * 60);
                                                        fMin = Math.Round(fMin, 2);
                                                        int nMin = (int)(Decimal.Truncate(fMin));
                                                        int tempSec = (int)((fMin - Decimal.Truncate(fMin)) * 60);
                                                        // The message is filled with the rate line, minutes,
                                                        // seconds and the localised direction word.
                                                        sBWRes = GarviNix.Utility.Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_BW_SPEED"), sBWRes, Convert.ToString(nMin), Convert.ToString(tempSec), strUpDnType.Trim().ToLowerInvariant() == "upload" 
                                                            ? LocalizationUtility.GetLocalizedMessage("MSG_UPLOAD") : LocalizationUtility.GetLocalizedMessage("MSG_DOWNLOAD"));
                                                        Main_UI.m_OperComplete.IsBWTestComplete = true;
                                                        return sBWRes;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                }
                else
                {
                    // On a failed run, non-empty verification text is traced; only the exact text
                    // "encryption verification failed", in any case, gets a specific message.
                    LoginThinClient objLogin = new LoginThinClient();
                    if (sVerificationCheck != "")
                    {
                        Write_Trace(sVerificationCheck);
                        if (sVerificationCheck.ToLowerInvariant() == "encryption verification failed")
                        {
                            Main_UI.m_OperComplete.IsBWTestComplete = true;
                            return "Unable to continue the operation as the private encryption key verification has failed.";
                        }
                    }
                    Main_UI.m_OperComplete.IsBWTestComplete = true;
                    return "";
                }
                // Reached when the run succeeded but no line held a usable transfer rate.
                Main_UI.m_OperComplete.IsBWTestComplete = true;
                return "";
            }
            catch (Exception ex)
            {
                // Any exception, including a failed parse or a zero rate, is traced, the gate is
                // reopened and "" is returned.
                Write_Trace("cont_BWTest: " + ex.Message);
                Main_UI.m_OperComplete.IsBWTestComplete = true;
                return "";
            }
        }

        /// <summary>
        /// Builds a new GlobalOperation and Util per message and swallows any exception.
        /// </summary>
        public void Write_Trace(string str)
        {
            try
            {
                GlobalOperation Global = new GlobalOperation();
                Util objUtil = new Util(Global.sLogPath, Global.sEXEPath);
                objUtil.Write_Trace(str);
            }
            catch (Exception)
            {
            }
        }
    }
}
