/*
 * Discovers the machine's internal disks, partitions and volumes through WMI and a native
 * disk-layout IOCTL, then runs a volume-shadow-copy snapshot through an external helper process.
 * CreatSnapshots is the entry point. It checks free space on the system drive and calls
 * getAllVolumes, which yields a '#'-separated volume list, a drive-letter-only fallback list and
 * XML elements for the OS and each disk. It then makes sure the VSS and swprv services are running
 * and starts the helper on a worker thread. Marker files in the startup and local folders carry
 * cancellation and completion between the threads and the helper. InternalDiskInfo is filled by
 * GetDiskInformation and read by every partition enumerator, so GetDiskInformation has to run
 * first in each pass.
 */
using GarviNix.AppResource;
using GarviNix.Utility;
using Microsoft.Win32.SafeHandles;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Xml;
using UsnJournal;
using System.Diagnostics;

namespace GarviNix.DefaultBackupSnapshot
{
    /// <summary>
    /// Each instance is bound to one startup path through its Util helper and keeps the disk table
    /// for the current run. Apart from the two P/Invoke declarations, every member that does work
    /// is an instance member.
    /// </summary>
    public class Utility
    {
        #region
        /// <summary>
        /// IBCOMMON is appended as a folder segment to the local and app-data paths. IBWINIDRIVEINI
        /// and ELMERAIDRIVE are passed through as arguments to Util's profile read and write calls.
        /// All of them are read from resources once, in the constructor.
        /// </summary>
        string IBWINIDRIVEINI;
        string IBWINSERVERINI;
        string ELMERAIDRIVE;
        string IBCOMMON;
        #endregion
        private static Utility instance;
        private string tempFolderPath = "";
        /// <summary>
        /// Tracing, logging, profile access and file access all go through this helper. It is
        /// created in the constructor, so every method assumes the constructor has run.
        /// </summary>
        Util objUtil;

        /// <summary>
        /// Win32 CreateFile, used only by ListPartition to open a physical drive. SetLastError lets
        /// Marshal.GetLastWin32Error report why a call failed, and the handle comes back wrapped in
        /// a SafeFileHandle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true, CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Auto)]
        public static extern SafeFileHandle CreateFile(
            string lpFileName,
            uint dwDesiredAccess,
            uint dwShareMode,
            IntPtr SecurityAttributes,
            uint dwCreationDisposition,
            uint dwFlagsAndAttributes,
            IntPtr hTemplateFile);
        /// <summary>
        /// Sends a control code to an open device handle. The output buffer is unmanaged memory
        /// that the caller allocates and frees. ListPartition relies on SetLastError to detect a
        /// too-small buffer and retry with a larger one.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError=true)]
        public static extern bool DeviceIoControl(
          SafeHandle hDevice,
          uint dwIoControlCode,
          IntPtr lpInBuffer,
          uint nInBufferSize,
          [Out]IntPtr lpOutBuffer,
          uint nOutBufferSize,
          ref uint lpBytesReturned,
          IntPtr lpOverlapped);

        /// <summary>
        /// Disks found by GetDiskInformation, keyed by the WMI disk index as a string, for example
        /// "0". The partition enumerators copy size, sector size and the boot flag from here onto
        /// their Disk elements. Entries are added with Dictionary.Add, so the table has to be
        /// cleared before a second enumeration on the same instance.
        /// </summary>
        public Dictionary<string, DiskInfo> InternalDiskInfo = new Dictionary<string, DiskInfo>();
        /// <summary>
        /// Holds the startup path passed to the constructor. It is the base folder for state.xml,
        /// the termination file, vsscomplete.txt and the status file.
        /// </summary>
        private string strLocalPath = string.Empty;        
        /// <summary>
        /// Loads the four resource strings before anything else, because every path built later
        /// depends on them. The Util helper is created from Util.GetLocalPath() and the startup
        /// path.
        /// </summary>
        public Utility(string startupPath, string localPath)
        {
            IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            objUtil = new Util(Util.GetLocalPath(), startupPath);
            strLocalPath = startupPath;
        }

