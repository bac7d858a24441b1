using GarviNix.AppResource;
using GarviNix.BackupRestore;
using GarviNix.TCP;
using GarviNix.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;

namespace BrimeRel
{
    /// <summary>
    /// The advanced-backup dispatcher of the service. A program that wants an advanced backup
    /// leaves its command in AdvanceBackupInterface.AdvanceCmdParameters and creates
    /// IBCOMMON\admadv; the poll (StartMonitorAdv) hands the command to GetCommandInfoandLunch,
    /// which runs the kind named on its fourth line and leaves the outcome in IBCOMMON\admstatus.
    /// The volume and VSS work of the entire-machine backup is that of the default backup
    /// snapshot, which this class extends.
    /// </summary>
    partial class AdvMonitor : GarviNix.DefaultBackupSnapshot.Utility
    {
        /// <summary>Size of one VMware disk split.</summary>
        private const long VMWARE_SPLIT_SIZE = 512L * 1024 * 1024;

        private Util objUtil;
        private string strLocalPath = string.Empty;
        private string APPPATH = string.Empty;
        private string EXEPATH = string.Empty;
        private string IBCOMMON = string.Empty;
        private string IBWININI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string IBWINSERVERINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        private string ADMIN_ADV_FILE = string.Empty;
        private string ADMSTATUS = string.Empty;
        private Func<string> getParameterDelegate;

        public AdvMonitor(string sAppPath, string sExePath) : base(sAppPath, sExePath)
        {
            APPPATH = sAppPath;
            strLocalPath = sAppPath;
            EXEPATH = sExePath;
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWININI = IBWINIDRIVEINI;
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            ADMIN_ADV_FILE = ResourceDictionary.Resources.GetResource(RKeys.ADMIN_ADV_FILE);
            ADMSTATUS = ResourceDictionary.Resources.GetResource(RKeys.ADMSTATUS);
            getParameterDelegate = () => AdvanceBackup.AdvanceBackupInterface.AdvanceCmdParameters;
            objUtil = new Util(sAppPath, sExePath);
        }

        #region Launching helper programs

        /// <summary>
        /// Runs an advanced backup's own program (path) with its arguments (source) to its end; a
        /// "3" in the terminate file stops it. The outcome goes to the status file: "1" done, "3"
        /// cancelled, "ERROR" when it could not run.
        /// </summary>
        private void LaunchAdvacnceProcess(string path, string source, string termfile, string strAdmStatus)
        {
            objUtil.Write_Trace("AdvMonitor.LaunchAdvacnceProcess: " + path);
            LaunchSystemBkpProcess("\"" + path.Trim('"') + "\"", source, termfile, strAdmStatus);
        }

        /// <summary>
        /// Runs a program and waits for it; true when it ended by itself with exit code 0. A "3" in
        /// the terminate file stops it: onCancel asks it to stop, else (or when it has not ended
        /// within 30 s) it is killed.
        /// </summary>
        private bool RunHelper(string exe, string arguments, string termfile, Action whileRunning = null, Action onCancel = null)
        {
            ProcessStartInfo info = new ProcessStartInfo(exe, arguments);
            info.UseShellExecute = false;
            info.CreateNoWindow = true;
            using (Process proc = Process.Start(info))
            {
                while (!proc.WaitForExit(1000))
                {
                    if (IsCancelled(termfile))
                    {
                        if (onCancel != null)
                            onCancel();
                        if (onCancel == null || !proc.WaitForExit(30000))
                        {
                            try { proc.Kill(); } catch (Exception) { }
                            proc.WaitForExit();
                        }
                        return false;
                    }
                    if (whileRunning != null)
                        whileRunning();
                }
                return proc.ExitCode == 0;
            }
        }

        /// <summary>A path the callers build with '\' in the form this system's file calls take.</summary>
        private static string Native(string path)
        {
            return Path.DirectorySeparatorChar == '\\' ? path : path.Replace('\\', Path.DirectorySeparatorChar);
        }

