using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using GarviNix.AppResource;
using GarviNix.TCP;

namespace GarviNix.Utility
{
    /// <summary>
    /// Account state kept in the settings, the schedule file, calls to the product's web
    /// server, and the engine's file lists for open files and no-mirror sets.
    /// </summary>
    public partial class Util
    {
        #region Account state

        /// <summary>
        /// status gets the account error the login stored (AccErr: "C" cancelled, "E" expired,
        /// "M" maintenance); true for a cancelled or expired account.
        /// </summary>
        public bool CheckForCancelAccount(string userName, string password, ref string status)
        {
            string accErr = string.Empty;
            ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AccErr", ref accErr);
            status = accErr;
            return accErr == "C" || accErr == "E";
        }

        /// <summary>
        /// Whether the account's plan or type is mobile only.
        /// </summary>
        public bool CheckforMobileOnlyAcc(string userName)
        {
            string plan = string.Empty, type = string.Empty;
            ReadUserServerProfile(userName, "PLAN", ref plan);
            ReadUserServerProfile(userName, "ACCTYPE", ref type);
            return plan.Replace(" ", string.Empty).Equals("MOBILEONLY", StringComparison.OrdinalIgnoreCase)
                || type.Replace(" ", string.Empty).Equals("MOBILEONLY", StringComparison.OrdinalIgnoreCase);
        }

        public bool IsOptimizedDB(string userName)
        {
            string value = string.Empty;
            ReadUserServerProfile(userName, "IsOptimizedDB", ref value);
            return value == "1";
        }

        public bool IsSyncEnabled(string userName)
        {
            string value = string.Empty;
            ReadUserProfile(AccountFolder(userName), IBWINSERVERINI, "Sync", "SyncEnabled", ref value);
            return value == "1";
        }

        /// <summary>
        /// The fast restore search needs the optimized database and a status reply that says so
        /// ("fast_search" attribute 1); very large databases (above 4 GB) are searched on the
        /// server.
        /// </summary>
        public bool IsFastRestoreSearchSupported(string userName, string statusReply, long dbSize)
        {
            return IsOptimizedDB(userName) && GetAttributeValue("fast_search=\"", statusReply ?? string.Empty) != "0" && dbSize < 4L * 1024 * 1024 * 1024;
        }

        /// <summary>
        /// Settings the remote management locked for the account: the lock string the console
        /// sends (IBCOMMON\&lt;user&gt;\adminall, one '0'/'1' a setting); all unlocked without one.
        /// </summary>
        public string GetRemoteManageLockSettings(string userName)
        {
            string value = string.Empty;
            Read_File(APPDATA_PATH + IBCOMMON + "\\" + userName + "\\", "adminall", ref value);
            value = value.Trim();
            return string.IsNullOrEmpty(value) ? new string('0', 40) : value;
        }

