/*
 * Creates and deletes Volume Shadow Copy snapshots, running PowerShell scripts in-process and a
 * SystemBackUp.exe helper. Instance is a lazily built singleton whose constructor reads resource
 * strings and builds a Util used for tracing and profile settings. CreateSnapshots talks to the
 * helper through globalpath.txt in the assembly folder. It deletes any old copy, starts the helper
 * on a worker thread and polls for the file. If the file holds "3", it retries with a second
 * launch method and drive-letter arguments. At the end it reads "path#letter" lines from the file
 * into the result dictionary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Management.Automation;
using System.IO;
using System.Collections.ObjectModel;
using System.Xml;
using System.Threading;
using GarviNix.Utility;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Reflection;
using GarviNix.AppResource;

namespace GarviNix.SplitfileSnapshotBackup
{
    public class Utility
    {
        private string IBWINIDRIVEINI;
        private string IBWINSERVERINI;
        private string ELMERAIDRIVE;
        private string IBCOMMON;

        private static Utility instance = null;
        private Util objUtil;
        public static Utility Instance
        {
            get
            {
                // Double-checked locking: the outer test skips the lock once the instance exists,
                // and the inner test stops two threads that both saw null from each creating an
                // instance.
                if (instance == null)
                {
                    lock (lock_object)
                    {
                        if (instance == null)
                        {
                            instance = new Utility();
                        }
                    }
                }
                return instance;

            }
        }
        string tempFolderPath = "";

        /// <summary>
        /// Private, so Instance is the only way to get one. CreateSnapshots uses the resource
        /// values read here to build the profile and state file paths.
        /// </summary>
        private Utility()
        {
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

            objUtil = new Util(Util.GetLocalPath(),Application.StartupPath + "\\");                  
        }

        public void DeleteSnapshotWithVSS(string snapshotID)
        {
            try
            {
                using (PowerShell powerShellInstance = PowerShell.Create())
                {
                    // Single quotes in the ID are doubled so it stays inside the single-quoted
                    // argument, and a null ID becomes an empty string. Any exception is passed to
                    // the caller unchanged.
                    string deleteShadowCmd = "vssadmin Delete Shadows /Shadow='" + (snapshotID ?? string.Empty).Replace("'", "''") + "' /Quiet";
                    powerShellInstance.AddScript(deleteShadowCmd);
                    powerShellInstance.Invoke();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the new shadow ID and sets snapShotPath to its DeviceObject plus a trailing
        /// backslash. Low free space, a failed VSS start or any exception returns the empty string.
        /// If reading DeviceObject throws after the ID was read, the ID is still returned while
        /// snapShotPath stays empty.
        /// </summary>
        public string CreateSnapshotWithVSS(string volume, out string snapShotPath)
        {
            string shadowID = string.Empty;
            snapShotPath = string.Empty;
            try
            {
                DriveInfo dinfo = new DriveInfo(Environment.GetEnvironmentVariable("SystemDrive"));
                long freespace = dinfo.AvailableFreeSpace;
                SnapshotUtility objSnapShot = new SnapshotUtility(objUtil.APPDATA_PATH , Application.StartupPath + "\\");
                // Free space is checked on the system drive, not on the volume being copied;
                // 419430400 bytes or less stops here.
                if (freespace <= 419430400L)
                {
                    objUtil.Write_Trace("Snapshot failure, Reason: Operating System Drive has insufficient space for snapshot creation, Please have Freespace more than 1 GB for successfull backup");
                    return shadowID;
                }
                if (!objSnapShot.initializevss())
                {
                    objUtil.Write_Trace("error in initilaising the vss service");
                    return shadowID;
                }
                using (PowerShell powerShellInstance = PowerShell.Create())
                {
                    // The script creates the shadow copy, then queries Win32_ShadowCopy for the
                    // entry whose ID matches the new one, so objs[0] is that copy. An empty result
                    // makes objs[0] throw, which the catch turns into an empty return.
                    string shadowCmd = "$snap=(gwmi -List Win32_ShadowCopy).Create('" + (volume ?? string.Empty).Replace("'", "''") + "', 'ClientAccessible')" + System.Environment.NewLine +
                                        "gwmi Win32_ShadowCopy | Where-Object { $_.ID -eq $snap.ShadowID }";

                    powerShellInstance.AddScript(shadowCmd);


                    Collection<PSObject> objs = powerShellInstance.Invoke();
                    shadowID = objs[0].Properties["ID"].Value.ToString();
                    snapShotPath = objs[0].Properties["DeviceObject"].Value.ToString() + "\\";
                }
            }
            catch (Exception)
            {
                return shadowID;
            }
            return shadowID;
        }


        private static object lock_object = new object(); 
        /// <summary>
        /// This function Creates Shadow copies for All volume and store 
        /// into user specified path
        /// </summary>
        /// <param name="drivesList">List of drives to take snapshot on</param>
        /// <param name="snapsShotPaths">returns list of snapshot paths</param>
        /// <returns>true on sucess false on failure</returns>
        public bool CreateSnapshots(List<string> drivesList, out Dictionary<string, string> snapsShotPaths)
        {
            snapsShotPaths = new Dictionary<string, string>();
            string ApplicationStartupPath = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
            bool bResult = true;
            try
            {
                string termfile = "";
                string strAdmStatus = "";
                SnapshotUtility objSnapShot = new SnapshotUtility(ApplicationStartupPath, Application.ExecutablePath);

                // A leftover status file would end the polling loops at once with a stale result,
                // so it is removed before anything starts.
                if (File.Exists(ApplicationStartupPath + "\\globalpath.txt"))
                {                    
                    Util.DeleteFileEx(ApplicationStartupPath + "\\globalpath.txt");
                }

                DriveInfo dinfo = new DriveInfo(Environment.GetEnvironmentVariable("SystemDrive"));
                if (dinfo.AvailableFreeSpace <= 419430400L)
                {
                    objUtil.Write_Trace("Entire Machine Backup failure, Reason: Operating System Drive has insufficient space for Machine Backup snapshot creation, Please have Freespace more than 1 GB for successfull backup");
                    // Writing "3" records the failure in the status file. The finally block still
                    // parses the file, but a one-token line matches no drive.
                    File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");
                    return false;
                }

                string sMsg = string.Empty;
                double dOsBuildVersionNo = 0;
                string strDriveLetters = "";

                XmlDocument xDocDriveList = new XmlDocument();
                List<XmlElement> xmlDriveElement = new List<XmlElement>();
                string strDrivePath = objSnapShot.getAllVolumes(ref xmlDriveElement, xDocDriveList, ref strDriveLetters, ref sMsg, ref dOsBuildVersionNo);
                objUtil.Write_Trace("AdvMonitor.StartSystemBackup() - Volumes: " + strDrivePath);
                if (dOsBuildVersionNo <= 6.2)
                {
                    objUtil.Write_Trace("Entire Machine Backup supported above Windows 8.1 operating system, Skipping the Backup: " + dOsBuildVersionNo.ToString());

                    File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");
                    return false;
                }

                // An sMsg of "1" or "2" only adds a traced reason. In every case an empty volume
                // list ends here, with "3" written and true returned.
                if (strDrivePath == null || strDrivePath.Equals(""))
                {
                    if (!string.IsNullOrEmpty(sMsg))
                    {
                        if (sMsg == "1")
                        {
                            objUtil.Write_Trace("AdvMonitor.StartSystemBackup: Span disk found, Skiping the Backup");
                        }
                        else if (sMsg == "2")
                        {
                            objUtil.Write_Trace("AdvMonitor.StartSystemBackup: Os drive is bit locked, Skiping the Backup");
                        }
                    }
                    objUtil.Write_Trace("AdvMonitor.StartSystemBackup: Volumes list is empty for disk ");
                    File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");
                    return true;
                }
                string selFolders = string.Empty;
                foreach (string path in drivesList)
                {
                    // Joins the drives with "\#": "C:\" and "D:\" give "C:\#D:\#", which is
                    // trimmed to "C:\#D:" and ended as "C:\#D:\". A duplicate drive is added to
                    // the string again but only once to the dictionary.
                    selFolders += path.TrimEnd('\\');
                    selFolders += "\\#";
                    if (!snapsShotPaths.ContainsKey(path))
                    {
                        snapsShotPaths.Add(path, string.Empty);
                    }
                }
                selFolders=selFolders.TrimEnd(new char[] { '#', '\\' }) + "\\";

                string appDataPath = Util.GetAppDataPath();
                string cmdName = Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                string statefile = appDataPath + IBCOMMON + "\\state.xml";
                string stateinputfile = "/statefile=\"" + statefile + "\"";
                string fastbackup = "/r";
                string skipDeniedFiles = "/skipdenied";
                string verbosity = "/verbosity=3" ;
                string sysvols = selFolders;
                string userprofVol = string.Empty;
                objUtil.ReadUserProfile(appDataPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SystemVolumes", ref userprofVol);
                // A SystemVolumes value in the user profile replaces the list built from
                // drivesList for the first launch.
                if (!string.IsNullOrEmpty(userprofVol))
                {
                    sysvols = userprofVol;
                }
                // Both command lines share the state file, verbosity, /r and /skipdenied. The
                // first ends with the selected volumes; the fallback ends with the drive letters
                // getAllVolumes returned.
                string strCmdLine = stateinputfile + " " + verbosity + " " + fastbackup + " " +
                                        skipDeniedFiles + " " + sysvols + " ";

                string strCmdLineWithOneVolume = stateinputfile + " " + verbosity + " " + fastbackup + " " +
                                        skipDeniedFiles + " " + strDriveLetters + " ";

                objUtil.Write_Trace("AdvMonitor.StartSystemBackup() - strCmdLine: " + strCmdLine);

                string cmdArgs = strCmdLine;

                if (!objSnapShot.initializevss())
                {
                    File.WriteAllText(ApplicationStartupPath + "\\globalpath.txt", "3");
                    objUtil.Write_Trace("error in initilaising the vss service");
                    return true;
                }

                UsnJournal.UsnProgram.GetUsnInfoForNtFsVolumes(strDriveLetters, objUtil);

                try
                {
                    // Stores as EmbSize the used bytes summed over every #-separated drive letter;
                    // for example, C: with 500 total and 200 free adds 300. Any failure stores 0
                    // instead.
                    long totalvolumeused = 0;
                    string[] driveletters = strDriveLetters.Split('#');
                    foreach (string drive in driveletters)
                    {
                        if (drive != string.Empty)
                        {
                            DriveInfo dinfo_sys = new DriveInfo(drive.Substring(0, 1));
                            totalvolumeused += dinfo_sys.TotalSize - dinfo_sys.AvailableFreeSpace;
                        }
                    }
                    objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmbSize", totalvolumeused.ToString());
                }
                catch (Exception)
                {
                    int val = 0;
                    objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmbSize", val.ToString());
                }

                   //Create new thread and go ahead with creation of snapshot
                   Thread TTOThread;

                   //Use another thread to release the Thread.Sleep which is the one 
                   //on the UI thread
                   TTOThread = new Thread(() =>
                    {
                            objSnapShot.LaunchSystemBkpProcess_New("\""+ApplicationStartupPath +  "\\SystemBackUp.exe\"" , cmdArgs, termfile, strAdmStatus);
                    });

                    // The helper runs on its own thread while this thread polls once a second for
                    // globalpath.txt, until the file appears or the helper's thread has ended
                    // without writing it.
                    TTOThread.Start();

                    do
                    {
                        Thread.Sleep(1000);                        

                    } while (!File.Exists(ApplicationStartupPath + "\\globalpath.txt") && TTOThread.IsAlive);

                    // Only a status of "3" after the first launch triggers the retry; any other
                    // content goes on to the finally block.
                    string strEvent = string.Empty;
                    objUtil.Read_File(ApplicationStartupPath + "\\", "globalpath.txt", System.Text.Encoding.ASCII, ref strEvent);
                    if (!string.IsNullOrEmpty(strEvent))
                    {
                        if (strEvent.Trim() == "3")
                        {
                            objUtil.Write_Trace("error while creating the snapshots continuing with second method");

                            // The failed status file is deleted so that the second polling loop
                            // waits for a fresh result from the second launch.
                            if (File.Exists(ApplicationStartupPath + "\\globalpath.txt"))
                            {
                                Util.DeleteFileEx(ApplicationStartupPath + "\\globalpath.txt");
                            }

                            // The second lambda captures this reassigned cmdArgs and passes it to
                            // LaunchSystemBkpProcess.
                            cmdArgs = strCmdLineWithOneVolume;
                            objUtil.Write_Trace("Continuing Fallback shadow copy with second method cmdargs::" + cmdArgs);

                            Thread TTOThread1;
                            TTOThread1 = new Thread(() =>
                            {
                                objSnapShot.LaunchSystemBkpProcess("\"" + ApplicationStartupPath + "\\SystemBackUp.exe\"", cmdArgs, termfile, strAdmStatus);
                            });

                            TTOThread1.Start();                            
                            do
                            {
                                Thread.Sleep(1000);                               

                            } while (!File.Exists(ApplicationStartupPath + "\\globalpath.txt") && TTOThread1.IsAlive);

                            strEvent = string.Empty;
                            objUtil.Read_File(ApplicationStartupPath + "\\", "globalpath.txt", System.Text.Encoding.ASCII, ref strEvent);
                            if (!string.IsNullOrEmpty(strEvent))
                            {
                                if (strEvent.Trim() == "3")
                                {
                                    objUtil.Write_Trace("error while creating the snapshots , check systembkptrce file for more info");
                                    return true;
                                }
                            }
                        }
                    }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in reateSnapshot(List<string> drivesList):" + ex);
                bResult = false;
            }
            finally
            {
                // Runs on every exit, including the early returns. Each line that splits on # into
                // exactly two non-empty parts maps a drive letter to a snapshot path. For example,
                // "<path>#C" sets the value for key "C:\" when that key came from drivesList;
                // other lines and drives are ignored.
                if (File.Exists(ApplicationStartupPath + "\\globalpath.txt"))
                {
                    foreach (string line in File.ReadLines(ApplicationStartupPath + "\\globalpath.txt"))
                    {
                        string[] tokens = line.Split("#".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);

                        if (tokens.Length == 2)
                        {
                            if (snapsShotPaths.ContainsKey(tokens[1] + ":\\"))
                            {
                                snapsShotPaths[tokens[1] + ":\\"] = tokens[0];
                            }
                        }
                    }
                }
            }
            return bResult;
        }

    }
}
