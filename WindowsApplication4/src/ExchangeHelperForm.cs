using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Net;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace WindowsApplication4
{
    public class ExchangeHelperForm : Form
    {
#if WIN32_NATIVE
        [DllImport("ExchangeAPI64.dll", EntryPoint = "DoEdbBackup")]
        static extern bool DoEdbBackup(long Handle, [MarshalAs(UnmanagedType.LPWStr)] string Edbpath, string backuppath, bool vssbackup);
        [DllImport("ExchangeAPI64.dll", EntryPoint = "DoLogBackup")]
        static extern bool DoLogBackup(string backuppath, string logpath, string database, bool vssbackup);
        [DllImport("ExchangeAPI64.dll", EntryPoint = "DoCheckFileBackup")]
        static extern bool DoCheckFileBackup(char[] logpath, char[] bkpath,char[] chkprefix, int version);
        [DllImport("ExchangeRestore64.dll", EntryPoint = "RestoreEDBFile")]
        static extern bool RestoreEDBFile(long Handle, string cEdbFilePath, string database, string cBackupINIPath, int g_nVersion, bool vssbackup);
        [DllImport("ExchangeRestore64.dll", EntryPoint = "Exchange2010LogfileRestore")]
        static extern bool Exchange2010LogfileRestore(string logfile, string database, string cBkpINIFilePath, bool vssbackup);
        [DllImport("ExchangeAPI64.dll", EntryPoint = "Filexists")]
        static extern bool Filexists(string pzPath);
        [DllImport("ExchangeAPI64.dll", EntryPoint = "Directoryexists")]
        static extern bool Directoryexists(string pzpath);
        [DllImport("kernel32.dll", CharSet = CharSet.Auto)]
        public static extern int GetShortPathName([MarshalAs(UnmanagedType.LPTStr)] string path, [MarshalAs(UnmanagedType.LPTStr)] StringBuilder shortPath, int shortPathLength);
        [DllImport("kernel32.dll")]
        static extern bool CopyFile(string lpExistingFileName, string lpNewFileName, bool bFailIfExists);
        [DllImport("kernel32.dll")]
        static extern long WritePrivateProfileString(string section, string key, string val, string filePath);
        [DllImport("kernel32.dll")]
        static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath); 
#endif

        /// <summary>
        /// Kills only the first process found under each name. An empty array makes the index
        /// throw, which is caught, so a missing process is not an error.
        /// </summary>
        public void kill_diskshadow()
        {
            try
            {
                Process[] proc;
                proc = Process.GetProcessesByName("diskshadow");
                if (proc[0] != null)
                {
                    proc[0].Kill();
                }
            }
            catch (Exception ex)
            {
            }
            try
            {
                Process[] proc;
                proc = Process.GetProcessesByName("diskshadow.exe");
                if (proc[0] != null)
                {
                    proc[0].Kill();
                }
            }
            catch (Exception ex)
            {
            }
        }

        ArrayList arr_Exposedisk = new ArrayList();
        ArrayList volumes = new ArrayList();
        Hashtable datainfo = new Hashtable();
        ArrayList mountdb = new ArrayList();
        string Applocation = "";
        string logprefix = "";
        string dynamic_path = "";
        Dictionary<string, long> MailBoxSizeList = new Dictionary<string, long>();
        System.Management.Automation.Runspaces.RunspaceConfiguration rsconfig_cluster;
        System.Management.Automation.Runspaces.Runspace runSpace_cluster;
        long AllMailBoxSizes = 0;
        long TotalTransferedBytes = 0;
        long tempBytes = 0;
        int fileCount = 0;
        int TotalFileCount = 0;
        
        const string esebcli2Dll = "esebcli2.dll";
        const string eseutilExe = "eseutil.exe";

        private System.ComponentModel.IContainer components = null;

        public string tempdirname = "";

        private static System.Threading.Mutex instanceMutex;

        /// <summary>
        /// The command line picks one mode per recognized argument: "0" lists databases, "1" backs
        /// up, "3" restores, "4" lists mailboxes, "InitiateBkRs" grants the export role,
        /// "ClusterRestore" imports a PST, "ClusterBackup" exports mailboxes. Modes "1", "3",
        /// "ClusterRestore" and "ClusterBackup" read their paths from arguments 2 and 3. The
        /// process exits after the loop.
        /// </summary>
        public ExchangeHelperForm()
        {
            try
            {
                var guid = "c0a76b5a-12ab-45c5-b9d9-d693faa6e7b9";
                //get collection of commandLine arguments
                String[] cmdLine = System.Environment.GetCommandLineArgs();

                //checking if another instance is already running
                System.Threading.Mutex mutex = new System.Threading.Mutex(false, "Global\\" + guid);
                instanceMutex = mutex;
                {
                    //If currently another instance of this process running, then exit
                    if (!mutex.WaitOne(0, false))
                    {
                        Environment.Exit(0); //Terminate current instance
                    }
                }
                Applocation = Application.StartupPath;

                // The first line of IBLocalAppPath.txt replaces the startup folder as the base for
                // IBCOMMON and the ini files.
                if (File.Exists(Application.StartupPath + "\\IBLocalAppPath.txt"))
                {

                    using (StreamReader objReader = new StreamReader(Application.StartupPath + "\\IBLocalAppPath.txt"))
                    {
                        string sLine = objReader.ReadLine();
                        objReader.Close();
                        Applocation = sLine;
                    }
                }

                foreach (String val in cmdLine)
                {
                    if (val == "0")
                    {
                        Fillexchangetreeview();
                    }
                    if (val == "1")
                    {
                        String user_file_path = "";
                        String Backup_path = "";
                        if (cmdLine[2].ToString() != "")
                        {
                            user_file_path = cmdLine[2].ToString();
                        }
                        if (cmdLine[3].ToString() != "")
                        {
                            Backup_path = cmdLine[3].ToString();
                        }
                        ExchangeDatabaseBackup(user_file_path, Backup_path);
                    }
                    if (val == "3")
                    {
                        String user_file_path = "";
                        String Backup_path = "";
                        if (cmdLine[2].ToString() != "")
                        {
                            user_file_path = cmdLine[2].ToString();
                        }
                        if (cmdLine[3].ToString() != "")
                        {
                            Backup_path = cmdLine[3].ToString();
                        }
                        ExchangeRestore(user_file_path, Backup_path);
                        deletefiles();
                    }
                    if (val == "4")
                    {
                        FillMailboxfortree();
                    }

                    if (val == "InitiateBkRs")
                    {
                        runspace();
                        BackupclusterMailbox();
                    }
                    if (val == "ClusterRestore")
                    {
                        try
                        {
                            // The request name comes from the clock ticks, so repeated runs get
                            // distinct request names.
                            string guidMailFile = "ID" + DateTime.Now.Ticks.ToString();
                            string[] mailRestorecommandLine = System.Environment.GetCommandLineArgs();
                            runspace();
                            if (mailRestorecommandLine.Length < 2)
                            {
                                writetraceforcluster("Invalid Commandline arguements ");
                            }

                            string restorebackuppath = mailRestorecommandLine[3].ToString();
                            // Converts the PST path to the "//machine//D$/..." form so the
                            // Exchange server can reach the file through the admin share.
                            getbackuppath(ref restorebackuppath);
                            string userMailbox = mailRestorecommandLine[2].ToString();
                            if (Checkforclustercancel())
                            {

                                removeclusterimport("Get-MailboxImportRequest -Mailbox " + PsQuote(userMailbox) + " -Status InProgress | Remove-MailboxImportRequest -Confirm:$false");
                                removeclusterimport("Get-MailboxImportRequest -Mailbox " + PsQuote(userMailbox) + " -Status Queued | Remove-MailboxImportRequest -Confirm:$false");
                                return;
                            }

                            writetraceforcluster("Started the Cluster Mailbox restore " + mailRestorecommandLine[2].ToString());

                            String cmd_restore = "New-MailboxImportRequest -Mailbox " + PsQuote(mailRestorecommandLine[2].ToString()) + " -Name " + guidMailFile + " -FilePath " + PsQuote(restorebackuppath) + " -TargetRootFolder / -baditemlimit 200 -AcceptLargeDataLoss";
                            writetraceforcluster("Commands of Exchange 2013 " + cmd_restore);
                            Collection<PSObject> collectm_restore = runSpace_cluster.CreatePipeline(cmd_restore).Invoke();
                            if (collectm_restore.Count > 0)
                            {
                                bool failed_completed = false;
                                do
                                {

                                    // Polled once a second. Cancel removes the request by its
                                    // "mailbox\name" identity and stops polling.
                                    System.Threading.Thread.Sleep(1000);
                                    if (Checkforclustercancel())
                                    {
                                        removeclusterimport("Remove-MailboxImportRequest -Identity " + PsQuote(userMailbox + "\\" + guidMailFile) + " -Confirm:$false");
                                        break;
                                    }


                                    String cmdExportinprogress = "Get-MailboxImportRequest -Name " + guidMailFile + " | Get-MailboxImportRequestStatistics -IncludeReport";
                                    Collection<PSObject> collectionmdinprogress = runSpace_cluster.CreatePipeline(cmdExportinprogress).Invoke();

                                    if (collectionmdinprogress.Count > 0)
                                    {
                                        foreach (PSObject o in collectionmdinprogress)
                                        {
                                            try
                                            {
                                                string PercentComplete = o.Properties["PercentComplete"]?.Value?.ToString();
                                                string TargetDatabase = o.Properties["TargetDatabase"]?.Value?.ToString();
                                                string EstimatedMailboxSize = o.Properties["EstimatedTransferSize"]?.Value?.ToString();
                                                // EstimatedTransferSize prints like "12.3 MB
                                                // (12,897,484 bytes)". Group 1 captures the digits
                                                // with commas, which are then stripped. With no
                                                // match the size stays "0".
                                                string pattern = @"\(([\d,]+) bytes\)";
                                                Match matchEstimatedMailboxSize = Regex.Match(EstimatedMailboxSize, pattern);
                                                string bytesEstimatedMailboxSize = "0";
                                                if (matchEstimatedMailboxSize.Success)
                                                {
                                                    bytesEstimatedMailboxSize = matchEstimatedMailboxSize.Groups[1].Value;
                                                    bytesEstimatedMailboxSize = bytesEstimatedMailboxSize.Replace(",", "");
                                                }

                                                int totalCount = 1;
                                                int completed = 0;
                                                // Bytes transferred are derived from the percentage.
                                                // For example, 40 percent of 12897484 gives 5158993
                                                // after integer division.
                                                Int64 TransferedMailboxSize = Convert.ToInt64(PercentComplete) * Convert.ToInt64(bytesEstimatedMailboxSize) / 100;
                                                long pendingCount = Convert.ToInt64(totalCount) - Convert.ToInt64(completed);
                                                // Progress line layout: database|percent|total
                                                // bytes|transferred bytes|files done|files pending.
                                                // The restore always reports one file with none
                                                // done.
                                                string progressString = "{0}" + "|" + "{1}" + "|" + "{2}" + "|" + "{3}" + "|" + "{4}" + "|" + "{5}";

                                                var result1 = String.Format(progressString, TargetDatabase, PercentComplete, bytesEstimatedMailboxSize, TransferedMailboxSize, completed, pendingCount);

                                                System.IO.File.WriteAllText(Applocation + "\\IBCOMMON\\ExchBrickRestoreProgress.txt", result1);
                                                writetraceforcluster("Cluster Mailbox Restore :: ProgressString New :: " + result1);
                                                string Status = ((o.Members["Status"].Value).ToString());
                                                writetraceforcluster("Cluster Mailbox Restore :: Status New :: " + Status);
                                                // Completed or Failed ends polling. An exception
                                                // while writing progress also ends it, so a single
                                                // bad read stops the wait.
                                                if (Status.Contains("Completed"))
                                                {
                                                    writetraceforcluster("completed the restore operaion for user :: " + mailRestorecommandLine[2].ToString());
                                                    failed_completed = true;
                                                    break;
                                                }
                                                if (Status.Contains("Failed"))
                                                {
                                                    writetraceforcluster("Error :: The restore operaion for user :: " + mailRestorecommandLine[2].ToString() + "Failed");
                                                    failed_completed = true;
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                writetraceforcluster(String.Format("Error in writing progress file ::{0}", ex));
                                                failed_completed = true;
                                                break;
                                            }

                                        }

                                    }
                                    else
                                    {
                                        writetraceforcluster("Failed completed the restore operaion for user due to restore cmd failure:: " + mailRestorecommandLine[2].ToString());
                                        break;
                                    }



                                } while (failed_completed == false);
                            }
                            else
                            {
                                string Errorinmail = "failed to Communicate with the Mailbox database";
                                writetraceforcluster(Errorinmail);
                            }


                        }
                        catch (Exception ex)
                        {
                            writetraceforcluster(String.Format("Error :- {0}", ex));
                        }

                    }

                    if (val == "ClusterBackup")
                    {
                        String servername = "";
                        String domainname = "";
                        String users = "";
                        String backuppath = "";

                        String[] backupcommandline = System.Environment.GetCommandLineArgs();
                        runspace();
                        if (File.Exists(Applocation + "\\IBCOMMON\\brickstats.txt"))
                        {
                            try
                            { File.Delete(Applocation + "\\IBCOMMON\\brickstats.txt"); }
                            catch (Exception ex)
                            {
                                writetraceforcluster("Error in deleting the brickstats file " + ex.ToString());
                            }
                        }


                        writetraceforcluster("Started Cluster Mailbox backup");
                        dynamic_path = "";
                        writetraceforcluster("Mailbox backup::1::" + backupcommandline[2].ToString());
                        // The settings file gives the server, domain, user selection and target
                        // folder. The folder is converted to the share form used by the export
                        // cmdlet.
                        getdatabaseusers(backupcommandline[2].ToString(), ref servername, ref domainname, ref users, ref backuppath);

                        writetraceforcluster("Mailbox backup::servername::" + servername);
                        writetraceforcluster("Mailbox backup::domainname::" + domainname);
                        writetraceforcluster("Mailbox backup::users::" + users);
                        writetraceforcluster("Mailbox backup::backuppath::" + backuppath);
                        List<String> array_mailbox = new List<string>();
                        // "US_" entries are "...\mailbox" separated by ';'. The part after the
                        // first "\" is the mailbox. Entries without a non-empty second part are
                        // skipped.
                        if (users.Contains("US_"))
                        {
                            String[] Mailboxarray = users.Split(';');
                            int k;
                            for (k = 0; k < Mailboxarray.Length; k++)
                            {
                                if (Mailboxarray[k].Contains("\\"))
                                {
                                    String[] Mailboxarray1 = Mailboxarray[k].Split('\\');
                                    if (Mailboxarray1.Length > 1)
                                    {
                                        if(Mailboxarray1[1].Length>0)
                                            array_mailbox.Add(Mailboxarray1[1]);
                                    }
                                }

                            }
                        }
                        // "MB_" entries name a database after their three-character prefix, with
                        // any "\" trimmed. Every mailbox in it is added as "OU/Name".
                        if (users.Contains("MB_"))
                        {
                            String[] Mailboxarray = users.Split(';');
                            if (Mailboxarray.Length != 0)
                            {
                                int i;
                                for (i = 0; i < Mailboxarray.Length; i++)
                                {
                                    if (Mailboxarray[i].Length > 0)
                                    {
                                        string mailboxdatabase = Mailboxarray[i].Substring(3);
                                        if (mailboxdatabase.Length > 0)
                                        {
                                            mailboxdatabase = mailboxdatabase.Trim('\\');
                                            Getclustermailbox(mailboxdatabase, servername, ref array_mailbox);
                                        }
                                    }
                                }
                            }
                        }
                        if (Checkforclustercancel())
                        {
                            array_mailbox.Clear();
                            return;
                        }

                        TotalFileCount = 0;
                        if (array_mailbox.Count > 0)
                        {
                            int i;
                            for (i = 0; i < array_mailbox.Count; i++)
                            {
                                // Sizes and the file count are all gathered before any export
                                // starts, so the progress percentage has a fixed total.
                                GetTotalMailboxSize(array_mailbox[i]);
                            }
                        }

                        if (array_mailbox.Count > 0)
                        {
                            int i;
                            for (i = 0; i < array_mailbox.Count; i++)
                            {

                                // mailrights is always true here, so the permission message below
                                // is never written.
                                bool mailrights = true;
                                if (!(mailrights))
                                {
                                    writetraceforcluster("Mailbox permission for backup/restore operation is not granted :: " + array_mailbox[i]);
                                    writetraceforcluster("Unable to perform the Mailbox backup/restore operation. Please grant the mailbox permission from the link  https://www.backupvendor.example/online-backup-exchange-server/exchange_brickrights");
                                }
                                if (Checkforclustercancel())
                                {
                                    array_mailbox.Clear();
                                    return;
                                }
                                if (mailrights == true)
                                {
                                    // Directory.Delete without recursion removes the folder only
                                    // if it is empty. A non-empty folder throws, is ignored, and
                                    // is kept.
                                    if (Directory.Exists(backuppath))
                                    {
                                        try
                                        {
                                            Directory.Delete(backuppath);
                                        }
                                        catch (Exception ex) { }
                                    }
                                    if (!(Directory.Exists(backuppath)))
                                    {
                                        try
                                        {
                                            Directory.CreateDirectory(backuppath);
                                        }
                                        catch (Exception ex) { writetraceforcluster("Directory creation error1" + ex.ToString()); }
                                    }

                                    string filename = "";
                                    string folderpath = "";
                                    string path = "";
                                    if (array_mailbox[i].Contains("/"))
                                    {
                                        folderpath = array_mailbox[i];
                                        writetraceforcluster("Directory creation path::" + folderpath);
                                        filename = array_mailbox[i];
                                        if (filename.Contains("/"))
                                        {
                                            writetraceforcluster("Directory creation path1::" + folderpath);
                                            // "OU/Name" is split at the last "/". For example,
                                            // "corp.local/Users/Bob" gives path "corp.local/Users"
                                            // and filename "Bob". The path is then created under
                                            // dynamic_path with "\" separators.
                                            int positionofslash = filename.LastIndexOf('/');
                                            if (positionofslash >= 0)
                                                path = filename.Substring(0, positionofslash);
                                            if (positionofslash > 0)
                                                filename = filename.Substring(positionofslash + 1);

                                            writetraceforcluster("Directory creation path1::" + filename);
                                        }
                                        String pathname = "";
                                        if (path.Length > 0)
                                        {
                                            var cr = path.Replace('/', '\\');
                                            pathname = dynamic_path + cr;
                                        }
                                        try
                                        {
                                            writetraceforcluster("Directory creation path1 createdirname::" + pathname);
                                            System.IO.Directory.CreateDirectory(pathname);
                                        }
                                        catch (Exception ex) { writetraceforcluster("Directory creation error2" + ex.ToString()); }
                                    }
                                    else
                                        filename = array_mailbox[i];
                                    // For "OU/Name" mailboxes the PST path repeats the OU path in
                                    // share form, for example
                                    // "//host//D$/Bk/corp.local/Users/Bob.pst". Plain names go
                                    // straight into backuppath.
                                    if (folderpath.Length > 1)
                                        BackupReplicationMailbox(array_mailbox[i], servername, backuppath + folderpath + ".pst");
                                    else
                                        BackupReplicationMailbox(array_mailbox[i], servername, backuppath + filename + ".pst");
                                }
                            }
                        }
                    }

                }
                instanceMutex.ReleaseMutex();
                Environment.Exit(0);
                InitializeComponent();
            }
            catch (Exception ex2)
            {
                writetrace("Error in ExchangeHelperForm : " + ex2.ToString(), 2);
            }
            finally
            {
                // Reached on a return or an error; the normal end releases the mutex before Exit.
                if (instanceMutex != null)
                    instanceMutex.ReleaseMutex();
            }
        }

        /// <summary>
        /// Wraps value in single quotes for PowerShell. Embedded quotes are doubled, and that
        /// includes the typographic single quotes U+2018 to U+201B, because PowerShell also treats
        /// those as quote characters. For example, O'Neil becomes 'O''Neil'. null becomes ''.
        /// </summary>
        private static string PsQuote(string value)
        {
            StringBuilder quoted = new StringBuilder("'");
            if (value != null)
            {
                foreach (char ch in value)
                {
                    quoted.Append(ch);
                    if (ch == '\'' || ch == '\u2018' || ch == '\u2019' || ch == '\u201A' || ch == '\u201B')
                        quoted.Append(ch);
                }
            }
            quoted.Append('\'');
            return quoted.ToString();
        }

        public string GetLocalIPv4(NetworkInterfaceType _type)
        {
            string output = "";
            try
            {
                foreach (NetworkInterface item in NetworkInterface.GetAllNetworkInterfaces())
                {
                    if (item.NetworkInterfaceType == _type && item.OperationalStatus == OperationalStatus.Up)
                    {
                        foreach (UnicastIPAddressInformation ip in item.GetIPProperties().UnicastAddresses)
                        {
                            if (ip.Address.AddressFamily == AddressFamily.InterNetwork)
                            {
                                output = ip.Address.ToString();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetraceforcluster("error in getting IP " + ex.ToString());
            }
            return output;
        }
        /// <summary>
        /// Rewrites a local path into the form the Exchange server can reach. "D:\Bk\x" becomes
        /// "//HOST//D$/Bk/x". A path starting with "\" keeps its share form with "/" separators,
        /// for example "\\srv\s" becomes "//srv/s". dynamic_path keeps the original local path, and
        /// tempbackuppath keeps the converted one for getpath.
        /// </summary>
        void getbackuppath(ref string backuppath)
        {
            try
            {
                writetraceforcluster("backup Consideration ::" + backuppath);
                
                bool path_dircted = false;
                if (backuppath.StartsWith("\\"))
                {
                    path_dircted = true;
                }
                string mysmptp = (Dns.GetHostEntry(Dns.GetHostName()).AddressList).ToString();
                string smpt = System.Environment.MachineName;
                dynamic_path = backuppath;

                backuppath = backuppath.Replace(':', '$');
                backuppath = backuppath.Replace('\\', '/');
                if (path_dircted)
                {
                    backuppath = backuppath;
                }
                else
                {
                    backuppath= "//" + smpt + "//" + backuppath;
                }
                    tempbackuppath = backuppath;
            }
            catch (Exception ex)
            {
                writetraceforcluster("backup Consideration error::" + ex.ToString());
            }
            writetraceforcluster("backup Consideration after conversion::" + backuppath);

        }


        private void runspace()
        {
            try
            {
                rsconfig_cluster = RunspaceConfiguration.Create();
                PSSnapInException snapEx1 = null;
                rsconfig_cluster.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapEx1);
                runSpace_cluster = RunspaceFactory.CreateRunspace(rsconfig_cluster);
                runSpace_cluster.Open();
            }
            catch (Exception ex)
            {
                writetraceforcluster("error in runspace " + ex.ToString());
            }
        }

        /// <summary>
        /// Adds "OU/Name" for every mailbox in the database. If cancel is seen afterwards, the
        /// whole list is emptied, including mailboxes added earlier by other entries.
        /// </summary>
        private void Getclustermailbox(String database, string server, ref List<string> arraymailbox)
        {
            try
            {
                if (Checkforclustercancel())
                {
                    return;
                }
                String cmd = "Get-mailbox -database " + PsQuote(database);

                Collection<PSObject> collectionm = runSpace_cluster.CreatePipeline(cmd).Invoke();
                if (collectionm.Count > 0)
                {
                    foreach (PSObject o in collectionm)
                    {
                        String org = ((o.Properties["OrganizationalUnit"].Value).ToString());
                        String mbx = ((o.Properties["Name"].Value).ToString());
                        arraymailbox.Add(org + "/" + mbx);
                    }
                }
                if (Checkforclustercancel())
                {
                    arraymailbox.Clear();
                }
            }
            catch (Exception ex)
            {
                writetraceforcluster("Error in Getclustermailbox for database " + database + " :: " + ex.ToString());
            }
        }

        //This method is used to retrieve user information
        private void getdatabaseusers(String filepath, ref String servername, ref String domain, ref String users, ref String backuppath)
        {
            try
            {

                using (StreamReader objReader = new StreamReader(filepath))
                {
                    char ch = Convert.ToChar(0x08);
                    if (objReader != null)
                    {
                        String resultfile = objReader.ReadToEnd();
                        objReader.Close();

                        String[] result = Regex.Split(resultfile, ch.ToString() + ch.ToString());
                        servername = result[1];
                        domain = result[2];
                        users = result[11];
                        backuppath = result[result.Length - 1];
                        getbackuppath(ref backuppath);
                    }
                }
            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Restore mode "3". Backuppath is the backup folder ending with "\". databasename is a
        /// file listing database names separated by 0x08. Every listed database must already be
        /// dismounted with AllowFileRestore set; if one is not, Restorefailure.txt gets "2" and
        /// false is returned without touching anything. Otherwise each database is restored inside
        /// a diskshadow restore session and then mounted.
        /// </summary>
        bool ExchangeRestore(string Backuppath, string databasename)
        {
            try
            {
                if (File.Exists(Applocation + "\\IBCOMMON\\ExchangeVSS_Trace.txt"))
                {
                    File.Delete(Applocation + "\\IBCOMMON\\ExchangeVSS_Trace.txt");
                }
                String path = Applocation + "\\IBCOMMON\\";
                string cmd = "";
                string cmd_pub = "";

                System.Management.Automation.Runspaces.RunspaceConfiguration RunspaceConfiguration = System.Management.Automation.Runspaces.RunspaceConfiguration.Create();

                cmd = "Get-Mailboxdatabase  -status |  Where-Object { $_.mounted -eq $false} | where-Object{ $_.AllowFileRestore -eq $true}";
                cmd_pub = "Get-PublicFolderdatabase -status |  Where-Object { $_.mounted -eq $false} | where-Object{ $_.AllowFileRestore -eq $true}";

                PSSnapInException snapEx1 = null;

                RunspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapEx1);
                Runspace runSpace = RunspaceFactory.CreateRunspace(RunspaceConfiguration);
                runSpace.Open();

                Pipeline pipeline = runSpace.CreatePipeline(cmd);
                Pipeline pipeline_pub = runSpace.CreatePipeline(cmd_pub);
                string final_cmd = "";
                Collection<PSObject> mailcollection = pipeline.Invoke();
                Collection<PSObject> pub_mailcollection = pipeline_pub.Invoke();
                if (File.Exists(databasename))
                {
                    StreamReader sr1 = new StreamReader(databasename);
                    final_cmd = sr1.ReadToEnd();
                    sr1.Close();
                }
                String[] db_names = final_cmd.Split('\x08');
                ArrayList Arr_database_all = new ArrayList();
                ArrayList Arr_database = new ArrayList();
                
                ArrayList Arr_database_all_mounted = new ArrayList();
                foreach (PSObject o in mailcollection)
                {
                    string dbname = ((o.Properties["Name"].Value).ToString());

                    Arr_database_all.Add(dbname);
                }
                foreach (PSObject p in pub_mailcollection)
                {
                    string dp_name = ((p.Properties["Name"].Value).ToString());
                    Arr_database_all.Add(dp_name);
                }
                // Collects listed names that are not among the dismounted, restorable databases.
                // Empty names from the split are ignored.
                for (int l = 0; l < db_names.Length; l++)
                {
                    if ((db_names[l] != "") && (Arr_database_all.Contains(db_names[l]) == false))
                    {
                        Arr_database.Add(db_names[l]);
                    }
                }
                if (Arr_database.Count > 0)
                {


                    if (!(File.Exists(Applocation + "\\IBCOMMON\\Restorefailure.txt")))
                    {
                        using (FileStream fs = File.Create(Applocation + "\\IBCOMMON\\Restorefailure.txt"))
                        {
                            fs.Close();
                        }
                    }
                    StreamWriter sw_rs = new StreamWriter(Applocation + "\\IBCOMMON\\Restorefailure.txt");
                    sw_rs.Write(2);
                    sw_rs.Close();

                    return false;
                }
                else
                {
                    if (File.Exists(Backuppath + "ib-data.cab"))
                    {
                        // diskshadow loads "IBCOMMON\ib-data.cab" by relative path, so the cab is
                        // copied relative to the working directory, not Applocation.
                        File.Copy(Backuppath + "ib-data.cab", "IBCOMMON\\ib-data.cab", true);
                    }
                    cmd = createrestorescript(Backuppath, path);
                    StreamWriter sw = new StreamWriter(path + "VSS_restore.dsh");

                    sw.Write(cmd);
                    sw.Close();
                    StreamWriter sw1 = new StreamWriter("IBCOMMON\\vssdisk.cmd");
                    sw1.Write("START /Wait wscript \"" + path + "vss_wait.vbs\"");
                    sw1.Close();
                    Create_waitscript(path);
                    String Args;

                    Args = "-s " + "\"" + path + "VSS_restore.dsh" + "\"";

                    ProcessStartInfo info = new ProcessStartInfo(System.Environment.SystemDirectory + "\\diskshadow.exe", Args);
                    info.UseShellExecute = false;
                    info.ErrorDialog = false;
                    info.CreateNoWindow = true;
                    info.RedirectStandardOutput = true;

                    Process proc = System.Diagnostics.Process.Start(info);
                    System.IO.StreamReader strm = proc.StandardOutput;
                    String result_line = "";
                    // diskshadow prints this line once it is inside begin restore, waiting on
                    // vssdisk.cmd. Reading stops there so the restore can run while the session is
                    // held open.
                    String result_continue = "The restore operation has started. Please issue END RESTORE when it is complete";
                    StreamWriter fw = new StreamWriter(path + "VSS_status.txt");

                    // Same handshake as the backup: "1" holds diskshadow inside "begin restore"
                    // until the databases are restored and "2" is written further down.
                    fw.Write("1");
                    fw.Close();
                    String read_lines = "1";
                    String final_diskshadow = "";
                    do
                    {
                        read_lines = "1";
                        result_line = strm.ReadLine();
                        final_diskshadow = final_diskshadow + result_line + "\r\n";
                        if (result_line == null)
                        {
                            read_lines = "5";
                        }
                        // diskshadow ended before it started the restore, for example because the
                        // metadata load failed. Nothing is restored and false is returned.
                        if (result_line == null)
                        {
                            return false;
                        }
                        
                        writetrace(result_line, 2);
                        if (result_line.Contains(result_continue))
                        {
                            read_lines = "5";
                            writetrace("Exit from the diskshadow with null",2);
                        }
                    } while (read_lines != "5");
                    writetrace(final_diskshadow, 2);
                    for (int i = 0; i < db_names.Length; i++)
                    {
                        if (db_names[i] != "")
                        {
                            String database_name = "";
                            String logpath = "";
                            String restorepath = "";

                            database_name = null;
                            database_name = db_names[i];
                            String bkupath = null;
                            bkupath = Backuppath + database_name + "\\";
                            logpath = null;
                            logpath = Backuppath + database_name + "\\" + "Log Files\\";
                            restorepath = null;
                            restorepath = database_name;
                            System.Windows.Forms.Application.DoEvents();
                            writetrace("Started the Restore for the database :" + restorepath, 1);
                            writetrace("Started the Restore for the database in Do_EdbRestore for the database :" + restorepath, 2);
                            // Each database is restored from "<backup>\<name>\", with logs from
                            // "<backup>\<name>\Log Files\", which is the layout the backup wrote.
                            // Only databases whose log restore returns true are mounted later.
                            Do_EdbRestore(bkupath, restorepath, Backuppath + "ExchBackupINI.ini");
                            writetrace("Started the Restore for the database in Do_EdbRestore for the database :" + restorepath, 2);
                            if (Do_LogRestore(logpath, restorepath, Backuppath + "ExchBackupINI.ini"))
                            {
                                Arr_database_all_mounted.Add(db_names[i]);
                                System.Windows.Forms.Application.DoEvents();
                            }
                            writetrace("Completed the Restore for the database :" + restorepath, 1);
                        }
                    }
                    System.Threading.Thread.Sleep(100);
                    try
                    {
                        StreamWriter fw2 = new StreamWriter(path + "VSS_status.txt");
                        fw2.Write("2");
                        fw2.Close();
                        
                    }
                    catch (Exception ex3)
                    {
                    }
                    // Drains the rest of diskshadow output after "2" is written, until the stream
                    // ends. That output covers end restore and process exit.
                    do
                    {
                        read_lines = "1";
                        result_line = strm.ReadLine();
                        final_diskshadow = final_diskshadow + result_line + "\r\n";
                        if (result_line == null)
                        {
                            read_lines = "5";
                        }
                    } while (read_lines != "5");

                    strm.Close();
                    proc.Close();
                    if (File.Exists(Backuppath + "ib-data.cab"))
                    {
                        File.Delete("IBCOMMON\\ib-data.cab");
                    }

                    System.Management.Automation.Runspaces.RunspaceConfiguration RunspaceConfiguration_mount = System.Management.Automation.Runspaces.RunspaceConfiguration.Create();
                    PSSnapInException snapEx2 = null;
                    RunspaceConfiguration_mount.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapEx2);
                    Runspace runSpace1 = RunspaceFactory.CreateRunspace(RunspaceConfiguration_mount);
                    runSpace1.Open();
                    // A failed mount is recorded in mountfailure.txt and does not stop the other
                    // mounts.
                    for (int k = 0; k < Arr_database_all_mounted.Count; k++)
                    {
                        Collection<PSObject> collectionm1 = null;
                        String mount_db = "mount-database " + PsQuote(Arr_database_all_mounted[k]?.ToString());
                        Pipeline pipeline4 = runSpace1.CreatePipeline(mount_db);
                        try
                        {
                            collectionm1 = pipeline4.Invoke();
                        }
                        catch (Exception ex)
                        {
                            writetrace("Failed in mounting the database", 3);
                            writetrace(ex.ToString(), 2);
                            using (StreamWriter outputstream = new StreamWriter(Applocation + "\\IBCOMMON\\mountfailure.txt", true))
                            {
                                outputstream.WriteLine(Arr_database_all_mounted[k]);
                                outputstream.Close();
                            }
                        }
                    }

                    cmd = "Get-Mailboxdatabase  -status |  Where-Object { $_.mounted -eq $true}";
                    cmd_pub = "Get-PublicFolderdatabase -status |  Where-Object { $_.mounted -eq $true}";
                    System.Management.Automation.Runspaces.RunspaceConfiguration RunspaceConfiguration_check = System.Management.Automation.Runspaces.RunspaceConfiguration.Create();
                    PSSnapInException snapEx3 = null;
                    RunspaceConfiguration_check.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapEx3);
                    Runspace runSpace2 = RunspaceFactory.CreateRunspace(RunspaceConfiguration_check);
                    runSpace2.Open();

                    pipeline = runSpace2.CreatePipeline(cmd);
                    pipeline_pub = runSpace2.CreatePipeline(cmd_pub);
                    // Success is reported per database through mount.txt. Restorefailure.txt gets
                    // "2" only when none of the restored databases came up mounted.
                    bool mounted = false;
                    mailcollection = pipeline.Invoke();
                    foreach (PSObject o in mailcollection)
                    {
                        string dbname = ((o.Properties["Name"].Value).ToString());
                        if (Arr_database_all_mounted.Contains(dbname))
                        {
                            writetrace("Successfully mounted the database ::" + dbname, 1);
                            StreamWriter outputstream;
                            outputstream = new StreamWriter(Applocation + "\\IBCOMMON\\mount.txt", true);
                            outputstream.WriteLine(dbname);
                            outputstream.Close();
                            mounted = true;
                        }
                    }
                    pub_mailcollection = pipeline_pub.Invoke();
                    foreach (PSObject p in pub_mailcollection)
                    {
                        string dp_name = ((p.Properties["Name"].Value).ToString());
                        if (Arr_database_all_mounted.Contains(dp_name))
                        {
                            writetrace("Successfully mounted the database ::" + dp_name, 1);
                            using (StreamWriter outputstream = new StreamWriter(Applocation + "\\IBCOMMON\\mount.txt", true))
                            {
                                outputstream.WriteLine(dp_name);
                                outputstream.Close();
                            }
                            mounted = true;
                        }
                    }
                    if (mounted == false)
                    {
                        if (!(File.Exists(Applocation + "\\IBCOMMON\\Restorefailure.txt")))
                        {
                            using (FileStream fs = File.Create(Applocation + "\\IBCOMMON\\Restorefailure.txt"))
                            {
                                fs.Close();
                            }
                        }
                        using (StreamWriter sw_rs = new StreamWriter(Applocation + "\\IBCOMMON\\Restorefailure.txt"))
                        {
                            sw_rs.Write(2);
                            sw_rs.Close();
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                writetrace("Error in Do_EdbRestore : " + ex.ToString(), 2);
            }
            return false;
        }

        /// <summary>
        /// The restore script loads the metadata cab saved at backup time. It then holds the
        /// restore session open through vssdisk.cmd, and the wait script releases it.
        /// </summary>
        string createrestorescript(string Backuppath, string Scrippath)
        {
            string Finalcmd = "set context volatile " + "\r\n" + "set verbose on " + "\r\n" + "load metadata IBCOMMON\\ib-data.cab" + "\r\n" + "begin restore" + "\r\n";
            Finalcmd = Finalcmd + "exec IBCOMMON\\vssdisk.cmd" + "\r\n" + "end restore";

            return Finalcmd;
        }

        void Do_EdbRestore(string backuppath, string database, string inifile)
        {
            try
            {
                // A trailing "\" is appended to the database name and ini path before the native
                // call, and the version is fixed at 1.
                database = database + "\\";
                inifile = inifile + "\\";
                writetrace("Entered the Do_EdbRestore for Database :" + database, 2);
                RestoreEDBFile(0, backuppath, database, inifile, 1, true);
                System.Threading.Thread.Sleep(100);
                writetrace("Exist from the Do_EdbRestore" + database, 2);
            }
            catch (Exception ex)
            {
                writetrace("Error in Do_EdbRestore : " + ex.ToString(), 2);
            }
        }

        bool Do_LogRestore(string logbackuppath, string database, string inifile)
        {
            database = database + "\\";
            inifile = inifile + "\\";
            bool result = false;
            try
            {
                writetrace("Entered the Exchange2010LogfileRestore for databae :" + database, 2);
                result = Exchange2010LogfileRestore(logbackuppath, database, inifile, true);
                writetrace("Exist from Exchange2010LogfileRestore for database :" + database, 2);
            }
            catch (Exception ex)
            {
                writetrace("Error in Do_LogRestore : " + ex.ToString(), 2);
            }
            return result;
        }

        private void writestatusfile(string path, string value)
        {
            try
            {
                StreamWriter outputstream;
                outputstream = new StreamWriter(path, false);
                outputstream.Write(value);
                outputstream.Close();
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// The cluster trace is Unicode, with each line stamped to the minute.
        /// </summary>
        private void writetraceforcluster(string tracecontent)//to write the log 
        {
            try
            {
                using (StreamWriter outputFile = new StreamWriter(Applocation + "\\IBCOMMON\\clusterMailTrace.txt", true, Encoding.Unicode))
                {
                    DateTime t1 = DateTime.Now;
                    string d1 = t1.ToString("MM/dd/yyyy H:mm");
                    outputFile.WriteLine(d1 + " :: " + tracecontent);
                    outputFile.Close();

                }
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// value selects the log. 1 is IBWServiceLog.txt with a timestamp, 2 is
        /// ExchangeVSS_Trace.txt as is, and 3 is the session file named under ElmeRa/SessionFile
        /// in IBDetails.ini, with a timestamp. Failures are swallowed so logging never stops an
        /// operation.
        /// </summary>
        private void writetrace(string tracecontent, int value)//to write the log 
        {
            try
            {
                String path = "";
                string filepath = "";
                String Trace_file = "";
                StringBuilder ProductFullName = new StringBuilder(255);
                if (value == 3)
                {
                    GetPrivateProfileString("ElmeRa", "SessionFile", "", ProductFullName, 255, Applocation + "\\IBCOMMON\\IBDetails.ini");
                    Trace_file = ProductFullName.ToString();
                }
                if (value == 1)
                {
                    filepath = Applocation + "\\IBCOMMON\\IBWServiceLog.txt";
                    tracecontent = "Information : " + System.DateTime.Today.ToString("MM/dd/yyyy") + " " + System.DateTime.Now.ToString("HH:mm:ss") + " : " + tracecontent;
                }
                else
                    if (value == 2)
                {
                    path = Applocation + "\\IBCOMMON\\ExchangeVSS_Trace.txt";
                }
                else if (value == 3)
                {
                    path = Trace_file;
                    tracecontent = "Information : " + System.DateTime.Today.ToString("MM/dd/yyyy") + " " + System.DateTime.Now.ToString("HH:mm:ss") + " : " + tracecontent;
                }
                if (value == 1 || value == 3)
                {

                    if (value == 1)
                    {
                        if (!(File.Exists(filepath)))
                        {
                            using (FileStream fs = File.Create(filepath))
                            {
                                fs.Close();
                            }
                        }
                        using (StreamWriter outputFile = new StreamWriter(filepath, true, Encoding.Unicode))
                        {
                            outputFile.WriteLine(tracecontent);
                            outputFile.Close();

                        }
                    }
                    else
                    {
                        if (value == 3)
                        {
                            if (!(File.Exists(path)))
                            {
                                using (FileStream fs = File.Create(path))
                                {
                                    fs.Close();
                                }
                            }
                            using (StreamWriter outputFile = new StreamWriter(path, true, Encoding.Unicode))
                            {
                                outputFile.WriteLine(tracecontent);
                                outputFile.Close();

                            }

                        }

                    }
                }
                else
                {
                    if (!(File.Exists(path)))
                    {
                        using (FileStream fs = File.Create(path))
                        {
                            fs.Close();
                        }
                    }
                    using (StreamWriter outputFile = new StreamWriter(path, true))
                    {
                        outputFile.WriteLine(tracecontent);
                        outputFile.Close();

                    }
                }

            }
            catch (Exception ex)
            {

            }
        }

        /// <summary>
        /// Returns "2013" when the v15 Setup key has a non-empty Services value. A missing key or
        /// value throws and yields "2010".
        /// </summary>
        public String GetExchangeServerVersion()
        {
            try
            {
                Microsoft.Win32.RegistryKey HKLMInstalledComponents;
                string RegKeyAppPath = "SOFTWARE\\Microsoft\\ExchangeServer\\v15\\Setup";
                HKLMInstalledComponents = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(RegKeyAppPath);
                String exchangepath = ((string)HKLMInstalledComponents.GetValue("Services"));
                if (exchangepath.Trim().Length > 0)
                    return "2013";
                return "2010";
            }
            catch (Exception ex)
            {
                return "2010";
            }
        }


        void Fillexchangetreeview_2013()
        {

            string Mailbox = "";
            string server_db = "";

            string path;
            string cmd = "";
            cmd = "Get-MailboxServer | Where-Object { $_.RedundantMachines -eq $Localhst }";
            path = Applocation + "\\ExchTreeInfo.ini";
            try
            {

                using (PowerShell powershell1 = PowerShell.Create())
                {
                    powershell1.AddCommand("Get-Mailboxserver");
                    powershell1.Invoke();
                }
                System.Management.Automation.Runspaces.RunspaceConfiguration RunspaceConfiguration = System.Management.Automation.Runspaces.RunspaceConfiguration.Create();
                PSSnapInException snapEx = null;
                RunspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.SnapIn", out snapEx);
                System.Management.Automation.Runspaces.Runspace runSpace = null;
                runSpace = System.Management.Automation.Runspaces.RunspaceFactory.CreateRunspace(RunspaceConfiguration);
                runSpace.Open();
                System.Management.Automation.Runspaces.Pipeline pipeline_server = runSpace.CreatePipeline();

                System.Management.Automation.Runspaces.Command cmdpub = new System.Management.Automation.Runspaces.Command("Get-PublicFolderdatabase");
                System.Management.Automation.Runspaces.Command cmdmail = new System.Management.Automation.Runspaces.Command("Get-Mailboxdatabase");
                System.Management.Automation.Runspaces.Command cmdmail_box = new System.Management.Automation.Runspaces.Command("Get-Mailbox");
                System.Management.Automation.Runspaces.Pipeline pipeline = runSpace.CreatePipeline(cmd);

                Collection<PSObject> collections = pipeline.Invoke();

                foreach (PSObject o in collections)
                {
                    server_db = o.BaseObject.ToString();
                    if (server_db.Length > 0)
                    {
                        WritePrivateProfileString("IBEXCHINFO", "EXCHServer", server_db, path);
                        WritePrivateProfileString("IBEXCHINFO", "EXCHANGE", "1", path);
                    }
                    else
                    {
                        WritePrivateProfileString("IBEXCHINFO", "EXCHANGE", "0", path);
                    }
                }

                System.Management.Automation.Runspaces.Pipeline pipeline_DB = runSpace.CreatePipeline();
                pipeline_DB.Commands.Add(cmdmail);

                String Database = "";
                Collection<PSObject> collectionm = pipeline_DB.Invoke();
                foreach (PSObject o in collectionm)
                {
                    String server = ((o.Properties["Server"].Value).ToString());
                    String reclov = ((o.Properties["Recovery"].Value).ToString());

                    if (reclov.ToLower() == "false")
                    {
                        Database = o.BaseObject.ToString() + Convert.ToChar(0x08) + Database;
                    }
                }

                System.Management.Automation.Runspaces.Pipeline pipeline_publicDB = runSpace.CreatePipeline();
                pipeline_publicDB.Commands.Add(cmdpub);
                Collection<PSObject> collectionmpub = pipeline_publicDB.Invoke();
                foreach (PSObject o in collectionmpub)
                {
                    String server = ((o.Properties["Server"].Value).ToString());
                    Database = o.BaseObject.ToString() + Convert.ToChar(0x08) + Database;
                }

                WritePrivateProfileString("IBEXCHINFO", "EXCHDatabaseNames", Database, path);
            }
            catch (Exception ex)
            {
                WritePrivateProfileString("IBEXCHINFO", "ExExecution", "Failure", path);
            }
            Environment.Exit(0);

        }

        /// <summary>
        /// Returns the mailboxes of one database as "OU/Name" entries, each followed by 0x08. On
        /// error it returns what was gathered so far.
        /// </summary>
        string GetMaibox(System.Management.Automation.Runspaces.Runspace runSpace, string dbcmd, string database, string inifile)
        {
            string outM = "";
            try
            {
                System.Management.Automation.Runspaces.Command cmdo = new System.Management.Automation.Runspaces.Command(dbcmd);
                cmdo.Parameters.Add("database", database);
                System.Management.Automation.Runspaces.Pipeline pipelineo = runSpace.CreatePipeline();
                pipelineo.Commands.Add(cmdo);
                Collection<PSObject> collecto = pipelineo.Invoke();
                foreach (PSObject o in collecto)
                {
                    String org = ((o.Properties["OrganizationalUnit"].Value).ToString());
                    String mbx = ((o.Properties["Name"].Value).ToString());
                    outM = outM + org + "/" + mbx + Convert.ToChar(0x08);

                }
            }
            catch (Exception ex)
            {
                writetrace("Error in GetMaibox" + ex.ToString(), 2);
            }
            return outM;
        }

        public string getemailaddress(string servername, string mailbox)
        {
            return "";
        }

        public void BackupclusterMailbox()
        {
            try
            {
                var user = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                System.Management.Automation.Runspaces.RunspaceConfiguration RunspaceConfiguration = RunspaceConfiguration.Create();

                PSSnapInException snapEx1 = null;
                RunspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapEx1);
                Runspace runSpace = RunspaceFactory.CreateRunspace(RunspaceConfiguration);
                runSpace.Open();
                // Gives the running account the Mailbox Import Export role. The export and import
                // request cmdlets used by the cluster modes need it.
                String runmanagemrole = "New-ManagementRoleAssignment -Role 'Mailbox Import Export' -User " + PsQuote(user);
                    
                    System.Management.Automation.Runspaces.Pipeline pipeline = runSpace.CreatePipeline();
                Collection<PSObject> collectionm = runSpace.CreatePipeline(runmanagemrole).Invoke();
            }
            catch (Exception ex)
            {
                writetraceforcluster("Error in BackupclusterMailbox "+ex.ToString());
            }

        }

        /// <summary>
        /// Grants backup when any FullAccess holder's name contains Domain Admins, Enterprise
        /// Admins, Administrator or the current user name. These are substring matches.
        /// </summary>
        public bool checkMailboxRights(string username,string Servername, string domainname)
        {
            bool backup = false;
            try
            {
                writetraceforcluster("Checking the Mailbox Permission for Username");
                string useris = Environment.UserDomainName;
                String cmd_mb = "get-mailboxPermission -Identity " + PsQuote(username) + "  |Where {$_.AccessRights -like '*FullAccess*'} | select User, identity,accessrights";

                DateTime today = DateTime.Now;
                Pipeline pipelineb = runSpace_cluster.CreatePipeline(cmd_mb);
                Collection<PSObject> collectionb = pipelineb.Invoke();
                
                if (collectionb.Count > 0)
                {

                    foreach (PSObject o in collectionb)
                    {
                        String username1 = ((o.Properties["User"].Value).ToString());
                        writetraceforcluster("Checking the Mailbox Permission for Username ::  "+username1);
                        if ((username1.Contains("Domain Admins"))||(username1.Contains("Administrator")|| username1.Contains(Environment.UserName) || username1.Contains("Enterprise Admins")))
                        {
                            writetraceforcluster("Mailbox Permission Granted :: " + username1);
                            backup = true;
                            break;
                        }
                    }
                }
                collectionb.Clear();
                pipelineb.Dispose();
                return backup;
            }
            catch (Exception ex)
            {
                writetraceforcluster("Error in checkMailboxRights "+ex.ToString());
            }
            return backup;
        }

        public String tempbackuppath = "";

        public string getpath(string path)
        {
            string status = "";
            try
            {
                if(path.Length>tempbackuppath.Length)
                    status = path.Substring(tempbackuppath.Length);
                status = status.Replace('/', '\\');
                if (!status.StartsWith("\\"))
                    status="\\"+status;
            }
            catch(Exception ex)
            {
                writetraceforcluster("Exception in getpath ::"+ex.ToString());
            }
            return status;
        }
        /// <summary>
        /// Appends "status 0x08 user 0x08 relative path" to brickstats.txt. ClusterBackup deletes
        /// that file at its start, so it holds one line per mailbox of this run.
        /// </summary>
        public void successstate(string username,string status, string path)
        {
            try
            {
                string path1 = getpath(path);
                StreamWriter outputstream;
                outputstream = new StreamWriter(Applocation + "\\IBCOMMON\\brickstats.txt", true);
                if (outputstream != null)
                {
                    outputstream.WriteLine(status + Convert.ToChar(0x08) + username + Convert.ToChar(0x08) + path1);
                    outputstream.Close();
                }
            }
            catch (Exception ex)
            {
                writetraceforcluster("Error in successstate::" + ex.ToString());
            }
        }
        public void GetTotalMailboxSize(String username)
        {
            try
            {
                if (Checkforclustercancel())
                {
                    return;
                }
                writetraceforcluster("GetTotalMailboxSize started " + username);
                String cmd = "Get-MailboxStatistics -Identity " + PsQuote(username);
                writetraceforcluster("Cluster cmdlets " + cmd);
                Pipeline pipelinem = runSpace_cluster.CreatePipeline(cmd);
                Collection<PSObject> collectionm = pipelinem.Invoke();
                if (collectionm.Count > 0)
                {
                    foreach (PSObject o in collectionm)
                    {
                        TotalFileCount = TotalFileCount + 1;
                        var siz = ((o.Properties["TotalItemSize"].Value).ToString());
                        // TotalItemSize prints like "1.5 GB (1,610,612,736 bytes)". The regex
                        // drops everything up to "(", every comma, and the lowercase word plus
                        // ")". That leaves "1610612736" for Convert.ToInt64.
                        string mbSizeValue = Regex.Replace(siz, @"(.*\()|,|[a-z]*\)", "");
                        // A username already in the dictionary makes Add throw. The catch below
                        // then skips the total for that repeat, so each mailbox is counted once.
                        MailBoxSizeList.Add(username, Convert.ToInt64(mbSizeValue));
                        AllMailBoxSizes = AllMailBoxSizes + Convert.ToInt64(mbSizeValue);
                    }

                    collectionm.Clear();
                }
                pipelinem.Dispose();
            }
            catch (Exception ex)
            {
                writetraceforcluster("Error in GetTotalMailboxSize " + ex.ToString());
            }
        }
       
        /// <summary>
        /// Exports one mailbox to a PST and polls until Completed or Failed. It writes overall
        /// progress to ExchBackupProgress and the result to brickstats.txt. The finished request is
        /// removed afterwards so names and queues do not pile up.
        /// </summary>
        public void BackupReplicationMailbox(String username, string Servername, string Backuppath)
        {
            try
            {
                if (Checkforclustercancel())
                {
                    removeAllInProgressMailbox(username);
                    removeAllQueuedMailbox(username);
                    return;
                }
                writetraceforcluster("Started the cluster mailbox backup operation " + username);
                System.DateTime today = System.DateTime.Now;
                string guidMailFile = "ID" + today.Ticks.ToString();
                // Up to 200 bad items are tolerated. The request name is taken from the clock so
                // it is unique enough per run.
                String cmdexportm = "New-MailboxExportRequest -Mailbox " + PsQuote(username) + " -Name " + guidMailFile + " -FilePath " + PsQuote(Backuppath) + " -baditemlimit 200 -AcceptLargeDataLoss";
                writetraceforcluster("Cluster cmdlets " + cmdexportm);
                Pipeline pipeline1 = runSpace_cluster.CreatePipeline(cmdexportm);
                Collection<PSObject> collectionm = pipeline1.Invoke();
                long bytes = 0;
                if (collectionm.Count > 0)
                {
                    bool mailexportStatus = false;

                    do
                    {
                        // On cancel only this request is removed. The loop ends without a
                        // brickstats line for the mailbox.
                        if (Checkforclustercancel())
                        {
                            removeclustermailbox(username + "\\" + guidMailFile);
                            break;
                        }

                        System.Threading.Thread.Sleep(10);
                        System.Windows.Forms.Application.DoEvents();

                        String cmdgetnew = "Get-MailboxExportRequest -Name " + guidMailFile + " | Get-MailboxExportRequestStatistics -IncludeReport";
                        

                        Pipeline pipelinemexp = runSpace_cluster.CreatePipeline(cmdgetnew);
                        Collection<PSObject> collectionmdexp = pipelinemexp.Invoke();

                        if (collectionmdexp.Count > 0)
                        {
                            foreach (PSObject o in collectionmdexp)
                            {

                                String percentage = ((o.Members["PercentComplete"].Value).ToString());
                                // AllMailBoxSizes > 0 keeps the division below from being by zero.
                                // A mailbox with no recorded size writes no progress line but is
                                // still polled for status.
                                if (AllMailBoxSizes > 0 && MailBoxSizeList.Count > 0 && MailBoxSizeList.TryGetValue(username, out bytes))
                                {
                                    // Progress is cumulative over all mailboxes. tempBytes holds
                                    // the full sizes of the mailboxes already finished. For
                                    // example, with 300 bytes done, 200 bytes at 50 percent and
                                    // 1000 bytes in all, the result is 400 bytes and 40 percent.
                                    long user_mail_size = (((Convert.ToInt64(percentage)) * bytes) / 100);
                                    TotalTransferedBytes = tempBytes + user_mail_size;
                                    double transfered = (TotalTransferedBytes / (double)(AllMailBoxSizes)) * 100;
                                    String progress = "{0}|{1}|{2}|{3}|{4}|{5}";
                                    var result = String.Format(progress,
                                                                (((o.Properties["SourceDatabase"]?.Value))?.ToString()),
                                                                Convert.ToInt64(transfered),
                                                                AllMailBoxSizes,
                                                                TotalTransferedBytes,
                                        fileCount,
                                        (TotalFileCount-fileCount)
                                                                );
                                    System.IO.File.WriteAllText(Applocation + "\\IBCOMMON\\ExchBrickBackupProgress.txt", result);
                                    writetraceforcluster("Mailbox backup :: ProgressString :: " + result);
                                }
                                String Status = ((o.Members["Status"].Value).ToString());
                                writetraceforcluster("Mailbox backup :: ProgressStatus :: " + Status);
                                if (Status.Contains("Completed"))
                                {
                                    fileCount = fileCount+1;
                                    // The whole mailbox size is added on completion or failure, so
                                    // the next mailbox's progress starts from the right base.
                                    tempBytes = tempBytes + bytes;
                                    writetraceforcluster("Finished the cluster mailbox backup operation " + username);
                                    successstate(username,"success", Backuppath);
                                    mailexportStatus = true;
                                    break;
                                }
                                if (Status.Contains("Failed"))
                                {
                                    tempBytes = tempBytes + bytes;
                                    writetraceforcluster("Cluster mailbox backup operation Failed" + username);
                                    successstate(username,"failure",Backuppath);
                                    mailexportStatus = true;
                                    break;
                                }

                            }
                            if (mailexportStatus)
                            {
                                pipelinemexp.Dispose();
                                break;
                            }
                            
                        }
                        else
                        {
                            // An empty statistics result means the request vanished. The loop ends
                            // with no status recorded.
                            break;
                        }
                        System.Threading.Thread.Sleep(1000);
                    } while (true);
                    if (mailexportStatus)
                    {
                        removeclustermailbox(username + "\\" + guidMailFile);
                    }
                    collectionm.Clear();
                }
                else
                {
                        // The export request was not created, which is recorded as a failure for
                        // this mailbox.
                        string Errorinmail = "Failed to Communicate with the Mailbox database";
                        successstate(username, "failure", Backuppath);
                        writetraceforcluster(Errorinmail);
                }
                pipeline1.Dispose();
            }
            catch (Exception ex)
            {
                writetraceforcluster("Error in BackupReplicationMailbox " + ex.ToString());
            }


        }
        
        public void BackpMailbox(String servername, String mailbox, String backuppath)
        {
            try
            {
                getemailaddress("mailhost.example", "Administrator");
            }
            catch (Exception ex) { }
        }

        /// <summary>
        /// Mode "4" rebuilds ExchTreeInfo.ini. EXCHServer holds all servers separated by 0x08. Each
        /// server section lists its non-recovery databases and their mailboxes. An IBEXCHINFO key
        /// named after the last server lists databases, with public folder databases only when they
        /// belong to that server.
        /// </summary>
        public void FillMailboxfortree()
        {
            string Mailbox = "";
            string server_db = "";

            string path;
            string cmd = "";
            cmd = "Get-MailboxServer";
            path = Applocation + "\\ExchTreeInfo.ini";
            if (File.Exists(path))
            {
                File.Delete(path);
            }
            string rrs = "";
            string rrsk = "";
            try
            {
                System.Management.Automation.Runspaces.RunspaceConfiguration RunspaceConfiguration = System.Management.Automation.Runspaces.RunspaceConfiguration.Create();
                PSSnapInException snapEx = null;
                RunspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapEx);
                System.Management.Automation.Runspaces.Runspace runSpace = null;
                runSpace = System.Management.Automation.Runspaces.RunspaceFactory.CreateRunspace(RunspaceConfiguration);
                runSpace.Open();
                System.Management.Automation.Runspaces.Pipeline pipeline_server = runSpace.CreatePipeline();

                System.Management.Automation.Runspaces.Command cmdpub = new System.Management.Automation.Runspaces.Command("Get-PublicFolderdatabase");
                System.Management.Automation.Runspaces.Command cmdmail = new System.Management.Automation.Runspaces.Command("Get-Mailboxdatabase");
                System.Management.Automation.Runspaces.Command cmdmail_box = new System.Management.Automation.Runspaces.Command("Get-Mailbox");
                System.Management.Automation.Runspaces.Pipeline pipeline = runSpace.CreatePipeline(cmd);
                Collection<PSObject> collectionm = pipeline.Invoke();

                foreach (PSObject o in collectionm)
                {
                    server_db = o.BaseObject.ToString();
                    rrs = server_db;
                    if (server_db.Length > 0)
                    {
                        rrsk = rrsk + server_db + Convert.ToChar(0x08);
                        WritePrivateProfileString("IBEXCHINFO", "EXCHServer", server_db, path);
                        WritePrivateProfileString("IBEXCHINFO", "EXCHANGE", "1", path);
                    }
                    else
                    {
                        WritePrivateProfileString("IBEXCHINFO", "EXCHANGE", "0", path);
                    }
                }

                // More than three characters means at least one server name was collected, so the
                // joined list replaces the single name written in the loop.
                if (rrsk.Length > 3)
                {
                    WritePrivateProfileString("IBEXCHINFO", "EXCHServer", rrsk, path);
                }

                System.Management.Automation.Runspaces.Pipeline pipeline_DB = runSpace.CreatePipeline();
                pipeline_DB.Commands.Add(cmdmail);

                Collection<PSObject> collectionm1 = pipeline_DB.Invoke();
                foreach (PSObject o in collectionm1)
                {
                    String server = ((o.Properties["Server"].Value).ToString());
                    String reclov = ((o.Properties["Recovery"].Value).ToString());

                    if (reclov.ToLower() == "false")
                    {
                        String mailboxlist = GetMaibox(runSpace, "Get-Mailbox", o.BaseObject.ToString(), path);
                        // Prepending reverses the order and leaves a trailing 0x08. For example, A
                        // then B gives "B 0x08 A 0x08".
                        Mailbox = o.BaseObject.ToString() + Convert.ToChar(0x08) + Mailbox;
                        StringBuilder sb = new StringBuilder(10*1024);
                        GetPrivateProfileString(server, "Exchdatabase", "", sb, sb.Capacity, path);
                        // Appends this database to the existing Exchdatabase list of the server,
                        // so the list grows across databases of the same server.
                        string exchDatabaseList = sb.ToString()+ Convert.ToChar(0x08) + o.BaseObject.ToString();
                        WritePrivateProfileString(server, o.BaseObject.ToString(), mailboxlist, path);
                        WritePrivateProfileString(server, "Exchdatabase", exchDatabaseList, path);
                    }
                }
                System.Management.Automation.Runspaces.Pipeline pipeline_publicDB = runSpace.CreatePipeline();
                pipeline_publicDB.Commands.Add(cmdpub);
                Collection<PSObject> collectionmpub = pipeline_publicDB.Invoke();
                foreach (PSObject o in collectionmpub)
                {
                    if ((o.Properties["Server"].Value).ToString() == server_db)
                    {
                        Mailbox = o.BaseObject.ToString() + Convert.ToChar(0x08) + Mailbox;
                    }
                }

                WritePrivateProfileString("IBEXCHINFO", rrs, Mailbox, path);
            }
            catch (Exception ex)
            {
                WritePrivateProfileString("IBEXCHINFO", "ExExecution", "Failure", path);
            }
        }
        /// <summary>
        /// Mode "0" rewrites ExchTreeInfo.ini with EXCHDatabaseNames, the non-recovery mailbox
        /// databases and public folder databases joined by 0x08 in reverse order. The process ends
        /// here, even on failure, after ExExecution=Failure is written.
        /// </summary>
        private void Fillexchangetreeview()
        {
            try
            {
                string Mailbox = "";
                string server_db = "";

                string path;
                string cmd = "";
                cmd = "Get-MailboxServer | Where-Object { $_.RedundantMachines -eq $Localhst }";
                path = Applocation + "\\ExchTreeInfo.ini";
                if (System.IO.File.Exists(path))
                {
                    System.IO.File.Delete(path);
                }
                try
                {
                    System.Management.Automation.Runspaces.RunspaceConfiguration RunspaceConfiguration = System.Management.Automation.Runspaces.RunspaceConfiguration.Create();
                    PSSnapInException snapEx = null;
                    RunspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapEx);
                    System.Management.Automation.Runspaces.Runspace runSpace = null;
                    runSpace = System.Management.Automation.Runspaces.RunspaceFactory.CreateRunspace(RunspaceConfiguration);
                    runSpace.Open();
                    System.Management.Automation.Runspaces.Pipeline pipeline_server = runSpace.CreatePipeline();

                    System.Management.Automation.Runspaces.Command cmdpub = new System.Management.Automation.Runspaces.Command("Get-PublicFolderdatabase");
                    System.Management.Automation.Runspaces.Command cmdmail = new System.Management.Automation.Runspaces.Command("Get-Mailboxdatabase");
                    System.Management.Automation.Runspaces.Command cmdmail_box = new System.Management.Automation.Runspaces.Command("Get-Mailbox");
                    System.Management.Automation.Runspaces.Pipeline pipeline = runSpace.CreatePipeline(cmd);

                    Collection<PSObject> collections = pipeline.Invoke();

                    foreach (PSObject o in collections)
                    {
                        server_db = o.BaseObject.ToString();
                        if (server_db.Length > 0)
                        {
                            WritePrivateProfileString("IBEXCHINFO", "EXCHServer", server_db, path);
                            WritePrivateProfileString("IBEXCHINFO", "EXCHANGE", "1", path);
                        }
                        else
                        {
                            WritePrivateProfileString("IBEXCHINFO", "EXCHANGE", "0", path);
                        }
                    }

                    System.Management.Automation.Runspaces.Pipeline pipeline_DB = runSpace.CreatePipeline();
                    pipeline_DB.Commands.Add(cmdmail);

                    String Database = "";
                    Collection<PSObject> collectionm = pipeline_DB.Invoke();
                    foreach (PSObject o in collectionm)
                    {
                            String server = ((o.Properties["Server"].Value).ToString());
                            String reclov = ((o.Properties["Recovery"].Value).ToString());

                            if (reclov.ToLower() == "false")
                            {
                                Database = o.BaseObject.ToString() + Convert.ToChar(0x08) + Database;
                            }
                    }

                    System.Management.Automation.Runspaces.Pipeline pipeline_publicDB = runSpace.CreatePipeline();
                    pipeline_publicDB.Commands.Add(cmdpub);
                    Collection<PSObject> collectionmpub = pipeline_publicDB.Invoke();
                    foreach (PSObject o in collectionmpub)
                    {
                        String server = ((o.Properties["Server"].Value).ToString());
                        Database = o.BaseObject.ToString() + Convert.ToChar(0x08) + Database;
                    }

                    WritePrivateProfileString("IBEXCHINFO", "EXCHDatabaseNames", Database, path);
                }
                catch (Exception ex)
                {
                    WritePrivateProfileString("IBEXCHINFO", "ExExecution", "Failure", path);
                }
                Environment.Exit(0);
            }
            catch (Exception ex)
            {
                writetrace("Error in Fillexchangetreeview" + ex.ToString(), 2);
            }


        }

        /// <summary>
        /// Backup mode "1". It clears and recreates Backup_path, writes server and database details
        /// to ExchBackupINI.ini, then calls exchange_database. Backup_path is joined without a
        /// separator, so it is expected to end with "\".
        /// </summary>
        public void ExchangeDatabaseBackup(string file_path, string Backup_path)
        {
            try
            {
                try
                {
                    if (Directory.Exists(Backup_path))
                    {
                        // A recursive delete, so any earlier backup in the folder is lost before
                        // the new one starts.
                        Directory.Delete(Backup_path, true);
                    }
                    if (File.Exists(Applocation + "\\IBCOMMON\\ExchangeVSS_Trace.txt"))
                    {
                        File.Delete(Applocation + "\\IBCOMMON\\ExchangeVSS_Trace.txt");
                    }
                }
                catch (Exception ex)
                {
                    writetrace("Unable to delelte the folder backup folder", 1);
                }


                try
                {
                    if (!Directory.Exists(Backup_path))
                    {
                        System.IO.Directory.CreateDirectory(Backup_path);
                    }
                }
                catch (Exception ex)
                {
                    writetrace("Unable to create the folder backup folder", 1);
                }
                deletefiles();
                string mbx_server = "";
                string server_db = "";
                string Backup_path1 = "";

                Backup_path1 = Backup_path;
                string cmd = "";
                cmd = "Get-MailboxServer | Where-Object { $_.RedundantMachines -eq $Localhst }";


                System.Management.Automation.Runspaces.RunspaceConfiguration RunspaceConfiguration = System.Management.Automation.Runspaces.RunspaceConfiguration.Create();
                PSSnapInException snapEx = null;
                RunspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapEx);

                using (Runspace runSpace = RunspaceFactory.CreateRunspace(RunspaceConfiguration))
                {
                    runSpace.Open();
                    System.Management.Automation.Runspaces.Pipeline pipeline = runSpace.CreatePipeline();

                    System.Management.Automation.Runspaces.Command cmdpub = new System.Management.Automation.Runspaces.Command("Get-PublicFolderdatabase");
                    System.Management.Automation.Runspaces.Command cmdmail = new System.Management.Automation.Runspaces.Command("Get-Mailboxdatabase");
                    System.Management.Automation.Runspaces.Pipeline pipeline1 = runSpace.CreatePipeline();
                    pipeline1.Commands.Add(cmdmail);
                    System.Management.Automation.Runspaces.Pipeline pipeline2 = runSpace.CreatePipeline();
                    pipeline2.Commands.Add(cmdpub);
                    System.Management.Automation.Runspaces.Pipeline pipelines = runSpace.CreatePipeline();
                    // This script goes into a pipeline that is never invoked, so $Localhst stays
                    // unset when the filter runs.
                    pipeline.Commands.AddScript("$Localhst = 'localhost'");
                    pipelines.Commands.AddScript(cmd);
                    Collection<PSObject> collections = pipelines.Invoke();
                    foreach (PSObject o in collections)
                    {
                        mbx_server = o.BaseObject.ToString();
                        WritePrivateProfileString("Microsoft Exchange Server", "SAName", mbx_server, Backup_path + "ExchBackupINI.ini");
                        WritePrivateProfileString("Microsoft Exchange Server", "VSSBackup", "True", Backup_path + "ExchBackupINI.ini");
                    }

                    int i = 1;
                    string DB_path = "";
                    string logpath = "";

                    Collection<PSObject> collectionm = pipeline1.Invoke();
                    foreach (PSObject o in collectionm)
                    {
                        logprefix = ((o.Properties["LogFilePrefix"].Value).ToString());
                        logpath = ((o.Properties["LogFolderPath"].Value).ToString());
                        String dp_name = ((o.Properties["Name"].Value).ToString());
                        server_db = dp_name;
                        String Guidof_Edb = ((o.Properties["GUID"].Value).ToString());
                        DB_path = ((o.Properties["EdbFilePath"].Value).ToString());
                        // NODB under the server section is rewritten for each database and ends as
                        // the total count. Public folder databases continue the same numbering.
                        WritePrivateProfileString(mbx_server, "NODB", i.ToString(), Backup_path + "ExchBackupINI.ini");
                        WritePrivateProfileString(dp_name, dp_name + "->Guid", Guidof_Edb, Backup_path + "ExchBackupINI.ini");
                        WritePrivateProfileString(dp_name, dp_name + "->Database File Path", DB_path, Backup_path + "ExchBackupINI.ini");
                        WritePrivateProfileString(dp_name, dp_name + "->Database LogFolder Path", logpath + "\\", Backup_path + "ExchBackupINI.ini");
                        i = i + 1;
                        logprefix = ((o.Properties["LogFilePrefix"].Value).ToString());
                        // datainfo.Add throws if two databases share a name. The outer catch then
                        // ends the backup before anything is copied.
                        datainfo.Add(dp_name, DB_path + Convert.ToChar(0x08) + logpath + Convert.ToChar(0x08) + logprefix);
                        // Only the drive part, such as "D:", is kept. Each volume is added once,
                        // so every database and log drive gets exactly one shadow.
                        if (!(volumes.Contains(DB_path.Substring(0, 2).ToUpper())))
                        {
                            volumes.Add(DB_path.Substring(0, 2).ToUpper());
                        }
                        if (!(volumes.Contains(logpath.Substring(0, 2).ToUpper())))
                        {
                            volumes.Add(logpath.Substring(0, 2).ToUpper());
                        }
                    }

                    Collection<PSObject> collectionm1 = pipeline2.Invoke();
                    foreach (PSObject p in collectionm1)
                    {
                        logpath = ((p.Properties["LogFolderPath"].Value).ToString());
                        String dp_name = ((p.Properties["Name"].Value).ToString());
                        server_db = dp_name;
                        String Guidof_Edb = ((p.Properties["GUID"].Value).ToString());
                        DB_path = ((p.Properties["EdbFilePath"].Value).ToString());
                        WritePrivateProfileString(mbx_server, "NODB", i.ToString(), Backup_path + "ExchBackupINI.ini");
                        WritePrivateProfileString(dp_name, dp_name + "->Guid", Guidof_Edb, Backup_path + "ExchBackupINI.ini");
                        WritePrivateProfileString(dp_name, dp_name + "->Database File Path", DB_path, Backup_path + "ExchBackupINI.ini");
                        WritePrivateProfileString(dp_name, dp_name + "->Database LogFolder Path", logpath + "\\", Backup_path + "ExchBackupINI.ini");
                        i = i + 1;
                        logprefix = ((p.Properties["LogFilePrefix"].Value).ToString());
                        datainfo.Add(dp_name, DB_path + Convert.ToChar(0x08) + logpath + Convert.ToChar(0x08) + logprefix);
                        if (!(volumes.Contains(DB_path.Substring(0, 2).ToUpper())))
                        {
                            volumes.Add(DB_path.Substring(0, 2).ToUpper());
                        }
                        if (!(volumes.Contains(logpath.Substring(0, 2).ToUpper())))
                        {
                            volumes.Add(logpath.Substring(0, 2).ToUpper());
                        }
                    }
                    // Status.txt is set to "1" both before and after the copy, so it does not mark
                    // completion by itself.
                    if (!(Checkforcancel()))
                    {
                        writestatusfile(Backup_path1 + "\\Status.txt", "1");
                        exchange_database(file_path, Backup_path, Applocation + "\\IBCOMMON\\");
                        writestatusfile(Backup_path1 + "\\Status.txt", "1");
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in ExchangeDatabaseBackup" + ex.ToString(), 2);
            }
        }

        string CreateEndShadowScript(string diskdrive)    //--->> create disk shadow script
        {
            string backupscript = "";
            try
            {
                for (int i = 0; i < arr_Exposedisk.Count; i++)
                {
                    backupscript = backupscript + "delete shadows exposed " + arr_Exposedisk[i]?.ToString() + "\r\n";
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in CreateEndShadowScript" + ex.ToString(), 2);
            }
            return backupscript;
        }

        /// <summary>
        /// Picks the first drive letter from C to X that no drive uses and records it for
        /// CreateEndShadowScript. With every letter taken, index 0 throws and only ":" is returned.
        /// </summary>
        string GetDiskExposerure()
        {
            string expodisk = "";
            try
            {
                ArrayList arr_Diskdrives = new ArrayList();
                for (int i = 67; i < 90; i++)
                {
                    arr_Diskdrives.Add(i.ToString());
                }
                foreach (System.IO.DriveInfo d in System.IO.DriveInfo.GetDrives())
                {
                    string dr = d.ToString();
                    int chars = Convert.ToInt32(dr[0]);
                    if (arr_Diskdrives.Contains(chars.ToString()))
                    {
                        arr_Diskdrives.Remove(chars.ToString());
                    }
                }
                expodisk = Char.ConvertFromUtf32(Convert.ToInt32(arr_Diskdrives[0]));
                arr_Exposedisk.Add(expodisk + ":");

            }
            catch (Exception ex)
            {
                writetrace("Error in GetDiskExposerure" + ex.ToString(), 2);
            }
            return expodisk + ":";
        }

        string CreateDiskShadowScript(string backuppath, string VolshadLet, string scrippath)    //--->> create disk shadow script
        {
            string backupscript = "";
            try
            {
                // This line is overwritten by the next one, so the script opens with "set context
                // volatile".
                backupscript = "set verbose on "+"\r\n";
                backupscript = "set context volatile " + "\r\n";
                string outputPath = "";
                // The first three characters of Applocation are the drive root. For example,
                // "D:\App" gives "D:\IBVSS". The metadata cab and vssdisk.cmd are written there,
                // and deletefiles removes the whole folder.
                outputPath = Applocation.ToString().Substring(0, 3) + "IBVSS";

                backupscript = backupscript + "set metadata " + outputPath + "\\ib-data.cab" + "\r\n";
                backupscript = backupscript + GetWriters() + "\r\n";
                backupscript = backupscript + "begin backup " + "\r\n";

                for (int i = 0; i < volumes.Count; i++)
                {
                    // The alias uses the drive letter. For example, "D:" becomes "Add volume D:
                    // alias shadow_D". The volumes list is kept free of repeats by
                    // ExchangeDatabaseBackup, so aliases do not clash.
                    backupscript = backupscript + "Add volume " + volumes[i]?.ToString() + " alias shadow_" + volumes[i].ToString().Substring(0, 1) + "\r\n";
                }
                backupscript = backupscript + "create" + "\r\n";
                System.IO.Directory.CreateDirectory(outputPath);
                StreamWriter sw = new StreamWriter(outputPath + "\\vssdisk.cmd");
                sw.Write("START /Wait wscript \"" + scrippath + "vss_wait.vbs\"");

                sw.Close();
                Create_waitscript(scrippath);

                // diskshadow runs vssdisk.cmd between create and end backup, and waits on it. That
                // wait keeps the shadow copies alive while DoEdbBackup and DoLogBackup read from
                // them.
                backupscript = backupscript + "exec  " + outputPath + "\\vssdisk.cmd" + "\r\n";
                backupscript = backupscript + "end backup";
            }
            catch (Exception ex)
            {
                writetrace("Error in CreateDiskShadowScript" + ex.ToString(), 2);
            }
            return backupscript;
        }

        /// <summary>
        /// Writes vss_wait.vbs. The script rereads VSS_status.txt every 5 seconds and exits only
        /// when the last line read is "2". Writing "2" to that file is therefore what lets
        /// diskshadow reach "end backup" or "end restore". Every exit path of a backup or restore
        /// must write it, or diskshadow stays blocked.
        /// </summary>
        void Create_waitscript(string scrippath)
        {
            try
            {
                String cmdwait = "";
                cmdwait = "Const HIDDEN_WINDOW = 0" + "\r\n";
                cmdwait = cmdwait + "Set objFSO = CreateObject(\"Scripting.FileSystemObject\")" + "\r\n";
                cmdwait = cmdwait + "Const ForReading = 1" + "\r\n";
                cmdwait = cmdwait + "strNextLine = \"1\"" + "\r\n";
                cmdwait = cmdwait + "Do While strNextLine <> \"2\"" + "\r\n";
                cmdwait = cmdwait + "WScript.Sleep(5000)" + "\r\n";
                cmdwait = cmdwait + "Set objFile = objFSO.OpenTextFile(\"" + scrippath + "VSS_status.txt\", ForReading)" + "\r\n";
                cmdwait = cmdwait + "i = 0" + "\r\n";
                cmdwait = cmdwait + "Do Until objFile.AtEndOfStream" + "\r\n";
                cmdwait = cmdwait + "strNextLine = objFile.Readline" + "\r\n";
                // This If has an empty body. The loop condition alone decides when to stop.
                cmdwait = cmdwait + "If strNextLine <> \"\"Then" + "\r\n";
                cmdwait = cmdwait + "End If" + "\r\n";
                cmdwait = cmdwait + "i = i + 1" + "\r\n";
                cmdwait = cmdwait + "Loop" + "\r\n";
                cmdwait = cmdwait + "objFile.Close" + "\r\n";
                cmdwait = cmdwait + "Loop";
                using (StreamWriter sw = new StreamWriter(scrippath + "vss_wait.vbs"))
                {
                    sw.Write(cmdwait);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in Create_waitscript" + ex.ToString(), 2);
            }
        }

        string GetWriters()
        {
            string backupscript = "";
            try
            {
                string endcollec = "";
                string writer = "Writer Id:";
                string writername = "Writer name:";

                ProcessStartInfo info1 = new ProcessStartInfo(System.Environment.SystemDirectory + "\\vssadmin.exe", "list writers");
                info1.UseShellExecute = false;
                info1.ErrorDialog = false;
                info1.CreateNoWindow = true;
                info1.RedirectStandardOutput = true;

                Process proc = System.Diagnostics.Process.Start(info1);

                System.IO.StreamReader strm = proc.StandardOutput;
                endcollec = strm.ReadToEnd();
                strm.Close();
                proc.Close();
                string[] result = Regex.Split(endcollec, "\r\n");
                String result1 = "";
                for (int i = 0; i < result.Length; i++)
                {
                    if (result[i].Contains(writername))
                    {
                        // The writer name starts two characters after "Writer name:". The next
                        // output line holds "Writer Id:" followed by the id four characters later.
                        // Exchange writers are verified and every other writer is excluded, so the
                        // shadow set only waits on Exchange.
                        if ((result[i].Substring(writername.Length + 2)).Contains("Microsoft Exchange Writer"))
                        {
                            // result[i + 1] assumes vssadmin always prints the Id line right after
                            // the Name line. A Name on the last line would throw, and the catch
                            // then returns an empty writer list.
                            result1 = result1 + "writer verify " + result[i + 1].Substring(writer.Length + 4) + "\r\n";
                        }
                        else
                        {
                            result1 = result1 + "writer exclude " + result[i + 1].Substring(writer.Length + 4) + "\r\n";
                        }
                    }
                }
                backupscript = result1;
            }
            catch (Exception ex)
            {
                writetrace("Error in GetWriters" + ex.ToString(), 2);
            }
            return backupscript;
        }

        /// <summary>
        /// Always returns true. The mounted names it collects are appended to mountdb, which
        /// exchange_database checks.
        /// </summary>
        public bool mount_databases()
        {
            String cmd = "Get-Mailboxdatabase  -status |  Where-Object { $_.mounted -eq $true}";
            String cmd_pub = "Get-PublicFolderdatabase -status |  Where-Object { $_.mounted -eq $true}";
            try
            {
                System.Management.Automation.Runspaces.RunspaceConfiguration RunspaceConfiguration = System.Management.Automation.Runspaces.RunspaceConfiguration.Create();
                PSSnapInException snapEx1 = null;
                RunspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapEx1);
                Runspace runSpace = RunspaceFactory.CreateRunspace(RunspaceConfiguration);
                runSpace.Open();

                Pipeline pipeline = runSpace.CreatePipeline(cmd);
                Pipeline pipeline_pub = runSpace.CreatePipeline(cmd_pub);

                Collection<PSObject> mailcollection = pipeline.Invoke();
                foreach (PSObject o in mailcollection)
                {
                    string name = ((o.Properties["Name"].Value).ToString());
                    mountdb.Add(name);
                }
                Collection<PSObject> pub_mailcollection = pipeline_pub.Invoke();
                foreach (PSObject p in pub_mailcollection)
                {
                    string name = ((p.Properties["Name"].Value).ToString());
                    mountdb.Add(name);
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in Mount_database" + ex.ToString(), 2);
            }
            return true;

        }

        /// <summary>
        /// Left-pads strNum with zeros to 8 characters. For example, "1A3" becomes "000001A3".
        /// Input longer than 8 characters makes Substring throw, and an empty string is returned.
        /// </summary>
        string inserttohex(string strNum)
        {
            string strstr = "00000000";
            try
            {
                strstr = strstr.Substring(0, strstr.Length - strNum.Length);
                strstr = strstr + strNum;
                return strstr;
            }
            catch (System.Exception ex) { }
            return "";
        }
        void ChkfileBackup(string Backuppath, string chkfilepath,string database, string prefix, string inelmera)
        {
            try
            {
                if (Filexists(chkfilepath))
                {
                    CopyFile(chkfilepath, (Backuppath + "\\Log Files\\") + prefix, true);
                    WritePrivateProfileString("BKP INFO OF->" + database, "CHKFILEPATH", prefix, inelmera + "\\ExchBackupINI.ini");

                }
            }
            catch (Exception ex) { }
        }
        /// <summary>
        /// Runs the VSS backup. It creates shadows of every volume holding a database or log,
        /// copies each requested and mounted database plus its logs and checkpoint out of the
        /// shadows, then releases diskshadow. file_path lists database names separated by 0x08. It
        /// returns false on cancel or failure to create shadows, and true otherwise, including when
        /// an exception is caught.
        /// </summary>
        public bool exchange_database(string file_path,string Backup_path, string scrippath)
        {
            string VolshadLet = "";
            string read_lines = "";
            string temp3 = "";
            int j = 1;
            string Bkup_path = "";
            string db_path = "";
            string log_vol = "";
            string dp_name = "";
            Bkup_path = Backup_path;
            string Finalcmd = "";
            bool flag_shadow = false;
            try
            {
                // Fills mountdb with the names of mounted databases. An empty list means no
                // database can be backed up.
                mount_databases();
                if (mountdb.Count == 0)
                {

                    writetrace("Unable to perform the Backup: Reason:: Databases are dismounted", 1);
                    writetrace("Unable to perform the Backup: Reason:: Databases are dismounted", 3);
                    return false;
                }
                Finalcmd = CreateDiskShadowScript(Bkup_path, VolshadLet, scrippath);

                StreamWriter sw = new StreamWriter(scrippath + "VSS_Script.dsh");
                sw.Write(Finalcmd);
                sw.Close();
                String Args;

                Args = "-s " + "\"" + scrippath + "VSS_Script.dsh" + "\"";

                ProcessStartInfo info = new ProcessStartInfo(System.Environment.SystemDirectory + "\\diskshadow.exe", Args);
                info.UseShellExecute = false;
                info.ErrorDialog = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                Process proc = System.Diagnostics.Process.Start(info);
                System.IO.StreamReader strm = proc.StandardOutput;
                string result_line = "";
                string result = "";
                string result_continue = "- Shadow copy device name:";

                // "1" must be in place before diskshadow reaches the exec step. Otherwise the wait
                // script finds no file or a stale "2" and ends the shadow session too early.
                StreamWriter fw = new StreamWriter(scrippath + "VSS_status.txt");
                fw.Write("1");
                fw.Close();
                string temp="";


                // Cancel is checked at each stage. Each cancel path writes "2" so diskshadow can
                // finish, then waits 10 seconds before and after closing the process so it can
                // release the shadows before the script files are deleted.
                if (Checkforcancel() == true)
                {
                    writetrace("User canceled the Backup operation", 2);
                    writefile(scrippath + "VSS_status.txt", "2");
                    
                    try
                    {
                        System.Threading.Thread.Sleep(10000);
                        proc.Close();
                        System.Threading.Thread.Sleep(10000);
                        deletefiles();
                    }
                    catch (Exception cp)
                    {
                        writetrace("unable kill the process", 2);
                    }
                    return false;
                }
                // Either of these lines means the shadow set was not created. Reading stops and
                // flag_shadow stays false, so the backup is abandoned.
                String control = "\"Microsoft Exchange Writer\"is in a failed state";
                String control1 = "\"m_pVssBackup->StartSnapshotSet\"failed";
                do
                {
                    read_lines = "1";
                    result_line = strm.ReadLine();
                    writetrace(result_line, 2);
                    temp = temp + result_line + "\r\n";
                    // At end of stream result_line is null. Reading stops, diskshadow is released
                    // and the backup is abandoned below as having no shadow set.
                    if (result_line == null)
                    {
                        read_lines = "5";
                        writetrace("Exited from the Diskshadow with null", 1);
                        flag_shadow = false;
                        writefile(scrippath + "VSS_status.txt", "2");
                        break;
                    }
                    if (result_line.Contains(result_continue))
                    {
                        flag_shadow = true;
                        // The device name follows the label after three more characters. Each name
                        // is appended after a 0x08 separator, so the list starts with an empty
                        // element, which the split loop further down skips.
                        result = result + Convert.ToChar(0x08) + result_line.Substring(result_continue.Length + 3);
                    }
                    if (result_line.Contains(control))
                    {
                        flag_shadow = false;
                        read_lines = "5";
                    }
                    if (result_line.Contains(control1))
                    {
                        flag_shadow = false;
                        read_lines = "5";
                    }
                    // This line marks the end of the create step's listing. Reading stops here
                    // while diskshadow is still held by the wait script, and the rest of the
                    // output is drained after the databases are copied.
                    if (result_line.Contains("Number of shadow copies listed"))
                    {
                        flag_shadow = true;
                        read_lines = "5";
                    }
                } while (read_lines != "5");
                // No shadow copy device was reported. diskshadow is stopped and the temporary
                // scripts are removed before returning.
                if (flag_shadow == false)
                {
                    writetrace("Unable to perform the Backup: Reason:: Failed to create shadow copy get shadow", 1);
                    writetrace("Unable to perform the Backup: Reason:: Failed to create shadow copy get shadow", 3);
                    writetrace("Unable to perform the Backup: Reason:: Failed to create shadow copy get shadow", 2);
                    try
                    {
                        System.Threading.Thread.Sleep(10000);
                        proc.Close();
                        System.Threading.Thread.Sleep(10000);
                        kill_diskshadow();
                        deletefiles();
                        return false;

                    }
                    catch (Exception cp)
                    {
                        kill_diskshadow();
                    }
                    return false;
                }

                if (Checkforcancel() == true)
                {
                    writetrace("User canceled the Backup operation", 2);
                    writefile(scrippath + "VSS_status.txt", "2");
                    try
                    {
                        System.Threading.Thread.Sleep(10000);
                        proc.Close();
                        System.Threading.Thread.Sleep(10000);
                        deletefiles();
                    }
                    catch (Exception cp)
                    {
                        writetrace("unable kill the process", 2);
                    }
                    return false;
                }

                StreamReader sr = new StreamReader(file_path);
                string[] db_names = sr.ReadToEnd().Split('\x08');
                sr.Close();
                for (int ki = 0; ki < db_names.Length; ki++)
                {
                    Bkup_path = Backup_path;
                    if (db_names[ki] != "")
                    {
                        // Only databases that are mounted right now are backed up. Others are
                        // logged as dismounted and do not advance the DB index j.
                        if (mountdb.Contains(db_names[ki]))
                        {
                            dp_name = db_names[ki];
                            // datainfo values are "edbpath 0x08 logfolder 0x08 prefix", built in
                            // ExchangeDatabaseBackup. A name in the list file that the server did
                            // not report throws here and ends the whole backup in the outer catch.
                            String[] Temp = datainfo[db_names[ki]].ToString().Split(Convert.ToChar(0x08));
                            // The drive letter and colon are dropped so the path can be joined to
                            // a shadow device. For example, "D:\DB\a.edb" becomes "\DB\a.edb". For
                            // the log folder three characters are dropped: "E:\Logs" becomes
                            // "Logs".
                            db_path = Temp[0].Substring(2);
                            log_vol = Temp[1].Substring(3);
                            logprefix = Temp[2];
                            String[] path_split = result.Split(Convert.ToChar(0x08));
                            string vss_DB = "";
                            string vss_log = "";
                            // Finds the shadow device that holds the log folder and the one that
                            // holds the edb. When a path exists on more than one device, the last
                            // match wins.
                            for (int path = 0; path < path_split.Length; path++)
                            {
                                if (path_split[path] != "")
                                {
                                    if (Directoryexists(path_split[path] + "\\" + log_vol))
                                    {
                                        vss_log = path_split[path];
                                    }
                                    if (Filexists(path_split[path] + db_path))
                                    {
                                        vss_DB = path_split[path];
                                    }
                                }

                            }

                            // temp3 is the edb path inside the shadow copy. For example, a device
                            // name plus "\DB\a.edb".
                            temp3 = vss_DB + db_path;
                            WritePrivateProfileString("SPLITFILEINFO", "SplitFiles", "yes", Bkup_path + "ExchBackupINI.ini");
                            // DB index j counts only databases actually backed up, starting at 1.
                            // NODB is rewritten each time so it ends as the final count.
                            WritePrivateProfileString("BACKEDUP Databases", "DB" + j, dp_name, Bkup_path + "ExchBackupINI.ini");
                            WritePrivateProfileString("BACKEDUP Databases", "NODB", j.ToString(), Bkup_path + "ExchBackupINI.ini");
                            WritePrivateProfileString("SPLITFILEINFO", "SplitFiles", "yes", Bkup_path + "ExchBackupINI.ini");

                            writetrace("Started the backup of database :" + db_names[ki], 1);
                            writetrace("Started the backup of database :" + db_names[ki], 3);
                            writetrace("Entered the DoEdbBackup for database from VSS :" + db_names[ki], 2);
                            bool edbDone = false;
                            if (Checkforcancel() == false)
                            {
                                edbDone = DoEdbBackup(0, temp3.ToString(), Bkup_path, true);
                                if (Checkforcancel() == true)
                                {

                                    writetrace("User canceled the Backup operation :", 2);
                                    writefile(scrippath + "VSS_status.txt", "2");
                                    try
                                    {
                                        System.Threading.Thread.Sleep(10000);
                                        proc.Close();
                                        System.Threading.Thread.Sleep(10000);
                                        deletefiles();
                                    }
                                    catch (Exception cp)
                                    {
                                        writetrace("unable kill the process", 2);
                                    }
                                    return false;

                                }
                            }
                            else
                            {
                                writetrace("User canceled the Backup operation :", 2);
                                writefile(scrippath + "VSS_status.txt", "2");
                                try
                                {
                                    System.Threading.Thread.Sleep(10000);
                                    proc.Close();
                                    System.Threading.Thread.Sleep(10000);
                                    deletefiles();
                                }
                                catch (Exception cp)
                                {
                                    writetrace("unable kill the process", 2);
                                }
                                return false;
                            }

                            writetrace("Exit from the DoEdbBackup for database from the VSS :" + db_names[ki], 2);
                            if (!edbDone)
                            {
                                writetrace("Unable to Perform the backup for database :" + db_names[ki].ToString() + " Reason :: Database copy failed", 1);
                                writetrace("Unable to Perform the backup for database :" + db_names[ki].ToString() + " Reason :: Database copy failed", 3);
                                WritePrivateProfileString("BACKEDUP Databases", "DB" + j, null, Bkup_path + "ExchBackupINI.ini");
                                WritePrivateProfileString("BACKEDUP Databases", "NODB", (j - 1).ToString(), Bkup_path + "ExchBackupINI.ini");
                                continue;
                            }

                            String temp_LOgvol = "";
                            String temp_LOgvol1 = "";
                            temp_LOgvol = vss_log + "\\" + log_vol;
                            temp_LOgvol1 = Bkup_path + dp_name + "\\";
                            // The log folder must exist inside the shadow copy. If it does not,
                            // the whole backup stops with the usual cleanup rather than skipping
                            // this one database.
                            if (Checkforcancel() == false)
                            {
                                if (Directoryexists(temp_LOgvol))
                                {
                                    temp_LOgvol = temp_LOgvol + "\\";

                                    string checkpoint_file = "";
                                    string logfileoloc = "";
                                    // eseutil /mk dumps the checkpoint file header. Only the
                                    // number of the current log generation is taken from it. It
                                    // becomes the checkpoint_file name passed to DoLogBackup. An
                                    // empty result means no log backup is done for this database.
                                    string logPath = GetEseutilLogPath(temp_LOgvol + logprefix + ".chk");
                                    bool eseutilgdoneb = false;
                                    if (logPath.Length > 0)
                                    {
                                        eseutilgdoneb = true;
                                        // The generation is left-padded with zeros to 8 hex digits
                                        // to match the log file naming. For example, "1A3" becomes
                                        // "000001A3", so checkpoint_file is "DB1\E00000001A3\".
                                        logfileoloc = inserttohex(logPath);
                                        checkpoint_file = dp_name + "\\" + logprefix + logfileoloc + "\\";
                                        writetrace("Entered the logbackup for database from VSS :" + db_names[ki], 2);
                                        Application.DoEvents();
                                        Application.DoEvents();
                                    }
                                    if (eseutilgdoneb)
                                    {
                                        DoLogBackup(temp_LOgvol1, temp_LOgvol, checkpoint_file, true);
                                    }
                                    writetrace("Exit from the logbackup of database :" + db_names[ki], 2);
                                    writetrace("Completed the backup of database :" + db_names[ki], 1);
                                    writetrace("Completed the backup of database :" + db_names[ki], 3);
                                }
                                else
                                {
                                    writetrace("VSS Path does not exists in DoLogBackup", 2);
                                    writefile(scrippath + "VSS_status.txt", "2");
                                    try
                                    {
                                        System.Threading.Thread.Sleep(10000);
                                        proc.Close();
                                        System.Threading.Thread.Sleep(10000);
                                        deletefiles();
                                    }
                                    catch (Exception cp)
                                    {
                                        writetrace("unable kill the process", 2);
                                    }
                                    return false;
                                }
                                System.Windows.Forms.Application.DoEvents();
                                // The checkpoint file is copied separately into "Log Files" under
                                // the database folder and recorded in the ini.
                                if (Filexists(temp_LOgvol + logprefix + ".chk"))
                                {
                                    writetrace("Entered checkfilebackup for the  :" + db_names[ki], 2);
                                    ChkfileBackup(temp_LOgvol1, temp_LOgvol + logprefix + ".chk", dp_name, logprefix+".chk", Bkup_path);
                                    writetrace("Exit from the checkfilebackup for the database  :" + db_names[ki], 2);
                                }
                                else
                                {
                                    writetrace("VSS Path does not exists in checkpoint file backup", 2);
                                }
                                
                                temp_LOgvol1 = "";
                                j++;
                                continue;
                            }
                            else
                            {
                                writetrace("User canceled the Backup operation", 2);
                                writefile(scrippath + "VSS_status.txt", "2");
                                proc.Close();
                                System.Threading.Thread.Sleep(10000);
                                deletefiles();
                                return false;
                            }
                        }
                        writetrace("Unable to Perform the backup for database :" + db_names[ki].ToString() + " Reason :: Database dismounted", 1);
                        writetrace("Unable to Perform the backup for database :" + db_names[ki].ToString() + " Reason :: Database dismounted", 3);
                    }
                }
                if (Checkforcancel() == true)
                {
                    writetrace("User canceled the Backup operation", 2);
                    writefile(scrippath + "VSS_status.txt", "2");
                    try
                    {
                        System.Threading.Thread.Sleep(10000);
                        proc.Close();
                        System.Threading.Thread.Sleep(10000);
                        deletefiles();
                    }
                    catch (Exception cp)
                    {
                        writetrace("unable kill the process", 2);
                    }
                    return false;
                }
                // The VSS metadata cab is moved into the backup folder. The restore loads it back
                // from there with "load metadata".
                if (System.IO.File.Exists(Applocation.ToString().Substring(0, 3) + "IBVSS\\ib-data.cab"))
                {
                    System.IO.File.Copy(Applocation.ToString().Substring(0, 3) + "IBVSS\\ib-data.cab", Backup_path + "ib-data.cab", true);
                    System.IO.File.Delete(Applocation.ToString().Substring(0, 3) + "IBVSS\\ib-data.cab");
                }
                try
                {
                    writefile(scrippath + "VSS_status.txt", "2");
                }
                catch (Exception op)
                {
                    writetrace("unable write the file", 1); 
                    writefile(scrippath + "VSS_status.txt", "2");
                }
                String result_line1 = "";
                read_lines = "1";
                temp = "";


                if (Checkforcancel() == true)
                {
                    writetrace("User canceled the Backup operation", 2);
                    writefile(scrippath + "VSS_status.txt", "2");
                    try
                    {
                        System.Threading.Thread.Sleep(10000);
                        proc.Close();
                        System.Threading.Thread.Sleep(10000);
                        deletefiles();
                    }
                    catch (Exception cp)
                    {
                        writetrace("unable kill the process", 2);
                    }
                    return false;
                }
                // Drains diskshadow output up to end of stream after "2" was written, so the
                // process can finish end backup before it is closed.
                do
                {
                    result_line1 = strm.ReadLine();
                    temp = temp + result_line1 + "\r\n";
                    if (result_line1 == null)
                    {
                        read_lines = "5";
                    }
                } while (read_lines != "5");
                writetrace(temp, 2);
                System.Windows.Forms.Application.DoEvents();
                try
                {
                    strm.Close();
                    System.Threading.Thread.Sleep(10000);
                    proc.Close();
                    System.Threading.Thread.Sleep(10000);
                    writefile(scrippath + "VSS_status.txt", "2");
                    deletefiles();
                }
                catch(Exception ex)
                {
                    writetrace("unable kill the process" + ex.ToString(), 2);
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in exchange_database : " + ex.ToString(), 2);
            }
            return true;
        }

        /// <summary>
        /// Overwrites the whole file with value. Used for the "1"/"2" handshake that vss_wait.vbs
        /// reads.
        /// </summary>
        public void writefile(string filepath, string value)
        {
            try
            {
                if (!(File.Exists(filepath)))
                {
                    using (FileStream fs = File.Create(filepath))
                    {
                        fs.Close();
                    }
                }
                StreamWriter outputstream;
                outputstream = new StreamWriter(filepath);
                outputstream.Write(value);
                outputstream.Close();
            }
            catch (Exception ex)
            {
                writetrace("Error in write file " + ex.ToString(), 2);
            }
        }

        public string Geteseutillogpath(string chkpath)
        {
            string result = "";
            try
            {
                const string esebcli2Dll = "esebcli2.dll";
                const string eseutilExe = "eseutil.exe";
                string tool;

                string real_path = (string)Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\BackupRestore\\DllPaths").GetValue("esebcli2");
                string test1 = esebcli2Dll;
                string qwer = real_path.Substring(0, real_path.Length - test1.Length);
                if (qwer != "")
                {
                    tool = qwer + eseutilExe;
                }
                else
                {
                    writetrace(" Eseutil path doesnot exists", 2);
                    return "";
                }

                if (string.IsNullOrEmpty(chkpath) || chkpath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                {
                    writetrace("Invalid chkPath provided", 2);
                    return "";
                }

                string argument = "";
                argument = " /mk " + "\"" + chkpath + "\"";

                System.Diagnostics.ProcessStartInfo info_ese = new ProcessStartInfo("\"" + tool + "\"", argument);
                info_ese.UseShellExecute = false;
                info_ese.ErrorDialog = false;
                info_ese.CreateNoWindow = true;
                info_ese.RedirectStandardOutput = true;

                String read_lines1 = "1";
                string result_line1 = "";
                string checkpoint_file = "      Checkpoint: (";
                System.IO.StreamReader strm1 = Process.Start(info_ese).StandardOutput;
                do
                {
                    read_lines1 = "1";
                    result_line1 = strm1.ReadLine();

                    if (result_line1 == null)
                    {
                        read_lines1 = "5";
                    }
                    if (result_line1.Contains(checkpoint_file))
                    {
                        result = result_line1;
                        read_lines1 = "5";
                    }

                } while (read_lines1 != "5");

                // Same extraction as ExtractLogFilePath: the hex generation between "0x" and the
                // first comma.
                if (result.Contains("      Checkpoint: ("))
                {
                    int commaind = result.IndexOf(',');
                    int xcomma = result.IndexOf('x');
                    result = result.Substring(xcomma + 1, commaind - xcomma - 1);
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in Geteseutillogpath " + ex.ToString(), 2);
                result = "";
            }
            return result;
        }

        /// <summary>
        /// Runs eseutil /mk on the checkpoint file and returns the hex generation from the
        /// "Checkpoint:" line. It returns "" if eseutil cannot be located, the path is empty or
        /// invalid, or no such line appears.
        /// </summary>
        public string GetEseutilLogPath(string chkPath)
        {
            string result = string.Empty;

            try
            {
                string tool = GetEseutilPathFromRegistry();
                if (string.IsNullOrEmpty(tool))
                {
                    writetrace("Eseutil path does not exist in registry", 2);
                    return "";
                }

                if (string.IsNullOrEmpty(chkPath) || chkPath.IndexOfAny(Path.GetInvalidPathChars()) >= 0)
                {
                    writetrace("Invalid chkPath provided", 2);
                    return "";
                }

                string arguments = $" /mk \"{chkPath}\"";

                ProcessStartInfo processStartInfo = new ProcessStartInfo(tool, arguments)
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    ErrorDialog = false,
                    CreateNoWindow = true
                };

                using (Process process = Process.Start(processStartInfo))
                {
                    if (process != null)
                    {
                        using (StreamReader outputStream = process.StandardOutput)
                        {
                            string line;
                            while ((line = outputStream.ReadLine()) != null)
                            {
                                if (line.Contains("      Checkpoint: ("))
                                {
                                    result = ExtractLogFilePath(line);
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace($"Error in GetEseutilLogPath: {ex}", 2);
                result = "";
            }

            return result;
        }

        /// <summary>
        /// eseutil is taken from the folder of the esebcli2 entry under BackupRestore\DllPaths by
        /// replacing the dll file name. For example, "C:\X\bin\esebcli2.dll" gives
        /// "C:\X\bin\eseutil.exe".
        /// </summary>
        private string GetEseutilPathFromRegistry()
        {
            try
            {
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey("SYSTEM\\CurrentControlSet\\Control\\BackupRestore\\DllPaths"))
                {
                    if (key != null)
                    {
                        string realPath = key.GetValue("esebcli2") as string;

                        if (!string.IsNullOrEmpty(realPath))
                        {
                            realPath = realPath.Substring(0, realPath.Length - esebcli2Dll.Length) + eseutilExe;
                            return realPath;
                        }
                    }
                }
            }
            catch (Exception regEx)
            {
                writetrace($"Error reading registry: {regEx}", 2);
            }

            return string.Empty;
        }

        /// <summary>
        /// Returns the text between the first 'x' and the first ','. For the line "
        /// Checkpoint: (0x1A3,8,16)" it returns "1A3". The line must hold an 'x' before a ','.
        /// Otherwise the length goes negative and Substring throws, which GetEseutilLogPath catches
        /// and turns into "".
        /// </summary>
        private string ExtractLogFilePath(string line)
        {
            int commaIndex = line.IndexOf(',');
            int xIndex = line.IndexOf('x');
            int length = commaIndex - xIndex - 1;
            return line.Substring(xIndex + 1, length);
        }

        /// <summary>
        /// Clears queued export requests of the mailbox so a cancelled run leaves nothing waiting
        /// to start. Failures are ignored.
        /// </summary>
        public void removeAllQueuedMailbox(string mailbox)
        {
            try
            {
                String cmdremoveall = "Get-MailboxExportRequest -Mailbox " + PsQuote(mailbox) + " -Status Queued | Remove-MailboxExportRequest -Confirm:$false";
                Collection<PSObject> collectionrm1 = runSpace_cluster.CreatePipeline(cmdremoveall).Invoke();
                writetraceforcluster("Removed Queued Request from the clustermailbox request" + cmdremoveall);
            }
            catch (Exception ex)
            {

            }

        }

        public void removeAllInProgressMailbox(string mailbox)
        {
            try
            {
                String cmdremoveall = "Get-MailboxExportRequest -Mailbox " + PsQuote(mailbox) + " -Status InProgress | Remove-MailboxExportRequest -Confirm:$false";
                Collection<PSObject> collectionrm1 = runSpace_cluster.CreatePipeline(cmdremoveall).Invoke();
                writetraceforcluster("Removed InProgress Request from the clustermailbox request" + cmdremoveall);
            }
            catch (Exception ex)
            {

            }
        }



        public void removeclustermailbox(string mailbox)
        {
            try
            {
                String cmdremoveall = "Remove-MailboxExportRequest -Identity " + PsQuote(mailbox) + " -Confirm:$false";
                Collection<PSObject> collectionrm1 = runSpace_cluster.CreatePipeline(cmdremoveall).Invoke();
                writetraceforcluster("Removed from the clustermailbox request" + cmdremoveall);
            }
            catch (Exception ex)
            {
                writetraceforcluster("removeclustermailbox :: Exception"+ex.Message);
            }
        }

        private void removeclusterimport(string command)
        {
            try
            {
                Collection<PSObject> collectionrm1 = runSpace_cluster.CreatePipeline(command).Invoke();
                writetraceforcluster("Removed from the clustermailbox import request" + command);
            }
            catch (Exception ex)
            {
                writetraceforcluster("removeclusterimport :: Exception" + ex.Message);
            }
        }

        /// <summary>
        /// Cluster cancel. ExchBackupStatus.txt is read only while sch_term.txt exists, and a first
        /// line of "3" means cancel. sch_term.txt without ExchBackupStatus.txt throws to the
        /// caller.
        /// </summary>
        public bool Checkforclustercancel()
        {
            string status = "";
            if (File.Exists(Applocation + "\\IBCOMMON\\sch_term.txt"))
            {
                using (StreamReader objReader = new StreamReader(Applocation + "\\IBCOMMON\\ExchBackupStatus.txt"))
                {
                    status = objReader.ReadLine();
                    objReader.Close();
                }
            }
            if (status == "3")
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Database backup cancel: the first line of ExchBackupStatus.txt is "2". A missing file
        /// means no cancel.
        /// </summary>
        public bool Checkforcancel()
        {
            string status = "";
            if (File.Exists(Applocation + "\\IBCOMMON\\ExchBackupStatus.txt"))
            {
                using (StreamReader objReader = new StreamReader(Applocation + "\\IBCOMMON\\ExchBackupStatus.txt"))
                {
                    status = objReader.ReadLine();
                    objReader.Close();
                }
            }
            if (status == "2")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Removes the script files and the drive-root IBVSS folder. The metadata cab must already
        /// be copied out of it before this runs in the backup.
        /// </summary>
        public void deletefiles()
        {
            try
            {
                String path = Applocation + "\\IBCOMMON\\";
                if (File.Exists(path + "vss_wait.vbs"))
                {
                    File.Delete(path + "vss_wait.vbs");
                }
                if (File.Exists(path + "VSS_restore.dsh"))
                {
                    File.Delete(path + "VSS_restore.dsh");
                }
                if (File.Exists(path + "vssdisk.cmd"))
                {
                    File.Delete(path + "vssdisk.cmd");
                }
                
                if (File.Exists(path + "VSS_Script.dsh"))
                {
                    File.Delete(path + "VSS_Script.dsh");
                }
                if (File.Exists(path + "VSS_Script.dsh"))
                {
                    File.Delete(path + "VSS_Script.dsh");
                }
                if (Directory.Exists(Applocation.ToString().Substring(0, 3) + "IBVSS"))
                {
                    Directory.Delete(Applocation.ToString().Substring(0, 3) + "IBVSS", true);
                }
            }
            catch (Exception ex)
            {
                writetrace("File deleted in the in delete files : " + ex.ToString(), 2);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(328, 207);
            this.Name = "Form1";
            this.Text = "Form1";
            this.ResumeLayout(false);

        }

        #endregion
    }
}