        /// <summary>
        /// Requests for the local-database upload: key (e.g. "RecalculateListing") gets value,
        /// with bEnabled as "1"/"0" beside it.
        /// </summary>
        public bool SetRestLdbIniUploadListing(string key, string value, bool bEnabled)
        {
            bool ok = WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, "LDBUploadListing", key, value);
            return ok & WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, "LDBUploadListing", key + "_Enabled", bEnabled ? "1" : "0");
        }

        public int GetCPUThrottleValue()
        {
            string value = string.Empty;
            ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CPUTHROTTLE", ref value);
            int percent;
            return int.TryParse(value, out percent) && percent > 0 && percent <= 100 ? percent : 100;
        }

        /// <summary>
        /// Time of the last backup (Unix seconds, LASTBACKUPTIME) and whether it failed
        /// (LastBackupStatus other than success "1").
        /// </summary>
        public void GetLastBackupStatus(string userName, ref decimal lastBackupTime, ref bool isFailure)
        {
            string time = string.Empty, status = string.Empty;
            ReadUserServerProfile(userName, "LASTBACKUPTIME", ref time);
            ReadUserServerProfile(userName, "LastBackupStatus", ref status);
            decimal value;
            lastBackupTime = decimal.TryParse(time, NumberStyles.Number, CultureInfo.InvariantCulture, out value) ? value : 0;
            isFailure = !string.IsNullOrEmpty(status) && !status.StartsWith("1");
        }

        /// <summary>
        /// The last backup's status as the remote management shows it: "status_time".
        /// </summary>
        public string LastBackuStatus(string userName, bool bWebsock)
        {
            decimal time = 0;
            bool failure = false;
            GetLastBackupStatus(userName, ref time, ref failure);
            return (time == 0 ? "0" : failure ? "2" : "1") + "_" + time.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Older versions kept the continuous-protection switch in the common settings; it moves
        /// into the account's settings.
        /// </summary>
        public void UpdateCDPBackwardCompatability(string userName)
        {
            string own = string.Empty, old = string.Empty;
            if (!ReadUserServerProfile(userName, "CDP", ref own) && ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDP", ref old))
            {
                WriteUserServerProfile("CDP", old, userName);
            }
        }

        #endregion

        #region Stop times

        public string GetBackupStopTime(BackupStopTimeCategory category)
        {
            string value = string.Empty;
            ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BackupStop_" + category, ref value);
            return value;
        }

        /// <summary>
        /// Stores until when backups of the category stay stopped (Unix seconds).
        /// </summary>
        public bool UpdateStopAllBackupTime(BackupStopTimeCategory category, string untilSeconds)
        {
            return WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BackupStop_" + category, untilSeconds);
        }

        /// <summary>
        /// Whether the stop time of the category has passed.
        /// </summary>
        public bool IsBackupStopExpired(BackupStopTimeCategory category)
        {
            DateTime? until = LongtoDatetime(GetBackupStopTime(category));
            return until == null || until.Value <= DateTime.Now;
        }

        #endregion

        #region Schedule file

        private static string ScheduleFileName()
        {
            string name = ResourceDictionary.Resources.GetResource(RKeys.SCHDATAFILE);
            return string.IsNullOrEmpty(name) ? "schdata.xml" : name;
        }

        private string ScheduleFilePath
        {
            get { return NativePath(APPDATA_PATH + IBCOMMON + "\\" + ScheduleFileName()); }
        }

        private List<string> ReadScheduleLines()
        {
            string text = null;
            if (!Read_File(APPDATA_PATH + IBCOMMON + "\\", ScheduleFileName(), Encoding.Unicode, ref text))
            {
                return new List<string>();
            }
            return text.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).ToList();
        }

        /// <summary>
        /// Reads one schedule record ("&lt;item recno=.. bksetname=.. nxttrftime=.. .../&gt;").
        /// </summary>
        public static void LoadSchedulerStructure(string line, ref GlobalType.Scheduledval record)
        {
            Func<string, string> get = name => GetAttributeValue(name + "=\"", line ?? string.Empty);
            record.recordno = get("recno");
            record.BackupsetName = get("bksetname");
            record.Nexttransfer = get("nxttrftime");
            record.Actualtransfer = get("schtime");
            record.destination = get("dstpath");
            record.EncOption = get("encopt");
            record.Mirroring = get("mirropt");
            record.mailnoti = get("mailnoti");
            record.Mailto = get("email");
            record.username = get("uname");
            // The days of a schedule: the client writes them as Frequency; the tray, the client's
            // list and the remote management read them as ScheduledForDay.
            record.Frequency = get("freq");
            record.ScheduledForDay = record.Frequency;
            record.CuttOffTime = get("cutoff");
            record.ProfileUser = get("ProfileUser");
            record.Drive = get("Drive");
            record.Type = get("type");
        }

        public void LoadToSchedulerStruct(string line, ref GlobalType.Scheduledval record)
        {
            LoadSchedulerStructure(line, ref record);
        }

        /// <summary>
        /// The schedule record as the item line LoadSchedulerStructure reads.
        /// </summary>
        public static void BuildRemoteManageXMLOutput(GlobalType.Scheduledval record, ref string xml)
        {
            Func<string, string> v = s => xmlCharConversion(s ?? string.Empty, false);
            xml = "<item recno=\"" + v(record.recordno) + "\" bksetname=\"" + v(record.BackupsetName) + "\" nxttrftime=\"" + v(record.Nexttransfer)
                + "\" schtime=\"" + v(record.Actualtransfer) + "\" dstpath=\"" + v(record.destination) + "\" encopt=\"" + v(record.EncOption)
                + "\" mirropt=\"" + v(record.Mirroring) + "\" mailnoti=\"" + v(record.mailnoti) + "\" email=\"" + v(record.Mailto)
                + "\" uname=\"" + v(record.username) + "\" freq=\"" + v(string.IsNullOrEmpty(record.Frequency) ? record.ScheduledForDay : record.Frequency) + "\" cutoff=\"" + v(record.CuttOffTime)
                + "\" ProfileUser=\"" + v(record.ProfileUser) + "\" Drive=\"" + v(record.Drive) + "\"/>";
        }

        private List<GlobalType.Scheduledval> ReadScheduleRecords()
        {
            List<GlobalType.Scheduledval> records = new List<GlobalType.Scheduledval>();
            foreach (string line in ReadScheduleLines().Where(l => l.TrimStart().StartsWith("<item")))
            {
                GlobalType.Scheduledval record = new GlobalType.Scheduledval();
                LoadSchedulerStructure(line, ref record);
                records.Add(record);
            }
            return records;
        }

        /// <summary>
        /// The earliest next run among the account's scheduled sets (only those named in sets,
        /// when given), as stored; "" without one.
        /// </summary>
        public string GetNextScheduleTime(string userName, Util profileUtil, List<string> sets = null)
        {
            string best = string.Empty;
            long bestValue = long.MaxValue;
            foreach (GlobalType.Scheduledval record in (profileUtil ?? this).ReadScheduleRecords())
            {
                if (!string.Equals(record.username, userName, StringComparison.OrdinalIgnoreCase) || string.IsNullOrEmpty(record.Nexttransfer)
                    || (sets != null && !sets.Contains(record.BackupsetName)))
                {
                    continue;
                }
                long value;
                DateTime date;
                if (!long.TryParse(record.Nexttransfer, out value))
                {
                    value = DateTime.TryParse(record.Nexttransfer, CultureInfo.InvariantCulture, DateTimeStyles.None, out date) ? DatetimeToLong(date) : long.MaxValue - 1;
                }
                if (value < bestValue)
                {
                    bestValue = value;
                    best = record.Nexttransfer;
                }
            }
            return best;
        }

        /// <summary>
        /// Text of "&lt;tag&gt;...&lt;/tag&gt;" in the file; "" when absent.
        /// </summary>
        public string CustomXMLReadTagValue(string folder, string fileName, string tag)
        {
            string text = string.Empty;
            if (!Read_File(folder, fileName, ref text))
            {
                return string.Empty;
            }
            Match m = Regex.Match(text, "<" + Regex.Escape(tag) + ">(.*?)</" + Regex.Escape(tag) + ">", RegexOptions.Singleline);
            return m.Success ? m.Groups[1].Value : string.Empty;
        }

        /// <summary>
        /// Sets the schedule file's run status and current record ("" leaves the record).
        /// </summary>
        public bool ChangeSchFileData(string status, string currentRecord)
        {
            List<string> lines = ReadScheduleLines().Where(l => !l.StartsWith("<status>") && (string.IsNullOrEmpty(currentRecord) || !l.StartsWith("<cur_rec>"))).ToList();
            lines.Insert(0, "<status>" + status + "</status>");
            if (!string.IsNullOrEmpty(currentRecord))
            {
                lines.Insert(1, "<cur_rec>" + currentRecord + "</cur_rec>");
            }
            return WriteFile(APPDATA_PATH + IBCOMMON + "\\", ScheduleFileName(), string.Join("\r\n", lines) + "\r\n", Encoding.Unicode, false);
        }

        public bool IsSchDataAvailable(string userName)
        {
            return ReadScheduleRecords().Any(r => string.Equals(r.username, userName, StringComparison.OrdinalIgnoreCase) && !string.IsNullOrEmpty(r.Frequency));
        }

        /// <summary>
        /// Backup set of the schedule record now running (cur_rec); "" when none runs.
        /// </summary>
        public string GetCurrentScheduledBackupSetName()
        {
            string current = CustomXMLReadTagValue(APPDATA_PATH + IBCOMMON + "\\", ScheduleFileName(), "cur_rec");
            return ReadScheduleRecords().Where(r => r.recordno == current).Select(r => r.BackupsetName).FirstOrDefault() ?? string.Empty;
        }

        private void RemoveScheduleEntries(string backupSetName, string userName)
        {
            List<string> lines = ReadScheduleLines();
            List<string> kept = lines.Where(l => !(l.TrimStart().StartsWith("<item")
                && GetAttributeValue("bksetname=\"", l) == backupSetName
                && string.Equals(GetAttributeValue("uname=\"", l), userName, StringComparison.OrdinalIgnoreCase))).ToList();
            if (kept.Count != lines.Count)
            {
                WriteFile(APPDATA_PATH + IBCOMMON + "\\", ScheduleFileName(), string.Join("\r\n", kept) + "\r\n", Encoding.Unicode, false);
            }
        }

        #endregion

        #region Local trees and state files

        /// <summary>
        /// Children of a folder of the account's local backup, one per line, folders ending in
        /// "/".
        /// </summary>
        public string GetRemoteTreeLocalBackupChilds(string userName, string profileName, string childPath)
        {
            try
            {
                string folder = NativePath(GetPortablePath(APPDATA_PATH, BackupSetType.LocalBackup) + userName + "\\" + GetDeviceInfo(userName).ServerRoot + "\\" + ConvertToWinPath(childPath ?? string.Empty).Trim('\\'));
                if (!Directory.Exists(folder))
                {
                    return string.Empty;
                }
                DirectoryInfo dir = new DirectoryInfo(folder);
                return string.Join("\n", dir.GetDirectories().Select(d => d.Name + "/").Concat(dir.GetFiles().Select(f => f.Name)));
            }
            catch (Exception ex)
            {
                Write_Trace("Error in GetRemoteTreeLocalBackupChilds: " + ex.Message);
                return string.Empty;
            }
        }

        /// <summary>
        /// Sets an attribute on the root element of a state XML file (created when missing).
        /// </summary>
        public bool AddAttributeToStateXml(string value, string attribute, string stateFile)
        {
            try
            {
                string file = NativePath(stateFile);
                XElement root = File.Exists(file) ? XElement.Load(file) : new XElement("state");
                root.SetAttributeValue(attribute, value);
                EnsureFolder(file);
                root.Save(file);
                return true;
            }
            catch (Exception ex)
            {
                Write_Trace("Error in AddAttributeToStateXml: " + ex.Message);
                return false;
            }
        }

        #endregion

        #region Web server calls

        /// <summary>
        /// Posts form fields to a script of the product's web server (ServerName, CGIPath of the
        /// resources) and returns the reply; null when the call fails.
        /// </summary>
        private string PostToServer(string script, NameValueCollection fields)
        {
            try
            {
                string server = ResourceDictionary.Resources.GetResource("ServerName");
                string cgiPath = ResourceDictionary.Resources.GetResource("CGIPath");
                string url = (server.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? server : "https://" + server).TrimEnd('/')
                    + "/" + (cgiPath ?? string.Empty).Trim('/') + (string.IsNullOrEmpty(cgiPath) ? string.Empty : "/") + script;
                using (WebClient client = new WebClient())
                {
                    if (!GetProxyStatus())
                    {
                        client.Proxy = null;
                    }
                    return Encoding.UTF8.GetString(client.UploadValues(url, "POST", fields));
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Call to " + script + " failed: " + ex.Message);
                return null;
            }
        }

        /// <summary>
        /// Reports this computer's operating system and program version for the account.
        /// </summary>
        public bool SendOSInfoScriptCall(string userName, string password, string compName, bool bInstall, bool bUpdateVersion)
        {
            string reply = PostToServer("update_osinfo", new NameValueCollection
            {
                { "uid", userName }, { "pwd", password }, { "nick_name", compName }, { "os", GetOperatingSystem() },
                { "version", GetAppVersion() }, { "install", bInstall ? "1" : "0" }, { "uuid", GetUUID(true) }
            });
            return reply != null && GetAttributeValue("message=\"", reply) != "ERROR";
        }

        /// <summary>
        /// Tells the server that local backup is in use on this computer.
        /// </summary>
        public bool ActivateLocalScripCall(string userName, string password, string compName, bool bActivate)
        {
            string reply = PostToServer("activate_local", new NameValueCollection
            {
                { "uid", userName }, { "pwd", password }, { "nick_name", compName }, { "activate", bActivate ? "1" : "0" }
            });
            return reply != null && GetAttributeValue("message=\"", reply) != "ERROR";
        }

        /// <summary>
        /// Asks the server for the current program version; true (with its download link in
        /// link) when it is newer than this one. bSilent skips the trace of the answer.
        /// </summary>
        public bool CheckForNewVersion(bool bSilent, ref string link)
        {
            string reply = PostToServer("check_version", new NameValueCollection { { "version", GetAppVersion() }, { "app", ProductName } });
            if (string.IsNullOrEmpty(reply))
            {
                return false;
            }
            string latest = GetAttributeValue("version=\"", reply);
            Version current, available;
            if (!bSilent)
            {
                Write_Trace("Version check: " + latest);
            }
            if (Version.TryParse(latest, out available) && Version.TryParse(GetAppVersion(), out current) && available > current)
            {
                link = GetAttributeValue("link=\"", reply);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Sends the error report form (e-mail, phone, subject, message) for the account.
        /// </summary>
        public bool SendErrorReport(string userName, string email, string phone, string subject, string message)
        {
            string reply = PostToServer("error_report", new NameValueCollection
            {
                { "uid", userName }, { "email", email }, { "phone", phone }, { "subject", subject }, { "message", message },
                { "os", GetOperatingSystem() }, { "version", GetAppVersion() }
            });
            return reply != null;
        }

        /// <summary>
        /// Measures the upload speed with a 1 MB post and keeps it (bytes per second) as
        /// UPLOADRATE.
        /// </summary>
        public void CalculateUploadRate()
        {
            byte[] data = new byte[1024 * 1024];
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            string reply = PostToServer("upload_rate", new NameValueCollection { { "data", Convert.ToBase64String(data) } });
            watch.Stop();
            if (reply != null && watch.Elapsed.TotalSeconds > 0)
            {
                WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UPLOADRATE", ((long)(data.Length / watch.Elapsed.TotalSeconds)).ToString());
            }
        }

        /// <summary>
        /// Asks the server to create a remote folder (and to rename oldName to newName when both
        /// are given) for the account.
        /// </summary>
        public bool ExecuteCGIForRemDirAndRename(string userName, string password, bool bProxy, string remotePath, string oldName, string newName, string appDataPath, string exePath, bool bCreate)
        {
            string reply = PostToServer(bCreate ? "create_directory" : "rename", new NameValueCollection
            {
                { "uid", userName }, { "pwd", password }, { "path", ConvertToUnixPath(remotePath) }, { "old", oldName }, { "new", newName }
            });
            return reply != null && GetAttributeValue("message=\"", reply) != "ERROR";
        }

        /// <summary>
        /// Whether the remote folder still needs creating in this session (remembered in
        /// HSH_REMOTE_DIR_CREATION).
        /// </summary>
        public bool InsertCreateDirHash(EVSGlobals objGlobal, string remotePath)
        {
            if (objGlobal.HSH_REMOTE_DIR_CREATION.ContainsKey(remotePath))
            {
                return false;
            }
            objGlobal.HSH_REMOTE_DIR_CREATION.Add(remotePath, true);
            return true;
        }

        #endregion

        #region Engine file lists

        private static List<string> ReadList(string path)
        {
            string local = NativePath(path);
            if (!File.Exists(local))
            {
                return new List<string>();
            }
            return File.ReadAllLines(local).Select(l => l.Trim()).Where(l => l.Length > 0).ToList();
        }

        /// <summary>
        /// Copy path in the temporary folder for a source file: the drive letter becomes a folder
        /// ("C:\a\b.txt" gives "&lt;temp&gt;\C\a\b.txt").
        /// </summary>
        private static string TempCopyPath(string tempFolder, string source)
        {
            string relative = source.Replace(":", string.Empty).TrimStart('\\', '/');
            return tempFolder.TrimEnd('\\') + "\\" + relative;
        }

        /// <summary>
        /// Removes the copies that the last open-file run put in the temporary folder.
        /// </summary>
        public void DeleteFilesFromVSSTemp(string vssTemp, string dumpFolder, string filesFrom)
        {
            foreach (string source in ReadList(dumpFolder + filesFrom))
            {
                DeleteFileEx(TempCopyPath(vssTemp, source));
            }
        }

        /// <summary>
        /// Copies the listed open files (dumpFolder + filesFrom) to the engine's temporary folder,
        /// so the engine reads copies; sourcePath gets the new list (one copy path per line) and
        /// fileExists whether any file was copied.
        /// </summary>
        public bool MoveFilesToVSSTemp(EVSGlobals objGlobal, ref GlobalType.ENGINE objEngine, string dumpFolder, string filesFrom, out string sourcePath, out bool fileExists)
        {
            sourcePath = string.Empty;
            fileExists = false;
            bool allCopied = true;
            StringBuilder list = new StringBuilder();
            foreach (string source in ReadList(dumpFolder + filesFrom))
            {
                try
                {
                    string copy = TempCopyPath(objEngine.sVSSTemp, source);
                    EnsureFolder(NativePath(copy));
                    using (FileStream input = new FileStream(LongPath(source), FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    using (FileStream output = new FileStream(NativePath(copy), FileMode.Create, FileAccess.Write))
                    {
                        input.CopyTo(output);
                    }
                    list.AppendLine(copy);
                    fileExists = true;
                    objGlobal.TotalFileCnt_Open++;
                }
                catch (Exception ex)
                {
                    allCopied = false;
                    Write_Trace("Open file could not be copied: " + source + " : " + ex.Message);
                }
            }
            sourcePath = list.ToString();
            return allCopied;
        }

        /// <summary>
        /// Points the listed open files at the drive's snapshot (from the snapshot program's
        /// list): sourcePath gets the list relative to the drive, destinationPath the snapshot
        /// root and driveName the drive. Without a snapshot the files are copied as in
        /// MoveFilesToVSSTemp.
        /// </summary>
        public bool UpdateOpenFilePathToCopyPath(EVSGlobals objGlobal, ref GlobalType.ENGINE objEngine, string dumpFolder, string filesFrom, out string sourcePath, out bool fileExists, out string destinationPath, out string driveName)
        {
            destinationPath = string.Empty;
            driveName = string.Empty;
            List<string> files = ReadList(dumpFolder + filesFrom);
            Dictionary<string, string> snapshots = GetDrivesWithSnapshot(EXEPATH.TrimEnd('\\') + "\\globalpath.txt");
            string first = files.FirstOrDefault() ?? string.Empty;
            string drive = first.Length > 1 && first[1] == ':' ? first.Substring(0, 2) : string.Empty;
            string snapshot;
            if (drive.Length > 0 && (snapshots.TryGetValue(drive, out snapshot) || snapshots.TryGetValue(drive + "\\", out snapshot)))
            {
                driveName = drive;
                destinationPath = snapshot;
                sourcePath = string.Join(Environment.NewLine, files.Select(f => f.Length > 2 && f.StartsWith(drive, StringComparison.OrdinalIgnoreCase) ? f.Substring(2) : f));
                fileExists = files.Count > 0;
                return true;
            }
            return MoveFilesToVSSTemp(objGlobal, ref objEngine, dumpFolder, filesFrom, out sourcePath, out fileExists);
        }

        /// <summary>
        /// Source folder of a no-mirror (or mapped drive) file list (HSH_SRC_NO_MIRROR):
        /// noMirrorSrc the folder, nMirrorSrc the same without its drive.
        /// </summary>
        public void RetrieveNoMirrorSrc(EVSGlobals objGlobal, string filesFrom, bool bMappedDrive, ref string noMirrorSrc, ref string nMirrorSrc)
        {
            object value = objGlobal.HSH_SRC_NO_MIRROR[filesFrom];
            if (value == null)
            {
                return;
            }
            noMirrorSrc = value.ToString();
            string folder = noMirrorSrc.TrimEnd('\\');
            nMirrorSrc = folder.Length > 1 && folder[1] == ':' ? folder.Substring(2) : folder.TrimStart('\\');
        }

        /// <summary>
        /// Fills the operation parameters of a scheduled or service-run job from the schedule
        /// record and the account: credentials, key, paths and the file list fileListName.
        /// </summary>
        public bool ReadUserDetails(string calledFrom, string fileListName, GlobalType.Scheduledval record, bool bBackup, string opType, int retryCount, bool bProxy, bool bLocal, string cutoffTime, ref GlobalType.StructParams param)
        {
            try
            {
                string pvtKey = string.Empty;
                GetPvtKey(record.username, ref pvtKey);
                string session = string.Empty;
                CreateTimeStampFile(ref session);
                param.sUsername = record.username;
                // A schedule record carries no password: the account's stored one (as the
                // service's sign-in reads it).
                string password = record.Password;
                if (string.IsNullOrEmpty(password) && Read_File(APPDATA_PATH + IBCOMMON + "\\" + record.username + "\\", record.username + ".txt", ref password))
                    password = DecryptPwd(password);
                param.sPassword = password;
                param.sPvtKey = string.IsNullOrEmpty(pvtKey) ? "DEFAULTACCOUNT" : pvtKey;
                param.sOpType = opType;
                param.sDestination = record.destination;
                param.sFilesFrom = fileListName;
                param.sCalledFrom = calledFrom;
                param.nRetryCnt = retryCount;
                param.bProxy = bProxy && GetProxyStatus();
                param.bIsLocalBackup = bLocal;
                param.sCuttoffTime = cutoffTime;
                param.bNoMirrorTrf = record.Mirroring == "0";
                param.sAppDataPath = APPDATA_PATH;
                param.sExePath = EXEPATH;
                param.sSessionFile = session;
                param.sProfileUser = ProfileUser;
                param.sPortNum = "443";
                param.deviceId = GetDeviceId(record.username, true);
                return !string.IsNullOrEmpty(param.sUsername);
            }
            catch (Exception ex)
            {
                Write_Trace("Error in ReadUserDetails: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Online backup destination in the account (its only caller is the window's online
        /// backup, UElmeRa): the account's root, or the folder a no-mirror backup goes to.
        /// </summary>
        public string BuildBackupDestination(string userName, bool bRsync, ref string encryption, string compName, string noMirrorPath)
        {
            return string.IsNullOrEmpty(noMirrorPath) ? "/" : noMirrorPath;
        }

        /// <summary>
        /// Kind of run by the engine's operation name: backup, restore, schbackup, schrestore;
        /// any other name is None.
        /// </summary>
        public static OpType GetOpType(ref GlobalType.ENGINE objEngine)
        {
            switch ((objEngine.OpName ?? string.Empty).ToLowerInvariant())
            {
                case "backup":
                    return OpType.InteractiveBackup;
                case "restore":
                    return OpType.InteractiveRestore;
                case "schbackup":
                    return OpType.ScheduleBackup;
                case "schrestore":
                    return OpType.ScheduleRestore;
                default:
                    return OpType.None;
            }
        }

        /// <summary>
        /// Progress kind of the engine's operation: local backup, restore or (online) backup.
        /// </summary>
        public static ProgressType GetProgressType(ref GlobalType.ENGINE objEngine)
        {
            if (string.Equals(objEngine.opType, "restore", StringComparison.OrdinalIgnoreCase))
            {
                return ProgressType.RESTORE;
            }
            return objEngine.bIsLocalBackup ? ProgressType.LOCALBACKUP : ProgressType.BACKUP;
        }

        #endregion
    }
}
