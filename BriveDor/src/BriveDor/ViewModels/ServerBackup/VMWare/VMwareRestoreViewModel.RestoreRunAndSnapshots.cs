/*
 * Restores backed-up VMware virtual disks to a host and manages the restore tree's checkbox and
 * snapshot views. DoVMwareRestore works through the selected disks one at a time. For each it
 * builds a clone command line, writes a credential file and runs an external executable through
 * ShellExeVMRestore. ShellExeVMRestore polls a progress file and pushes overall progress to the
 * progress view model until the process exits. A disk counts as restored only if the executable
 * leaves behind a progress file that was deleted just before the run. Each result goes into the
 * log list, the log file and the shared success or failure lists. The remaining methods keep the
 * checked tree nodes mirrored into restore-set files, and switch RestoreType when the snapshot
 * view opens or closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarviNix.Utility;
using GarviNix.AppResource;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.Restore;
using BriveDor.ViewModels.ServerBackup.CommonControls;
using BriveDor.ViewModels.ServerBackup.VMWare;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.MessageBoxServices;
using IDUserControlLib.ViewModels.Utility;
using System.Runtime.CompilerServices;

using TreeControls.Tree;

using System.Net.NetworkInformation;


namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    #region VMWareRestoreViewModel

    public partial class VMwareRestoreViewModel : BaseViewModel, ITreeModel
    {
        /// <summary>
        /// Runs one clone executable hidden, without redirected output, and blocks the calling
        /// thread until it exits, waking every 1.5 seconds. Progress is reported only when the
        /// version string starts with 6.5, 6.7, 7.0, 8.0 or 9.0; for other versions the loop just
        /// waits. Overall percentage is (share of the current disk already done + bytes of earlier
        /// disks) * 100 / vmSize. For example, a 40 GB disk at 50% with 60 GB already restored out
        /// of 200 GB gives (20 + 60) * 100 / 200 = 40.
        /// </summary>
        private void ShellExeVMRestore(string executablepath, string cmdlineargs, string srtVMVersion, long vmSize, long totalSizeRestored, long currentVmdkSize, Stopwatch swStopWatch, int nCompletedFiles, int nRemainingFiles)
        {
            try
            {
                long actualCurrentVMdksize = 0;
                long progressvalue = 0;
                string strReadData = string.Empty;
                // Process.Start returns the started process, and its HasExited flag is the only
                // exit condition of the polling loop below.
                Process process = Process.Start(new ProcessStartInfo(executablepath, cmdlineargs)
                {
                    UseShellExecute = false,
                    ErrorDialog = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = false,
                    Verb = "runas",
                    WindowStyle = ProcessWindowStyle.Hidden

                });
                TimeSpan ts = TimeSpan.Zero;
                TimeSpan estimatedts = TimeSpan.Zero;
                int count = 0;

                // The sleep comes before the first check, so even a process that ends at once
                // costs one 1.5 second wait. Any exception in an iteration is swallowed by the
                // inner catch and the loop just polls again.
                do
                {
                    Thread.Sleep(1500);
                    try
                    {
                        count++;

                        // These literal version prefixes are the same set DoVMwareRestore tests
                        // through its constants before choosing the newer executable and
                        // arguments.
                        if (srtVMVersion.StartsWith("6.5") || srtVMVersion.StartsWith("6.7") || srtVMVersion.StartsWith("7.0")
                             || srtVMVersion.StartsWith("8.0") || srtVMVersion.StartsWith("9.0"))
                        {
                            count = 0;
                            actualCurrentVMdksize = 0;
                            // The file lives in a bin folder next to the executing assembly, and
                            // its first line is read as an integer percentage for the current
                            // disk. If the file is missing or locked, the constructor throws and
                            // that poll is skipped by the inner catch.
                            System.IO.StreamReader sr = new System.IO.StreamReader(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\bin\\VMRestoreProgress.txt");
                            if (sr != null)
                            {
                                // The percentage is multiplied before dividing, so integer
                                // division loses only the remainder. For example, 37% of 1000
                                // bytes is 37 * 1000 / 100 = 370.
                                actualCurrentVMdksize = (Convert.ToInt32(sr.ReadLine()) * (currentVmdkSize) / 100);
                                sr.Close();
                            }


                            progressvalue = 0;
                            // A vmSize of zero throws DivideByZeroException here, so that poll
                            // updates nothing and the loop carries on.
                            progressvalue = ((actualCurrentVMdksize + totalSizeRestored) * 100 / vmSize);

                            // The unclamped percentage is written for other readers, so this file
                            // can hold values above 100 when the size estimates overshoot.
                            SecureFile.WriteAllText(Util.GetAppDataPath() + "IBCOMMON\\VMWareProgress.txt", progressvalue.ToString());
                            if (string.IsNullOrEmpty(progressvalue.ToString()))
                            {
                                return;
                            }

                            try
                            {
                                long CVMDKsize = 0;
                                int CProgress = 0;
                                try
                                {
                                    // Clamped to 100 so the progress bar and label never exceed
                                    // full. The later size estimate is computed from this clamped
                                    // value.
                                    CProgress = Convert.ToInt32(progressvalue);
                                    if (CProgress > 100)
                                    {
                                        CProgress = 100;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    ObjUtil.Write_Trace("Error in AdvanceBackupInterface.CalculateHyperVRestoreProgress - CalculateHyperVRestoreProgress - Percentage Value: " + ex.ToString());
                                }
                                // Converts the clamped percentage back to bytes of the whole VM,
                                // for example 40% of 200 GB is 80 GB. That figure and the elapsed
                                // time are what the time estimate uses.
                                try { CVMDKsize = (vmSize * CProgress) / 100; }
                                catch { }
                                // The stopwatch is started once in DoVMwareRestore and shared
                                // across every disk, so elapsed and estimated times cover the
                                // whole restore, not just this disk.
                                ts = swStopWatch.Elapsed;
                                // Only the Hours component is formatted, so a span of a day or
                                // more shows only the hours past whole days; for example, 25 hours
                                // displays as 01.
                                string strElapstime = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
                                estimatedts = TimeSpan.FromSeconds(Convert.ToDouble(VMWareViewModel.CalculateEstimatedTime(vmSize.ToString(), CVMDKsize.ToString(), ts)));
                                string strESttimelit = String.Format("{0:00}:{1:00}:{2:00}", estimatedts.Hours, estimatedts.Minutes, estimatedts.Seconds);
                                try
                                {
                                    VmwareRestoreProgressInstance.HeaderText = LocalizationUtility.GetLocalizationString("VMWARE_RESTORE_PROGRESS");
                                    VmwareRestoreProgressInstance.ElapsedTime = strElapstime;
                                    VmwareRestoreProgressInstance.ProgressPercent = CProgress.ToString() + "%";
                                    VmwareRestoreProgressInstance.ProgressBarValue = CProgress;
                                    VmwareRestoreProgressInstance.EstimatedTimeLeft = strESttimelit;
                                    // These counts are fixed for the whole call; DoVMwareRestore
                                    // changes them only after the process has exited.
                                    VmwareRestoreProgressInstance.CompletedFiles = nCompletedFiles.ToString();
                                    VmwareRestoreProgressInstance.RemainingFiles = nRemainingFiles.ToString();
                                }
                                catch
                                {

                                }
                            }
                            catch (Exception ex)
                            {
                                ObjUtil.Write_Trace("Error in AdvanceBackupInterface.CalculateHyperVRestoreProgress - CalculateProgress: " + ex.ToString());
                            }

                        }

                    }
                    catch
                    {
                    }
                } while (!process.HasExited);
            }
            catch (Exception ex)
            {
                // Reached when the process cannot be started. The caller still continues and
                // judges the result by whether the progress file exists.
                ObjUtil.Write_Trace("Error in VMwareControl.ShellExeVMRestore: " + ex.ToString());
            }

        }//method ends




        /// <summary>
        /// Restores each entry of the dictionary in turn. The key holds backslash-separated
        /// location parts and the value holds the original VM name. The outcome of each disk is
        /// recorded in VMWareAnyOneRestoreFail and in the success and failure lists. Per-entry
        /// exceptions are caught, so one failing disk does not stop the others.
        /// </summary>
        private void DoVMwareRestore(Dictionary<string, string> lstVMDetailsDictionary, bool bSecondTry, string id_timeTick, long vmSize, int remainingFiles)
        {
            objUtil.Write_Trace(GarviNixConstants.ENTERED_DO_VMW_REST);
            bool _isVMDKSuccessfull = true;
            try
            {

                string SiteName = string.Empty;
                string SiteCode = string.Empty;
                string ProcessedEmail = string.Empty;
                string RemoteEmail = string.Empty;
                string ConfigFile = string.Empty;
                string Log_File = string.Empty;
                string Message = string.Empty;
                string Success_Message = string.Empty;
                string Full_conf_path = string.Empty;
                string ExeIdCMD = string.Empty;
                string SuccessExeIdCMD = string.Empty;
                string VMwareExeIdCMD = string.Empty;
                string SuccessVMwareExeIdCMD = string.Empty;
                string _VMwareVMName = string.Empty;
                string _VMwareExportFullPath = string.Empty;
                string originalvmDisk = string.Empty;
                string strOrgVmName = string.Empty;
                // Running total of bytes from disks that finished successfully; ShellExeVMRestore
                // uses it as the base for overall progress.
                long lSizeRestored = 0;

                string VMwareExecutablepath = BriveDor.ViewModels.Utility.CurrentUserData.ExePath + ApplicationConstants.VMW_REST_MAIN_TRACE_FOLDER;

                string strBackupsetPath = VMWareBackupSetFolder.Trim();
                string VMwareReafterExecutablepath = BriveDor.ViewModels.Utility.CurrentUserData.ExePath + ApplicationConstants.VMW_REST_VM_EXE_PATH;
                // For 6.5 and later the folder holding the credential file switches to the
                // 6.5-and-above executable path, while the main executable path stays the same.
                if (VMVersion.StartsWith(GarviNixConstants.VMWARE65) || VMVersion.StartsWith(GarviNixConstants.VMWARE67) || VMVersion.StartsWith(GarviNixConstants.VMWARE70)
                    || VMVersion.StartsWith(GarviNixConstants.VMWARE80) || VMVersion.StartsWith(GarviNixConstants.VMWARE90))
                {
                    VMwareReafterExecutablepath = BriveDor.ViewModels.Utility.CurrentUserData.ExePath + ApplicationConstants.VMW_REST_VMDISK_EXE_PATH65ABOVE;
                    VMwareExecutablepath = BriveDor.ViewModels.Utility.CurrentUserData.ExePath + ApplicationConstants.VMW_REST_MAIN_TRACE_FOLDER;
                }

                // Started once here and passed to every ShellExeVMRestore call, so displayed times
                // accumulate over all disks.
                Stopwatch swTotalElaspedTime = new Stopwatch();
                swTotalElaspedTime.Reset();
                swTotalElaspedTime.Start();

                // Files Trace Initlization
                int nCompletedFiles = 0;
                // Seeded from the caller and decremented once per attempted disk in the finally
                // block below, whether the run succeeded or not.
                int nRemainingFiles = remainingFiles;
                objUtil.Write_Trace(string.Concat(GarviNixConstants.NREMAINING_FILES, nRemainingFiles.ToString()));
                //End files Count
                foreach (string sdkey in lstVMDetailsDictionary.Keys)
                {
                    try
                    {
                        _isVMDKSuccessfull = true;
                        // Cancellation is checked only between entries, so a clone process that is
                        // already running is not interrupted from here.
                        if (VMWareViewModel.Instance.CheckForRestoreCancel())
                        {
                            bgwVMwareRestore.CancelAsync();
                            break;
                        }

                        string originalvmName = lstVMDetailsDictionary[sdkey];

                        strOrgVmName = originalvmName;
                        objUtil.Write_Trace(string.Concat(GarviNixConstants.ORIGINALVMNAME, originalvmName));
                        // Splits on a double backslash and drops empty parts. With four parts they
                        // are: disk folder, source site, VM name argument and host path. With
                        // three parts the disk folder is absent. The export name is the text after
                        // the last '/' of the host path, so "ds/folder/vm1" gives "vm1", and a
                        // path with no '/' is used whole.
                        string[] sourceIp_VMName_SourceVam = sdkey.Split(new string[] { GarviNix.Utility.Constants.DOUBLE_BACKSLASH }, StringSplitOptions.RemoveEmptyEntries);

                        if (sourceIp_VMName_SourceVam.Length == 4)
                        {
                            originalvmDisk = sourceIp_VMName_SourceVam[0].ToString().Replace(GarviNixConstants.VMDK_EQUAL_TO, string.Empty); //Folder name of VMDK
                            SiteName = sourceIp_VMName_SourceVam[1].ToString().Trim(); //Source IP
                            _VMwareVMName = sourceIp_VMName_SourceVam[3].ToString().Trim();//ESXI/VM Path
                            _VMwareExportFullPath = sourceIp_VMName_SourceVam[3].ToString().Trim().Substring(sourceIp_VMName_SourceVam[3].ToString().Trim().LastIndexOf("/") + 1);

                            ExeIdCMD = sourceIp_VMName_SourceVam[2].ToString().Trim(); //VM Name
                            Full_conf_path = strBackupsetPath + "\\" + originalvmDisk + "\\" + SiteName + " " + originalvmName + "\\" + _VMwareExportFullPath; // Full conf path

                            Success_Message = strBackupsetPath + "\\" + originalvmDisk + "\\" + SiteName + " " + originalvmName;
                        }
                        else if (sourceIp_VMName_SourceVam.Length == 3)
                        {
                            SiteName = sourceIp_VMName_SourceVam[0].ToString().Replace(GarviNixConstants.VMDK_EQUAL_TO, string.Empty); //Source IP
                            _VMwareVMName = sourceIp_VMName_SourceVam[2].ToString().Trim();//ESXI/VM Path
                            _VMwareExportFullPath = sourceIp_VMName_SourceVam[2].ToString().Trim().Substring(sourceIp_VMName_SourceVam[2].ToString().Trim().LastIndexOf("/") + 1);

                            ExeIdCMD = sourceIp_VMName_SourceVam[1].ToString().Trim(); //VM Name
                            Full_conf_path = strBackupsetPath + "\\" + SiteName + " " + originalvmName + "\\" + _VMwareExportFullPath; // Full conf path

                            Success_Message = strBackupsetPath + "\\" + SiteName + " " + originalvmName;
                        }
                        // The restore runs only when the exported configuration file exists inside
                        // the backup set folder; otherwise the entry is reported as not found.
                        if (System.IO.File.Exists(Full_conf_path))
                        {
                            string decruptedvmwPwd = objUtil.EncryptVmwarePassWord(VMWarePassword);
                            // VMwareExeIdCMD carries asterisks in place of the password and is the
                            // string traced and passed to the executable. The value returned by
                            // EncryptVmwarePassWord reaches the executable only through the PSD
                            // file written below.
                            VMwareExeIdCMD = "-clone " + '\u0022' + Full_conf_path + '\u0022' + " -host " + '\u0022' + VMWareIPAdress + '\u0022' + " -user " + '\u0022' + VMWareUserName + '\u0022' + " -password " + '\u0022' + "******" + '\u0022' + " " + '\u0022' + _VMwareVMName + '\u0022';
                            SuccessVMwareExeIdCMD = "-clone " + '\u0022' + Full_conf_path + '\u0022' + " -host " + '\u0022' + VMWareIPAdress + '\u0022' + " -user " + '\u0022' + VMWareUserName + '\u0022' + " -password " + '\u0022' + decruptedvmwPwd + '\u0022' + " " + '\u0022' + _VMwareVMName + '\u0022';
                            if (VMVersion.StartsWith(GarviNixConstants.VMWARE65) || VMVersion.StartsWith(GarviNixConstants.VMWARE67) || VMVersion.StartsWith(GarviNixConstants.VMWARE70)
                                || VMVersion.StartsWith(GarviNixConstants.VMWARE80) || VMVersion.StartsWith(ApplicationConstants.VMWARE90))
                            {

                                //To fetch moreference id from here, We need to pass thumbprint, ConfigFile file path

                                Hashtable hashVal = new Hashtable();

                                // For 6.5 and later the command also needs the VM's reference id
                                // and the host thumbprint. The reference is looked up in the table
                                // CLONE_MOREF_all returns, keyed by the host path.
                                VmwareBackup.Vmware objvm = new VmwareBackup.Vmware();

                                Hashtable tempHashVal = objvm.CLONE_MOREF_all(VMWareIPAdress, VMWareUserName, VMWarePassword, VMWarePort, null, null);

                                string sTumbprint = objvm.getThumbprint(VMWareIPAdress);
                                string ConfigfileName = (string)tempHashVal[_VMwareVMName];
                                if (string.IsNullOrEmpty(ConfigfileName))
                                {
                                    // When the host path has no entry, two double-quote characters
                                    // are used instead, so the reference argument still has a
                                    // value.
                                    ConfigfileName = "\"\"";
                                }

                                objUtil.Write_Trace(GarviNixConstants.VMWARE_RESTORE_65_67);
                                objUtil.Write_Trace(GarviNixConstants.VMWARE_RESTORE_HASHVMRESTORE);
                                // The whole reference table is appended to the 6.5 trace file as
                                // well as the main trace, one key/value line per entry.
                                objUtil.File_WriteAppend(BriveDor.ViewModels.Utility.CurrentUserData.ExePath + ApplicationConstants.VMW_REST_VM_EXE_PATH, ApplicationConstants.VMWARE65_TRACE_PATH, GarviNixConstants.VMWARE_RESTORE_HASHVMRESTORE, true, true, 6, Encoding.ASCII, false);
                                foreach (DictionaryEntry hashedEntry in tempHashVal)
                                {
                                    objUtil.Write_Trace(string.Format(GarviNixConstants.THREEELEMENTS, hashedEntry.Key, hashedEntry.Value));
                                    objUtil.File_WriteAppend(BriveDor.ViewModels.Utility.CurrentUserData.ExePath + ApplicationConstants.VMW_REST_VM_EXE_PATH, ApplicationConstants.VMWARE65_TRACE_PATH, string.Format(GarviNixConstants.THREEELEMENTS, hashedEntry.Key, hashedEntry.Value), true, true, 6, Encoding.ASCII, false);
                                }

                                // The newer command line inserts the reference and thumbprint
                                // parameters before the final host path argument, again with the
                                // password masked.
                                VMwareExeIdCMD = "-clone " + '\u0022' + Full_conf_path + '\u0022' + " -host " + '\u0022' + VMWareIPAdress + '\u0022' + " -user " + '\u0022' + VMWareUserName + '\u0022'
                                    + " -password " + '\u0022' + "******" + '\u0022' + " -vm" + GarviNixConstants.MOREF_PAMETER + '\u0022' + ConfigfileName + '\u0022' + GarviNixConstants.THUMB_PARAMETER + '\u0022' + sTumbprint + '\u0022'
                                    + " " + '\u0022' + _VMwareVMName + '\u0022';
                                SuccessVMwareExeIdCMD = "-clone " + '\u0022' + Full_conf_path + '\u0022' + " -host " + '\u0022' + VMWareIPAdress + '\u0022' + " -user " + '\u0022' + VMWareUserName + '\u0022'
                                    + " -password " + '\u0022' + decruptedvmwPwd + '\u0022' + " -vm" + GarviNixConstants.MOREF_PAMETER + '\u0022' + ConfigfileName + '\u0022' + GarviNixConstants.THUMB_PARAMETER + '\u0022' + sTumbprint + '\u0022'
                                    + " " + '\u0022' + _VMwareVMName + '\u0022';
                            }

                            //Saving Password to psd.txt file
                            //EncryptedPassword
                            if (System.IO.File.Exists(VMwareReafterExecutablepath + GarviNix.Utility.ApplicationConstants.PSD_TEXT_FILE))
                            {
                                // Any earlier credential file is removed first. The writer below
                                // opens with append set to false, so only this disk's value is in
                                // the file.
                                GarviNix.Utility.Util.DeleteFileEx(VMwareReafterExecutablepath + GarviNix.Utility.ApplicationConstants.PSD_TEXT_FILE);
                            }
                            System.IO.StreamWriter Prgsswd = new System.IO.StreamWriter(VMwareReafterExecutablepath + GarviNix.Utility.ApplicationConstants.PSD_TEXT_FILE, false);
                            if (Prgsswd != null)
                            {
                                Prgsswd.Write(decruptedvmwPwd);
                                Prgsswd.Close();
                            }

                            // The start of each disk is shown in the on-screen log list and
                            // appended in Unicode to the restore log file in the common app-data
                            // folder.
                            VMWareRestoreLogList.Add(LocalizationUtility.GetLocalizationString(LocalizationKeys.VMW_REST_STARTED) + _VMwareVMName);
                            objUtil.WriteFile_Append(Util.GetAppDataPath() + GarviNixConstants.IBCOMMON, ApplicationConstants.VMWARERESTORE_LOGFILE, (ApplicationConstants.STARTED_VMWARE_RESTORE + _VMwareVMName + Environment.NewLine), Encoding.Unicode);
                            string path = ApplicationConstants.IBCOMMON_PATH;
                            string ProcessName = ApplicationConstants.VMDK_EXE;

                            if (VMVersion.StartsWith(GarviNixConstants.VMWARE65) || VMVersion.StartsWith(GarviNixConstants.VMWARE67) || VMVersion.StartsWith(GarviNixConstants.VMWARE70)
                                || VMVersion.StartsWith(GarviNixConstants.VMWARE80) || VMVersion.StartsWith(GarviNixConstants.VMWARE90))
                            {

                                ProcessName = ApplicationConstants.VMDK65_EXE;
                                path = ApplicationConstants.IBCOMMON_PATH;
                            }

                            Util.IsExeRunning(ProcessName, true);
                            string Source = BriveDor.ViewModels.Utility.CurrentUserData.ExePath.ToString().Trim() + Constants.BACK_SLASH;
                            try
                            {
                                // Copies the executable from the install folder into the common
                                // subfolder and clears its attributes so the copy can be
                                // overwritten next time. Copy failures are ignored and the restore
                                // proceeds.
                                if (System.IO.File.Exists(Source + ProcessName))
                                {
                                    SecureFile.Copy(Source + ProcessName, Source + path + ProcessName, true);
                                    System.IO.File.SetAttributes(Source + path + ProcessName, System.IO.FileAttributes.Normal);
                                }
                            }
                            catch (Exception)
                            {

                            }

                            objUtil.Write_Trace(ApplicationConstants.NEW_VMW_RESTORE_COMMANDS + VMwareExeIdCMD);
                            string sExeCutablepath = string.Empty;
                            // The command is traced into the 6.5 trace file for newer versions and
                            // into the verification trace otherwise; the chosen folder also
                            // decides where the progress file lives.
                            if (VMVersion.StartsWith(GarviNixConstants.VMWARE65) || VMVersion.StartsWith(GarviNixConstants.VMWARE67) || VMVersion.StartsWith(GarviNixConstants.VMWARE70)
                                || VMVersion.StartsWith(GarviNixConstants.VMWARE80) || VMVersion.StartsWith(ApplicationConstants.VMWARE90))
                            {
                                sExeCutablepath = BriveDor.ViewModels.Utility.CurrentUserData.ExePath.ToString().Trim() + ApplicationConstants.VMW_REST_VM_EXE_PATH;
                                objUtil.File_WriteAppend(sExeCutablepath, ApplicationConstants.VMWARE65_TRACE_PATH, ApplicationConstants.VMW_REST_REM_COMMANDS + VMwareExeIdCMD, true, true, 6, Encoding.ASCII, false);
                            }
                            else
                            {
                                sExeCutablepath = BriveDor.ViewModels.Utility.CurrentUserData.ExePath.ToString().Trim() + ApplicationConstants.VMW_REST_MAIN_TRACE_FOLDER;
                                objUtil.File_WriteAppend(sExeCutablepath, ApplicationConstants.VERIFICATIONINFOTRACE, ApplicationConstants.VMW_REST_REM_COMMANDS + VMwareExeIdCMD, true, true, 6, Encoding.ASCII, false);
                            }

                            string progressFilePath = sExeCutablepath + ApplicationConstants.INC_FILE_ENDING;
                            // Deleted before the run, so if the file exists afterwards this run
                            // created it. Its existence is the only success test below.
                            if (System.IO.File.Exists(progressFilePath))
                            {
                                GarviNix.Utility.Util.DeleteFileEx(progressFilePath);
                            }

                            string strMessage = string.Empty;

                            //Vmdk size
                            string sVMdkDiskSizeRead = string.Empty;
                            long currentVmdkSize = 0;

                            // Reads this disk's size from the backup ini in the backup set folder.
                            // When nothing is read, the size stays 0 and this disk adds nothing to
                            // progress or to lSizeRestored.
                            objUtil.ReadUserProfile(Success_Message, ApplicationConstants.BACKUPINI, ApplicationConstants.SIZE_VMDK, originalvmDisk, ref sVMdkDiskSizeRead);
                            if (!string.IsNullOrEmpty(sVMdkDiskSizeRead))
                            {
                                currentVmdkSize = Util.GetSizeinBytesWithCulture(sVMdkDiskSizeRead);
                            }
                            try
                            {
                                // Blocks until the clone process exits. The credential file is
                                // deleted only if this call returns normally.
                                ShellExeVMRestore(VMwareExecutablepath, VMwareExeIdCMD, VMVersion, vmSize, lSizeRestored, currentVmdkSize, swTotalElaspedTime, nCompletedFiles, nRemainingFiles);
                                if (System.IO.File.Exists(VMwareReafterExecutablepath + ApplicationConstants.PSD_TEXT_FILE))
                                {
                                    Util.DeleteFileEx(VMwareReafterExecutablepath + ApplicationConstants.PSD_TEXT_FILE);
                                }
                            }
                            finally
                            {
                                // Visual Exports
                                nCompletedFiles++;
                                // Runs even when the restore call throws, so the counters always
                                // move by one per attempted disk.
                                nRemainingFiles--;
                                //End Visual
                            }



                            // A missing progress file means failure. The message adds a network or
                            // license note, and both the per-disk flag and the shared any-failure
                            // flag are set.
                            if (!System.IO.File.Exists(progressFilePath))
                            {
                                // When the export name differs from the original VM name, the
                                // message names both; otherwise only the export name is given.
                                if (!string.IsNullOrEmpty(_VMwareExportFullPath) && _VMwareExportFullPath != originalvmName)
                                {
                                    strMessage = LocalizationUtility.GetLocalizationString(LocalizationKeys.VMDK_UPLOAD_FAILED_ORGNAME) + originalvmName + Constants.WHITE_SPACE + LocalizationUtility.GetLocalizationString(LocalizationKeys.UPDATED_VMNAME) + _VMwareExportFullPath + GarviNix.Utility.Constants.SPACE + ConfigFile + ApplicationConstants.VMDK_WORD + originalvmDisk + GarviNix.Utility.Constants.COLON + ApplicationConstants.SOURCE_IP + GarviNix.Utility.Constants.COLON + SiteName + ApplicationConstants.DEST_IP + GarviNix.Utility.Constants.COLON + VMWareIPAdress;
                                }
                                else
                                {
                                    strMessage = LocalizationUtility.GetLocalizationString(LocalizationKeys.VMDK_UPLOAD_FAILED) + _VMwareExportFullPath + GarviNix.Utility.Constants.SPACE + ConfigFile + ApplicationConstants.VMDK_WORD + originalvmDisk + GarviNix.Utility.Constants.COLON + ApplicationConstants.SOURCE_IP + GarviNix.Utility.Constants.COLON + SiteName + ApplicationConstants.DEST_IP + GarviNix.Utility.Constants.COLON + VMWareIPAdress;
                                }

                                strMessage = strMessage + Environment.NewLine + LocalizationUtility.GetLocalizationString(LocalizationKeys.NETWORK_LICENSE_ISSUE);
                                _isVMDKSuccessfull = false;

                                VMWareAnyOneRestoreFail = true;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(_VMwareExportFullPath) && _VMwareExportFullPath != originalvmName)
                                {
                                    strMessage = LocalizationUtility.GetLocalizationString(LocalizationKeys.VMDK_UPLOAD_COMPLETED_ORGNAME) + originalvmName + Constants.WHITE_SPACE + LocalizationUtility.GetLocalizationString(LocalizationKeys.UPDATED_VMNAME) + _VMwareExportFullPath + GarviNix.Utility.Constants.SPACE + ConfigFile + ApplicationConstants.VMDK_WORD + originalvmDisk + GarviNix.Utility.Constants.COLON + ApplicationConstants.SOURCE_IP + GarviNix.Utility.Constants.COLON + SiteName + ApplicationConstants.DEST_IP + GarviNix.Utility.Constants.COLON + VMWareIPAdress;
                                }
                                else
                                {
                                    strMessage = LocalizationUtility.GetLocalizationString(LocalizationKeys.VMDK_UPLOAD_COMPLETED) + _VMwareExportFullPath + GarviNix.Utility.Constants.SPACE + ConfigFile + ApplicationConstants.VMDK_WORD + originalvmDisk + GarviNix.Utility.Constants.COLON + ApplicationConstants.SOURCE_IP + GarviNix.Utility.Constants.COLON + SiteName + ApplicationConstants.DEST_IP + GarviNix.Utility.Constants.COLON + VMWareIPAdress;
                                }
                                // Only successful disks are added, so a failed disk's size is
                                // never counted toward later progress.
                                lSizeRestored = lSizeRestored + currentVmdkSize;

                                // Both progress files are reset to zero so the next disk's polling
                                // does not start from this disk's final percentage.
                                System.IO.StreamWriter sr = new System.IO.StreamWriter(BriveDor.ViewModels.Utility.CurrentUserData.ExePath + ApplicationConstants.VMW_REST_VMDISK_EXE_PATH65ABOVE + ApplicationConstants.VMRESTORE6_5PROGRESS_TXT, false);
                                if (sr != null)
                                {
                                    sr.WriteLine(GarviNixConstants.VALUE_ZERO);
                                    sr.Close();
                                }
                                SecureFile.WriteAllText(System.IO.Path.Combine(BriveDor.ViewModels.Utility.CurrentUserData.ExePath, "bin", ApplicationConstants.VMRESTORE6_5PROGRESS_TXT), GarviNixConstants.VALUE_ZERO + Environment.NewLine);
                            }

                            
                            objUtil.Write_Trace(string.Concat(ApplicationConstants.VMRESTORE, strMessage)); //Trace file
                            VMWareRestoreLogList.Add(strMessage); //Final update
                                                                  //Appending data to vmrstore log for progress percentage
                            objUtil.WriteFile_Append(Util.GetAppDataPath() + GarviNixConstants.IBCOMMON, ApplicationConstants.VMWARERESTORE_LOGFILE, (strMessage + Environment.NewLine), Encoding.Unicode);

                            //RValues  : Updationg restore set backup.ini file
                            string sourceFile = System.IO.Path.Combine(Util.GetAppDataPath(), ApplicationConstants.IBCOMMON, GarviNixConstants.BKUPINI_PREFIX + GarviNixConstants.UNDERSCORE + strOrgVmName + ApplicationConstants.TEXT);
                            // Restores the backup ini from the app-data copy named after the
                            // original VM into the backup set folder.
                            VMWareViewModel.Instance.RestoreBackupIni(sourceFile, Success_Message);


                        }
                        else
                        {
                            // A missing configuration file shows an error popup with the path,
                            // marks the disk failed and moves on to the next entry.
                            BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizationString(LocalizationKeys.VMWARE_VMDK_NOT_FOUND) + GarviNixConstants.NEW_LINE + Full_conf_path, PopupType.DeviceErrorPopup, WindowType.MessageWindow, false);
                            _isVMDKSuccessfull = false;
                            VMWareAnyOneRestoreFail = true;
                        }

                        string sourceFilePath = System.IO.Path.Combine(Util.GetAppDataPath(), ApplicationConstants.IBCOMMON, GarviNixConstants.BKUPINI_PREFIX + GarviNixConstants.UNDERSCORE + strOrgVmName + ApplicationConstants.TEXT);
                        // Runs for every entry that reaches this point, including one whose config
                        // was found and that already called RestoreBackupIni above.
                        VMWareViewModel.Instance.RestoreBackupIni(sourceFilePath, Success_Message);
                    }
                    catch (Exception ex)
                    {
                        // Any exception for this disk is logged and the disk marked failed, and
                        // the loop continues with the next entry.
                        objUtil.Write_Trace(GarviNixConstants.DO_VMW_REST_ERROR + ex.Message.ToString());
                        _isVMDKSuccessfull = false;
                        VMWareAnyOneRestoreFail = true;
                    }

                    // Results are keyed by export name, and an entry with an empty export name is
                    // added to neither list.
                    if (_isVMDKSuccessfull)
                    {
                        if (!string.IsNullOrEmpty(_VMwareExportFullPath))
                        {
                            VmwarerestoreVMSuccess.Add(_VMwareExportFullPath);
                        }
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(_VMwareExportFullPath))
                        {
                            VMwarerestoreVMFailure.Add(_VMwareExportFullPath);
                        }
                    }
                }
                objUtil.Write_Trace(GarviNixConstants.EXITED_DO_VMW_REST);
                return;
            }
            catch (Exception)
            {
                // An error outside the per-entry handling ends the restore silently; the finally
                // block still hides host selection.
                return;
            }
            finally
            {
                IsHostSelectionVisible = false;
            }
        }



        /// <summary>
        /// Resets all restore flags once the background worker finishes. It re-enables the VMware
        /// restore tab, clears the login success flag and deletes the vmwrst.txt marker in the
        /// common folder. Only the in-progress flag is marshalled through the UI context, and only
        /// when one was captured. Errors are ignored.
        /// </summary>
        private void bgVMwRestore_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                IsRestoreProgressTextVisible = false;

                IsRestoreProgressTabVisible = false;
                ViewModelService.Instance.IsRestoreInProgress = false;
                ViewModelService.Instance.ServerRestoreStartStopStatus(false, "");
                ServerBackupViewModel.Instance.IsVMwareRestoreTabEnabled = true;
                ServerBackupViewModel.Instance.IsVMwareLoginSuccess = false;

                if (uiContext != null)
                {
                    uiContext.Send(x => IsVMWareRestoreInProgress = false, null);
                }

                GarviNix.Utility.Util.DeleteFileEx(GarviNix.Utility.Util.GetAppDataPath() + "IBCOMMON\\vmwrst.txt");
            }


            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Mirrors checkbox changes into the UI and the restore-set file. When nothing is checked,
        /// an empty list is written to the streaming restore-set file and the method returns.
        /// Otherwise the file is rewritten from the checked nodes.
        /// </summary>
        private void VMwareStreamingRestore_IsRestoreTreeAnyItemIsCheckedEvent(bool anyItemChecked)
        {
            try
            {
                // Update state and propagate to UI
                IsAnyItemChecked = anyItemChecked;
                UpdateUIBasedOnCheckboxState(anyItemChecked);

                if (!anyItemChecked)
                {
                    try
                    {
                        List<string> restoresetdata = new List<string>();
                        string listFileToBeEmpty = "VMwareStreamingRestoresetData";
                        ViewModelUtility.WriteRestoreSetData(restoresetdata, listFileToBeEmpty); // clear contents
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_UITrace("Failed to clear restore-set file: " + ex.Message);
                    }
                    return;
                }
                UpdateRestoreTreeCheckedStates(IsAnyItemChecked);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in checkbox event handler: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds one string per top-level checked node, after ReverifyFiles drops nodes whose
        /// checked parent already covers them. AllShares nodes get ":Size" appended, and in the
        /// Wimlib local tree view every entry also gets ":Indexes". For example, an AllShares node
        /// with FullPath "root/host/vm1" and Size 100 becomes "root/host/vm1:100". On error,
        /// whatever was built so far is returned.
        /// </summary>
        internal List<string> GetRestoreSetList()
        {
            List<string> restoreSetList = new List<string>();
            try
            {
                IEnumerable<TreeDetails> treeDetails = ReverifyFiles(_treeList1.CheckedNodes).Select(x => x.Tag);
                restoreSetList = treeDetails.Select(x => x.ResType == TreeDetails.ResourceType.AllShares ? x.FullPath + ":" + x.Size : x.FullPath).ToList();
                if (RestoreType == AuthListType.WimlibLocalTreeview)
                {
                    restoreSetList = treeDetails.Select(x => x.ResType == TreeDetails.ResourceType.AllShares ? x.FullPath + ":" + x.Size + ":" + x.Indexes : x.FullPath + ":" + x.Indexes).ToList();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.GetRestoreSetList: " + ex.Message.ToString());
            }
            return restoreSetList;
        }
        /// <summary>
        /// Returns the distinct VM names behind the checked nodes, in first-seen order. Level 3 is
        /// treated as the VM level: deeper nodes walk up their parents to it, and shallower nodes
        /// take the third segment of their FullPath. For example, "root/host/vm1:200" is cut at the
        /// colon and split into root, host and vm1, giving vm1.
        /// </summary>
        internal List<string> ExtractVmNamesFromCheckedNodes()
        {
            List<string> vmNames = new List<string>();
            try
            {
                var checkedNodes = _treeList1.CheckedNodes;
                if (checkedNodes == null || checkedNodes.Count == 0)
                    return vmNames;

                foreach (TreeNode node in checkedNodes)
                {
                    if (node?.Tag == null) continue;

                    // Determine VM name from either current node or its ancestor
                    string vmName = string.Empty;
                    if (node.Level == 3)
                    {
                        vmName = node.Tag.Name;
                    }
                    else
                    {
                        if (node.Level > 3)
                        {
                            // Traverse up to find ancestor with level==3
                            var temp = node;
                            while (temp != null && temp.Level > 3)
                            {
                                temp = temp.Parent;
                            }

                            if (temp != null && temp.Level == 3 && temp.Tag != null)
                            {
                                vmName = temp.Tag.Name;
                            }
                        }
                        else
                        {
                            // Fallback: parse from FullPath like .../root/ESXi_IP/VMName
                            string full = node.Tag.FullPath ?? string.Empty;
                            // Strip appended colon parts like ":Size" or ":Indexes"
                            int colon = full.IndexOf(':');
                            // A colon at position 0 is not treated as a suffix, so such a path is
                            // split whole.
                            if (colon > 0) full = full.Substring(0, colon);

                            string[] parts = full.Split(new char[] { '/', '\\' }, StringSplitOptions.RemoveEmptyEntries);
                            // A path with fewer than three segments yields no name, and empty
                            // names are never added.
                            if (parts.Length >= 3)
                            {
                                vmName = parts[2]; // third segment is VM name by our tree building logic
                            }
                        }
                    }

                    if (!string.IsNullOrEmpty(vmName) && !vmNames.Contains(vmName))
                    {
                        vmNames.Add(vmName);
                    }
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in ExtractVmNamesFromCheckedNodes: " + ex.Message);
            }
            return vmNames;
        }

        /// <summary>
        /// Writes the current restore set to the file for the active tree type: the streaming
        /// restore-set file for the online tree, ListViewRestoreSet for the snapshot tree, and
        /// nothing for other types.
        /// </summary>
        void UpdateRestoreTreeCheckedStates(bool x)
         { try 
                {  List<string> restorelist = new List<string>();
                 restorelist = GetRestoreSetList();
                 string afileName = "VMwareStreamingRestoresetData";
                 if(RestoreType.Equals(AuthListType.OnlineTreeview))
                 { ViewModelUtility.WriteRestoreSetData(restorelist, afileName);
                    }
                  else
                    { string localFile = "ListViewRestoreSet";
                        if (RestoreType.Equals(AuthListType.SnaphotTreeview)) { ViewModelUtility.WriteRestoreSetData(restorelist, localFile); } }
                        }

             catch (Exception ex)
             { ObjUtil.Write_UITrace("Error in RestoreViewModel.UpdateRestoreTreeCheckedStates: " + ex.Message.ToString()); }
      }

       /// <summary>
       /// Keeps AllBackupSets nodes unconditionally. Any other node is skipped when its parent is
       /// checked and is not itself an AllBackupSets node, since the parent already stands for it.
       /// A node whose parent is unchecked, partly checked (null) or absent is kept.
       /// </summary>
       public List<TreeNode> ReverifyFiles(IEnumerable<TreeNode> selectedNodes) { List<TreeNode> currentNodes = new List<TreeNode>(); try { foreach (TreeNode tree in selectedNodes) { if (tree.Tag.ResType != TreeDetails.ResourceType.AllBackupSets) { if (tree.Parent != null) { if (tree.Parent.IsChecked.HasValue) { if (tree.Parent.IsChecked.Value) { if (tree.Parent.Tag.ResType != TreeDetails.ResourceType.AllBackupSets) { continue; } } } } currentNodes.Add(tree); } } return currentNodes; } catch (Exception ex) { ObjUtil.Write_UITrace("Error in RestoreGridViewModel.Delete_RestoreDeleteSucessEvent: " + ex.Message.ToString()); } return currentNodes; }



        #region Helper Methods
        /// <summary>
        /// Next is enabled only when something is checked and the tree holds more than its root
        /// item.
        /// </summary>
        private void UpdateUIBasedOnCheckboxState(bool hasCheckedItems)
        {
            try
            {
                // Set Next Enabled appropriately
                NextButtonEnabled = hasCheckedItems && !IsOnlyRootNodePresent();

                // Pass checkbox state to RestoreCommonHeaderVM
                if (this.RestoreCommonHeaderVM != null)
                {
                    this.RestoreCommonHeaderVM.IsAnyItemChecked = hasCheckedItems;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error updating UI based on checkbox state: " + ex.Message);
            }
        }

        /// <summary>
        /// Raises a change notification only when the value actually changes.
        /// </summary>
        public bool IsAnyItemChecked
        {
            get { return _isAnyItemChecked; }
            set
            {
                if (_isAnyItemChecked != value)
                {
                    _isAnyItemChecked = value;
                    RaisePropertyChanged("IsAnyItemChecked");
                }
            }
        }

        public bool IsOnlyRootNodePresent()
        {
            try
            {
                // If the tree or its Items is null, the lifted comparison yields false, so a
                // missing tree does not count as root-only.
                return _treeList1?.Items?.Count <= 1;
            }
            catch
            {

            }
            return false;
        }

        #endregion

        #region  Snapshot change
        /// <summary>
        /// Disables Next on the shared restore view model before showing the snapshot view, so the
        /// user cannot move on from a stale selection.
        /// </summary>
        private void SnapShotsCommandExecute(object o)
        {
            if (VMWareViewModel.Instance.VMwareRestoreVM.NextButtonEnabled)
            {
                VMWareViewModel.Instance.VMwareRestoreVM.NextButtonEnabled = false;
            }
            IsSnapshotViewVisible = true;
        }

        /// <summary>
        /// Proxies the snapshot header's date. Reads give null and writes are ignored while no
        /// header is set, and a notification is raised only on an actual change.
        /// </summary>
        public string SnapShotDateTime
        {
            get
            {
                return RestoreSnapShotHeaderVM?.SnapShotDateTime;
            }
            set
            {
                if (RestoreSnapShotHeaderVM == null)
                {
                    return;
                }
                if (RestoreSnapShotHeaderVM.SnapShotDateTime == value)
                {
                    return;
                }
                RestoreSnapShotHeaderVM.SnapShotDateTime = value;
                RaisePropertyChanged("SnapShotDateTime");
            }
        }

        /// <summary>
        /// Same proxy pattern; reads give false when no header is set.
        /// </summary>
        public bool IsSnapshotBackButtonEnabled
        {
            get
            {
                return RestoreSnapShotHeaderVM?.IsSnapshotBackButtonEnabled ?? false;
            }
            set
            {
                if (RestoreSnapShotHeaderVM == null)
                {
                    return;
                }
                if (RestoreSnapShotHeaderVM.IsSnapshotBackButtonEnabled == value)
                {
                    return;
                }
                RestoreSnapShotHeaderVM.IsSnapshotBackButtonEnabled = value;
                RaisePropertyChanged("IsSnapshotBackButtonEnabled");
            }
        }



        /// <summary>
        /// Only a true argument switches both this view model and the shared service to the online
        /// tree; false leaves both unchanged.
        /// </summary>
        private void Instance_TabSelectedStatusReceived(bool isOnlineRestore)
        {
            try
            {
                if (isOnlineRestore)
                {
                    RestoreType = AuthListType.OnlineTreeview;
                    ViewModelService.Instance.authlistType = AuthListType.OnlineTreeview;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.Instance_TabSelectedStatusReceived: " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Closing the snapshot view returns to the online tree and refreshes the device list.
        /// </summary>
        private void Instance_SnapShotViewClosed()
        {

            IsSnapshotViewVisible = false;
            Instance_TabSelectedStatusReceived(true);
            RefreshCommandExecuteDevice(false);
        }

        /// <summary>
        /// Setting this raises a notification on every assignment, even when the same instance is
        /// assigned again.
        /// </summary>
        public VmSnapShotViewModel RestoreSnapShotHeaderVM
        {
            get { return rrestoreSnapShotHeaderVM; }
            set
            {
                rrestoreSnapShotHeaderVM = value;
                RaisePropertyChanged("RestoreSnapShotHeaderVM");
            }
        }

        /// <summary>
        /// The shared service switches to the snapshot tree first. Only when OpenSnapShotsView
        /// returns false is the view shown, the tree cleared, the back button enabled, the auth
        /// list tasks cleared, and then RestoreType set before the tree is rebuilt. If the header
        /// is null, the resulting exception is logged.
        /// </summary>
        private void Instance_SnapShotViewOpened()
        {
            try
            {

                ViewModelService.Instance.authlistType = AuthListType.SnaphotTreeview;
                if (!RestoreSnapShotHeaderVM.OpenSnapShotsView())
                {
                    RestoreSnapShotHeaderVM.IsSnapshotViewVisible = true;

                    _treeList1.ClearItems();

                    IsSnapshotBackButtonEnabled = true;
                    ClearAuthListTasks();

                    RestoreType = AuthListType.SnaphotTreeview;
                    UpdateTreeView();
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreViewModel.ChangeRestoreLocation: " + ex.Message.ToString());
            }
        }
        #endregion




        /// <summary>
        /// Opens the path picker with a localized description, then re-evaluates whether Next can
        /// be enabled.
        /// </summary>
        private void BackupSetFileBrowserCommandExecute(object o)
        {
            string sDescription = LocalizationUtility.GetLocalizedMessage("VMWARE_RESTORE_DESCRIPTION_1");
            GetSelectedPathforRestore(sDescription, o);
            EvaluateNextButtonEnabledProp();
        }
    }

    #endregion
}
