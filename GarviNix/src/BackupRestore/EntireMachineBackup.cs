/*
 * Tracks state for whole-machine backups: a process-wide singleton holds the drives in the current
 * run with their snapshot paths. It keeps per-user backup counters and a status flag in
 * HKEY_LOCAL_MACHINE, under the path from the IDREGPATH resource. A counter cycles from 0 to
 * MAX_BACKUP_LIMIT and drops back to 0 when the online set must start over, or when the local
 * set's stored size or file count no longer matches what is on disk. For the online set,
 * EntireMachineBackupDeleteStatus makes the restart decision by running a command-line tool and
 * reading one attribute from its XML output. Initialize must run before AddDrive so that snapshot
 * paths can be looked up.
 */
using System;
using System.Linq;
using System.IO;
using System.Text;
using System.Management;
using System.Windows.Forms;
using System.ServiceProcess;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Threading;
using Ionic.Zip;
using Newtonsoft.Json;
using System.Diagnostics;
using System.Xml;
using GarviNix.Utility;
using GarviNix.AppResource;
using System.Security.Cryptography;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Obtained only through Instance, since the constructor is private, so the drive map and flags
    /// on it are shared by every caller in the process.
    /// </summary>
    public class EntireMachineBackup
    {
        /// <summary>
        /// Static, but assigned in the constructor, so it is ready once Instance has been read;
        /// every catch block logs through it.
        /// </summary>
        private static Util objUtil = null;
        /// <summary>
        /// Guards the creation of _instance in Instance.
        /// </summary>
        private static object lockObj = new object();

        private static EntireMachineBackup _instance = null;
        /// <summary>
        /// Highest counter value: IncrementBackupCount turns 7 into 0, so a counter cycles through
        /// the eight values 0 to 7.
        /// </summary>
        private static int MAX_BACKUP_LIMIT = 7;
        /// <summary>
        /// Keyed by drive name; AddDrive fills it and Initialize replaces it with an empty map.
        /// </summary>
        public Dictionary<string, EntireMachineBackupDriveInfo> DrivesInfo;

        /// <summary>
        /// Maps drive name to snapshot path; it stays null until Initialize loads it.
        /// </summary>
        public Dictionary<string, string> drivesWithSnapshotList;
        public EntireMachineBackupType OperationType { get; set; }
        public string EMBdbPath { get; set; }
        public string EMBdbZipPath { get; set; }
        public string EnumerationFolderPath { get; set; }
        public string EMBStatusPath { get; set; }
        /// <summary>
        /// When true, GetBackupStatus reports 0 and IncrementBackupCount leaves the local counter
        /// untouched.
        /// </summary>
        public bool EMBBlockCurrentLocalBackup { get; set; }
        public bool isDiskInfoUpdateFailed { get; set; }
        /// <summary>The drives left out of this backup, as the activity log shows them.</summary>
        public string ExcludedDrivesLogMessage { get; set; }
        public List<XmlElement> diskXmlelement;
        public XmlDocument stateXmlreport;

        private string APPDATA_PATH = String.Empty;
        private string EXEPATH = String.Empty;
        private string IBCOMMON = String.Empty;
        private string IDREGPATH = String.Empty;

        private string IDBASICREGPATH = String.Empty;
        private string IBWINSERVERINI = String.Empty;
        private string IBWINIDRIVEINI = String.Empty;
        private string ELMERAIDRIVE = String.Empty;

        public AutoResetEvent emptyBkpsetEvent = new AutoResetEvent(false);
        public bool isEmptyBackupSet = true;
        /// <summary>
        /// Starts true, so until a caller sets it false the local branches of GetBackupCount,
        /// SetBackupCount and SetBackupCountForCurrentBackup return 0 without touching the
        /// registry.
        /// </summary>
        public bool EMBLocalBackupBlock = true;
        /// <summary>
        /// Builds the registry paths once. IDBASICREGPATH is a subkey of IDREGPATH, so
        /// SetBackupCount writes the same counter at two levels. EnumerationFolderPath ends with a
        /// backslash so file names can be appended directly.
        /// </summary>
        private EntireMachineBackup()
        {
            APPDATA_PATH = Util.GetLocalPath();
            objUtil = new Util(APPDATA_PATH,APPDATA_PATH);
            DrivesInfo = new Dictionary<string, EntireMachineBackupDriveInfo>();
            IDREGPATH = ResourceDictionary.Resources.GetResource("IDREGPATH");
            IDBASICREGPATH = ResourceDictionary.Resources.GetResource("IDREGPATH") + "\\IDRIVEWB";
            
            OperationType = EntireMachineBackupType.None;
            EnumerationFolderPath = APPDATA_PATH + "\\IBCOMMON\\" + Util.CurrentUser(APPDATA_PATH) + "\\EMB\\";
            isDiskInfoUpdateFailed = false;
        }

        /// <summary>
        /// Resets the drive map for a new run, loads the snapshot list and puts OperationType back
        /// to None; call it before AddDrive, whose lookup fails on a null list.
        /// </summary>
        public void Initialize(string appPath)
        {
            DrivesInfo = new Dictionary<string, EntireMachineBackupDriveInfo>();

          // Read from globalpath.txt in the folder passed as appPath.
          drivesWithSnapshotList = Util.GetDrivesWithSnapshot(appPath+"\\globalpath.txt");
            OperationType = EntireMachineBackupType.None;
        }

        /// <summary>
        /// Adds a drive, taking its snapshot path from the loaded list when none is set. Three
        /// cases throw inside the try: a drive missing from that list, a drive already added, or a
        /// call made before Initialize. In each, the error is logged and the map is left as it was.
        /// </summary>
        public void AddDrive(EntireMachineBackupDriveInfo driveInfo)
        {
            try
            {
                if (String.IsNullOrWhiteSpace(driveInfo.SnapshotPath))
                {
                    driveInfo.SnapshotPath = drivesWithSnapshotList[driveInfo.Drive];
                }
                DrivesInfo.Add(driveInfo.Drive, driveInfo);
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in EntireMachineBackup.AddDrive() : " + e);
            }
        }

        public string GetDriveFromSnapshot(string snapshot)
        {
            string drive = "";
            try
            {
                // Matches without regard to case; when nothing matches, FirstOrDefault yields a
                // default pair whose Value is null, so an empty string is returned.
                EntireMachineBackupDriveInfo driveInfo = DrivesInfo.FirstOrDefault(item => item.Value.SnapshotPath.ToLowerInvariant() == snapshot.ToLowerInvariant()).Value;
                if (driveInfo != null)
                {
                    drive = driveInfo.Drive;
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in GetDriveFromSnapshot.AddDrive() : " + e);
            }
            return drive;
        }

        /// <summary>
        /// Writes 1, or 0 when resetToZero is set, to ENTIRE_MACHINE_BACKUP_STATUS; a failed write
        /// is only logged.
        /// </summary>
        public void SetBackupStatus(String username, bool resetToZero = false)
        {
            int intTemp = 1;
            if (resetToZero)
            {
                intTemp = 0;
            }
            try
            {
                Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", @"SOFTWARE\" + IDREGPATH + "\\" + username + "\\", "ENTIRE_MACHINE_BACKUP_STATUS", intTemp.ToString());
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in ResetBackupStatus() : " + e);
            }
        }

        /// <summary>
        /// Reads the flag written by SetBackupStatus. It returns 0 without reading the registry
        /// while EMBBlockCurrentLocalBackup is set. It also returns 0 when the value is missing,
        /// blank or not a number, because the conversion error is caught.
        /// </summary>
        public int GetBackupStatus(String username)
        {
            int backupStatus = 0;
            if (EMBBlockCurrentLocalBackup)
                return 0;
            try
            {

                // Software and SOFTWARE name the same key, since registry key names ignore case.
                object objBackupCount = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Software\" + IDREGPATH + "\\" + username, "ENTIRE_MACHINE_BACKUP_STATUS");
                if (objBackupCount != null)
                {
                    String backupcount = objBackupCount.ToString();

                    if (!String.IsNullOrEmpty(backupcount.Trim()))
                    {
                        backupStatus = Convert.ToInt32(backupcount.Trim());
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in GetBackupStatus() : " + e);
            }
            return backupStatus;
        }

        /// <summary>
        /// Returns the counter for the next backup after first deciding whether the set must start
        /// over. For the online set it asks the server, through EntireMachineBackupDeleteStatus,
        /// whether the machine's backup path is gone or a delete was flagged. For the local set it
        /// compares the set's current size and file count with the values IncrementBackupCount
        /// stored. When a restart is needed it writes 0 and returns 0.
        /// </summary>
        public int GetBackupCount(String username, Boolean isDefaultBackupset)
        {
            objUtil.Write_SystemBkpRestrTrace("AdvMonitor:Entered GetBackupCount", Util.Operation.BACKUP);
            int count = 0;
            string keyName = "";
            try
            {
                if (isDefaultBackupset)
                {
                    keyName = "DEFAULT_ENTIRE_MACHINE_BACKUP_COUNT";
                    EntireMachineBackupDeleteStatus objEMBDeleteStatus = new EntireMachineBackupDeleteStatus();
                    // Short-circuit: GetDeleteStatus runs only when VerifyEMBPath reports the path
                    // still exists. Each check starts the external tool, so counting the reset
                    // below, this branch can start it up to three times.
                    if (objEMBDeleteStatus.VerifyEMBPath(username) ||  objEMBDeleteStatus.GetDeleteStatus(username))
                    {
                        SetBackupCountForCurrentBackup(username, isDefaultBackupset, 0);
                        objUtil.Write_SystemBkpRestrTrace("AdvMonitor:GetBackupCount: online backup considered for Full backup due to DeleteStatus from EVS returned true", Util.Operation.BACKUP);
                    }
                    else
                    {
                        object objBackupCount = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Software\" + IDREGPATH + "\\" + username, keyName);
                        if (objBackupCount != null)
                        {
                            String backupcount = objBackupCount.ToString();

                            if (!String.IsNullOrEmpty(backupcount.Trim()))
                            {
                                count = Convert.ToInt32(backupcount.Trim());
                            }
                        }
                    }
                    // Runs on every online-set call once the count is settled, whichever way the
                    // checks went; its result is not used.
                    objEMBDeleteStatus.ResetDeleteStatus(username);
                    return count;
                }

                // The local set is skipped entirely while EMBLocalBackupBlock is set.
                if (EMBLocalBackupBlock)
                    return 0;

                long cursize = 0, currcnt = 0;
                bool bBackupFolderSizeOrCountChanged = false;
                // Both totals must be nonzero; if either is 0, that is treated as a change and
                // forces a restart.
                objUtil.GetLocalBkpSetSizeAndCount(username, "/" + objUtil.GetDeviceInfo(username).ServerRoot + "/IDMachineBackup/", out cursize, out currcnt);
                if(currcnt == 0 || cursize == 0)
                { 
                    bBackupFolderSizeOrCountChanged = true;
                }
                else {
                    keyName = "LOCAL_ENTIRE_MACHINE_BACKUP_FILES_SIZE";
                    object objOldSize = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Software\" + IDREGPATH + "\\" + username, keyName);
                    // A missing or blank stored size is not counted as a change, so the code falls
                    // through to the incremental path. Example: a stored 5000 and a current 5200
                    // bytes mark a change, while equal sizes lead on to the file count check.
                    if (objOldSize != null && !String.IsNullOrEmpty(objOldSize.ToString().Trim()))
                    {
                        if (Convert.ToInt64(objOldSize.ToString().Trim()) != cursize)
                        {
                            bBackupFolderSizeOrCountChanged = true;
                        }
                        else {
                            keyName = "LOCAL_ENTIRE_MACHINE_BACKUP_FILES_COUNT";
                            object objOldCount = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Software\" + IDREGPATH + "\\" + username, keyName);
                            if (!String.IsNullOrEmpty(objOldCount.ToString().Trim()) && Convert.ToInt64(objOldCount.ToString().Trim()) != currcnt)
                            {
                                bBackupFolderSizeOrCountChanged = true;
                            }
                        }
                    }
                }

                // The log calls a count of 0 a full backup and a kept count an incremental one.
                if (bBackupFolderSizeOrCountChanged)
                {
                    objUtil.Write_SystemBkpRestrTrace("AdvMonitor:GetBackupCount: Local backup considered for Full backup due to reg file count mismatch:Count=" + currcnt + " size:" + cursize, Util.Operation.BACKUP);
                    SetBackupCountForCurrentBackup(username, isDefaultBackupset, 0);
                    return 0;
                }

                objUtil.Write_SystemBkpRestrTrace("AdvMonitor:GetBackupCount: Local backup considered for incremental backup", Util.Operation.BACKUP);
                keyName = "LOCAL_ENTIRE_MACHINE_BACKUP_COUNT";

                object objBackupCountTemp = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Software\" + IDREGPATH + "\\" + username, keyName);
                if (objBackupCountTemp != null)
                {
                    String backupcount = objBackupCountTemp.ToString();

                    if (!String.IsNullOrEmpty(backupcount.Trim()))
                    {
                        count = Convert.ToInt32(backupcount.Trim());
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_SystemBkpRestrTrace("Error in GetBackupCount() : " + e, Util.Operation.BACKUP);
            }
            return count;
        }
        /// <summary>
        /// Plain read of the online or local counter, with none of GetBackupCount's server or size
        /// checks and no block flag; a missing or unreadable value gives 0.
        /// </summary>
        public int GetBackupCount2(String username, Boolean isDefaultBackupset)
        {
            int count = 0;
            string keyName = "";
            try
            {
                if (isDefaultBackupset)
                {  
                    keyName = "DEFAULT_ENTIRE_MACHINE_BACKUP_COUNT"; 
                }else{
                    keyName = "LOCAL_ENTIRE_MACHINE_BACKUP_COUNT"; 
                }
                object objBackupCount = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Software\" + IDREGPATH + "\\" + username, keyName);
                if (objBackupCount != null)
                {
                    String backupcount = objBackupCount.ToString();

                    if (!String.IsNullOrEmpty(backupcount.Trim()))
                    {
                        count = Convert.ToInt32(backupcount.Trim());
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in GetBackupCount() : " + e);
            }
            return count;
        }

        /// <summary>
        /// Sets a counter to nCount. From the service it writes the value in the registry and
        /// returns it; otherwise it sends an UpdateEMBBackupCount message over the TCP client.
        /// </summary>
        public int SetBackupCount(String username, Boolean isDefaultBackupset, int nCount, Boolean isCalledFromService = true)
        {
            int result = 0;
            string keyName = "";
            string userRegPath = string.Empty;
            try
            {
                if (isCalledFromService)
                {
                    userRegPath="HKEY_LOCAL_MACHINE";
                    if (isDefaultBackupset)
                    {
                        keyName = "DEFAULT_ENTIRE_MACHINE_BACKUP_COUNT";
                    }else{
                        // Local counter writes are skipped while EMBLocalBackupBlock is set, and 0
                        // is returned.
                        if (EMBLocalBackupBlock)
                            return 0;
                        keyName = "LOCAL_ENTIRE_MACHINE_BACKUP_COUNT"; 
                    }

                   result = nCount; 
                   Util.WriteIntoRegistry(userRegPath, @"SOFTWARE\" + IDREGPATH + "\\" + username + "\\", keyName, result.ToString());
                   // The second write goes to the subkey under IDREGPATH, so both copies hold the
                   // same value.
                   Util.WriteIntoRegistry(userRegPath, @"SOFTWARE\" + IDBASICREGPATH + "\\" + username + "\\", keyName, result.ToString());
                }
                else
                {
                    // On this path result is never assigned, so the method returns 0 whatever
                    // nCount is.
                    TCP.TCPClientWrapper.Instance.SendMessage(new TCP.UpdateEMBBackupCount(username, isDefaultBackupset, nCount, string.Empty));
                }
            }
            catch (Exception e)
            {
                objUtil.Write_SystemBkpRestrTrace("Error in SetBackupCount() : " + e, Util.Operation.BACKUP);
            }
            return result;


        }

        /// <summary>
        /// Works like SetBackupCount called from the service, but writes only the IDREGPATH copy;
        /// GetBackupCount uses it to record a restart. isCalledFromService is not read.
        /// </summary>
        public int SetBackupCountForCurrentBackup(String username, Boolean isDefaultBackupset, int nCount, Boolean isCalledFromService = true)
        {
            int result = 0;
            string keyName = "";
            string userRegPath = string.Empty;
            try
            {
                userRegPath="HKEY_LOCAL_MACHINE";
                if (isDefaultBackupset)
                {
                    keyName = "DEFAULT_ENTIRE_MACHINE_BACKUP_COUNT";
                }else{
                    if (EMBLocalBackupBlock)
                        return 0;
                    keyName = "LOCAL_ENTIRE_MACHINE_BACKUP_COUNT"; 
                }

               result = nCount; 
               Util.WriteIntoRegistry(userRegPath, @"SOFTWARE\" + IDREGPATH + "\\" + username + "\\", keyName, result.ToString());
            }
            catch (Exception e)
            {
                objUtil.Write_SystemBkpRestrTrace("Error in SetBackupCountForCurrentBackup() : " + e, Util.Operation.BACKUP);
            }
            return result;
        }

        /// <summary>
        /// Advances a counter by one, wrapping to 0 past MAX_BACKUP_LIMIT, and returns the new
        /// value. For the local set it first stores the set's current size and file count, so the
        /// comparison inside GetBackupCount matches and the existing count is kept unless the set
        /// is empty. Example: a stored count of 6 gives 7, and a stored 7 gives 0.
        /// </summary>
        public int IncrementBackupCount(String username, Boolean isDefaultBackupset)
        {
            int count = 0;
            string keyName = "";
            try
            {
                if(isDefaultBackupset)
                { 
                    keyName = "DEFAULT_ENTIRE_MACHINE_BACKUP_COUNT"; 
                }else{
                    // This branch checks EMBBlockCurrentLocalBackup, while GetBackupCount checks
                    // EMBLocalBackupBlock. With the latter set, GetBackupCount returns 0 and the
                    // local counter written below becomes 1.
                    if (EMBBlockCurrentLocalBackup)
                        return 0;
                    long cursize = 0, currcnt = 0;
                    objUtil.GetLocalBkpSetSizeAndCount(username, "/" + objUtil.GetDeviceInfo(username).ServerRoot + "/IDMachineBackup/", out cursize, out currcnt);

                    keyName = "LOCAL_ENTIRE_MACHINE_BACKUP_FILES_SIZE";
                    Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", @"SOFTWARE\" + IDREGPATH + "\\" + username + "\\", keyName, cursize.ToString());
                    keyName = "LOCAL_ENTIRE_MACHINE_BACKUP_FILES_COUNT";
                    Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", @"SOFTWARE\" + IDREGPATH + "\\" + username + "\\", keyName, currcnt.ToString());

                    keyName = "LOCAL_ENTIRE_MACHINE_BACKUP_COUNT"; 
                }

                // For the online set this call runs the server checks, so a flagged restart makes
                // it return 0 and the counter becomes 1.
                count = GetBackupCount(username, isDefaultBackupset);

                if (count >= MAX_BACKUP_LIMIT)
                    count = 0;
                else
                    count++;

                // Written only under IDREGPATH, not under IDBASICREGPATH.
                Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", @"SOFTWARE\" + IDREGPATH + "\\" + username + "\\", keyName, count.ToString());
            }
            catch (Exception e)
            {
                objUtil.Write_SystemBkpRestrTrace("Error in SetBackupCount() : " + e, Util.Operation.BACKUP);
            }
            return count;
        }
        /// <summary>
        /// Double-checked locking: the outer test avoids taking the lock once the instance exists,
        /// and the inner one stops two threads that both saw null from each building an instance.
        /// </summary>
        public static EntireMachineBackup Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (lockObj)
                    {
                        if (_instance == null)
                        {
                            _instance = new EntireMachineBackup();
                        }
                    }
                }
                return _instance;
            }
        }
    }

    /// <summary>
    /// Asks the server about the machine's online backup by running the bundled command-line tool.
    /// Each of the three methods follows one pattern: clear and recreate the temp folder, read the
    /// user's password, private key and server address, and write the tool's options one per line
    /// to a UTF-8 command file. It then runs the tool hidden, waits, and reads one attribute from
    /// the first child of the tree element in the output file. Any failure gives false.
    /// </summary>
    public class EntireMachineBackupDeleteStatus
    {
        private Util objUtil;
        private const string CLU_Dedup_FolderName = "cmd_sutil";
        private string IBWINSERVERINI = String.Empty;
        private string IBWINIDRIVEINI = String.Empty;
        private string ELMERAIDRIVE = String.Empty;
        private string IBCOMMON = String.Empty;
        /// <summary>
        /// Every instance derives it only from the local path, so all three methods share it; each
        /// call deletes it first, so calls must not overlap.
        /// </summary>
        private string tempFolderPath = String.Empty;

        public EntireMachineBackupDeleteStatus()
        {
            objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
            tempFolderPath = Util.GetLocalPath() + "\\EMB\\";
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        }

        /// <summary>
        /// Returns true only when the tool reports emb_delete_status as yes, ignoring case. A
        /// missing output file, no XML lines, a missing attribute or any exception gives false.
        /// </summary>
        public bool GetDeleteStatus(string userName)
        {
            string OPFILE = "getDeleteStatus_Output.txt";
            string CMDFILE = "getDeleteStatus_Args.txt";
            string ERRORFILE = "getDeleteStatus_Error.txt";
            // Newline-separated options the tool reads from the command file; the placeholders are
            // the host ID, the output and error file paths, and the rsync module path.
            string command = "--encode\n--emb-deletestatus\n--xml-output\n--sysid={0}\n--o={1}\n--e={2}\n{3}";
            // Only the command file, password and key go on the command line; every other option
            // travels in the file.
            string arguments = "--utf8-cmd=\"{0}\" --password-file=\"{1}\" --pvt-key=\"{2}\"";

            string currentuser = userName.Trim().ToLowerInvariant();
            string cmdargs = String.Empty;

            try
            {
                string clientpassword = String.Empty;
                string pvtkey = String.Empty;

                // The tool is given forward-slash paths, while the output file is later read
                // through the Windows path.
                string opFilePath = Util.ConvertToUnixPath(tempFolderPath + OPFILE);
                string errFilePath = Util.ConvertToUnixPath(tempFolderPath + ERRORFILE);
                string cmdFilePath = Util.ConvertToUnixPath(tempFolderPath + CMDFILE);

                // Wiping the folder removes output from an earlier run, so a stale file cannot be
                // read as this run's answer.
                if (Util.FolderExists(tempFolderPath))
                    Util.DeleteFileFolderList(new List<string>() { tempFolderPath });

                Util.CreateDirStructure(tempFolderPath);

                // Reads the credentials that are passed to the tool through --password-file and
                // --pvt-key.
                objUtil.ReadEvsEncPswdPvtKey(currentuser, false, ref clientpassword, ref pvtkey);

                string rsyncServerIp = String.Empty;
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + currentuser + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RSYNCSERVER", ref rsyncServerIp);

                // Module path in user@server::home/ form, with the lower-cased user name.
                string rsyncHost = String.Format("{0}@{1}::home/", currentuser, rsyncServerIp);

                Util.Delete(false, tempFolderPath + CMDFILE);

                Process proc = new Process();
                ProcessStartInfo psInfo = new System.Diagnostics.ProcessStartInfo();
                // The tool sits in the cmd_sutil folder beside the running executable; its file
                // name comes from the CmdLineEXEName resource.
                psInfo.FileName = Application.StartupPath + "\\cmd_sutil\\" + ResourceDictionary.Resources.GetResource("CmdLineEXEName");

                cmdargs = String.Format(command, Util.GetHostNameWithUUID(), opFilePath, errFilePath, rsyncHost);
                objUtil.WriteFile(tempFolderPath, CMDFILE, cmdargs, Encoding.UTF8);

                psInfo.Arguments = String.Format(arguments, cmdFilePath, clientpassword, pvtkey);
                psInfo.UseShellExecute = false;
                psInfo.CreateNoWindow = true;
                // UseShellExecute must be false for redirection. BeginOutputReadLine then drains
                // the pipe with no handler attached, so the tool cannot stall on a full pipe, and
                // the answer comes only from the output file.
                psInfo.RedirectStandardOutput = true;
                psInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo = psInfo;

                // This waits without a timeout, so a hung tool blocks the caller indefinitely.
                if (proc.Start())
                {
                    proc.BeginOutputReadLine();
                    proc.WaitForExit();
                }

                string filepath = tempFolderPath + OPFILE;

                if (File.Exists(filepath))
                {
                    string details = File.ReadAllText(filepath);
                    objUtil.Write_SystemBkpRestrTrace("GetDeleteStatus Command output:" + details, Util.Operation.BACKUP);
                    // Keeps only lines starting with '<'. Splitting on both newline characters
                    // leaves empty entries, which this filter drops as well. Example: a status
                    // line followed by an XML line leaves only the XML line.
                    details = string.Join(Environment.NewLine, details.Split(Environment.NewLine.ToCharArray()).Where(line => line.StartsWith("<")));

                    if (!string.IsNullOrEmpty(details))
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.LoadXml(details);

                        // Selecting from the document finds the root only when it is named tree;
                        // the answer is read from the first child's attributes.
                        XmlNode xn = xmldoc.SelectSingleNode("tree");
                        if (xn != null && xn.ChildNodes.Count > 0)
                        {
                            XmlAttributeCollection attribCollection = xn.FirstChild.Attributes;
                            if (attribCollection != null && attribCollection.Count > 0)
                            {
                                // A missing emb_delete_status attribute throws here, and the catch
                                // turns that into false.
                                objUtil.Write_SystemBkpRestrTrace("GetDeleteStatus Command returning Value:" + attribCollection["emb_delete_status"].Value.ToLowerInvariant(), Util.Operation.BACKUP);
                                return attribCollection["emb_delete_status"].Value.ToLowerInvariant() == "yes";
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_SystemBkpRestrTrace("Error in  getDeleteStatus Command Invoke :" + e, Util.Operation.BACKUP);
            }
            objUtil.Write_SystemBkpRestrTrace("GetDeleteStatus Command returning false", Util.Operation.BACKUP);
            return false;
        }

        /// <summary>
        /// Follows the same steps as GetDeleteStatus but with --emb-deleteindicator, and returns
        /// true only when emb_indicator_delete_status is success. GetBackupCount calls it after
        /// every online check and ignores the result.
        /// </summary>
        public bool ResetDeleteStatus(string userName)
        {
            string OPFILE = "resetDeleteStatus_Output.txt";
            string CMDFILE = "resetDeleteStatus_Args.txt";
            string ERRORFILE = "resetDeleteStatus_Error.txt";
            string command = "--encode\n--emb-deleteindicator\n--xml-output\n--sysid={0}\n--o={1}\n--e={2}\n{3}";
            string arguments = "--utf8-cmd=\"{0}\" --password-file=\"{1}\" --pvt-key=\"{2}\"";

            string currentuser = userName.Trim().ToLowerInvariant();
            string cmdargs = String.Empty;

            try
            {
                string clientpassword = String.Empty;
                string pvtkey = String.Empty;

                string opFilePath = Util.ConvertToUnixPath(tempFolderPath + OPFILE);
                string errFilePath = Util.ConvertToUnixPath(tempFolderPath + ERRORFILE);
                string cmdFilePath = Util.ConvertToUnixPath(tempFolderPath + CMDFILE);

                if (Util.FolderExists(tempFolderPath))
                    Util.DeleteFileFolderList(new List<string>() { tempFolderPath });

                Util.CreateDirStructure(tempFolderPath);

                objUtil.ReadEvsEncPswdPvtKey(currentuser, false, ref clientpassword, ref pvtkey);

                string rsyncServerIp = String.Empty;
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + currentuser + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RSYNCSERVER", ref rsyncServerIp);

                string rsyncHost = String.Format("{0}@{1}::home/", currentuser, rsyncServerIp);

                Util.Delete(false, tempFolderPath + CMDFILE);

                Process proc = new Process();
                ProcessStartInfo psInfo = new System.Diagnostics.ProcessStartInfo();
                psInfo.FileName = Application.StartupPath + "\\cmd_sutil\\" + ResourceDictionary.Resources.GetResource("CmdLineEXEName");

                cmdargs = String.Format(command, Util.GetHostNameWithUUID(), opFilePath, errFilePath, rsyncHost);
                objUtil.WriteFile(tempFolderPath, CMDFILE, cmdargs, Encoding.UTF8);

                psInfo.Arguments = String.Format(arguments, cmdFilePath, clientpassword, pvtkey);
                psInfo.UseShellExecute = false;
                psInfo.CreateNoWindow = true;
                psInfo.RedirectStandardOutput = true;
                psInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo = psInfo;

                if (proc.Start())
                {
                    proc.BeginOutputReadLine();
                    proc.WaitForExit();
                }

                string filepath = tempFolderPath + OPFILE;

                if (File.Exists(filepath))
                {
                    string details = File.ReadAllText(filepath);
                    objUtil.Write_SystemBkpRestrTrace("resetDeleteStatus Command output:" + details, Util.Operation.BACKUP);
                    details = string.Join(Environment.NewLine, details.Split(Environment.NewLine.ToCharArray()).Where(line => line.StartsWith("<")));

                    if (!string.IsNullOrEmpty(details))
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.LoadXml(details);

                        XmlNode xn = xmldoc.SelectSingleNode("tree");
                        if (xn != null && xn.ChildNodes.Count > 0)
                        {
                            XmlAttributeCollection attribCollection = xn.FirstChild.Attributes;
                            if (attribCollection != null && attribCollection.Count > 0)
                            {
                                objUtil.Write_SystemBkpRestrTrace("resetDeleteStatus Command returning value:" + attribCollection["emb_indicator_delete_status"].Value.ToLowerInvariant(), Util.Operation.BACKUP);
                                return attribCollection["emb_indicator_delete_status"].Value.ToLowerInvariant() == "success";
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_SystemBkpRestrTrace("Error in resetDeleteStatus Command Invoke :" + e, Util.Operation.BACKUP);
            }
            objUtil.Write_SystemBkpRestrTrace("resetDeleteStatus Command returning false", Util.Operation.BACKUP);
            return false;
        }

        /// <summary>
        /// Asks whether the machine's backup folder exists on the server and returns true only when
        /// emb_system_backup_path_exists is no, meaning the folder is reported missing. Other
        /// answers and failures give false, so GetBackupCount then keeps its count unless
        /// GetDeleteStatus says otherwise.
        /// </summary>
        public bool VerifyEMBPath(string userName)
        {
            string OPFILE = "verifypathStatus_Output.txt";
            string CMDFILE = "verifypathStatus_Args.txt";
            string ERRORFILE = "verifypathStatus_Error.txt";
            string command = "--encode\n--emb-verifypath\n--xml-output\n--system-path={0}\n--o={1}\n--e={2}\n{3}";
            string arguments = "--utf8-cmd=\"{0}\" --password-file=\"{1}\" --pvt-key=\"{2}\"";

            string currentuser = userName.Trim().ToLowerInvariant();
            string cmdargs = String.Empty;

            try
            {
                string clientpassword = String.Empty;
                string pvtkey = String.Empty;

                string opFilePath = Util.ConvertToUnixPath(tempFolderPath + OPFILE);
                string errFilePath = Util.ConvertToUnixPath(tempFolderPath + ERRORFILE);
                string cmdFilePath = Util.ConvertToUnixPath(tempFolderPath + CMDFILE);

                if (Util.FolderExists(tempFolderPath))
                    Util.DeleteFileFolderList(new List<string>() { tempFolderPath });

                Util.CreateDirStructure(tempFolderPath);

                objUtil.ReadEvsEncPswdPvtKey(currentuser, false, ref clientpassword, ref pvtkey);

                string rsyncServerIp = String.Empty;
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + currentuser + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RSYNCSERVER", ref rsyncServerIp);

                // The path checked is /<computer name>/IBMachineBackup/<host name with UUID>; it
                // takes the place of the --sysid option used by the other two commands.
                string systempath = String.Format("/{0}/IBMachineBackup/{1}", objUtil.GetCompName(currentuser), Util.GetHostNameWithUUID());
                string rsyncHost = String.Format("{0}@{1}::home/", currentuser, rsyncServerIp);

                Util.Delete(false, tempFolderPath + CMDFILE);

                Process proc = new Process();
                ProcessStartInfo psInfo = new System.Diagnostics.ProcessStartInfo();
                psInfo.FileName = Application.StartupPath + "\\cmd_sutil\\" + ResourceDictionary.Resources.GetResource("CmdLineEXEName");
                cmdargs = String.Format(command, systempath, opFilePath, errFilePath, rsyncHost);
                objUtil.WriteFile(tempFolderPath, CMDFILE, cmdargs, Encoding.UTF8);

                psInfo.Arguments = String.Format(arguments, cmdFilePath, clientpassword, pvtkey);
                psInfo.UseShellExecute = false;
                psInfo.CreateNoWindow = true;
                psInfo.RedirectStandardOutput = true;
                psInfo.WindowStyle = ProcessWindowStyle.Hidden;
                proc.StartInfo = psInfo;

                if (proc.Start())
                {
                    proc.BeginOutputReadLine();
                    proc.WaitForExit();
                }

                string filepath = tempFolderPath + OPFILE;

                if (File.Exists(filepath))
                {
                    string details = File.ReadAllText(filepath);
                    objUtil.Write_SystemBkpRestrTrace("verifypathStatus Command output:" + details, Util.Operation.BACKUP);
                    details = string.Join(Environment.NewLine, details.Split(Environment.NewLine.ToCharArray()).Where(line => line.StartsWith("<")));

                    if (!string.IsNullOrEmpty(details))
                    {
                        XmlDocument xmldoc = new XmlDocument();
                        xmldoc.LoadXml(details);

                        XmlNode xn = xmldoc.SelectSingleNode("tree");
                        if (xn != null && xn.ChildNodes.Count > 0)
                        {
                            XmlAttributeCollection attribCollection = xn.FirstChild.Attributes;
                            if (attribCollection != null && attribCollection.Count > 0)
                            {
                                objUtil.Write_SystemBkpRestrTrace("verifypathStatus Command returning value:" + attribCollection["emb_system_backup_path_exists"].Value.ToLowerInvariant(), Util.Operation.BACKUP);
                                return attribCollection["emb_system_backup_path_exists"].Value.ToLowerInvariant() == "no";
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_SystemBkpRestrTrace("Error in verifypathStatus Command Invoke :" + e, Util.Operation.BACKUP);
            }
            objUtil.Write_SystemBkpRestrTrace("verifypathStatus Command returning false", Util.Operation.BACKUP);
            return false;
        }
    }

    /// <summary>
    /// One drive's entry in EntireMachineBackup.DrivesInfo, keyed by Drive.
    /// </summary>
    public class EntireMachineBackupDriveInfo
    {
        public String Drive { get; set; }

        /// <summary>
        /// AddDrive fills it from the snapshot list when blank, and GetDriveFromSnapshot matches
        /// against it without regard to case.
        /// </summary>
        public String SnapshotPath { get; set; }

        public int TotalFilesCount { get; set; }

        public EnumerationStatus EnumerationCompleteStatus { get; set; }

        public EntireMachineBackupDriveInfo()
        {
            
        }

    }
}
