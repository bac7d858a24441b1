/*
 * Starts a restore job from the main window. cont_Restore fills one GlobalOperation object with
 * the device, version, destination, flags and temp paths, and ExecuteThread.ThreadInterface then
 * runs the job. The constructor reads resource strings that are later joined into profile and
 * marker-file paths. If choosing the destination or starting the job throws, Write_Trace logs it
 * and RestoreEnd tells the form the restore finished, and this can run on a non-UI thread.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Security.Principal;
using System.Linq;
using GarviNix;
using Newtonsoft.Json.Linq;
using System.Web.Script.Serialization;
using System.Management;

using Client.Forms;
using GarviNix.Utility;
using Client.Utility;
using BriveDor.ViewModels.EVSOperations;

namespace Client.ClientEVSOperations
{
    class UIRestore
    {
        string IBCOMMON = "";
        string IBWINSERVERINI = "";
        string IBWINIDRIVEINI = "";
        string ELMERAIDRIVE = "";

        long m_Handle;
        public bool IsSystemVersionRestore { get; set; }
        public string SystemVersionRestoreNumber { get; set; }
        EVSGlobals objGlobal;

        /// <summary>
        /// The four resource values are only read here, so later path building depends on them
        /// being set before cont_Restore runs.
        /// </summary>
        public UIRestore(long formhandle, EVSGlobals objGlobalParam)
        {
            objGlobal = objGlobalParam;
            m_Handle = formhandle;
            IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE  = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
        }

        /// <summary>
        /// Each call builds a fresh GlobalOperation, so nothing from an earlier restore carries
        /// over except the IsSystemVersionRestore setting on this instance.
        /// </summary>
        public void cont_Restore(bool otherRestore, string sourcefile, string version, bool IsLocalBkpTree, bool isTrashRestore, bool isSnapshotRestore = false, String deviceId = "", object param = null, bool IssearchRestore = false)
        {
            Main_UI m_UIForm = ((Main_UI)(System.Windows.Forms.Application.OpenForms["Main_UI"]));
            LoginThinClient objLogin = new LoginThinClient();

            GlobalType.SearchMethods reqType = new GlobalType.SearchMethods();
            GlobalType.RenameDetail RenameDetail = new GlobalType.RenameDetail();

            string sTaskType = "";
            ExecuteThread objThread = new ExecuteThread();

            GlobalOperation objGlobalOperation = new GlobalOperation();

            Util objUtil = new Util(objGlobalOperation.sLogPath, objGlobalOperation.sEXEPath);

            //to find whether the restore file is existing in path + continue restore flag set
            string continueRestorePath = "";

            // The ref argument receives a timestamp file path, which becomes sSessionFile further
            // down and marks the restore as one that can be continued.
            Util.CreateTimeStampFile(ref continueRestorePath);

            // The device is chosen in this order: the local tree's disk ID, then the deviceId
            // argument if it is not empty, then the remote tree's device ID.
            if (IsLocalBkpTree)
                objGlobalOperation.deviceID = m_UIForm.TreeView_Remote.m_treeViewAdv.DiskID;
            else if (!String.IsNullOrEmpty(deviceId))
                objGlobalOperation.deviceID = deviceId;
            else
                objGlobalOperation.deviceID = m_UIForm.TreeView_Remote.m_treeViewAdv.DeviceID;

            objGlobalOperation.IsSystemVersionRestore = IsSystemVersionRestore;

            int sysRestoreNumber = 0;
            // An empty or null version gives 0, and "3" gives 3. A non-numeric version makes
            // Convert.ToInt32 throw here, before any try block.
            if (!string.IsNullOrEmpty(version))
            {
                sysRestoreNumber = Convert.ToInt32(version);
            }
            objGlobalOperation.SystemVersionRestoreNumber = sysRestoreNumber;

            objGlobalOperation.OpType = "Restore";
            objGlobalOperation.OpName = "restore";
            objGlobalOperation.sSourcePath = "/";
            objGlobalOperation.sRestoreVersion = version;

            // Copies the form's restore-to-original-location choice into the job.
            if (m_UIForm.GetRestore2OriginalStatus() == true)
                objGlobalOperation.org_loc_restore = true;
            //original location restore
            else
                objGlobalOperation.org_loc_restore = false;
            if (IsLocalBkpTree)
            {
                objGlobalOperation.bIsLocalBackup = true;
                objGlobalOperation.sPortablePath = m_UIForm.GetPortablePath() + (objGlobalOperation.sUsername + "\\");
                objGlobalOperation.nPortable = UserDetails.IDRIVEAPPLICATION;
            }
            // Any failure while choosing the destination is logged, the UI is told the restore
            // ended, and no restore job is started.
            try
            {
                // The fast-restore status update runs only for remote restores, not for local
                // backup trees.
                if (!objGlobalOperation.bIsLocalBackup)
                {
                    EVSDBStatus objDBStatus = new EVSDBStatus();
                    objDBStatus.UpdateFastRestoreStatus();
                }

                var MULTIENGINE = String.Empty;
                objUtil.ReadUserProfile(objGlobalOperation.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "MULTIENGINE", ref MULTIENGINE);
                // With MULTIENGINE unset or "1", multi-engine mode is on only while no backup is
                // running for this user. Any other stored value turns it off.
                objGlobalOperation.IsMultiEngineBackup = (String.IsNullOrEmpty(MULTIENGINE) || MULTIENGINE == "1") && !Util.IsBackupRunning(objGlobalOperation.sUsername);

                // A drag-and-drop target takes priority over the destination text box.
                if (UserDetails.GetUserDetailsObj().sDragDropTarget != "" && UserDetails.GetUserDetailsObj().sDragDropTarget != null)
                {
                    objGlobalOperation.sDestPath = UserDetails.GetUserDetailsObj().sDragDropTarget;
                }

                else if (m_UIForm.txtbox_RestoreDestination.Text != "" && m_UIForm.txtbox_RestoreDestination.Text != null)
                {
                    var strDestinationPath = m_UIForm.txtbox_RestoreDestination.Text;

                    // The trailing backslash makes Path.GetPathRoot and DriveInfo.Name comparable:
                    // "Z:\Data" becomes "Z:\Data\", its root "Z:\" is then matched against network
                    // drives named "Z:\".
                    if (!(strDestinationPath.EndsWith(@"\")))
                        strDestinationPath += '\\';

                    string destinationPath = strDestinationPath;
                    string destinationPathDrive = Path.GetPathRoot(destinationPath);

                    var mappedDriveList = DriveInfo.GetDrives().Where(drive => drive.DriveType == DriveType.Network).Select(drive => drive.Name).ToList();

                    // A local backup restore always sets both flags, even if the destination is
                    // not on a mapped network drive.
                    if (objGlobalOperation.bIsLocalBackup || mappedDriveList.Any(item => item == destinationPathDrive))
                    {
                        objGlobalOperation.IsMappedDriveRestore = true;
                        objGlobalOperation.IsImpersonationRequired = true;
                    }

                    objGlobalOperation.sDestPath = destinationPath;
                }

                else
                {
                    // With no target given, the user's Personal (Documents) folder is used and
                    // also shown in the text box.
                    m_UIForm.txtbox_RestoreDestination.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    objGlobalOperation.sDestPath = m_UIForm.txtbox_RestoreDestination.Text;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("cont_Restore" + ex.Message);
                RestoreEnd(m_UIForm);
                return;
            }

            // The retry count is set after the destination block.
            objGlobalOperation.nTotRetryCount = 26;
            // The form handle and the current process are handed to the job.
            objGlobalOperation.frmHandle = m_Handle;
            objGlobalOperation.pWinProcess = Process.GetCurrentProcess();

            // The terminate marker file name is per user, for example "restore_term_user1.txt".
            objGlobalOperation.sTerminateFile = "restore_term_" + objGlobalOperation.sUsername + ".txt";
            objGlobalOperation.sLocalTemp = Util.CurrentUser(objGlobalOperation.sAppPath) + "\\RestoreTemp";
            objGlobalOperation.sVSSTempPath = objGlobalOperation.sLogPath;

            objGlobalOperation.bNoMirrorPath = true;

            objGlobalOperation.sSessionFile = continueRestorePath;
            objGlobalOperation.sBkpsetFile = sourcefile;

            // This branch runs only when IDRIVEAPPLICATION is 4, the user is an rsync user, and
            // the restore is not from a local tree.
            if ((Client.Utility.UserDetails.IDRIVEAPPLICATION == 4 && Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser && !IsLocalBkpTree))
            {
                string ENCON = string.Empty;
                objUtil.ReadUserProfile(objGlobalOperation.sAppPath + IBCOMMON + "\\" + objGlobalOperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", ref ENCON);
                // If the ENCON flag is "1" and ibwtemptxt exists under the app path, the encoder
                // runs only when ibwtempenctxt is absent under the log path. If ibwtemptxt is
                // missing, ENCON is reset to "0" in the profile.
                if (ENCON == "1")
                {
                    if (File.Exists(objGlobalOperation.sAppPath + IBCOMMON + "\\" + objGlobalOperation.sUsername + "\\" + "ibwtemptxt"))
                    {
                        if (!File.Exists((objGlobalOperation.sLogPath + IBCOMMON + "\\" + objGlobalOperation.sUsername + "\\" + "ibwtempenctxt")))
                        {
                            EVSEncode obEncDec = new EVSEncode(objGlobalOperation.sUsername, "stringencodekey", objUtil, UserDetails.IDRIVEAPPLICATION, true);
                            obEncDec.cont_EVSEncode();
                        }
                    }
                    else
                    {
                        objUtil.WriteUserProfile(objGlobalOperation.sAppPath + IBCOMMON + "\\" + objGlobalOperation.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", "0");
                    }
                }
            }
            try
            {
                // Only one mode flag is set. Trash wins over snapshot, and snapshot wins over
                // search.
                if (isTrashRestore == true)
                {
                    objGlobalOperation.isTrashRestore = true;
                }
                else if (isSnapshotRestore == true)
                {
                    objGlobalOperation.IsSnapShotRestore = true;

                }
                else if (IssearchRestore == true)
                {
                    objGlobalOperation.IsSearchRestore = true;
                }

                // ThreadInterface gets the whole prepared job plus otherRestore and param.
                // sTaskType is passed by ref so the call can write back to it.
                objThread.ThreadInterface(objGlobalOperation, reqType, RenameDetail, ref sTaskType, otherRestore, param);//function to kick start the thread API
            }
            catch (Exception ex)
            {
                Write_Trace("cont_Restore" + ex.Message);
                RestoreEnd(m_UIForm);
            }
        }

        /// <summary>
        /// The form must be updated on its own thread. Off that thread, the call is passed through
        /// Invoke, which waits until the form has handled it.
        /// </summary>
        private void RestoreEnd(Main_UI m_UIForm)
        {
            if (m_UIForm.InvokeRequired)
            {
                m_UIForm.Invoke(new MethodInvoker(() => m_UIForm.RestoreEnd()));
                return;
            }

            m_UIForm.RestoreEnd();
        }

        public delegate void ShowLogHandler();
        public event ShowLogHandler ViewLog;

        /// <summary>
        /// Each call builds its own GlobalOperation and Util to get the log paths. All exceptions
        /// are swallowed so that logging can never stop the caller's error handling.
        /// </summary>
        public void Write_Trace(string str)
        {
            try
            {
                GlobalOperation objGlobalOperation = new GlobalOperation();

                Util objUtil = new Util(objGlobalOperation.sLogPath, objGlobalOperation.sEXEPath);
                objUtil.Write_Trace(str);
            }
            catch
            {
            }
        }
    }
}
