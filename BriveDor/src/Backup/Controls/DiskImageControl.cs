/*
 * Part of a disk image control. One method reads a marker file in the log folder and, when it
 * holds "3", hides the progress panel, re-enables the controls and switches off the backup
 * progress display. Another method creates a BackgroundWorker, wires its progress, completion and
 * work handlers, and starts it. The cancel check treats any error as "not cancelled".
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.IO;
using GarviNix.Utility;
using System.Management;
using Client.Utility;
using Newtonsoft.Json;
using System.ComponentModel;
using GarviNix;
using CircularProgressBar;
using System.Net.NetworkInformation;
using UserControls;

namespace Backup.Controls
{
    public partial class DiskImageControl : UserControl
    {
        //To check and hide progress panel when user close app when 3 presents in term file.
        public bool DiskImgCheckForCancel()
        {
            try
            {
                // The marker path is fixed under GlobalOp.sLogPath, and a missing file means no
                // cancel.
                if (File.Exists(GlobalOp.sLogPath + "\\sch_term_diskimg.txt"))
                {
                    objUtil.Write_Trace("DiskImageControl.DiskImgCheckForCancel: Check for cancel to hide progress.");
                    string sBackupCancelled = string.Empty;
                    Util.FileReadLineAll(GlobalOp.sLogPath, "sch_term_diskimg.txt", true, System.Text.Encoding.UTF8, 1, ref sBackupCancelled);
                    // Trim lets "3" with a trailing newline or spaces still match. Any other
                    // content returns false.
                    if (sBackupCancelled.Trim() == "3")
                    {
                        objUtil.Write_Trace("DiskImageControl.DiskImgCheckForCancel: Check for cancel to hide progress. sch_term_diskimg.txt contains 3");
                        this.pnlProgress.Visible = false;
                        EnableDisableCtrls(true);
                        BackupProgressCtrl(false);
                        return true;
                    }
                }
            }
            catch { }
            // Reached when the file is missing, its content differs, or any step above throws.
            return false;
        }
        #region "ProgessWork"
        private void StartProgressThread()
        {
            try
            {
                // Each call replaces the worker field with a fresh instance. Handlers are attached
                // before RunWorkerAsync so no events are lost.
                worker = new BackgroundWorker();
                // Without these flags, CancelAsync and ReportProgress on the worker throw
                // InvalidOperationException.
                worker.WorkerSupportsCancellation = true;
                worker.WorkerReportsProgress = true;
                worker.ProgressChanged += new ProgressChangedEventHandler(Worker_ProgressChanged);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Worker_RunWorkerCompleted);
                worker.DoWork += new DoWorkEventHandler(Worker_DoWork);
                worker.RunWorkerAsync();
            }
            catch (Exception ex)
            {
                // A failure to start is only traced, and the caller gets no signal.
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }
        #endregion
    }
}
