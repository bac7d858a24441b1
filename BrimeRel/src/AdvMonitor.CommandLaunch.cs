/*
 * Reports Exchange brick-level backup progress and dispatches advanced backup commands. The
 * progress method reads a pipe-delimited progress file, adds elapsed and estimated remaining time,
 * builds one XML item, sends it over TCP and writes it to a UI file. The dispatch path starts in
 * StartMonitorAdv, whose thread polls every 10 seconds. When the admin advance file exists, it
 * fetches the command text through getParameterDelegate and splits it into lines. It then starts
 * the backup that matches the application type and writes a running or failed status to the status
 * file. Interop structs for volume disk extents and a string-only disk record complete the class.
 */
using AdvanceBackup;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using SQLWrapperdll;
using System.ServiceProcess;
using System.Management;

namespace BrimeRel
{
    partial class AdvMonitor
    {
        /// <summary>
        /// Builds a progress report from ExchBrickBackupProgress.txt and sends it to the user
        /// through the TCP channel. If the file is missing, empty, unreadable or has fewer than six
        /// fields, it traces and returns without sending anything. The stopwatch supplies the
        /// elapsed time.
        /// </summary>
        private void CalculateExchBrickBackupProgress(string appUserName, Stopwatch swStopWatch, ProgressType progressType)
        {
            // The request code is cast to OpType so that receivers can tell this progress message
            // apart from others.
            const int BRICKLEVELBKPPROGRESS_REQ = 19;
            string sProgressData = string.Empty;
            TimeSpan timeSpan = TimeSpan.Zero;
            TimeSpan timeSpan1 = TimeSpan.Zero;
            decimal numEstimatedTime = 0;
            string resultXML = string.Empty;
            int iDownloadedFilesCount = 0;
            int iRemainingfilesCount = 0;
            long iCompletedsize = 0;
            long iTotalSize = 0;
            int iPercent = 0;
            string sBkpType = string.Empty;
            OpType operationType = (OpType)BRICKLEVELBKPPROGRESS_REQ;
            try
            {
                if (File.Exists(strLocalPath + IBCOMMON + "\\ExchBrickBackupProgress.txt"))
                {
                    // The file is opened read-only with FileShare.Read, so other handles that only
                    // read the file do not block this reader.
                    using (FileStream fs = new FileStream(strLocalPath + IBCOMMON + "\\ExchBrickBackupProgress.txt", FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            sProgressData = sr.ReadToEnd().Trim();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }

            if (string.IsNullOrEmpty(sProgressData))
            {
                objUtil.Write_Trace("AdvMonitor.CalculateExchBrickBackupProgress sProgressData is empty.");
                return;
            }

            try
            {
                // The expected layout is
                // desc|percent|totalSize|completedSize|doneFiles|remainingFiles. For example,
                // "x|45|1000|450|10|20" gives 45 percent, 1000 total, 450 completed, 10 files done
                // and 20 remaining. Fields after the sixth are ignored.
                string[] arrCmdArgs = sProgressData.Split('|');
                if (arrCmdArgs.Length < 6)
                {
                    objUtil.Write_Trace("AdvMonitor.CalculateExchBrickBackupProgress arrCmdArgs.Length: " + Convert.ToString(arrCmdArgs.Length));
                    return;
                }
                string sDesc = arrCmdArgs[0];
                // A non-numeric field throws here, and the outer catch traces it, so no message is
                // sent.
                iPercent = Convert.ToInt32(arrCmdArgs[1]);
                iTotalSize = Convert.ToInt64(arrCmdArgs[2]);
                iCompletedsize = Convert.ToInt64(arrCmdArgs[3]);
                iDownloadedFilesCount = Convert.ToInt32(arrCmdArgs[4]);
                iRemainingfilesCount = Convert.ToInt32(arrCmdArgs[5]);
                timeSpan = swStopWatch.Elapsed;
                // Only the Hours, Minutes and Seconds components are formatted. An elapsed time of
                // 1h 2m 3s gives "01:02:03".
                string sTimeElaped = string.Format("{0:00}:{1:00}:{2:00}", timeSpan.Hours, timeSpan.Minutes, timeSpan.Seconds);

                //Calculate the time left to complete the backup
                numEstimatedTime = CalculateEstimatedTime(arrCmdArgs[2], arrCmdArgs[3], timeSpan);
                // CalculateEstimatedTime receives the raw total and completed strings, and its
                // result is treated as seconds. For example, 125 becomes "00:02:05".
                timeSpan1 = TimeSpan.FromSeconds(Convert.ToDouble(numEstimatedTime));
                string sTimeLeft = string.Format("{0:00}:{1:00}:{2:00}", timeSpan1.Hours, timeSpan1.Minutes, timeSpan1.Seconds);

                // The desc attribute is always the literal "BrickLevelBkpProgress", not the first
                // field of the file. The totrfsize attribute carries the total size, and cumsize
                // carries the completed size.
                resultXML = string.Format(@"<item desc=""{0}"" totpers=""{1}"" telapse=""{2}"" tleft=""{3}""  " +
                                            "isincremental=\"{4}\" completedfiles=\"{5}\" remainingfiles=\"{6}\" cumsize=\"{7}\" totrfsize=\"{8}\"/>",
                                            "BrickLevelBkpProgress",
                                            iPercent,
                                            sTimeElaped,
                                            sTimeLeft,
                                            sBkpType.ToLower().Contains("incremental") ? true : false,
                                            Convert.ToString(iDownloadedFilesCount),
                                            Convert.ToString(iRemainingfilesCount),
                                            Convert.ToString(iCompletedsize),
                                            Convert.ToString(iTotalSize));

                // The message body is the progress type's integer value, then "::", then the XML.
                // For example, a progress type of 2 gives "2::<item .../>".
                GarviNix.TCPIP.Instance.SendMessage(new ProgressResponse("", ((int)progressType).ToString() + "::" + resultXML, operationType, appUserName, "", null));
                // Each call overwrites the UI file with the latest XML item only.
                File.WriteAllText(strLocalPath + IBCOMMON + "\\exchbrickbkpprogress_ui.txt", resultXML);
                objUtil.Write_Trace("BrickLevelBkpProgress: " + resultXML + "\nTotalSize="
                    + Convert.ToString(iTotalSize) + " CompletedSize=" + Convert.ToString(iCompletedsize)
                    + " TimeElaped=" + timeSpan.TotalSeconds.ToString() + "Time Left = " + numEstimatedTime.ToString());
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AdvMonitor.CalculateExchBrickBackupProgress: " + ex.ToString());
            }
        }

        /// <summary>
        /// Parses newline-separated command text: line one is the path, line two the source, line
        /// three the terminate file, line four the application type and line five an extra
        /// argument. With fewer than four lines, the generic LaunchAdvacnceProcess path runs. An
        /// application type that matches no branch launches nothing and writes no status.
        /// </summary>
        private void GetCommandInfoandLunch(string cmdParams, string strAdmStatus) // cmd_params 
        {
            string path = string.Empty;
            string source = string.Empty;
            string argsOrCmdLineForEntireVolume = cmdParams;
            string termfile = string.Empty;
            string exchVersion = string.Empty;
            try
            {
                // Splitting on "\n" and dropping empty entries tolerates blank lines. The trailing
                // "\r" left by CRLF input is removed with TrimEnd on each value.
                string[] arrParameters = argsOrCmdLineForEntireVolume.Split(new string[] { "\n" }, StringSplitOptions.RemoveEmptyEntries);
                if (arrParameters.Length >= 2)
                {
                    path = arrParameters[0].TrimEnd(new char[] { '\r', '\n' });
                    source = arrParameters[1].TrimEnd(new char[] { '\r', '\n' });
                    termfile = arrParameters[2].TrimEnd(new char[] { '\r', '\n' });
                    if (arrParameters.Length >= 4)
                    {
                        // Exchange only uses the dedicated starter when ExchVersion in the ini
                        // profile is "2010" or "2013". Any other version falls back to
                        // LaunchAdvacnceProcess, which writes no status here.
                        if (arrParameters[3].TrimEnd(new char[] { '\r', '\n' }) == "Exchange Server")
                        {
                            objUtil.ReadUserProfile(strLocalPath + IBCOMMON + "\\", IBWININI, ELMERAIDRIVE, "ExchVersion", ref exchVersion);
                            if (exchVersion == "2010" || exchVersion == "2013")
                            {
                                // The fifth line is passed as read, without trimming a trailing
                                // "\r", in this branch and the following ones.
                                string isBrickLevel = string.Empty;
                                if (arrParameters.Length >= 5)
                                    isBrickLevel = arrParameters[4];
                                // The starter's boolean result decides which status constant is
                                // written to the status file, in Unicode encoding. The same
                                // pattern repeats in each branch below.
                                if (StartExchangeBackup(path, source, termfile, strAdmStatus, isBrickLevel))
                                    objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPRUNNING, Encoding.Unicode, false);
                                else
                                    objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPFAILED, Encoding.Unicode, false);
                            }
                            else
                                LaunchAdvacnceProcess(path, source, termfile, strAdmStatus);
                        }
                        else if (arrParameters[3].TrimEnd(new char[] { '\r', '\n' }) == "SQL Server")
                        {
                            string sDbVersion = string.Empty;
                            if (arrParameters.Length >= 5)
                                sDbVersion = arrParameters[4];
                            if (StartSQLBackup(source, termfile, strAdmStatus, sDbVersion))
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPRUNNING, Encoding.Unicode, false);
                            else
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPFAILED, Encoding.Unicode, false);
                        }
                        else if (arrParameters[3].TrimEnd(new char[] { '\r', '\n' }) == "VMware")
                        {
                            string sLoginType = string.Empty;
                            if (arrParameters.Length >= 5)
                                sLoginType = arrParameters[4];
                            if (StartVMwareBackup(source, termfile, strAdmStatus, sLoginType))
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPRUNNING, Encoding.Unicode, false);
                            else
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPFAILED, Encoding.Unicode, false);
                        }
                        else if (arrParameters[3].TrimEnd(new char[] { '\r', '\n' }) == "Hyper-V")
                        {
                            string sHyperVVersion = string.Empty;
                            if (arrParameters.Length >= 5)
                                sHyperVVersion = arrParameters[4];
                            // For Hyper-V, the first line may hold path and source separated by a
                            // backspace character. For example, "A\bB" gives path "A" and source
                            // "B". Otherwise the values from lines one and two stay in place.
                            string[] arrHyperVCmdArg = arrParameters[0].TrimEnd(new char[] { '\r', '\n' }).Split(new char[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
                            if (arrHyperVCmdArg.Length > 1)
                            {
                                path = arrHyperVCmdArg[0];
                                source = arrHyperVCmdArg[1];
                            }
                            if (StartHyperVBackup(path, source, termfile, strAdmStatus, sHyperVVersion))
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPRUNNING, Encoding.Unicode, false);
                            else
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPFAILED, Encoding.Unicode, false);

                        }                         
                        else if (arrParameters[3].TrimEnd(new char[] { '\r', '\n' }) == "DiskImage")
                        {
                            string sDeviceInfo = string.Empty;
                            if (arrParameters.Length >= 5)
                                sDeviceInfo = arrParameters[4];
                            if (StartDiskImageBackup(source, termfile, strAdmStatus, sDeviceInfo))
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPRUNNING, Encoding.Unicode, false);
                            else
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPFAILED, Encoding.Unicode, false);
                        }
                        else if (arrParameters[3].TrimEnd(new char[] { '\r', '\n' }) == "MachineBackup")
                        {
                            string downgradeto = string.Empty;
                            if(arrParameters.Length >= 5)
                            {
                                downgradeto = arrParameters[4];
                            }
                            
                            if (StartSystemBackup(source, termfile, strAdmStatus, downgradeto))
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPRUNNING, Encoding.Unicode, false);
                            else
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPFAILED, Encoding.Unicode, false);
                        }
                        else if (arrParameters[3].TrimEnd(new char[] { '\r', '\n' }) == "Office 365")
                        {
                            Thread.Sleep(100);
                            string overwrite = string.Empty;
                            if (arrParameters.Length >= 5)
                            {
                                overwrite = arrParameters[4];
                            }

                            if (StartOffice365Backup(source, termfile, strAdmStatus, overwrite))
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPRUNNING, Encoding.Unicode, false);
                            else
                                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, Constants.ADMBKPFAILED, Encoding.Unicode, false);
                        }
                    }
                    else
                        LaunchAdvacnceProcess(path, source, termfile, strAdmStatus);
                }
                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ERROR GetCommandInfo:" + ex.ToString());
            }
        }
        /// <summary>
        /// Starts the polling loop on a new Thread, which is a foreground thread by default.
        /// Because the loop never ends, this thread keeps the process alive. The catch only covers
        /// failures to create or start the thread.
        /// </summary>
        public void StartMonitorAdv()
        {
            try
            {
                Thread thrd = new Thread(() => LaunchAdvThread());
                thrd.Start();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ERROR StartVSS:" + ex.ToString());
            }
        }
        private void StartAdvBackup()
        {
            try
            {
                // The presence of the admin advance file under the common folder is the trigger;
                // without it, the poll does nothing.
                if (Util.FileExists_Long(strLocalPath + IBCOMMON + "\\" + ADMIN_ADV_FILE))
                {
                    string cmdStringdata = getParameterDelegate.Invoke();

                    // Status for this dispatch is written to the file named by ADMSTATUS.
                    GetCommandInfoandLunch(cmdStringdata, ADMSTATUS);
                    // The shared static parameter string is cleared after each dispatch, whether
                    // or not a backup actually started.
                    AdvanceBackup.AdvanceBackupInterface.AdvanceCmdParameters = string.Empty;
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ERROR StartAdvBackup:" + ex.ToString());
            }
        }
        /// <summary>
        /// The loop waits 10 seconds before every check, including the first, and never exits.
        /// Exceptions are caught inside StartAdvBackup so that the loop keeps running.
        /// </summary>
        private void LaunchAdvThread()
        {
            while (true)
            {
                Thread.Sleep(10000);
                StartAdvBackup();
            }
        }

        #region VolumeInformation

        /// <summary>
        /// This layout mirrors the native DISK_EXTENT struct: a 32-bit disk number followed by two
        /// 64-bit values for the byte offset and length.
        /// </summary>
        public struct DISK_EXTENT
        {
            public Int32 DiskNumber;
            public Int64 StartingOffset;
            public Int64 ExtentLength;
        }

        public struct VOLUME_DISK_EXTENTS
        {
            public UInt32 NumberOfExtents;

            /// <summary>
            /// The extents array is marshalled inline as exactly 10 elements. A volume with more
            /// extents than that does not fit into this buffer.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 10)]
            public DISK_EXTENT[] Extents;
        }

        #endregion VolumeInformation


        /// <summary>
        /// All disk values are held as strings, so any numeric use needs parsing by the caller.
        /// </summary>
        public class DiskInfo
        {
            public string size { get; set; }
            public string physicalSectorSize { get; set; }
            public string bootFromdisk { get; set; }
            public string index { get; set; }
        }
    }
}