        private bool IsCancelled(string termfile)
        {
            string strText = string.Empty;
            objUtil.ReadUTF8file(strLocalPath, termfile, ref strText, -1);
            return strText.Trim() == "3";
        }

        /// <summary>
        /// The settings of an advanced backup set (its _bkpdata.txt): key=value lines, and the
        /// other lines (the items of SQL, Office 365 and Hyper-V sets) in order.
        /// </summary>
        internal Hashtable ReadBackupSetData(string userName, string setName, List<string> items)
        {
            string text = string.Empty;
            objUtil.Read_File(strLocalPath + IBCOMMON + "\\" + userName + "\\", objUtil.GetBackupsetFilename(setName, userName, false) + "_bkpdata.txt", Encoding.Unicode, ref text);
            Hashtable settings = new Hashtable();
            foreach (string line in (text ?? string.Empty).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                int pos = line.IndexOf('=');
                if (pos > 0)
                    settings[line.Substring(0, pos).Trim()] = line.Substring(pos + 1).Trim();
                else if (items != null)
                    items.Add(line.Trim());
            }
            return settings;
        }

        private string CurrentUserName()
        {
            string userName = string.Empty;
            objUtil.ReadUserProfile(strLocalPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
            return userName;
        }

        /// <summary>Elapsed time per completed byte times the bytes left, in seconds; 0 when nothing is done yet.</summary>
        private decimal CalculateEstimatedTime(string strTotalSize, string strCompletedSize, TimeSpan ts)
        {
            decimal estTimeLeft = 0;
            try
            {
                long nTotalSize = Convert.ToInt64(strTotalSize);
                long nCompletedSize = Convert.ToInt64(strCompletedSize);
                estTimeLeft = ((decimal)ts.TotalSeconds / nCompletedSize) * (nTotalSize - nCompletedSize);
            }
            catch (Exception)
            {
            }
            return estTimeLeft;
        }

        #endregion

        #region Advanced backups

        /// <summary>
        /// Exchange 2010/2013: runs the Exchange helper (path) with its mode and arguments (source:
        /// "1 &lt;database list&gt; &lt;backup folder&gt;" for the databases and logs, "ClusterBackup
        /// &lt;settings&gt;" for mailboxes). A mailbox-level backup sends its progress
        /// (ExchBrickBackupProgress.txt) to the programs while it runs. A cancel is handed on to
        /// the helper through IBCOMMON\ExchBackupStatus.txt, which it reads.
        /// </summary>
        private bool StartExchangeBackup(string path, string source, string termfile, string strAdmStatus, string isBrickLevel)
        {
            try
            {
                objUtil.Write_Trace("AdvMonitor.StartExchangeBackup: " + path + " " + source);
                bool brickLevel = isBrickLevel.Trim().Equals("1") || isBrickLevel.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
                string userName = CurrentUserName();
                Stopwatch watch = Stopwatch.StartNew();
                // The helper stops when this file says so: "2" for a database backup, "3" for a
                // mailbox one; a file left by an earlier cancel would stop this run at once.
                Util.DeleteFileEx(strLocalPath + IBCOMMON + "\\ExchBackupStatus.txt");
                bool done = RunHelper(Native(path.Trim('"')), source, termfile, () =>
                {
                    if (brickLevel)
                        CalculateExchBrickBackupProgress(userName, watch, ProgressType.BACKUP);
                }, () => objUtil.WriteFile(strLocalPath + IBCOMMON + "\\", "ExchBackupStatus.txt", brickLevel ? "3" : "2", Encoding.ASCII, false));
                if (done && brickLevel)
                    CalculateExchBrickBackupProgress(userName, watch, ProgressType.BACKUP);
                return done;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AdvMonitor.StartExchangeBackup: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// SQL Server: source is the set name. Each database listed in the set is dumped by
        /// SQLDetails (full, differential or log, as its recovery model and the set's BackupType
        /// allow) into the set's LocalPath, or IBCOMMON\&lt;user&gt;\&lt;set&gt; when it has none.
        /// </summary>
        private bool StartSQLBackup(string source, string termfile, string strAdmStatus, string sDbVersion)
        {
            try
            {
                string userName = CurrentUserName();
                List<string> databases = new List<string>();
                Hashtable set = ReadBackupSetData(userName, source, databases);
                string server = set["Server"] as string ?? string.Empty;
                string backupPath = set["LocalPath"] as string;
                if (string.IsNullOrEmpty(backupPath))
                    backupPath = strLocalPath + IBCOMMON + "\\" + userName + "\\" + source;
                objUtil.Write_Trace("AdvMonitor.StartSQLBackup: " + source + " (" + sDbVersion + ") " + databases.Count + " database(s) to " + backupPath);
                if (databases.Count == 0)
                    return false;
                // A stop of an earlier run ("3") must not end this one.
                objUtil.WriteintoUTF8file(strLocalPath, termfile, "0", true);
                Util.CreateDirStructure(backupPath.TrimEnd('\\') + "\\");
                SQLWrapperdll.SQLDetails sql = new SQLWrapperdll.SQLDetails();
                bool allDone = true;
                DateTime started = DateTime.Now;
                GarviNix.AdvanceBackup.SQL.SQLInstance.SendBackupProgress(userName, source, null, 0, databases.Count, started);
                foreach (string database in databases)
                {
                    GarviNix.AdvanceBackup.SQL.SQLInstance.WaitWhilePaused(userName, () => IsCancelled(termfile));
                    if (IsCancelled(termfile))
                        return false;
                    bool done = false;
                    sql.SQLDBbackup(server, set["Username"] as string ?? string.Empty, Util.DecryptPwd(set["Password"] as string ?? string.Empty),
                        database, backupPath.TrimEnd('\\'), set["BackupType"] as string ?? "inc", ref done);
                    allDone &= done;
                    GarviNix.AdvanceBackup.SQL.SQLInstance.SendBackupProgress(userName, source, database, databases.IndexOf(database) + 1, databases.Count, started);
                }
                return allDone;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AdvMonitor.StartSQLBackup: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// VMware: source is the set name, sLoginType "esx" or "vcenter". For each VM of the set a
        /// snapshot with changed-block tracking is taken, each disk dumped in splits into
        /// &lt;backup path&gt;\&lt;vm&gt;\&lt;disk file&gt;\ (only the changed areas when the
        /// VM's backup.ini holds the disk's change id from the last backup: those pieces are laid
        /// over the earlier ones), the session closed
        /// (removing the snapshot), and backup.ini written from the snapshot's settings for the
        /// restore.
        /// </summary>
        private bool StartVMwareBackup(string source, string termfile, string strAdmStatus, string sLoginType)
        {
            try
            {
                string userName = CurrentUserName();
                Hashtable set = ReadBackupSetData(userName, source, null);
                string server = set["Server"] as string ?? string.Empty;
                string port = set["Port"] as string ?? "443";
                string user = set["Username"] as string ?? string.Empty;
                string password = Util.DecryptPwd((set["Password"] as string ?? string.Empty).Trim('"'));
                string backupPath = set["BackupPath"] as string;
                if (string.IsNullOrEmpty(backupPath))
                    backupPath = strLocalPath + IBCOMMON + "\\" + userName + "\\" + ResourceDictionary.Resources.GetResource("IBIDVMWAREBACKUP");
                int count;
                int.TryParse(set["vmcount"] as string, out count);
                objUtil.Write_Trace("AdvMonitor.StartVMwareBackup: " + source + " (" + sLoginType + ") " + count + " VM(s) to " + backupPath);
                if (count == 0)
                    return false;
                VmwareBackup.VmwareStreamingClient client = new VmwareBackup.VmwareStreamingClient();
                bool allDone = true;
                for (int i = 1; i <= count; i++)
                {
                    if (IsCancelled(termfile))
                        return false;
                    string vmName = set["vm" + i + "_name"] as string ?? string.Empty;
                    string vmRef = set["vm" + i + "_vmref"] as string ?? string.Empty;
                    string vmFolder = backupPath.TrimEnd('\\') + "\\" + vmName;
                    string iniPath = vmFolder + "\\backup.ini";
                    Dictionary<string, string> lastChangeIds = ReadIniSection(iniPath, "cbt");
                    string error = string.Empty;
                    VmwareBackup.VmDiskData snapshot = new VmwareBackup.VmDiskData();
                    if (!client.CreateSnapshot(server, user, password, port, vmName, vmRef, ref error, ref snapshot))
                    {
                        objUtil.Write_Trace("AdvMonitor.StartVMwareBackup: snapshot of " + vmName + " failed: " + error);
                        allDone = false;
                        continue;
                    }
                    bool vmDone = true;
                    foreach (KeyValuePair<string, VmwareBackup.CbtDiskInfo> disk in snapshot.diskCbtInfo)
                    {
                        string diskFile = disk.Key.Substring(disk.Key.LastIndexOf('/') + 1);
                        VmwareBackup.BackupType type = VmwareBackup.BackupType.FULL;
                        string lastChangeId;
                        if (lastChangeIds.TryGetValue(disk.Key, out lastChangeId) && !string.IsNullOrEmpty(lastChangeId))
                        {
                            bool noChanges = false;
                            if (!client.GetIncrementalChanges(snapshot, disk.Value.DeviceKey, disk.Value.size, lastChangeId, ref noChanges))
                            {
                                vmDone = false;
                                continue;
                            }
                            if (noChanges)
                                continue;
                            type = VmwareBackup.BackupType.INCREMENTAL;
                        }
                        // DoBackup empties the folder it dumps into, so an incremental is dumped beside it.
                        string dump = vmFolder + "\\" + diskFile, into = type == VmwareBackup.BackupType.INCREMENTAL ? dump + "_inc" : dump;
                        vmDone &= client.DoBackup(user, password, server, into, disk.Key, string.Empty, vmRef, type,
                            snapshot.vmVersion, disk.Value.dataStore, VMWARE_SPLIT_SIZE, false, string.Empty, diskFile);
                        if (into != dump)
                        {
                            foreach (string piece in Directory.GetFiles(Native(into)))
                                File.Copy(piece, Path.Combine(Native(dump), Path.GetFileName(piece)), true);
                            VmwareBackup.Vmware.DeleteBackupsetfolder(Native(into));
                        }
                    }
                    client.Session_logout(snapshot);
                    if (vmDone)
                        WriteVMwareBackupIni(snapshot, iniPath);
                    allDone &= vmDone;
                }
                return allDone;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AdvMonitor.StartVMwareBackup: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// The VMware backup INI the restore reads: the VM's settings in a section named after it,
        /// the devices in [devices] and one section each, and the disks' change ids in [cbt].
        /// </summary>
        private void WriteVMwareBackupIni(VmwareBackup.VmDiskData snapshot, string iniPath)
        {
            StringBuilder ini = new StringBuilder();
            ini.AppendLine("[" + snapshot.vmname + "]");
            foreach (KeyValuePair<string, string> setting in snapshot.vmConfig)
                ini.AppendLine(setting.Key + "=" + setting.Value);
            ini.AppendLine("[devices]");
            foreach (Vim25Api.VirtualDevice device in snapshot.virtaulDevices)
                ini.AppendLine(device.deviceInfo.label.Trim() + "=" + device.GetType().Name);
            foreach (Vim25Api.VirtualDevice device in snapshot.virtaulDevices)
            {
                ini.AppendLine("[" + device.deviceInfo.label.Trim() + "]");
                ini.AppendLine("isControllerDevice=" + (device is Vim25Api.VirtualController));
                ini.AppendLine("key=" + device.key);
                ini.AppendLine("controllerKeySpecified=" + device.controllerKeySpecified);
                ini.AppendLine("controllerKey=" + device.controllerKey);
                ini.AppendLine("unitNumberSpecified=" + device.unitNumberSpecified);
                ini.AppendLine("unitNumber=" + device.unitNumber);
                if (device is Vim25Api.VirtualController)
                    ini.AppendLine("busNumber=" + ((Vim25Api.VirtualController)device).busNumber);
                if (device is Vim25Api.VirtualDisk)
                {
                    ini.AppendLine("filename=" + ((Vim25Api.VirtualDeviceFileBackingInfo)device.backing).fileName);
                    ini.AppendLine("size=" + ((Vim25Api.VirtualDisk)device).capacityInBytes);
                }
            }
            ini.AppendLine("[cbt]");
            foreach (KeyValuePair<string, VmwareBackup.CbtDiskInfo> disk in snapshot.diskCbtInfo)
                ini.AppendLine(disk.Key + "=" + disk.Value.cbtId);
            File.WriteAllText(Native(iniPath), ini.ToString());
        }

        private static Dictionary<string, string> ReadIniSection(string iniPath, string section)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            string file = Native(iniPath);
            if (!File.Exists(file))
                return values;
            bool inSection = false;
            foreach (string line in File.ReadAllLines(file))
            {
                // Only a whole "[name]" line is a header: the [cbt] entries start with "[datastore]".
                if (line.Trim().StartsWith("[") && line.Trim().EndsWith("]"))
                    inSection = line.Trim().Equals("[" + section + "]", StringComparison.OrdinalIgnoreCase);
                else if (inSection && line.Contains("="))
                    values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
            return values;
        }

        /// <summary>
        /// Hyper-V: source is the set name, path the backup folder (the set's first line when
        /// empty). Each VM of the set ("name\b\bid\bsize" lines) gets a checkpoint, and vm_backup
        /// copies its disks into &lt;folder&gt;\&lt;name&gt;_&lt;id&gt;\: in full with its
        /// configuration in backup.ini, or only the changed blocks when backup.ini holds every
        /// disk's change tracking id and the host still has it. The INI is left there also as
        /// Hypervbackup.ini, the name the restore reads.
        /// </summary>
        private bool StartHyperVBackup(string path, string source, string termfile, string strAdmStatus, string sHyperVVersion)
        {
            try
            {
                string userName = CurrentUserName();
                List<string> lines = new List<string>();
                ReadBackupSetData(userName, source, lines);
                if (string.IsNullOrEmpty(path) && lines.Count > 0)
                    path = lines[0];
                List<string> machines = lines.Skip(3).Where(l => l.Contains("\b")).ToList();
                objUtil.Write_Trace("AdvMonitor.StartHyperVBackup: " + source + " (" + sHyperVVersion + ") " + machines.Count + " VM(s) to " + path);
                if (machines.Count == 0 || string.IsNullOrEmpty(path))
                    return false;
                bool allDone = true;
                foreach (string machine in machines)
                {
                    if (IsCancelled(termfile))
                        return false;
                    string[] fields = machine.Split(new char[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
                    string vmName = fields[0], vmId = fields[1].ToUpperInvariant();
                    string folder = path.TrimEnd('\\', '/') + "\\" + vmName + "_" + vmId;
                    string ini = folder + "\\backup.ini";
                    string error = string.Empty, snapshotName = string.Empty;
                    Util.CreateDirStructure(folder + "\\");
                    Hyperv.vmbackup.CreateSnapshot_list(vmName, ini, ref snapshotName);
                    Hashtable disks = new Hashtable();
                    Hyperv.vmbackup.GetVMMachinesvhdrecursive(vmName, vmId, ref disks);
                    Hyperv.BackupType type = Hyperv.BackupType.FULL;
                    foreach (string disk in disks.Keys)
                    {
                        string changeId = Hyperv.vmbackup.readini(ini, vmId, disk.Replace("\\", ""), ""), size = string.Empty, format = string.Empty;
                        bool unchanged = false;
                        long changed = 0;
                        Hyperv.vmbackup.GetVirtualHardDiskInfo_ForBackup(disk, ref size, ref format);
                        if (string.IsNullOrEmpty(changeId) || size.Length == 0 || !Hyperv.vmbackup.GetIncrementalChanges(disk, Convert.ToInt64(size), changeId, ref unchanged, ref changed))
                        {
                            type = Hyperv.BackupType.FULL;
                            break;
                        }
                        type = Hyperv.BackupType.INCREMENTAL;
                    }
                    // An incremental writes the changed blocks into the full backup's disks: the INI
                    // keeps naming the disks and configuration that backup holds.
                    if (type == Hyperv.BackupType.FULL)
                        Hyperv.vmbackup.WriteVmBackupIniInfo(vmName, vmId, ini, ref error);
                    new Hyperv.vmbackup().vm_backup(vmName, vmId, folder + "\\vhd\\", ref error, new List<string> { vmName + "\b\b" + vmId }, false, disks,
                        new Hyperv.HypervDiskData { snapshotId = snapshotName }, type, vmName);
                    bool done = string.IsNullOrEmpty(error) && Hyperv.vmbackup.readini(ini, vmId, "status", "") == "success";
                    if (done)
                        File.Copy(Native(ini), Native(folder + "\\Hypervbackup.ini"), true);
                    else
                        objUtil.Write_Trace("AdvMonitor.StartHyperVBackup: " + vmName + " failed: " + error);
                    allDone &= done;
                }
                return allDone;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AdvMonitor.StartHyperVBackup: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Disk image: source holds the image request's fields separated by '\b' (operation, image
        /// program, its arguments, image path, disk number, disk type, original image path, system
        /// image flag), sDeviceInfo the disk label or device id. The service's disk image job
        /// runs it.
        /// </summary>
        private bool StartDiskImageBackup(string source, string termfile, string strAdmStatus, string sDeviceInfo)
        {
            try
            {
                string[] fields = source.Split('\b');
                Array.Resize(ref fields, Math.Max(fields.Length, 8));
                string profileName = string.Empty;
                objUtil.ReadUserProfile(strLocalPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", ref profileName);
                objUtil.Write_Trace("AdvMonitor.StartDiskImageBackup: " + fields[0] + " " + fields[3]);
                return ServerOperationsManager.Instance.StartDiskImageBackup(string.Join("\r\n", fields) + "\r\n" + sDeviceInfo, CurrentUserName(), profileName);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AdvMonitor.StartDiskImageBackup: " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Office 365: source is the set name. A token is asked of the Graph helper
        /// (Package_graph\msgraph.exe), then each mailbox of the set is exported by the Office 365
        /// library into &lt;local path&gt;\&lt;mailbox&gt;\ as a numbered .ofl file, listed in that
        /// folder's backup.ini ([Backup] Filepath, Count) where the restore finds it. overwrite
        /// "1" starts the mailbox's backup anew.
        /// </summary>
        private bool StartOffice365Backup(string source, string termfile, string strAdmStatus, string overwrite)
        {
            try
            {
                string userName = CurrentUserName();
                List<string> mailboxes = new List<string>();
                Hashtable set = ReadBackupSetData(userName, source, mailboxes);
                string localPath = set["LocalPath"] as string;
                if (string.IsNullOrEmpty(localPath))
                    localPath = strLocalPath + IBCOMMON + "\\" + userName + "\\" + source;
                objUtil.Write_Trace("AdvMonitor.StartOffice365Backup: " + source + " " + mailboxes.Count + " mailbox(es) to " + localPath);
                string administrator = string.Empty;
                string token = GarviNix.AdvanceBackup.AdvanceBackupDataProvider.getToken(ref administrator);
                if (mailboxes.Count == 0 || string.IsNullOrEmpty(token))
                    return false;
                string tenant = File.ReadAllText(Native(strLocalPath + IBCOMMON + "\\tenant.txt")).Trim();
                office365lib.office365bkp library = new office365lib.office365bkp();
                string credentialPath = Path.GetDirectoryName(typeof(office365lib.office365bkp).Assembly.Location) + "\\officecred.txt";
                foreach (string mailbox in mailboxes)
                {
                    if (IsCancelled(termfile))
                        return false;
                    string folder = localPath.TrimEnd('\\') + "\\" + mailbox + "\\";
                    if (overwrite.Trim() == "1" && Directory.Exists(Native(folder)))
                        Util.ForceDeleteDirectory(folder);
                    Util.CreateDirStructure(folder);
                    string files = string.Empty, countText = string.Empty;
                    objUtil.ReadUserProfile(folder, "backup.ini", "Backup", "Filepath", ref files);
                    objUtil.ReadUserProfile(folder, "backup.ini", "Backup", "Count", ref countText);
                    int count;
                    int.TryParse(countText, out count);
                    string file = (count + 1).ToString("0000") + ".ofl";
                    library.Dobackup(administrator, mailbox, tenant, Native(folder + file), credentialPath);
                    objUtil.WriteUserProfile(folder, "backup.ini", "Backup", "Filepath", files + "#\\" + file);
                    objUtil.WriteUserProfile(folder, "backup.ini", "Backup", "Count", (count + 1).ToString());
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in AdvMonitor.StartOffice365Backup: " + ex.ToString());
                return false;
            }
        }

        #endregion

        #region Entire-machine backup

        /// <summary>
        /// The snapshot list the snapshot program left (globalpath.txt, "snapshot#letter" lines):
        /// the NTFS volumes, whose change journal can give an incremental, are returned (letter
        /// to snapshot); the other drives go to completeDrives, to be scanned in full.
        /// </summary>
        private Dictionary<string, string> GetVolumesFromGlobalPath(string applicationStartupPath, List<string> completeDrives)
        {
            Dictionary<string, string> volumes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, string> drive in Util.GetDrivesWithSnapshot(applicationStartupPath + "\\globalpath.txt"))
            {
                if (drive.Key.Length != 1)
                    continue;
                if ("NTFS".Equals(objUtil.GetDriveFormat(drive.Key)))
                    volumes[drive.Key] = drive.Value;
                else
                    completeDrives.Add(drive.Key);
            }
            return volumes;
        }

        /// <summary>
        /// Drops the '#'-separated excluded drives ("D:\#E:\") from a '#'-separated volume list.
        /// </summary>
        private string RemoveExcludedVolumes(string volumes, string drivesToExclude)
        {
            List<string> excluded = drivesToExclude.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries).Select(d => d.TrimEnd('\\').ToUpperInvariant()).ToList();
            IEnumerable<string> kept = volumes.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(v => !excluded.Contains(v.TrimEnd('\\').ToUpperInvariant()));
            string result = string.Join("", kept.Select(v => "#" + v));
            if (result.Length > 0 && !result.EndsWith("\\\\") && volumes.EndsWith("\\\\"))
                result = result.TrimEnd('\\') + "\\\\";
            return result;
        }

        /// <summary>
        /// Removes the excluded drives' partitions from the disk report.
        /// </summary>
        private void RemoveExcludedPartitionsFromXml(List<XmlElement> diskXmlelements, string drivesToExclude)
        {
            List<string> excluded = drivesToExclude.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries).Select(d => d.TrimEnd('\\').ToUpperInvariant()).ToList();
            foreach (XmlElement disk in diskXmlelements)
            {
                foreach (XmlElement partition in disk.GetElementsByTagName("Partition").Cast<XmlElement>().ToList())
                {
                    if (excluded.Contains(partition.GetAttribute("PartitionName").TrimEnd('\\').ToUpperInvariant()))
                        partition.ParentNode.RemoveChild(partition);
                }
            }
        }

        /// <summary>
        /// Runs the metadata helper (NtfsReaderSample.exe, beside the service's program) on the snapshot
        /// list; true when its status file says SUCCESS.
        /// </summary>
        private bool RunMetadataHelper(string applicationStartupPath, string embDataPath, string operation, string statusFile, string termfile)
        {
            string status = Native(embDataPath + statusFile);
            Util.CreateDirStructure(embDataPath);
            if (File.Exists(status))
                Util.DeleteFileEx(status);
            string arguments = "\"" + EntireMachineBackup.Instance.EMBdbPath + "\" \"" + applicationStartupPath.TrimEnd('\\') + "\" \"" + embDataPath.TrimEnd('\\') + "\" " + operation;
            objUtil.Write_SystemBkpRestrTrace("AdvMonitor: NtfsReaderSample " + arguments);
            RunHelper(Path.Combine(Path.GetDirectoryName(typeof(AdvMonitor).Assembly.Location), "NtfsReaderSample.exe"), arguments, termfile);
            return File.Exists(status) && File.ReadAllText(status).Trim() == "SUCCESS";
        }

        /// <summary>
        /// Checks the NTFS volumes' file tables (bitmaps) before an incremental; true when one of
        /// them could not be read, so the next update takes their paths from the database.
        /// </summary>
        private bool ProcessDrivesForBitmapError(string applicationStartupPath, string volparams, string termfile, string strAdmStatus, Util util, Dictionary<string, string> globalVolumes, string username, string sSessionlog)
        {
            if (globalVolumes.Count == 0)
                return false;
            bool ok = RunMetadataHelper(applicationStartupPath, EntireMachineBackup.Instance.EnumerationFolderPath, "PROCESSBITMAPERROR", "ntfsReaderProcessError.txt", termfile);
            util.Write_SystemBkpRestrTrace("AdvMonitor: ProcessDrivesForBitmapError: " + (ok ? "no bitmap error" : "bitmap error"));
            return !ok;
        }

        /// <summary>
        /// Incremental entire-machine backup of the NTFS volumes: the metadata database of the last
        /// backup is checked (ValidateDB) and updated from the snapshots' file tables (UPDATE, or
        /// UPDATENTFS after a bitmap error); the volumes are then handed to the backup as drives
        /// to enumerate. A database that can't be used makes it a full backup.
        /// </summary>
        private void IncrementalEMBBackup(string applicationStartupPath, string volparams, string termfile, string strAdmStatus, Util util, Dictionary<string, string> globalVolumes, string username, bool isOnlineBackup, string sSessionlog, bool previousBitMapError)
        {
            try
            {
                bool updated = ValidateDB() && RunMetadataHelper(applicationStartupPath, EntireMachineBackup.Instance.EnumerationFolderPath,
                    previousBitMapError ? "UPDATENTFS" : "UPDATE", "ntfsReaderSync.txt", termfile);
                if (updated)
                {
                    foreach (KeyValuePair<string, string> volume in globalVolumes)
                        EntireMachineBackup.Instance.AddDrive(new EntireMachineBackupDriveInfo() { Drive = volume.Key, SnapshotPath = volume.Value, EnumerationCompleteStatus = EnumerationStatus.NotCompleted });
                    EntireMachineBackup.Instance.isEmptyBackupSet = false;
                }
                else
                {
                    util.Write_SystemBkpRestrTrace("AdvMonitor: metadata database not usable, going for full backup");
                    util.Write_Log(sSessionlog, "Entire Machine Backup: metadata of the last backup could not be used, a full backup follows", 1);
                    EntireMachineBackup.Instance.OperationType = EntireMachineBackupType.Full;
                    EntireMachineBackup.Instance.SetBackupCountForCurrentBackup(username, isOnlineBackup, 0, true);
                    DeleteDBFile(EntireMachineBackup.Instance.EMBdbZipPath, EntireMachineBackup.Instance.EMBdbPath, Path.GetDirectoryName(Native(EntireMachineBackup.Instance.EMBdbZipPath)));
                }
            }
            catch (Exception ex)
            {
                util.Write_SystemBkpRestrTrace("Error in AdvMonitor.IncrementalEMBBackup: " + ex.ToString());
            }
            finally
            {
                EntireMachineBackup.Instance.emptyBkpsetEvent.Set();
            }
        }

        /// <summary>
        /// Removes the metadata archive and database, so the full backup builds them anew.
        /// </summary>
        private void DeleteDBFile(string zipPath, string dbPath, string folder)
        {
            foreach (string file in new string[] { zipPath, dbPath, dbPath + "_NTFS", dbPath + "_FAT" })
            {
                if (File.Exists(Native(file)))
                    Util.DeleteFileEx(file);
            }
            objUtil.Write_SystemBkpRestrTrace("AdvMonitor: metadata database removed from " + folder);
        }

        #endregion
    }
}