        /// <summary>
        /// Runs one snapshot attempt and returns the snapshot roots through snapShotPaths. The
        /// method returns true on almost every path, failures included; the only false return is
        /// the OS version gate. Callers therefore learn the outcome from globalpath.txt and the
        /// returned dictionary, not from the return value. The value 3 written to globalpath.txt is
        /// the failure and cancel marker throughout.
        /// </summary>
        public Boolean CreatSnapshots(string sCmdArgs, string termfile, string strAdmStatus, string sSessionFile, out Dictionary<string, string> snapShotPaths)
        {
             // The out parameter is assigned before the try, so it holds a dictionary even when a
             // later step throws. The finally block also depends on it being non-null.
             snapShotPaths = new Dictionary<string, string>(); ;
            string ApplicationStartupPath=string.Empty;
            try
            {
                string strStopRestore = string.Empty;
                string sVolumeName = string.Empty;
                string cmdArgs = string.Empty;
                string userName = string.Empty;
                string timeStampFilePath = string.Empty;
                string fallBackMethodfulePath = string.Empty;
                // GetDiskInformation adds each disk with Dictionary.Add. Without this clear, a
                // second run on the same instance would hit a duplicate key on the first disk and
                // stop collecting disks.
                InternalDiskInfo.Clear();
                XmlDocument report = new XmlDocument();
                List<XmlElement> diskXmlelement = new List<XmlElement>();
                objUtil.Write_Trace("Entered AdvMonitor.StartSystemBackup() diskinfo changes");                    
               
                // The arguments arrive as one string separated by the backspace character, and
                // empty pieces are dropped. Position 0 holds the volume name, position 2 the
                // folder used for every marker file, and position 3 the user name.
                string[] sMachineCmdArgs = sCmdArgs.Split(new char[] { '\b' },
                        StringSplitOptions.RemoveEmptyEntries);
                if (sMachineCmdArgs.Length > 1)
                {
                
                    sVolumeName = sMachineCmdArgs[0];
                    ApplicationStartupPath = sMachineCmdArgs[2];
                 
                    userName = sMachineCmdArgs[3];
                    sVolumeName.Equals("IDMachineBkset");
                }

                // Without a session file, Util creates a new timestamped log path. Otherwise all
                // log entries for this run go into the caller's session file.
                if (string.IsNullOrEmpty(sSessionFile))
                {
                    Util.CreateTimeStampFile(ref timeStampFilePath);
                }
                else
                {
                    timeStampFilePath = sSessionFile;
                }
                // The header entry goes into the log before any check can fail, so every failure
                // message that follows has a section to land in.
                objUtil.Write_Log(timeStampFilePath, "[HEADER:]", 0);

                // The partition enumerators open a file of this name in append mode for
                // BitLocker-protected volumes. Deleting it first keeps only this run's entries.
                if (File.Exists(ApplicationStartupPath + "\\BitlockedVolumes.txt"))
                {
                    File.Delete(ApplicationStartupPath + "\\BitlockedVolumes.txt");
                }

                // When the argument string carried no user name, the name is read from the profile
                // in the app-data folder.
                if (string.IsNullOrEmpty(userName))
                {
        
                    objUtil.ReadUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
    
                }
            
                // globalpath.txt is the completion marker that both wait loops poll for. A
                // leftover copy would end the first loop at once and make the old content look
                // like this run's result, so it is removed before anything is launched.
                if(File.Exists(ApplicationStartupPath+ "\\globalpath.txt"))
                {
                  Util.DeleteFileEx(ApplicationStartupPath+"\\globalpath.txt");
        
                }
                // Checks the volume named by the SystemDrive variable, for example C:. If the
                // space available there is 419430400 bytes or less, the run writes 3 to
                // globalpath.txt and stops with true.
                DriveInfo info = new DriveInfo(Environment.GetEnvironmentVariable("SystemDrive"));
                if (info.AvailableFreeSpace <= 419430400)
                {
                   
                    objUtil.Write_Log(timeStampFilePath,"Entire Machine Backup failure, Reason: Operating System Drive has insufficient space for Machine Backup snapshot creation, Please have Freespace more than 1 GB for successfull backup", 2);
                    File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");

                    return true;
                }                
                string dynamicDisk=string.Empty;
                // dynamicDisk and osversion are filled by getAllVolumes. dynamicDisk becomes "1"
                // for a spanned dynamic disk and "2" for a BitLocker-protected OS drive; otherwise
                // it stays empty.
                double osversion=0;
               
                // Returns the primary volume list, in which volume GUID paths look like
                // "#\\?\Volume{g}\;System_g". fallBackMethodfulePath collects only the non-GUID
                // paths, for example "#C:\\". Both lists are used later as helper arguments.
                string strCmdLine = getAllVolumes(ref diskXmlelement, report, ref fallBackMethodfulePath, ref dynamicDisk, ref osversion);
                objUtil.Write_Trace("AdvMonitor.StartSystemBackup() - Volumes: " + strCmdLine);
                // getAllVolumes enumerates only when the version is 6.1 or higher. A version of
                // 6.0, or 0 when both the WMI and registry lookups failed, stops here. This branch
                // is the method's only false return.
                if (osversion <= 6)
                {
                    
                    objUtil.Write_Log(timeStampFilePath, "Entire Machine Backup could not be initiated as it is supported for Windows 7 and above only", 2);
                    objUtil.Write_Trace("Entire Machine Backup supported for Windows 7 and above operating system, Skipping the Backup: " + osversion.ToString());
                    File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");
                    return false;
                }
                
                // An empty list means no usable internal disk, a spanned dynamic disk, a locked OS
                // drive, or an enumeration error. The two known codes get their own log lines
                // first. Every empty case writes the 3 marker and returns true.
                if (string.IsNullOrEmpty(strCmdLine))
                {
                     
                    if(!string.IsNullOrEmpty(dynamicDisk))
                    {
                        if (dynamicDisk == "1")
                        {
                           
                            objUtil.Write_Log(timeStampFilePath, "Sytem Backup failure:: Span disk found, Skipping the Backup.Reason:Shadow Copy cannot be created for disk", 2);
                            objUtil.Write_Trace("AdvMonitor.StartSystemBackup: Span disk found, Skiping the Backup");
                        }
                        // os drive is bitlocked
                        else if (dynamicDisk == "2")
                        {
                            
                            objUtil.Write_Log(timeStampFilePath, "Sytem Backup failure:: OS drive is bit locked, Skipping the Backup.Reason:Shadow Copy cannot be created for disk", 2);
                            objUtil.Write_Trace("AdvMonitor.StartSystemBackup: Os drive is bit locked, Skiping the Backup");
                        }

                    }
                    objUtil.Write_Trace("AdvMonitor.StartSystemBackup: Volumes list is empty for disk ");
                    File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");
                    objUtil.Write_Log(timeStampFilePath,"Error while getting volumes from disk",2);
                    return true;
                }

                string strEngine = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // The state file sits under the local path plus IBCOMMON. It is passed to the
                // helper as a quoted /statefile argument so that a path containing spaces stays
                // one argument.
                string statefilepath = strLocalPath + IBCOMMON + "\\state.xml";
                

                string strSVName = "/statefile=" +"\""+ statefilepath + "\"";
                string strArgVerbos = "/verbosity=3";
                string strskipdenied = "/skipdenied";
                string writewriterdata = "/r";
              
          

                // The discovered list is the default. A non-empty SystemVolumes value in the
                // profile replaces it for the first helper run only; the second run always uses
                // the fallback list.
                string checkVolumes = strCmdLine;
                string strSystemVolumes = string.Empty;
                objUtil.ReadUserProfile(strLocalPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SystemVolumes", ref strSystemVolumes);
               
                if (!string.IsNullOrEmpty(strSystemVolumes))
                {
                    checkVolumes = strSystemVolumes;                   
                }

                // Example with the state file C:\L\c\state.xml and volumes "#C:\\": the arguments
                // become /statefile="C:\L\c\state.xml" /verbosity=3 /r /skipdenied #C:\\ followed
                // by a trailing space.
                string osVolume = strSVName + " " + strArgVerbos + " " + writewriterdata + " " + strskipdenied + " "  + checkVolumes + " ";
                // Second-method arguments. They are identical to the first except that the volume
                // list holds only the non-GUID paths collected during enumeration.
                string osVolumeNoSpace = strSVName + " " + strArgVerbos + " " + writewriterdata + " " + strskipdenied + " " + fallBackMethodfulePath + " ";
                



                objUtil.Write_Trace("AdvMonitor.StartSystemBackup() - strCmdLine: " + osVolume);
               
                // The thread lambdas read cmdArgs when they run, not when they are created. That
                // is why the variable is assigned here and reassigned before the second thread
                // starts.
                cmdArgs = osVolume;;

                // initializevss returns true only when both VSS and swprv end up Running.
                // Otherwise the run stops with the 3 marker before the helper is launched.
                if (!initializevss())
                {
                    objUtil.Write_Log(timeStampFilePath, "Sytem Backup failure. Reason: Unable to create volume shadow copy snapshots, COM Failure.",2);
                    File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");
                    objUtil.Write_Trace("error in initilaising the vss service");
                    return true;
                }
                // USN information is gathered for the fallback volumes before the helper starts,
                // so the journal state reflects the moment before the snapshot.
                UsnProgram.GetUsnInfoForNtFsVolumes(fallBackMethodfulePath, objUtil);
                
                // Sums the used bytes (total size minus space available to the caller) of each
                // '#'-separated fallback volume, taking the first character as the drive letter.
                // For example, "#C:\#D:\\" splits into "", "C:\" and "D:\\", and drives C and D
                // are counted. Any exception, such as a piece whose first character is not a drive
                // letter, records 0 instead.
                try
                {
                    long TotalSize = 0;
                    //Calculate total used space in all Volume drives
                    foreach (string snapVolume in fallBackMethodfulePath.Split(new char[] { '#' }))
                    {
                        if (snapVolume != string.Empty)
                        {
                            DriveInfo driveInfo = new DriveInfo(snapVolume.Substring(0, 1));
                            TotalSize += (driveInfo.TotalSize - driveInfo.AvailableFreeSpace);
                        }
                    }
                    // The sum is stored in the app-data profile under EmbSize as a decimal string.
                    objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmbSize", TotalSize.ToString());
                }
                catch (Exception )
                {
                    int totalSize = 0;
                    objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmbSize", totalSize.ToString());
                }
                
                 // The executable path is wrapped in quotes here, and LaunchSystemBkpProcess trims
                 // them again before starting the process. The thread reports its outcome through
                 // the status file named by strAdmStatus.
                 Thread vssSystemState = new Thread(() => LaunchSystemBkpProcess("\"" + ApplicationStartupPath + "\\SystemBackUp.exe" + "\"", cmdArgs,termfile,strAdmStatus));
                vssSystemState.Start();
               

                // Once a second, reads the termination file; a value of 3 cancels the run, writes
                // the 3 marker and returns. The loop ends when globalpath.txt exists or the
                // launching thread has finished, whichever comes first.
                do
                {
                    objUtil.ReadUTF8file(strLocalPath, termfile, ref strStopRestore,-1);
                    if (strStopRestore.Trim() == "3")
                    {
                        objUtil.Write_Trace("emb backup cancelled, breaking while loop1");
                        File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");
                        return true;
                    }
                    Thread.Sleep(1000);

                }while(!File.Exists(ApplicationStartupPath+"\\globalpath.txt") && vssSystemState.IsAlive);
          

                // A result of 3 means the first method failed, so the marker is deleted and the
                // helper is run again with the fallback list. Any other content, or a missing
                // file, falls through to the finally block as success.
                String strResult = string.Empty;
                objUtil.Read_File(ApplicationStartupPath + "\\", "globalpath.txt", Encoding.ASCII, ref strResult);
                if (!string.IsNullOrEmpty(strResult) && strResult.Trim() == "3")
                {
                     objUtil.Write_Trace("error while creating the snapshots continuing with second method");
                     if (File.Exists(ApplicationStartupPath + "\\globalpath.txt"))
                     {
                         Util.DeleteFileEx(ApplicationStartupPath + "\\globalpath.txt");

                     }
                     // Must be assigned before vssSystemState2 starts, because the second lambda
                     // reads cmdArgs only when its thread runs.
                     cmdArgs = osVolumeNoSpace;
                     objUtil.Write_Trace("Continuing Fallback shadow copy with second method cmdargs::" + cmdArgs);
                     Thread vssSystemState2 = new Thread(() => LaunchSystemBkpProcess("\"" + ApplicationStartupPath + "\\SystemBackUp.exe" + "\"", cmdArgs, termfile, strAdmStatus));
                     vssSystemState2.Start();

                     // Same cancel-and-wait logic as the first loop, now watching the second
                     // thread. The marker was deleted above, so only a fresh result ends it early.
                     do
                     {
                         objUtil.ReadUTF8file(strLocalPath, termfile, ref strStopRestore,-1);
                         if (strStopRestore.Trim() == "3")
                         {
                             objUtil.Write_Trace("emb backup cancelled, breaking while loop2");
                             File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");
                             
                             return true;
                         }
                         Thread.Sleep(1000);
                     } while (!File.Exists(ApplicationStartupPath + "\\globalpath.txt") && vssSystemState2.IsAlive);
                     strResult = string.Empty;
                     objUtil.Read_File(ApplicationStartupPath + "\\", "globalpath.txt", Encoding.ASCII, ref strResult);
                     // A second 3 means both methods failed. The marker stays in place, and the
                     // finally block below turns it into a single entry with the key "3".
                     if (!string.IsNullOrEmpty(strResult) && strResult.Trim() == "3")
                     {
                         objUtil.Write_Log(timeStampFilePath,"Entire Machine Backup failure. Reason: Unable to create volume shadow copy snapshots, COM failure.", 2);
                         objUtil.Write_Trace("error while creating the snapshots , check systembkptrce file for more info");
                         return true;
                     }

                }

            }
            catch (Exception )
            {
               

            }
            finally
            {
                // Runs on every exit from the try, including the early failure returns that wrote
                // 3. Each line of globalpath.txt adds the text before its first '#' as a key with
                // an empty value. For example, the line "X#Y" adds "X", and a file holding only 3
                // yields one key "3".
                if (File.Exists(ApplicationStartupPath + "\\globalpath.txt"))
                {
                    snapShotPaths.Clear();
                    foreach (string line in File.ReadLines(ApplicationStartupPath + "\\globalpath.txt"))
                    {
                        objUtil.Write_Trace("[SNAPSHOT]:PATH =>" + line);
                        string[] str = line.Split("#".ToCharArray(),StringSplitOptions.RemoveEmptyEntries);
                        
                        snapShotPaths.Add(str[0], "");
                    }
                
        }
            }
            return true;
        }

        /// <summary>
        /// Runs on a worker thread and blocks until the helper exits or the termination file reads
        /// 3. It then writes 1, 3 or ERROR to the status file named by strAdmStatus under
        /// strLocalPath plus IBCOMMON, in UTF-16.
        /// </summary>
        protected void LaunchSystemBkpProcess(string sExePathAndName, string cmdline,String termfile, String strAdmStatus)
        {
            
            try
            {
                // Reduces the quoted path to a bare file name for Util.IsExeRunning. Example:
                // "C:\App\Tool.exe" in quotes becomes \Tool.exe" after the Substring at the last
                // backslash, then Tool.exe" after the backslash trim, then Tool.exe after the
                // quote is removed.
                string execName = string.Empty;
                execName = sExePathAndName.TrimEnd('\\');
                execName = execName.Substring(execName.LastIndexOf('\\'));
                execName = execName.Trim('\\');
                execName = execName.Replace("\"", "");

                objUtil.Write_Trace("LaunchSystemBkpProcess Parameters -  " + sExePathAndName + " cmdline: " + cmdline + " termfile: " + termfile + " strAdmStatus: " + strAdmStatus);
              
                    Util.IsExeRunning(execName, true);
                
               
                // ProcessStartInfo takes the file name without surrounding quotes, so they are
                // trimmed. The process starts hidden, without a window or redirected output.
                ProcessStartInfo psiOpt = new ProcessStartInfo(sExePathAndName.Trim('"'), cmdline);
                psiOpt.UseShellExecute = false;
                psiOpt.ErrorDialog = false;
                psiOpt.CreateNoWindow = true;
                psiOpt.RedirectStandardOutput = false;
                psiOpt.Verb = "runas";
                psiOpt.WindowStyle = ProcessWindowStyle.Hidden;
                objUtil.Write_Trace("AdvMonitor.LaunchSystemBkpProcess: Before exe launch.");
                Process proc = Process.Start(psiOpt);
                bool blnResult = true;
                // The sleep comes before the first check, so even a helper that exits at once is
                // waited on for at least a second. The termination file is read on each pass, and
                // the loop otherwise runs until the process has exited.
                do
                {                   
                    Thread.Sleep(1000);
                    string strStopRestore = string.Empty;
                    objUtil.ReadUTF8file(strLocalPath, termfile, ref strStopRestore, -1);
                    if (strStopRestore.Trim() == "3")
                    {
                        // On cancel, vsscomplete.txt receives 1 and the status file receives 3.
                        // The loop breaks without waiting for the helper to exit, and the process
                        // is not stopped here.
                        objUtil.WriteFile(strLocalPath, "\\vsscomplete.txt", "1", Encoding.ASCII);
                        objUtil.Write_Trace("Canceled writing VSScomplete file ::" + strLocalPath + "\\vsscomplete.txt");
                        objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus,"3",Encoding.Unicode);
                        blnResult = false;
                        break;
                    }
                } while (!proc.HasExited);

                objUtil.Write_Trace("AdvMonitor.LaunchSystemBkpProcess: After exe ended.");
                System.Threading.Thread.Sleep(100);
                // The helper's exit code is never read, so any normal exit is recorded as 1. Only
                // a cancel produces 3.
                if (blnResult)
                {
                    objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, "1", Encoding.Unicode);

                    return;
                }
                else
                {
                    objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, "3", Encoding.Unicode);
                }
                
            }
            catch (Exception ex)
            {
                // Any exception, including a failed Process.Start, records ERROR in the status
                // file. CreatSnapshots does not read this value; it only watches globalpath.txt
                // and whether the thread is alive.
                objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", strAdmStatus, "ERROR", Encoding.Unicode);
                objUtil.Write_Trace("ERROR LaunchSystemBkpProcess:" + ex.ToString());
                
            }
        }

        /// <summary>
        /// Maps the service state to one of a few fixed words that initializevss compares exactly.
        /// ContinuePending and PausePending both become "Status Changing". An exception, such as a
        /// service that does not exist, yields an empty string.
        /// </summary>
        public string check_vssservice(string SERVICENAME)
        {
            try
            {
                objUtil.Write_Trace("entered AdvMonitor.check_vssservice(), service name is  " + SERVICENAME);

                ServiceController sc = new ServiceController(SERVICENAME);
                switch (sc.Status)
                {
                    case ServiceControllerStatus.Running:
                        return "Running";

                    case ServiceControllerStatus.Stopped:
                        return "Stopped";

                    case ServiceControllerStatus.Paused:
                        return "Paused";

                    case ServiceControllerStatus.StopPending:
                        return "Stopping";

                    case ServiceControllerStatus.StartPending:
                        return "Starting";

                    default:
                        return "Status Changing";
                }
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in AdvMonitor.check_vssservice() " + err.ToString());

            }
            return "";
        }

        /// <summary>
        /// Starts the service and waits up to the timeout for Running. Starting a service that is
        /// already running, or timing out, throws from ServiceController. Both cases are only
        /// traced, so callers re-query the status afterwards rather than relying on this call.
        /// </summary>
        public void StartService(string serviceName, int timeoutMilliseconds)
        {    ServiceController service = new ServiceController(serviceName);
            try
            {
                objUtil.Write_Trace("entered AdvMonitor.StartService(), service name is  " + serviceName);

                TimeSpan timeout = TimeSpan.FromMilliseconds(timeoutMilliseconds);

                service.Start();
                service.WaitForStatus(ServiceControllerStatus.Running, timeout);
                objUtil.Write_Trace(" AdvMonitor.StartService() completed");

            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in AdvMonitor.StartService() " + err.ToString());

            }
        }

        /// <summary>
        /// Returns true only when VSS and swprv both end up Running. A stopped VSS is started
        /// first, and a stopped swprv gets up to two start attempts. Any other state, for example
        /// VSS reporting Starting or Paused, or an empty result from a lookup error, returns false
        /// without waiting.
        /// </summary>
        public bool initializevss()
        {
            bool result = false;
            try
            {
                objUtil.Write_Trace("Entered AdvMonitor.initializevss()");
                
                string vssStatus = this.check_vssservice("VSS");
                objUtil.Write_Trace("status of vss service is " + vssStatus);
                if (vssStatus == "Stopped")
                {
                    objUtil.Write_Trace("restarting vss service ");
                    this.StartService("VSS", 10000);
                    vssStatus = this.check_vssservice("VSS");
                    objUtil.Write_Trace("status of vss service after restart is " + vssStatus);
                    if (vssStatus == "Running")
                    {
                        vssStatus = this.check_vssservice("swprv");
                        objUtil.Write_Trace("status of swprv service is " + vssStatus);
                        if (vssStatus == "Stopped")
                        {
                            objUtil.Write_Trace("restarting swprv service ");
                            this.StartService("swprv", 10000);
                            // VSS is queried again after swprv is started, because a dependent
                            // start can change its state. Only if VSS is still Running is swprv
                            // rechecked and, if still Stopped, started a second time.
                            vssStatus = this.check_vssservice("VSS");
                            if (vssStatus == "Running")
                            {
                                vssStatus = this.check_vssservice("swprv");
                                objUtil.Write_Trace("status of swprv service after restart is " + vssStatus);
                                if (vssStatus == "Stopped")
                                {
                                    this.StartService("swprv", 10000);
                                    vssStatus = this.check_vssservice("swprv");
                                    objUtil.Write_Trace("status of swprv service after restart is " + vssStatus);
                                    if (vssStatus == "Running")
                                    {
                                        result = true;
                                    }
                                }
                                else if (vssStatus == "Running")
                                {
                                    result = true;
                                }
                            }

                        }
                        else if (vssStatus == "Running")
                        {
                            result = true;
                        }
                    }
                }
                else if (vssStatus == "Running")
                {
                    // With VSS already running, only swprv is checked. A Stopped swprv gets one
                    // start attempt before the final status decides the result.
                    vssStatus = this.check_vssservice("swprv");
                    objUtil.Write_Trace("status of swprv service is " + vssStatus);
                    if (vssStatus == "Stopped")
                    {
                        this.StartService("swprv", 10000);
                        vssStatus = this.check_vssservice("swprv");
                        objUtil.Write_Trace("status of swprv service after restart is " + vssStatus);
                        if (vssStatus == "Running")
                        {
                            result = true;
                        }
                    }
                    else if (vssStatus == "Running")
                    {
                        result = true;
                    }
                }

                objUtil.Write_Trace("AdvMonitor.initializevss() completed");
                
            }
            catch(Exception err)
            {
                objUtil.Write_Trace("error in AdvMonitor.initializevss() " + err.ToString());
            }
            return result;
        }

        /// <summary>
        /// Reads Win32_OperatingSystem and turns its Version string into a number by cutting at the
        /// last dot. For example, "10.0.19045" becomes 10.0. It also adds an OsInfo element with
        /// the main OS properties to diskXmlelement. A failure before parsing leaves 0, which sends
        /// getAllVolumes to the registry lookup.
        /// </summary>
        public double GetOsVersion(List<XmlElement> diskXmlelement, XmlDocument report)
        {
              double os_version = 0;
              try
              {
                  objUtil.Write_Trace(" enetered GetOsVersion");
                  ManagementObjectSearcher moOs = new ManagementObjectSearcher("select * from Win32_OperatingSystem");
                  foreach (ManagementObject mo in moOs.Get())
                  {
                      object obj = mo.Properties["Version"].Value;
                      if (obj != null)
                      { 
                            string version1 = obj.ToString();
                            objUtil.Write_Trace("AdvMonitor.GetOsVersion: os version is " + version1);
                            // Taking everything before the last dot works for three-part versions.
                            // For a four-part string such as "6.1.7601.1" it gives "6.1.7601",
                            // which does not parse, so the catch below cuts at the second dot
                            // instead and gets 6.1.
                            string version2 = version1.Substring(0, version1.LastIndexOf('.'));
                            
                            try
                            {
                                os_version = Convert.ToDouble(version2, CultureInfo.InvariantCulture);
                            }
                            catch (Exception e2)
                            {
                                objUtil.Write_Trace("error in converting the os version to double\n " + e2.ToString());

                                int index = version1.IndexOf('.', version1.IndexOf('.') + 1);
                                version2 = version1.Substring(0, index);
                                os_version = Convert.ToDouble(version2, CultureInfo.InvariantCulture);
                            }
                            

                      }

                      // These casts throw if a property is null or has a different type. The
                      // exception skips the OsInfo element, but a version already parsed is still
                      // returned.
                      string buildNumber = (string)mo.Properties["BuildNumber"].Value;
                      string bootDevice = (string)mo.Properties["BootDevice"].Value;
                      string Caption = (string)mo.Properties["Caption"].Value;
                      string Name = (string)mo.Properties["Name"].Value;
                      string OSarchitecture = (string)mo.Properties["OSArchitecture"].Value;
                      uint OSLanguage = (uint)mo.Properties["OSLanguage"].Value;
                      uint OSProductSuite = (uint)mo.Properties["OSProductSuite"].Value;
                      ushort OSType = (ushort)mo.Properties["OSType"].Value;
                      bool isPortableOS = (bool)mo.Properties["PortableOperatingSystem"].Value;
                      bool isPrimaryOS = (bool)mo.Properties["Primary"].Value;
                      UInt32 productType = (UInt32)mo.Properties["ProductType"].Value;
                      string Status = (string)mo.Properties["Status"].Value;
                      XmlElement osInfo = report.CreateElement("OsInfo");
                      osInfo.SetAttribute("Caption", Caption);
                      osInfo.SetAttribute("Version", obj.ToString());
                      osInfo.SetAttribute("BuildNumber", buildNumber);
                      osInfo.SetAttribute("OSArchitecture", OSarchitecture);
                      osInfo.SetAttribute("OSLanguage", OSLanguage.ToString());
                      osInfo.SetAttribute("OSType", OSType.ToString());
                      osInfo.SetAttribute("OSProductSuite", OSProductSuite.ToString());
                      osInfo.SetAttribute("ProductType", productType.ToString());
                      osInfo.SetAttribute("Primary", isPrimaryOS.ToString());
                      osInfo.SetAttribute("PortableOperatingSystem", isPortableOS.ToString());
                      osInfo.SetAttribute("Status", Status);
                      osInfo.SetAttribute("BootDevice", bootDevice);
                      diskXmlelement.Add(osInfo);
                  }
                  objUtil.Write_Trace("  GetOsVersion successfully completed");
                  
              }
                catch (Exception err)
                {
                    objUtil.Write_Trace("error in GetOsVersion" + err.ToString());
                    
                }
                return os_version;
        }

        /// <summary>
        /// Lists internal disks: those whose MediaType equals "Fixed hard disk media" ignoring case
        /// and that physicaldiskinclude accepts. Each accepted disk is returned as an index string
        /// and recorded in InternalDiskInfo with its boot flag, size and sector size. A WMI failure
        /// midway returns the disks gathered so far.
        /// </summary>
        public List<string> GetDiskInformation()
        {
            List<string> internalDisks = new List<string>();
            try
            {
                objUtil.Write_Trace("entered GetDiskInformation to get the internal disks list ");
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("Select * FROM Win32_DiskDrive");
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    string diskindex = Convert.ToString(queryObj["Index"]);
                    string mediaType = Convert.ToString(queryObj["MediaType"]);
                    string size = Convert.ToString(queryObj["Size"]);
                    string physicalsectorsize = Convert.ToString(queryObj["BytesPerSector"]);
                    string mediatype1 = "Fixed hard disk media";
                    // The media check runs first so that physicaldiskinclude, which runs another
                    // full Win32_DiskDrive query, is called only for fixed disks. isbootFromdisk
                    // then adds one or two storage-namespace queries per accepted disk.
                    if (mediaType.ToLower() == mediatype1.ToLower() && physicaldiskinclude(diskindex))
                    {
                        string bootfromdisk = string.Empty;
                        bootfromdisk = isbootFromdisk(diskindex);
                        DiskInfo diskinformation = new DiskInfo();
                        diskinformation.index = diskindex;
                        diskinformation.bootFromdisk = bootfromdisk;
                        diskinformation.size = size;
                        diskinformation.physicalSectorSize = physicalsectorsize;
                        // The list and InternalDiskInfo receive the same keys in the same order.
                        // Later code relies on looking up a disk from the list in the table.
                        internalDisks.Add(diskindex);
                        InternalDiskInfo.Add(diskindex, diskinformation);
                        

                    }
                }

                objUtil.Write_Trace("GetDiskInformation completed successfully ");
                 
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in GetDiskInformation" + err.ToString());
            }
            return internalDisks;
        }

        /// <summary>
        /// Returns "true" when MSFT_Disk reports BootFromDisk for the disk with this number and
        /// "false" when no such disk matches. It returns an empty string on any error, including a
        /// non-numeric index.
        /// </summary>
        public string isbootFromdisk(string diskIndex)
        {
            string bootfromdisk = string.Empty;
            try
            {
                objUtil.Write_Trace("entered isbootFromdisk ");
                // uint.Parse ensures that only a plain number is placed into the WQL text. A
                // non-numeric index throws before the query is built.
                ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"Root\Microsoft\Windows\Storage",
                "SELECT * FROM MSFT_Disk WHERE BootFromDisk = TRUE and Number = " + uint.Parse(diskIndex, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture));

                foreach (ManagementObject queryObj in searcher.Get())
                {
                    string bootfrom = Convert.ToString(queryObj["BootFromDisk"]);
                    string diskindex = Convert.ToString(queryObj["Number"]);
                    bootfromdisk = "true";

                }
                // Get() runs the query a second time just to count the results. An empty result
                // replaces the initial empty string with "false".
                if (searcher.Get().Count == 0)
                {
                    bootfromdisk = "false";
                }

                objUtil.Write_Trace("isbootFromdisk completed successfully");
                
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in isbootFromdisk" + err.ToString());
            }
            return bootfromdisk;

        }

        /// <summary>
        /// Returns true as soon as any partition of the disk with this index maps to a logical
        /// disk, meaning a drive-letter volume. A disk whose partitions have no drive letters, for
        /// example a blank disk, returns false and is not treated as internal.
        /// </summary>
        public bool physicaldiskinclude(string tempdiskindex)
        {
            bool include = false;
            try
            {
                ManagementObjectSearcher moDrive = new ManagementObjectSearcher("select * from Win32_DiskDrive");
                foreach (ManagementObject drive in moDrive.Get())
                {
                    UInt32 diskindex = (UInt32)drive.Properties["Index"].Value;
                    // Indices are compared as strings, so the input has to be in plain decimal
                    // form, for example "1", exactly as GetDiskInformation produces it.
                    if (tempdiskindex == diskindex.ToString())
                    {
                        // The WQL associators queries walk from the disk to its partitions through
                        // Win32_DiskDriveToDiskPartition, then from each partition to its logical
                        // disks through Win32_LogicalDiskToPartition. The doubled braces in the
                        // format string produce literal braces around the object path.
                        ManagementObjectSearcher physicalDrive = new ManagementObjectSearcher(
                          string.Format("associators of {{{0}}} where AssocClass = Win32_DiskDriveToDiskPartition",
                            drive.Path.RelativePath));

                        foreach (ManagementObject partition in physicalDrive.Get())
                        {
                            ManagementObjectSearcher logicalDrive = new ManagementObjectSearcher(
                                string.Format("associators of {{{0}}} where AssocClass = Win32_LogicalDiskToPartition",
                                    partition.Path.RelativePath));
                            int logicalCount = logicalDrive.Get().Count;

                            // Entering the loop body at all means the partition has at least one
                            // logical disk, which is enough to return true.
                            foreach (ManagementBaseObject managementBaseObject in logicalDrive.Get())
                            {
                                ManagementObject volume = (ManagementObject)managementBaseObject;
                                include = true;
                                return include;
                            }
                        }
                    }
                }


            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in  physicaldiskinclude "+err.ToString());
            }
            return include;
        }

        /// <summary>
        /// Returns the internal disks that have at least one partition whose WMI Type contains
        /// "logical disk manager", ignoring case. Each index appears once. An empty input returns
        /// an empty list without querying WMI.
        /// </summary>
        public List<string> GetDynamicDisks(List<string> internalDisks)
        {

            List<string> dynamicDisks = new List<string>();
            try
            {
                objUtil.Write_Trace("entered GetDynamicDisks ");
                if (internalDisks.Count > 0)
                {
                    ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_DiskPartition");
                    foreach (ManagementObject partition in searcher.Get())
                    {
                        string diskIndex = partition.Properties["DiskIndex"].Value.ToString();
                        string volTypeName = (string)partition.Properties["Type"].Value;
                        // The duplicate check comes first, so a disk already found is skipped even
                        // though it has many LDM partitions.
                        if (!dynamicDisks.Contains(diskIndex))
                        {
                            if (internalDisks.Contains(diskIndex) && volTypeName.ToLower().Contains("logical disk manager"))
                            {
                                dynamicDisks.Add(diskIndex);
                            }
                        }
                    }
                    objUtil.Write_Trace("GetDynamicDisks completed successfully ");
                }
                
            }
            catch (Exception err)
            {

                objUtil.Write_Trace("error in GetDynamicDisk " + err.Message);


            }
            return dynamicDisks;
        }     

        /// <summary>
        /// Maps a GPT partition type to a name. The input must be bare GUID text without braces:
        /// getAllPartitions_wmi strips the braces from MSFT_Partition's GptType, and ListPartition
        /// passes Guid.ToString(), which has none. Case does not matter because both sides are
        /// lowercased. An unknown type returns an empty string, and null input throws, which is
        /// caught and also returns an empty string.
        /// </summary>
        public string GetGptPartitionType(string type)
        {
            string partitiontype = string.Empty;
            try
            {
                objUtil.Write_Trace("entered GetGptPartitionType");
                string systemtype1 = "c12a7328-f81f-11d2-ba4b-00a0c93ec93b";
                string reservedtype = "e3c9e316-0b5c-4db8-817d-f92df00215ae";
                string basictype = "ebd0a0a2-b9e5-4433-87c0-68b6b72699c7";
                string systemtype2 = "5808c8aa-7e8f-42e0-85d2-e1e90434cfb3";
                string ldmDatatype = "af9b60a0-1431-4f62-bc68-3311714a69ad";
                string recoverytype = "de94bba4-06d1-4d40-a16a-bfd50179d6ac";
                if (type.ToLower() == systemtype1.ToLower())
                {
                    partitiontype = "System";
                }
                else if (type.ToLower() == recoverytype.ToLower())
                {
                    partitiontype = "Recovery";
                }
                else if (type.ToLower() == reservedtype.ToLower())
                {
                    partitiontype = "Reserved";
                }
                else if (type.ToLower() == basictype.ToLower())
                {
                    partitiontype = "Basic";

                }
                else if (type.ToLower() == systemtype2.ToLower())
                {
                    partitiontype = "LdmMetadata";
                }
                else if (type.ToLower() == ldmDatatype.ToLower())
                {
                    partitiontype = "LdmData";
                }
                
                objUtil.Write_Trace("GetGptPartitionType completed successfully");
               
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in GetGptPartitionType" + err.ToString());

            }
            return partitiontype;
        }

        /// <summary>
        /// Maps each MSFT_Volume to its file system name. A volume with a drive letter is keyed as,
        /// for example, "C:\"; one without is keyed by its Path, the volume GUID path. These keys
        /// match the first AccessPaths entry that getAllPartitions_wmi looks up. A duplicate key
        /// throws from Add, which is caught, and the entries collected so far are returned.
        /// </summary>
        public Dictionary<string, string> GetFilesystem()
        {
            Dictionary<string, string> FileSystem = new Dictionary<string, string>();
            try
            {
                objUtil.Write_Trace("entered GetFilesystem");
                string namespaceName = @"Root\Microsoft\Windows\Storage";
               
                ManagementScope scope1 = new ManagementScope(namespaceName);
                ManagementObjectSearcher query1 = new ManagementObjectSearcher(namespaceName,
                    "Select * from MSFT_Volume  ");
             
                foreach (ManagementObject volume in query1.Get())
                {
                    
                    string driveletter = Convert.ToString(volume.Properties["DriveLetter"].Value);
                    string accesspath = Convert.ToString(volume.Properties["Path"].Value);
                    string filesystem1 = Convert.ToString(volume.Properties["FileSystem"].Value);
                    if (driveletter.Length > 0)
                    {
                        driveletter += @":\";
                        FileSystem.Add(driveletter, filesystem1);
                    }
                    else if (driveletter.Length == 0)
                    {
                        FileSystem.Add(accesspath, filesystem1);
                    }
                }

                objUtil.Write_Trace(" GetFilesystem completed successfully");
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in GetFilesystem" + err.ToString());
            }
            return FileSystem;
        }

        /// <summary>
        /// Maps an MBR partition type byte to a name. Codes 5 and 0x0F both map to Extended, and
        /// every other code maps to Unknown.
        /// </summary>
        public string GetMbrPartitionType(ushort type)
        {
            string partitiontype = string.Empty;
            try
            {
                objUtil.Write_Trace("entered GetMbrPartitionType ");
                switch (type)
                {
                    case 1:
                        partitiontype = "FAT12";
                        break;
                    case 4:
                        partitiontype = "FAT16";
                        break;
                    case 5:
                        partitiontype = "Extended";
                        break;
                    case 6:
                        partitiontype = "Huge";
                        break;
                    case 7:
                        partitiontype = "IFS";
                        break;
                    case 0x0C:
                        partitiontype = "FAT32";
                        break;
                    case 0x0F:
                        partitiontype = "Extended";
                        break;
                    default:
                        partitiontype = "Unknown";
                        break;
                }

                objUtil.Write_Trace("GetMbrPartitionType completed successfully");
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in GetMbrPartitionType" + err.ToString());

            }
            return partitiontype;
        }

        /// <summary>
        /// Lists BitLocker volumes through Win32_EncryptableVolume, keyed the way the enumerators
        /// compare them. A two-character letter such as "C:" becomes "C:\"; a volume without one is
        /// listed by its DeviceID. Reading this namespace can fail without administrator rights, in
        /// which case the list is returned empty or partial.
        /// </summary>
        public List<string> getBitLockedDrives()
        {
            List<string> bitlocker = new List<string>();
            try
            {
                objUtil.Write_Trace("entered getBitLockedDrives");

                ManagementObjectSearcher query1 = new ManagementObjectSearcher(@"Root\CIMV2\Security\MicrosoftVolumeEncryption",
                    "Select * from Win32_EncryptableVolume ");
                foreach (ManagementBaseObject managementBaseObject in query1.Get())
                {


                    var encryptableVolume = (ManagementObject)managementBaseObject;

                    //retrieve  ProtectionStatus
                    UInt32 protection = (UInt32)encryptableVolume.Properties["ProtectionStatus"].Value;
                    object driveletterTobecheck = encryptableVolume.Properties["DriveLetter"].Value;
                    object driveid = encryptableVolume.Properties["DeviceID"].Value;
                    string driveId = string.Empty;
                    string driveletter = string.Empty;
                    if (driveletterTobecheck != null)
                    {
                        driveletter = driveletterTobecheck.ToString();
                    }
                    if (driveid != null)
                    {
                        driveId = driveid.ToString();
                    }

                    // Any protection status above 0 counts as protected, including 2, which is
                    // traced below as undetermined. A volume in that state is therefore skipped
                    // too.
                    if (protection > 0)
                    {
                        if (driveletter.Length == 2)
                        {
                            bitlocker.Add(driveletter + @"\");
                            objUtil.Write_Trace("Bit locked drives : " + driveletter);
                        }
                        else
                        {
                            bitlocker.Add(driveId);
                            objUtil.Write_Trace("Bit locked drive : " + driveId);
                        }
                       
                    }

                    if (protection == 2)
                    {
                        objUtil.Write_Trace("The volume protection status cannot be determined. One potential cause is that the volume is in a locked state. volume is ==> " + driveletter); 
                    }
                }
                objUtil.Write_Trace("getBitLockerDrive successfully completed");
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in getBitLockedDrives " + err.ToString());
            }
            return bitlocker;
        }
        /// <summary>
        /// Returns drive roots such as "E:\" for logical drives inside extended MBR partitions on
        /// the given disks. A partition qualifies when its Type contains "extended" ignoring case
        /// and it is not primary. getAllPartitions_wmi marks matching MBR partitions with
        /// IsLogicalDrive true.
        /// </summary>
        public List<string> getExtendedLogicaldrives(List<string> internaldisks)
        {
            List<string> extendedlogicalstartingpoints = new List<string>();
            try
            {
                objUtil.Write_Trace("entered getExtendedLogicaldrives ");
                ManagementObjectSearcher moDrive1 = new ManagementObjectSearcher("select * from Win32_DiskPartition");
                foreach (ManagementObject partition in moDrive1.Get())
                {
                    string partitiontype = (string)partition.Properties["Type"].Value;
                    bool isprimarypartition = (bool)partition.Properties["PrimaryPartition"].Value;
                    string diskindex = partition.Properties["DiskIndex"].Value.ToString();

                    int extended = (partitiontype.ToLower().Contains("extended") && !(isprimarypartition)) ? 1 : 0;

                    bool extendedlogicaldrive = extended == 1 ? true : false;

                    if (internaldisks.Contains(diskindex) & extendedlogicaldrive)
                    {
                        ManagementObjectSearcher physicalDrive1 = new ManagementObjectSearcher(
                          string.Format("associators of {{{0}}} where AssocClass = Win32_LogicalDiskToPartition",
                            partition.Path.RelativePath));

                        foreach (ManagementBaseObject managementBaseObject in physicalDrive1.Get())
                        {

                            // The WMI Name of a logical disk is the bare letter form, for example
                            // "E:". The backslash is appended so that the entry matches
                            // MSFT_Partition access paths.
                            string name = Convert.ToString(((ManagementObject)managementBaseObject).Properties["Name"].Value);
                            name = name + @"\";
                            extendedlogicalstartingpoints.Add(name);

                        }


                    }

                }
                objUtil.Write_Trace("getExtendedLogicaldrives completed successfully");
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in getExtendedLogicaldrives " + err.ToString());
            }
            return extendedlogicalstartingpoints;
        }

        /// <summary>
        /// Maps the lowercase drive letter, for example "c", to used bytes as a decimal string.
        /// Drives that are not ready are skipped, and a per-drive try keeps one failing drive from
        /// dropping the rest. Used space here is total size minus total free space, unlike the
        /// EmbSize sum in CreatSnapshots, which subtracts the space available to the caller.
        /// </summary>
        private Dictionary<string, string> GetDrivesUsedSpace()
        {
             Dictionary<string, string> DrivesUsedSpace = new Dictionary<string, string>();
            try
            {
                objUtil.Write_Trace("entered GetDrivesUsedSpace ");
               
                foreach (DriveInfo driveInfo in DriveInfo.GetDrives())
                {
                    try
                    {
                        if (driveInfo.IsReady)
                        {
                            long usedSpace = (driveInfo.TotalSize - driveInfo.TotalFreeSpace);
                            DrivesUsedSpace.Add(driveInfo.Name.ToLower().Substring(0, 1), usedSpace.ToString());
                           
                        }
                        else
                        {
                            objUtil.Write_Trace("AdvMonitor.GetDrivesUsedSpace: Drive - " + driveInfo.Name.ToString() + " is not ready.");
                        }
                    }
                    catch (Exception e)
                    {
                        objUtil.Write_Trace("Error in AdvMonitor.GetDrivesUsedSpace for loop::" + e.ToString());
                    }

                }
                
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in GetDrivesUsedSpace::" + err.ToString());

            }
            return DrivesUsedSpace;
        }


        /// <summary>
        /// Main enumerator, built on MSFT_Partition. It returns a '#'-separated list in which
        /// volume GUID paths look like "#\\?\Volume{g}\;Type_g" and other paths like "#C:\".
        /// Non-GUID paths are also appended to fallbackvolume, and Disk and Partition XML is built
        /// along the way. A BitLocker-protected boot partition sets isOsDriveLocked and returns an
        /// empty string at once.
        /// </summary>
        public string getAllPartitions_wmi(List<string> internaldisk, ref List<XmlElement> diskXmlelement, XmlDocument report,ref string fallbackvolume,ref bool isOsDriveLocked)
        {

            objUtil.Write_Trace("getAllPartitions_wmi entered ");
            string strCmdLine = string.Empty;
            try
            {
               
            // These four lookups are taken once before the loop. Each one traps its own errors and
            // returns an empty or partial collection instead of throwing.
            Dictionary<string, string> FileSystem = GetFilesystem();
            List<string> bitlockeddrives = getBitLockedDrives();
            List<string> extendedlogicaldrives = getExtendedLogicaldrives(internaldisk);
            Dictionary<string, string> DrivesUsedSpace = GetDrivesUsedSpace();
            
                try
                {
                    objUtil.Write_Trace("AdvMonitor.getAllPartitions_wmi internaldisk.Count = " + Convert.ToString(internaldisk.Count));
                    objUtil.Write_Trace("AdvMonitor.getAllPartitions_wmi internaldisk = " + String.Join(", ", internaldisk));
                }
                catch
                {
                }
                // With no internal disks nothing is queried, and the empty list returned sends
                // getAllVolumes to the basic-disk fallback.
                if (internaldisk.Count > 0)
                {
                    string namespaceName = @"Root\Microsoft\Windows\Storage";

                    ManagementScope scope1 = new ManagementScope(namespaceName);
                    ManagementObjectSearcher query1 = new ManagementObjectSearcher(namespaceName,
                        "Select * from MSFT_Partition ");

                    List<string> diskIndex = new List<string>();
                    // previousDiskIndex tracks the disk of the last partition handled, starting at
                    // "0". A change of disk number is what closes the Disk element being built.
                    string previousDiskIndex = "0";
                    // sysDisk is the Disk element currently receiving partitions. gptDisk and
                    // mbrDisk reflect the style of the most recent partition and are copied to the
                    // Disk element when it is closed.
                    XmlElement sysDisk = null;

                    bool reset = false;
                    //Check for systemdisk, if present then set the parition type as GPT or MBR flag true
                    bool gptDisk = false, mbrDisk = false;
                    // Grouping assumes that the partitions of one disk arrive one after another in
                    // the query results.
                    foreach (ManagementObject drive in query1.Get())
                    {
                        try
                        {
                            objUtil.Write_Trace("AdvMonitor.getAllPartitions_wmi inside 1 foreach (ManagementObject drive in hdd.Get()) drive.ToString() = " + drive.ToString());

                        }
                        catch
                        {
                        }

                        string type = string.Empty;
                        // For a partition with a drive letter, the first access path is the letter
                        // root, for example "C:\"; otherwise it is the volume GUID path. Only the
                        // first entry is used below.
                        string[] accesspath = (string[])drive.Properties["AccessPaths"].Value;
                        string disknumber = string.Empty;
                        string partitionnumber = string.Empty;
                        object diskNumberobject = drive.Properties["DiskNumber"].Value;
                        object partitionNumberobject = drive.Properties["PartitionNumber"].Value;
                        if (diskNumberobject != null)
                        {
                            disknumber = diskNumberobject.ToString();
                        }
                        if (partitionNumberobject != null)
                        {
                            partitionnumber = partitionNumberobject.ToString();
                        }
                        string gpttype = (string)drive.Properties["GptType"].Value;
                        object mbrtype = drive.Properties["MbrType"].Value;
                        string size = string.Empty;
                        string issystem = string.Empty;
                        string isbootstring = string.Empty;
                        object isboot = drive.Properties["IsBoot"].Value;
                        object sizeobject = drive.Properties["Size"].Value;
                        object issystemobject = drive.Properties["IsSystem"].Value;
                        if (sizeobject != null)
                        {
                            size = sizeobject.ToString();
                        }
                        if (issystemobject != null)
                        {
                            issystem = issystemobject.ToString();
                        }
                        if (isboot != null)
                        {
                            isbootstring = isboot.ToString();
                        }
                        try
                        {
                            objUtil.Write_Trace("AdvMonitor.getAllPartitions_wmi inside 2 foreach (ManagementObject drive in hdd.Get()):: type = " + type.ToString() + " DiskNumber = " + disknumber + " PartitionNumber = " + partitionnumber + " GptType = " + gpttype + " MbrType.ToString() = " + mbrtype.ToString() + " Size = " + size + " IsSystem = " + issystem + " IsBoot = " + isbootstring + " accesspath = " + string.Join(",", accesspath));

                        }
                        catch
                        {
                        }
                        bool issystempartition = false;
                        bool ismbrpartition = false;
                        bool isbitlocked = false;
                        if (accesspath != null && accesspath[0].Length > 0)
                        {
                            // A protected partition is left out of both lists and the XML.
                            // previousDiskIndex still moves to its disk, so the disk-change check
                            // below treats that disk as already seen.
                            if (bitlockeddrives.Contains(accesspath[0]))
                            {
                                isbitlocked = true;
                                objUtil.Write_Trace(accesspath[0] + " is a bit locked drive,  skipping backup for this  drive of disk " + disknumber);
                                previousDiskIndex = disknumber;

                                // When the protected partition is the boot partition, the whole
                                // enumeration stops. Disk elements already added to diskXmlelement
                                // stay there.
                                if (isbootstring.ToLower() == "true")
                                {
                                    objUtil.Write_Trace("os drive is bit locked, skipping the backup");
                                    isOsDriveLocked = true;
                                    return string.Empty;
                                }
                                //push drives to a file 
                                try
                                {
                                    // Appends the skipped path to BitlockedVolumes.txt beside the
                                    // entry assembly, in UTF-16. Write errors are ignored, so the
                                    // skip itself does not depend on the file.
                                    using (FileStream lowOp = File.Open(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\BitlockedVolumes.txt", FileMode.Append, FileAccess.Write, FileShare.Read))
                                    {
                                        using (StreamWriter sw = new StreamWriter(lowOp, Encoding.Unicode))
                                        {
                                            sw.WriteLine(accesspath[0]); 
                                        }
                                    }
                                }
                                catch (Exception )
                                {

                                }
                                
                            }
                        }
                        // Partitions on disks outside the internal list are ignored entirely.
                        if (internaldisk.Contains(disknumber) && !isbitlocked)
                        {
                            if (internaldisk.Count > 1)
                            {
                                // Only with several internal disks: a new disk number closes the
                                // previous Disk element. That element gets the last partition
                                // style and the InternalDiskInfo attributes of previousDiskIndex,
                                // and is then added to the output.
                                if (previousDiskIndex != disknumber && sysDisk != null)
                                {
                                    //Add partition info
                                    if (gptDisk)
                                    {
                                        sysDisk.SetAttribute("PartitionType", "GPT");
                                    }
                                    else if (mbrDisk)
                                    {
                                        sysDisk.SetAttribute("PartitionType", "MBR");
                                    }
                                    DiskInfo diskinformation;
                                    this.InternalDiskInfo.TryGetValue(previousDiskIndex, out diskinformation);
                                    if (diskinformation != null)
                                    {
                                        sysDisk.SetAttribute("BootFromdisk", diskinformation.bootFromdisk);
                                        sysDisk.SetAttribute("Size", diskinformation.size);
                                        sysDisk.SetAttribute("physicalSectorSize", diskinformation.physicalSectorSize);
                                    }
                                    diskXmlelement.Add(sysDisk);
                                    reset = true;
                                }
                            }
                            // A Disk element is created only the first time a disk number is seen.
                            if (diskIndex.Count == 0 || !(diskIndex.Contains(disknumber)))
                            {
                                sysDisk = report.CreateElement("Disk");
                                sysDisk.SetAttribute("DiskType", "Basic");
                                sysDisk.SetAttribute("Index", disknumber);
                                diskIndex.Add(disknumber);
                               
                            }

                            XmlElement partition = report.CreateElement("Partition");
                            partition.SetAttribute("PartitionNumber", partitionnumber);
                            partition.SetAttribute("Size", size);
                            partition.SetAttribute("IsSystem", issystem);
                            partition.SetAttribute("IsBoot", isbootstring);
                            // A partition that reports only GptType is GPT and one that reports
                            // only MbrType is MBR. If both or neither are reported, no style is
                            // set, and type stays empty, giving names such as "_g".
                            if (mbrtype == null && gpttype != null)
                            {
                                gptDisk = true;
                                mbrDisk = false;
                                issystempartition = true;
                                partition.SetAttribute("PartitionType", "GPT");
                            }
                            else if (gpttype == null && mbrtype != null)
                            {
                                gptDisk = false;
                                mbrDisk = true;
                                ismbrpartition = true;
                                partition.SetAttribute("PartitionType", "MBR");
                            }
                            if (accesspath != null && accesspath[0].Length > 0)
                            {
                                // A volume GUID path becomes an entry of the form path;Type_GUID.
                                // It goes only into the primary list, not into the fallback list.
                                if (accesspath[0].Contains(@"?\Volume"))
                                {
                                    // Takes the text between the braces. For \\?\Volume{abcd}\,
                                    // '{' is at index 10 and '}' at 15, so the length is 4 and the
                                    // result is "abcd".
                                    int length = accesspath[0].IndexOf('}') - accesspath[0].IndexOf('{') - 1;
                                    string result = accesspath[0].Substring(accesspath[0].IndexOf('{') + 1, length);
                                   

                                    if (issystempartition)
                                    {
                                        string typegpt = gpttype.ToString();
                                        // GptType comes with braces, for example {x-y}, and
                                        // Substring(1, Length - 2) removes them before the name
                                        // lookup.
                                        type = GetGptPartitionType(typegpt.Substring(1, typegpt.Length - 2));
                                    }
                                    else if (ismbrpartition)
                                    {
                                        ushort typembr = (ushort)mbrtype;
                                        type = GetMbrPartitionType(typembr);
                                    }
                                    strCmdLine += "#" + accesspath[0] + ";" + type + "_" + result;
                                    partition.SetAttribute("PartitionName", type + "_" + result);
                                    try
                                    {
                                        // Looks up the file system by the same access path. A
                                        // missing key throws, and in that case a partition named
                                        // System from its GPT type is recorded as FAT32, while any
                                        // other partition is left without a FileSystem attribute.
                                        partition.SetAttribute("FileSystem", FileSystem[accesspath[0]]);
                                    }
                                    catch (Exception )
                                    {
                                        if (issystempartition && type.ToLower().Equals("system"))
                                        {
                                            partition.SetAttribute("FileSystem", "FAT32");
                                        }
                                        else
                                        {

                                            objUtil.Write_Trace(" could not able to get the FileSystem for :: " + accesspath[0]);
                                        }
                                    }
                                }
                                else
                                {
                                    // A drive-letter or other non-GUID path is added to both the
                                    // fallback list and the primary list. The fallback list is
                                    // what the second helper run and the EmbSize sum use.
                                    fallbackvolume = fallbackvolume + "#" + accesspath[0];
                                    strCmdLine += "#" + accesspath[0];
                                    partition.SetAttribute("PartitionName", accesspath[0]);

                                    
                                    string usedSpace = string.Empty;
                                    try
                                    {
                                        // Used space is looked up by the lowercased first
                                        // character, for example "c" for "C:\". A path whose first
                                        // character is not a letter simply finds no entry.
                                        DrivesUsedSpace.TryGetValue(accesspath[0].ToLower().Substring(0, 1), out usedSpace);
                                    }
                                    catch (Exception e1)
                                    {
                                        objUtil.Write_Trace("Error in AdvMonitor.getAllPartitions_wmi - DrivesUsedSpace.TryGetValue: " + e1.ToString());
                                    }
                                    if (usedSpace != null)
                                    {
                                        partition.SetAttribute("UsedSpace", usedSpace);
                                    }
                                    try
                                    {
                                        partition.SetAttribute("FileSystem", FileSystem[accesspath[0]]);
                                    }
                                    catch (Exception )
                                    {
                                        if (issystempartition && type.ToLower().Equals("system"))
                                        {
                                            partition.SetAttribute("FileSystem", "FAT32");
                                        }
                                        else
                                        {

                                            objUtil.Write_Trace(" could not able to get the FileSystem for :: " + accesspath[0]);
                                        }
                                    }
                                   
                                    // For MBR partitions the IsLogicalDrive attribute says whether
                                    // the path was found inside an extended partition. GPT
                                    // partitions get no such attribute.
                                    if (ismbrpartition && (extendedlogicaldrives != null && extendedlogicaldrives.Contains(accesspath[0])))
                                    {
                                        partition.SetAttribute("IsLogicalDrive", "true");
                                    }
                                    else if (ismbrpartition) //its a primary partition
                                    {
                                        partition.SetAttribute("IsLogicalDrive", "false");
                                    }


                                }
                            }
                            else if (accesspath == null)
                            {
                                // A partition with no access paths, such as a reserved one, is
                                // named only by its type and is added to neither list.
                                if (issystempartition)
                                {
                                    string typegpt = gpttype.ToString();
                                    type = GetGptPartitionType(typegpt.Substring(1, typegpt.Length - 2));
                                }
                                else if (ismbrpartition)
                                {
                                    ushort typembr = (ushort)mbrtype;
                                    type = GetMbrPartitionType(typembr);
                                }
                                partition.SetAttribute("PartitionName", type);
                            }
                            sysDisk.AppendChild(partition);

                      
                            // Updated after every handled partition, so the disk-change check on
                            // the next iteration compares against the disk just used.
                            previousDiskIndex = disknumber;
                        }
                    }

                    // Closes the element still open. With a single internal disk it is the only
                    // one; with several, this runs only if at least one disk change was seen
                    // during the loop.
                    if (internaldisk.Count == 1 | reset) ///working for single disk
                    {
                        if (gptDisk)
                        {
                            sysDisk.SetAttribute("PartitionType", "GPT");
                        }
                        else if (mbrDisk)
                        {
                            sysDisk.SetAttribute("PartitionType", "MBR");
                        }

                        DiskInfo diskinformation;
                        this.InternalDiskInfo.TryGetValue(previousDiskIndex, out diskinformation);

                        if (diskinformation != null)
                        {
                            sysDisk.SetAttribute("BootFromdisk", diskinformation.bootFromdisk);
                            sysDisk.SetAttribute("Size", diskinformation.size);
                            sysDisk.SetAttribute("physicalSectorSize", diskinformation.physicalSectorSize);
                        }
                        diskXmlelement.Add(sysDisk);
                    }

                    // Doubles a trailing backslash on the last entry only. For example, "#C:\#D:\"
                    // becomes "#C:\#D:\\", while a list ending in a ";Type_GUID" entry is left
                    // unchanged.
                    if (strCmdLine.Length > 0 && strCmdLine.EndsWith("\\"))
                    {
                        strCmdLine = strCmdLine + "\\";
                    }
                    if (fallbackvolume.Length > 0 && fallbackvolume.EndsWith("\\"))
                    {
                        fallbackvolume = fallbackvolume + "\\";
                    }
                    
                }
                objUtil.Write_Trace("getAllPartitions_wmi completed ");
                
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in getAllPartitions_wmi :: " + err.ToString());
            }
            return strCmdLine;
        }


           

        

        /// <summary>
        /// Reads the drive layout of the physical drive with number i through the disk-layout
        /// IOCTL. gptmbr ends as the style of the last partition entry and keeps the caller's
        /// value, RAW in both callers, when the call fails or lists no partitions. For GPT disks
        /// each partition number, for example "1", is mapped to its type name.
        /// </summary>
        public void ListPartition(int i, ref string gptmbr, ref Hashtable partitiontype)
        {
           

           
            try
            {
                objUtil.Write_Trace("entered ListPartition for dynamic disks");
                // The drive is opened in \\.\PhysicalDriveN form with read/write access, which
                // generally needs administrator rights. A failed open makes the control call fail
                // with an error other than 122, ending the loop with nothing filled in.
                SafeFileHandle disk = CreateFile(
                    string.Format(@"\\.\PhysicalDrive{0}", i),
                    0xC0000000u, // GENERIC_READ | GENERIC_WRITE
                    3u, // FILE_SHARE_READ | FILE_SHARE_WRITE
                    IntPtr.Zero,
                    3u, // OPEN_EXISTING
                    1u,
                    IntPtr.Zero);

                IntPtr bufferPtr = IntPtr.Zero;
                // The buffer starts at 1024 bytes and doubles after each too-small failure, going
                // to 2048 and then 4096, until the whole layout fits.
                int outputSize = 1024;
                int error;
                uint bytesReturned = 0;
                do
                {
                    error = 0;
                    bufferPtr = Marshal.AllocHGlobal(outputSize);
                    // 0x70050 == IOCTL_DISK_GET_DRIVE_LAYOUT_EX
                    if (DeviceIoControl(disk, 0x70050u, IntPtr.Zero, 0, bufferPtr, (uint)outputSize, ref bytesReturned, IntPtr.Zero))
                    {

                        // The header gives the partition count. Each entry is read at the offset
                        // of the PartitionEntry field plus j times the entry size.
                        Native.DRIVE_LAYOUT_INFORMATION_EX header =
                            (Native.DRIVE_LAYOUT_INFORMATION_EX)Marshal.PtrToStructure(
                            bufferPtr,
                            typeof(Native.DRIVE_LAYOUT_INFORMATION_EX));

                        for (uint j = 0; j < header.PartitionCount; j++)
                        {
                            Native.PARTITION_INFORMATION_EX p = (Native.PARTITION_INFORMATION_EX)Marshal.PtrToStructure(
                                new IntPtr(bufferPtr.ToInt64() + Marshal.OffsetOf(typeof(Native.DRIVE_LAYOUT_INFORMATION_EX),
                                            "PartitionEntry").ToInt64() + j * Marshal.SizeOf(typeof(Native.PARTITION_INFORMATION_EX))),
                                            typeof(Native.PARTITION_INFORMATION_EX));

                            if (p.PartitionStyle != Native.PARTITION_STYLE.PARTITION_STYLE_GPT)
                            {
                                if (p.PartitionStyle == Native.PARTITION_STYLE.PARTITION_STYLE_MBR)
                                {
                                    gptmbr = "MBR";
                                }
                            }
                            else if (p.PartitionStyle == Native.PARTITION_STYLE.PARTITION_STYLE_GPT)
                            {
                                gptmbr = "GPT";
                                string type = GetGptPartitionType(p.Gpt.PartitionType.ToString());

                                // Keys are the 1-based partition numbers as strings. A duplicate
                                // key throws from Hashtable.Add, which ends the method through the
                                // catch.
                                partitiontype.Add(p.PartitionNumber.ToString(), type);
                      
                            }

                           
                            
                        }
                    }
                    else
                    {
                        error = Marshal.GetLastWin32Error();
                        outputSize *= 2; // increase output buffer size!
                    }

                    // The buffer is freed after every attempt, whether it succeeded or failed,
                    // before any retry allocates a larger one.
                    Marshal.FreeHGlobal(bufferPtr);
                    bufferPtr = IntPtr.Zero;
                }
                while (error == 122); // 122 == The data area passed to a system call is too small
                objUtil.Write_Trace("ListPartition completed successfully");
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in list partition" + err.ToString()) ;
               
            }
        }
        private static object lock_object = new object();

        /// <summary>
        /// Win32-class enumerator used when getAllPartitions_wmi returns nothing. For each internal
        /// disk it builds a Basic Disk element from Win32_DiskPartition and lists each logical disk
        /// root, for example "#C:\", in both strCmdLine and fallbackvolumes. A BitLocker-protected
        /// logical disk that matches SystemDrive sets isOsDriveLocked and returns an empty string.
        /// </summary>
        public string get_AllVolumes_basicDisk_fallback(List<string> internaldisk, ref List<XmlElement> diskXmlelement, XmlDocument report, ref string fallbackvolumes, ref bool isOsDriveLocked)
        {
            string strCmdLine = string.Empty;
            try
            {
                Dictionary<string, string> DrivesUsedSpace = GetDrivesUsedSpace();
                List<string> bitlockeddrives = getBitLockedDrives();

                objUtil.Write_Trace("entered get_AllVolumes_basicDisk_fallback");
                // SystemDrive has the form "C:", the same form as the Name of a WMI logical disk,
                // so the two can be compared directly.
                string bootDrive = Environment.GetEnvironmentVariable("SystemDrive");

                // Despite the name, this list records the disks that already have a Disk element
                // in this basic-disk pass.
                List<string> dynamicDiskIndex = new List<string>();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_DiskDrive");
                foreach (ManagementObject drive in searcher.Get())
                {
                    objUtil.Write_Trace("first loop");
                    string partitiontype = "RAW";
                    UInt32 diskIndex = (UInt32)drive.Properties["Index"].Value;

                    if (internaldisk.Contains(diskIndex.ToString()))
                    {
                        XmlElement diskElement = null;
                       
                        Hashtable PartitionTypesOfPartition = new Hashtable();
                        // partitiontype starts as RAW and ListPartition replaces it with MBR or
                        // GPT. The same value is used for the Disk element and for every Partition
                        // element of that disk.
                        ListPartition(Convert.ToInt32(diskIndex), ref partitiontype, ref PartitionTypesOfPartition);

                        ManagementObjectSearcher physicalDrive = new ManagementObjectSearcher(
                          string.Format("associators of {{{0}}} where AssocClass = Win32_DiskDriveToDiskPartition",
                            drive.Path.RelativePath));

                        foreach (ManagementObject partition in physicalDrive.Get())
                        {
                            objUtil.Write_Trace("second loop");

                            UInt32 physicalDiskIndex = (UInt32)partition.Properties["DiskIndex"].Value;
                            UInt32 partitionIndex = (UInt32)partition.Properties["Index"].Value;
                            // The WMI partition Index is zero-based and the layout numbers are
                            // one-based. For example, Index 0 becomes "1", the key that
                            // ListPartition stored for the first GPT partition.
                            partitionIndex++;
                            bool isbootable = (bool)partition.Properties["Bootable"].Value;
                            bool isbootpartition = (bool)partition.Properties["BootPartition"].Value;


                            string isSystem = "";
                            string sysname = "System";
                            string isboot = "false";
                            string desc = (string)partition.Properties["Type"].Value;


                            // A partition counts as the system partition only when WMI reports it
                            // as both bootable and the boot partition.
                            if ((isbootable && isbootpartition != false))
                            {
                                isSystem = "true";
                            }
                            else
                            {
                                isSystem = "false";
                            }

                            // On MBR disks the name is System_MBR for that system partition and
                            // the WMI Type text otherwise. On GPT or RAW disks it is the type name
                            // from ListPartition, or null when the number is not in the table.
                            if ((isbootable && isbootpartition != false && partitiontype == "MBR"))
                            {
                                sysname = "System_MBR";
                            }
                            else if (partitiontype == "MBR")
                            {
                                sysname = desc;

                            }
                            else
                            {
                                sysname = (string)PartitionTypesOfPartition[partitionIndex.ToString()];
                            }

                            UInt64 sizeOfPartition = (UInt64)partition.Properties["Size"].Value;
                            if (!dynamicDiskIndex.Contains(physicalDiskIndex.ToString()))
                            {
                                diskElement = report.CreateElement("Disk");
                                diskElement.SetAttribute("DiskType", "Basic");
                                diskElement.SetAttribute("Index", physicalDiskIndex.ToString());
                                diskElement.SetAttribute("PartitionType", partitiontype);
                                DiskInfo diskinformation;
                                this.InternalDiskInfo.TryGetValue(physicalDiskIndex.ToString(), out diskinformation);

                                if (diskinformation != null)
                                {
                                    // BootFromdisk starts as "false" regardless of
                                    // InternalDiskInfo. It is switched to "true" below when a
                                    // logical disk on this disk matches SystemDrive.
                                    diskElement.SetAttribute("BootFromdisk", "false");
                                    diskElement.SetAttribute("Size", diskinformation.size);
                                    diskElement.SetAttribute("physicalSectorSize", diskinformation.physicalSectorSize);
                                }
                                dynamicDiskIndex.Add(physicalDiskIndex.ToString());
                            }
                            // This element describes the partition itself. It is added only when
                            // the partition has no logical disk, so unlettered partitions still
                            // appear in the XML.
                            XmlElement diskPartitionElement = report.CreateElement("Partition");
                            // PartitionNumber is the position among this Disk element's children,
                            // numbered 1, 2, 3 and so on, not the on-disk partition number.
                            int count2 = diskElement.ChildNodes.Count + 1;
                            diskPartitionElement.SetAttribute("PartitionNumber", count2.ToString());
                            diskPartitionElement.SetAttribute("Size", sizeOfPartition.ToString());
                            diskPartitionElement.SetAttribute("IsSystem", isSystem);
                            diskPartitionElement.SetAttribute("IsBoot", isboot);
                            diskPartitionElement.SetAttribute("PartitionType", partitiontype);
                            diskPartitionElement.SetAttribute("PartitionName", sysname);
                            ManagementObjectSearcher logicalDrive = new ManagementObjectSearcher(
                            string.Format("associators of {{{0}}} where AssocClass = Win32_LogicalDiskToPartition",
                            partition.Path.RelativePath));
                            // The count is taken from a separate query run before the loop below.
                            // It decides only whether the bare partition element is added
                            // afterwards.
                            int count = logicalDrive.Get().Count;
                            foreach (ManagementBaseObject managementBaseObject in logicalDrive.Get())
                            {
                                objUtil.Write_Trace("third loop");
                                string name = Convert.ToString(((ManagementObject)managementBaseObject).Properties["Name"].Value);
                                // Protection is checked against the letter plus a backslash, for
                                // example "C:\", the form that getBitLockedDrives produces.
                                if(!bitlockeddrives.Contains(name+"\\"))
                                {
                                sysname = name;
                                isboot = "false";
                                if (name == bootDrive)
                                {
                                    isboot = "true";
                                    diskElement.SetAttribute("BootFromdisk", "true");
                                }
                                string filesystem = Convert.ToString(((ManagementObject)managementBaseObject).Properties["FileSystem"].Value);
                                UInt64 size = Convert.ToUInt64(((ManagementObject)managementBaseObject).Properties["Size"].Value);
                                XmlElement partitionElement = report.CreateElement("Partition");
                                int count1 = diskElement.ChildNodes.Count + 1;
                                partitionElement.SetAttribute("PartitionNumber", count1.ToString());
                                partitionElement.SetAttribute("Size", size.ToString());
                                partitionElement.SetAttribute("IsSystem", isSystem);
                                // IsSystem is cleared after the first logical disk, so at most one
                                // Partition element per system partition carries true.
                                if (isSystem.ToLower() == "true")
                                {
                                    isSystem = "false";
                                }
                                sysname = sysname + @"\";
                                partitionElement.SetAttribute("IsBoot", isboot);
                                partitionElement.SetAttribute("PartitionType", partitiontype);
                                partitionElement.SetAttribute("PartitionName", sysname);
                                partitionElement.SetAttribute("FileSystem", filesystem);
                                string usedSpace;
                                // Used space is looked up by the lowercase first letter, for
                                // example "c" from "C:\".
                                DrivesUsedSpace.TryGetValue(sysname.ToLower().Substring(0, 1), out usedSpace);
                                if (usedSpace != null)
                                {
                                    partitionElement.SetAttribute("UsedSpace", usedSpace);
                                }
                                // Each root goes into both lists. getAllVolumes later adds one
                                // backslash to each list, so "#C:\" becomes "#C:\\".
                                strCmdLine += "#" + sysname;
                                fallbackvolumes += "#" + sysname;
                                diskElement.AppendChild(partitionElement);
                            }
                                else
                                {
                                    objUtil.Write_Trace(name + "is a bit locked drive , skipping the backup for this drive");
                                    // Unlike the other two enumerators, this one does not write
                                    // skipped protected volumes to BitlockedVolumes.txt.
                                    if (name == bootDrive)
                                    {
                                        objUtil.Write_Trace("Os drive is a bit locked, skipping the backup ");
                                        isOsDriveLocked = true;
                                        return string.Empty;
                                    }
                                 }
                            }
                            if (count == 0)
                            {
                                diskElement.AppendChild(diskPartitionElement);
                            }
                        }
                        // Each internal disk contributes one Disk element, even when every volume
                        // on it was skipped.
                        diskXmlelement.Add(diskElement);
                    }
                }
                objUtil.Write_Trace("get_AllVolumes_for_BasicDisk fallback completed successfully::" + strCmdLine);
                
            }
            catch (Exception err)
            {

                objUtil.Write_Trace("error in get_AllVolumes_for_BasicDisk " + err.ToString());
            }
            return strCmdLine;
        }

        /// <summary>
        /// Same traversal as the basic-disk fallback for disks that have LDM partitions, producing
        /// Dynamic Disk elements. It also records protected non-OS volumes in BitlockedVolumes.txt.
        /// When the same logical disk name is seen under a second partition, it sets isSpannedDisk,
        /// and getAllVolumes then gives up with code "1".
        /// </summary>
        public string get_AllVolumes_for_dynamicDisk(List<string> dynamicDisks, ref List<XmlElement> diskXmlelement, XmlDocument report, ref bool isSpannedDisk, ref string fallbackvolumes,ref bool isOsDriveLocked)
        {
            string strCmdLine = string.Empty;
            try
            {
                Dictionary<string, string> DrivesUsedSpace = GetDrivesUsedSpace();
                List<string> bitlockeddrives = getBitLockedDrives();

                // Collects every logical disk name seen across all dynamic disks. For example, E:
                // reported once under a partition on disk 1 and again under a partition on disk 2
                // marks the set as spanned.
                List<string> logicalDrives = new List<string>(); //To Handle Span volumes                          
                objUtil.Write_Trace("entered get_AllVolumes_for_dynamicDisk");
                string bootDrive = Environment.GetEnvironmentVariable("SystemDrive");
                List<string> dynamicDiskIndex = new List<string>();
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_DiskDrive");

                foreach (ManagementObject drive in searcher.Get())
                {
                    string partitiontype = "RAW";
                    UInt32 diskIndex = (UInt32)drive.Properties["Index"].Value;
                    if (dynamicDisks.Contains(diskIndex.ToString()))
                    {
                        XmlElement diskElement = null;
                      
                        Hashtable PartitionTypesOfPartition = new Hashtable();
                        // The style from ListPartition goes onto the Disk element and every
                        // Partition element, as in the basic-disk fallback.
                        ListPartition(Convert.ToInt32(diskIndex), ref partitiontype, ref PartitionTypesOfPartition);
                        #region volumedetail
                        ManagementObjectSearcher physicalDrive = new ManagementObjectSearcher(
                          string.Format("associators of {{{0}}} where AssocClass = Win32_DiskDriveToDiskPartition",
                            drive.Path.RelativePath));

                        foreach (ManagementObject partition in physicalDrive.Get())
                        {
                            UInt32 physicalDiskIndex = (UInt32)partition.Properties["DiskIndex"].Value;
                            UInt32 partitionIndex = (UInt32)partition.Properties["Index"].Value;
                            partitionIndex++;
                            bool isbootable = (bool)partition.Properties["Bootable"].Value;
                            bool isbootpartition = (bool)partition.Properties["BootPartition"].Value;


                            string isSystem = "";
                            string sysname = "System";
                            string isboot = "false";
                            string desc = (string)partition.Properties["Type"].Value;


                            if ((isbootable && isbootpartition != false))
                            {
                                isSystem = "true";
                            }
                            else
                            {
                                isSystem = "false";
                            }

                            if ((isbootable && isbootpartition != false && partitiontype == "MBR"))
                            {
                                sysname = "System_MBR";
                            }
                            else if (partitiontype == "MBR")
                            {
                                sysname = desc;

                            }
                            else
                            {
                                sysname = (string)PartitionTypesOfPartition[partitionIndex.ToString()];
                            }

                            UInt64 sizeOfPartition = (UInt64)partition.Properties["Size"].Value;
                            if (!dynamicDiskIndex.Contains(physicalDiskIndex.ToString()))
                            {
                                diskElement = report.CreateElement("Disk");
                                // The disk is marked Dynamic. As in the basic pass, BootFromdisk
                                // starts as "false" and is switched on only when SystemDrive is
                                // found on this disk.
                                diskElement.SetAttribute("DiskType", "Dynamic");
                                diskElement.SetAttribute("Index", physicalDiskIndex.ToString());
                                diskElement.SetAttribute("PartitionType", partitiontype);
                                DiskInfo diskinformation;
                                this.InternalDiskInfo.TryGetValue(physicalDiskIndex.ToString(), out diskinformation);

                                if (diskinformation != null)
                                {
                                    diskElement.SetAttribute("BootFromdisk", "false");
                                    diskElement.SetAttribute("Size", diskinformation.size);
                                    diskElement.SetAttribute("physicalSectorSize", diskinformation.physicalSectorSize);
                                }
                                dynamicDiskIndex.Add(physicalDiskIndex.ToString());
                            }
                            XmlElement diskPartitionElement = report.CreateElement("Partition");
                            int count2 = diskElement.ChildNodes.Count + 1;
                            diskPartitionElement.SetAttribute("PartitionNumber", count2.ToString());
                            diskPartitionElement.SetAttribute("Size", sizeOfPartition.ToString());
                            diskPartitionElement.SetAttribute("IsSystem", isSystem);
                            diskPartitionElement.SetAttribute("IsBoot", isboot);
                            diskPartitionElement.SetAttribute("PartitionType", partitiontype);
                            diskPartitionElement.SetAttribute("PartitionName", sysname);

                            ManagementObjectSearcher logicalDrive = new ManagementObjectSearcher(
                                string.Format("associators of {{{0}}} where AssocClass = Win32_LogicalDiskToPartition",
                                    partition.Path.RelativePath));
                       
                            int count = logicalDrive.Get().Count;

                            foreach (ManagementBaseObject managementBaseObject in logicalDrive.Get())
                            { 
                                string name = Convert.ToString(((ManagementObject)managementBaseObject).Properties["Name"].Value);
                                if (!bitlockeddrives.Contains(name+"\\"))
                                {  
                                sysname = name;
                                // The first sighting of a name is recorded. A repeat sets
                                // isSpannedDisk, but the volume is still added to both lists;
                                // getAllVolumes discards the result in that case.
                                if (!logicalDrives.Contains(name))
                                {
                                    logicalDrives.Add(name);
                                }
                                else isSpannedDisk = true;

                                isboot = "false";
                                if (name == bootDrive)
                                {
                                    isboot = "true";
                                    diskElement.SetAttribute("BootFromdisk", "true");
                                }
                                string filesystem = Convert.ToString(((ManagementObject)managementBaseObject).Properties["FileSystem"].Value);
                                UInt64 size = Convert.ToUInt64(((ManagementObject)managementBaseObject).Properties["Size"].Value);

                                XmlElement partitionElement = report.CreateElement("Partition");
                                int count1 = diskElement.ChildNodes.Count + 1;
                                partitionElement.SetAttribute("PartitionNumber", count1.ToString());
                                partitionElement.SetAttribute("Size", size.ToString());
                                partitionElement.SetAttribute("IsSystem", isSystem);
                                if (isSystem.ToLower() == "true")
                                {
                                    isSystem = "false";
                                }
                                sysname = sysname + @"\";
                                partitionElement.SetAttribute("IsBoot", isboot);
                                partitionElement.SetAttribute("PartitionType", partitiontype);
                                partitionElement.SetAttribute("PartitionName", sysname);
                                partitionElement.SetAttribute("FileSystem", filesystem);
                                    
                                string usedSpace;
                                // Used space is looked up by the lowercase first letter of the
                                // root, for example "e" from "E:\".
                                DrivesUsedSpace.TryGetValue(sysname.ToLower().Substring(0, 1), out usedSpace);
                                if (usedSpace != null)
                                {
                                    partitionElement.SetAttribute("UsedSpace", usedSpace);
                                }
                                strCmdLine += "#" + sysname;
                                fallbackvolumes +=  "#" + sysname;

                              
                                diskElement.AppendChild(partitionElement);
                            }
                                else
                                {
                                    objUtil.Write_Trace(name + "is a bit locked drive , skipping the backup for this drive");
                                    if (name == bootDrive)
                                    {
                                        objUtil.Write_Trace("Os drive is a bit locked, skipping the backup ");
                                        isOsDriveLocked = true;
                                        return string.Empty;
                                    }
                                    try
                                    {
                                        // Records the skipped volume as its root, for example
                                        // "E:\", appending to the file beside the entry assembly
                                        // in UTF-16. Errors are ignored.
                                        using (FileStream lowOp = File.Open(Path.GetDirectoryName(Assembly.GetEntryAssembly().Location) + @"\BitlockedVolumes.txt", FileMode.Append, FileAccess.Write, FileShare.Read))
                                        {
                                            using (StreamWriter sw = new StreamWriter(lowOp, Encoding.Unicode))
                                            {
                                                sw.WriteLine(name + @"\");
                                            }
                                        }
                                    }
                                    catch (Exception )
                                    {

                                    }
                                 }
                            }
                            // A partition with no logical disk is represented by the element built
                            // from the partition itself, which keeps LDM metadata partitions
                            // visible in the XML.
                            if (count == 0)
                            {
                                diskElement.AppendChild(diskPartitionElement);
                            }
                        }
                        #endregion
                        diskXmlelement.Add(diskElement);

                    }

                }
                objUtil.Write_Trace("get_AllVolumes_for_dynamicDisk completed successfully");
               
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in get_AllVolumes_for_dynamicDisk " + err.ToString());
            }

            return strCmdLine;
        }


        /// <summary>
        /// Get all the disk and volume information as XML
        /// </summary>
        /// <param name="diskXmlelement"></param>
        /// <param name="report"></param>
        /// <returns></returns>
        public string getAllVolumes(ref List<XmlElement> diskXmlelement, XmlDocument report,ref string fallbackvolumes, ref string spandisk, ref double version_os)
        {
            // Collects the OS version, then enumerates disks only when the version is 6.1 or
            // higher. The returned list and fallbackvolumes feed the helper's arguments. spandisk
            // is set to "1" for a spanned dynamic disk and "2" for a locked OS drive, both
            // returning an empty string. For one GPT disk holding an unlettered system partition
            // and C:, the result is "#\\?\Volume{g}\;System_g#C:\\" with the fallback list
            // "#C:\\".
            string strCmd = string.Empty;
            try
            {
                bool isOsBitLocked = false;
                objUtil.Write_Trace("entered getAllVolumes new");
                double os_version = GetOsVersion(diskXmlelement, report);
                objUtil.Write_Trace("os version is " + os_version.ToString());
                 try
                {
                // When WMI gave no version, the registry major and minor numbers are combined as
                // major plus minor divided by 10. For example, 10 and 0 give 10.0, and 6 and 3
                // give 6.3.
                if (os_version == 0.0)
                {
                    objUtil.Write_Trace("AvdMonitor.getAllVolumes: version = 0.0");
                    object oregValue = null;
                    string minor = "";
                    
                    oregValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "CurrentMajorVersionNumber");
                    if (oregValue != null)
                    {
                        os_version = Convert.ToDouble(oregValue.ToString());
                    }

                    oregValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion", "CurrentMinorVersionNumber");
                    if (oregValue != null)
                    {
                        minor = oregValue.ToString();
                        os_version += Convert.ToDouble(minor) / 10;
                    }

                    objUtil.Write_Trace("AvdMonitor.getAllVolumes: After reading registry. version = " + Convert.ToString(os_version));
                }
            }
            catch (Exception e1)
            {
                objUtil.Write_Trace("Error in AvdMonitor.getAllVolumes: version = 0.0" + e1.ToString());
            }
                // The version is reported to the caller even when enumeration is skipped, because
                // CreatSnapshots decides its version gate from this value.
                version_os = os_version;
                if (os_version >= 6.1)
                {
                      // GetDiskInformation fills InternalDiskInfo, which the enumerators below
                      // read, so it has to run before any of them.
                      List<string> internalDisks = GetDiskInformation();                    
                      List<string> dynamicDisks = GetDynamicDisks(internalDisks);

                    if (dynamicDisks.Count == 0)
                    {

                        // With no dynamic disks, the MSFT_Partition enumerator runs first and the
                        // Win32-class fallback runs only when it returns an empty string. The
                        // locked-OS flag is checked only after both have had their chance.
                        strCmd = getAllPartitions_wmi(internalDisks, ref diskXmlelement, report, ref fallbackvolumes,ref isOsBitLocked);
                        if (string.IsNullOrEmpty(strCmd))
                        {
                            strCmd += get_AllVolumes_basicDisk_fallback(internalDisks, ref diskXmlelement, report, ref fallbackvolumes, ref isOsBitLocked);

                            // The fallback enumerator leaves a single backslash at the end of each
                            // list, and this adds one more, for example "#C:\" becoming "#C:\\".
                            // An empty list gets nothing.
                            if (strCmd.Length > 0)
                            {
                                strCmd = strCmd + @"\";
                            }
                            if (fallbackvolumes.Length > 0)
                            {

                                fallbackvolumes = fallbackvolumes + @"\";
                            }

                        }
                        if (isOsBitLocked)
                        {
                            spandisk = "2";
                            return string.Empty;
                        }
                    }
                    else if (dynamicDisks.Count > 0)
                    {
                        // Dynamic disks are taken out of internalDisks so that the basic
                        // enumerators below do not list them a second time.
                        objUtil.Write_Trace("entered dynamicDisk count :{0} " + dynamicDisks.Count.ToString());
                        foreach (var dynamicDisk in dynamicDisks)
                        {
                            internalDisks.Remove(dynamicDisk);
                        }
                        bool isSpannedDisk = false;
                       
                        // The locked-OS check comes before the spanned check, so a machine with
                        // both conditions reports "2".
                        strCmd = get_AllVolumes_for_dynamicDisk(dynamicDisks, ref diskXmlelement, report, ref isSpannedDisk,ref fallbackvolumes,ref isOsBitLocked);
                        if (isOsBitLocked)
                        {
                            spandisk = "2";
                            return string.Empty;
                        }
                        if (isSpannedDisk)
                        {
                            objUtil.Write_Trace("skipping the backUp  for spanned dynamic disk" + dynamicDisks.Count.ToString());
                            spandisk = "1";
                            return string.Empty;
                        }
                        objUtil.Write_Trace("dynamic volumes are " + strCmd);
                        // Basic disks left over are enumerated the same way as in the no-dynamic
                        // case, and their list is appended after the dynamic volumes.
                        if (internalDisks.Count > 0)
                        {
                            string tmpstrCmd = getAllPartitions_wmi(internalDisks, ref diskXmlelement, report, ref fallbackvolumes, ref isOsBitLocked);

                            if (string.IsNullOrEmpty(tmpstrCmd))

                            {
                                tmpstrCmd = get_AllVolumes_basicDisk_fallback(internalDisks, ref diskXmlelement, report, ref fallbackvolumes, ref isOsBitLocked);

                                if (tmpstrCmd.Length > 0)
                                {
                                    tmpstrCmd = tmpstrCmd + @"\";
                                }
                                if (fallbackvolumes.Length > 0)
                                {

                                    fallbackvolumes = fallbackvolumes + @"\";
                                }
                            }
                            strCmd += tmpstrCmd;
                            if (isOsBitLocked)
                            {
                                spandisk = "2";
                                return string.Empty;
                            }
                            objUtil.Write_Trace("dynamic volumes + basic volumes are " + strCmd);
                        }
                        else
                        {
                            // With only dynamic disks, the trailing backslash is added here,
                            // because the dynamic enumerator leaves single backslashes just as the
                            // basic-disk fallback does.
                            if (strCmd.Length > 0)
                            {
                                strCmd = strCmd + @"\";
                            }
                            if (fallbackvolumes.Length > 0)
                            {

                                fallbackvolumes = fallbackvolumes + @"\";
                            }
                        }
                    }
                }
                else
                {
                    objUtil.Write_Trace("brivedor Entire Machine Backup is not supported for operating system version => " + os_version);
                }

                objUtil.Write_Trace(" getAllVolumes successfully completed");
              
                
            }
            catch (Exception err)
            {
                objUtil.Write_Trace("error in getAllVolumes " + err.ToString());
            }
            // An exception anywhere above is traced and whatever strCmd holds at that point is
            // returned. fallbackvolumes may already contain entries added before the failure.
            return strCmd;
        }
    }

}
