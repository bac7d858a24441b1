/*
 * Restores mailbox backups from .ofl and .linc zip archives, either back to a mail service through
 * office365lib or into a local folder with DotNetZip, and uses WMI to list Hyper-V guests, find
 * their disk files and restore them. RestoreOffice365 reads its arguments and picks the archives
 * from backup.ini or by scanning the set folder. For a local restore it counts all entries first,
 * so restoredMailCount can be read against totalRestoreMailCount while extraction runs. The HyperV
 * helpers share the static strManagementScope and the strAppDataPath and strExePath values used to
 * build trace loggers; GetVMMachines sets those paths, and other helpers read them as they stand.
 * VMObjectExtensions walks from a VM to its setting data and resource settings, and
 * ParseHyperVData rebuilds VMBackupInfo records from a metadata file that holds several XML
 * documents back to back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Security;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Diagnostics;
using System.Xml;
using System.Xml.XPath;
using System.Management;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.ServiceProcess;

using System.Security.Cryptography;

using Ionic.Zip;

using SqliteWrapper;

using System.Security.Cryptography.X509Certificates;
namespace GarviNix.AdvanceBackup.Office365
{
    /// <summary>
    /// Runs one mailbox restore per RestoreOffice365 call. The two public counters are zeroed only
    /// when a local restore starts, and they advance while its archives are extracted.
    /// </summary>
    public class Office365Util
    {
        /// <summary>
        /// Built when the object is created, from the local app data path and the startup folder of
        /// the running application. Every trace line and every backup.ini read in this class goes
        /// through it.
        /// </summary>
        private GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(GarviNix.Utility.Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
        public static string strAppDataPath { get; set; }
        public static string strExePath { get; set; }

        /// <summary>The mails of the running local restore, and how many of them are written.</summary>
        public int totalRestoreMailCount;
        /// <summary>
        /// Counts only the entries from the listed .ofl archives that pass the folder check and
        /// extract without an exception. Entries unpacked from the incremental .linc archive, and
        /// from the archives inside it, are not counted.
        /// </summary>
        public int restoredMailCount;

        public Office365Util()
        { }

        /// <summary>
        /// Resolves the zip entry name against the base folder and accepts it only if the full path
        /// still starts with the base plus a backslash. Forward slashes, as used in zip entry
        /// names, become backslashes first, and case is ignored. Example: base C:\Restore with
        /// entry ../x.eml resolves to C:\x.eml, which does not start with C:\Restore\, so the
        /// result is false.
        /// </summary>
        private static bool IsEntryInsideFolder(string strBaseFolder, string strEntryName)
        {
            // The trailing backslash makes the prefix match whole folder names only. Without it,
            // C:\RestoreOld\a would pass the check for the base C:\Restore.
            string strBase = Path.GetFullPath(strBaseFolder).TrimEnd('\\') + "\\";
            string strTarget = Path.GetFullPath(Path.Combine(strBase, strEntryName.Replace('/', '\\')));
            return strTarget.StartsWith(strBase, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// lstRestoreArgs needs at least three items: the mode, then the target mailbox or local
        /// folder, then the backup set folder. The mode is RestoreToOffice365 or RestoreToLocal,
        /// matched without regard to case. Returns false when the identity client DLLs are missing,
        /// when the tenant value is empty, or when an exception reaches the outer handler. Fewer
        /// than three arguments, an unknown mode and failed single entries are only traced, and the
        /// result stays true.
        /// </summary>
        public bool RestoreOffice365(List<string> lstRestoreArgs, string m_strUserName, string m_strPassword)
        {
            bool bRet = true;
            try
            {
                // An exception from the DLL check is only traced and the restore goes on. Only a
                // false result from the check stops it.
                try
                {
                    if (!objUtil.CheckIdentityClientDLLExist())
                    {
                        objUtil.Write_Trace("Error in Office365Util.RestoreOffice365: Unable to download IdentityClient DLLs");
                        return false;
                    }
                }
                catch (Exception ex) { objUtil.Write_Trace("Error in Office365Util.RestoreOffice365 download IdentityClient." + ex.ToString()); }

                // Holds the archives in the order they will be restored.
                List<string> lstOFLFiles = new List<string>();
                string strRestoreMode = string.Empty;
                string strBackupFilePath = string.Empty, strMailloc = string.Empty;
                string strBakupLincFile = string.Empty, strlincfilename = string.Empty;
                string hash = string.Empty;
                office365lib.office365bkp objOffice365Backup = new office365lib.office365bkp();
                if (objOffice365Backup == null)
                {
                    objUtil.Write_Trace("Error in Office365Util.RestoreOffice365: Cannot initialize object.");
                    return false;
                }

                // When tenant.txt exists in the common app data folder, its trimmed text replaces
                // the m_strPassword argument. The Dorestore calls below receive this value as
                // their third argument.
                if (File.Exists(objUtil.APPDATA_PATH + objUtil.IBCOMMON + "\\tenant.txt"))
                {
                    m_strPassword = File.ReadAllText(objUtil.APPDATA_PATH + objUtil.IBCOMMON + "\\tenant.txt").Trim();
                }
                
                // An empty value here means tenant.txt was empty, or it was absent and the caller
                // passed nothing.
                if (string.IsNullOrEmpty(m_strPassword))
                {
                    objUtil.Write_Trace("Error in Office365Util.RestoreOffice365: Cannot get tenant.");
                    return false;
                }
                if (lstRestoreArgs.Count >= 3)
                {
                    strRestoreMode = lstRestoreArgs[0].ToString().Trim();
                    
                    // Both sides are trimmed and lowered, so " restoretoOffice365 " selects this
                    // branch as well. Any other mode leaves both the mailbox and the local folder
                    // empty.
                    if (strRestoreMode.Trim().ToLowerInvariant() == "RestoreToOffice365".Trim().ToLowerInvariant())
                    {
                        strMailloc = lstRestoreArgs[1].ToString().Trim();
                    }
                    else if (strRestoreMode.Trim().ToLowerInvariant() == "RestoreToLocal".Trim().ToLowerInvariant())
                    {
                        // The local folder gets exactly one trailing backslash, so the names
                        // appended to it later land inside it. Example: D:\Out\\ becomes D:\Out\.
                        strBackupFilePath = lstRestoreArgs[1].ToString().Trim().TrimEnd('\\') + "\\";
                    }
                                        
                    // The backup set folder is normalized in the same way. backup.ini, the .linc
                    // file and the temporary hash folder are all built from it.
                    strBakupLincFile = lstRestoreArgs[2].ToString().Trim().TrimEnd('\\') + "\\";
                   
                    if (File.Exists(strBakupLincFile + "backup.ini"))
                    {
                        string sBackupFile = string.Empty;
                        string strBackedupPath, strBackupCount;
                        strBackedupPath = strBackupCount = string.Empty;
                        // Filepath holds names separated by '#'. Each name is stripped of
                        // backslashes at both ends and appended to the set folder, and only files
                        // that exist are kept, in ini order. Example: "#\a.ofl#b.ofl#" gives
                        // setfolder\a.ofl and setfolder\b.ofl.
                        objUtil.ReadUserProfile(strBakupLincFile, "backup.ini", "Backup", "Filepath", ref strBackedupPath);
                        foreach (string sFile in strBackedupPath.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            sBackupFile = strBakupLincFile + sFile.Trim('\\');
                            if (File.Exists(sBackupFile))
                            {
                                lstOFLFiles.Add(sBackupFile);
                            }
                        }
                        strBackedupPath = strBackupCount = string.Empty;
                        objUtil.ReadUserProfile(strBakupLincFile, "backup.ini", "Backup", "Count", ref strBackupCount);
                        // A Count above 1 looks for an incremental archive named after the set
                        // folder. Example: C:\Bk\abc123\ gives the slice \abc123\, so hash is
                        // abc123 and the file is C:\Bk\abc123\abc123.linc. When that file is
                        // missing, the name is cleared and no incremental step runs. A Count that
                        // is not a number throws, and the outer handler returns false.
                        if (!string.IsNullOrEmpty(strBackupCount) && Convert.ToInt32(strBackupCount) > 1)
                        {
                            strlincfilename = strBakupLincFile.Substring(strBakupLincFile.TrimEnd('\\').LastIndexOf('\\'));
                            hash = strlincfilename.Trim('\\');

                            strlincfilename = strBakupLincFile + strlincfilename.Trim('\\') + ".linc";                            
                            if (!File.Exists(strlincfilename))
                            {
                                strlincfilename = string.Empty;
                            }
                        }
                    }
                    // Used when backup.ini is missing or none of the files it lists exist. The
                    // search takes every file below the set folder whose name ends in .ofl,
                    // matched with case, and sorts the list with the default string comparer.
                    if (lstOFLFiles.Count <= 0)
                    {
                        foreach (string currentFile in Directory.EnumerateFiles(strBakupLincFile, "*.*", SearchOption.AllDirectories))
                        {
                            if (currentFile.EndsWith(".ofl"))
                            {
                                lstOFLFiles.Add(currentFile);
                            }
                        }
                        lstOFLFiles.Sort();
                    }
                    if (strRestoreMode.Trim().ToLowerInvariant() == "RestoreToOffice365".Trim().ToLowerInvariant())
                    {
                        // Points to officecred.txt beside the executing assembly. Each Dorestore
                        // call receives this path.
                        string secCredPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\officecred.txt";
                        // Sends the archives one at a time in list order, with a five-second pause
                        // after each. The incremental .linc archive, when one was found, is sent
                        // last. An exception from Dorestore stops the loop and makes the method
                        // return false.
                        foreach (string filename in lstOFLFiles)
                        {
                            objUtil.Write_Trace("Started Office 365 Restore. Username: " + m_strUserName + " Mailbox: " + strMailloc + " Password: **** OFL File: " + filename);
                            objOffice365Backup.Dorestore(m_strUserName, strMailloc, m_strPassword, filename, secCredPath);
                            Thread.Sleep(5000);
                            objUtil.Write_Trace("Completed Office 365 Restore. Username: " + m_strUserName + "Mailbox: " + strMailloc + " Password: **** OFL File: " + filename);


                        }
                        
                        if (!string.IsNullOrEmpty(strlincfilename))
                        {
                            objUtil.Write_Trace("Started increamental Office 365 Restore. Username: " + m_strUserName + " Mailbox: " + strMailloc + " Password: **** Linc File: " + strlincfilename);
                            objOffice365Backup.Dorestore(m_strUserName, strMailloc, m_strPassword, strlincfilename, secCredPath);
                            objUtil.Write_Trace("Completed increamental Office 365 Restore. Username: " + m_strUserName + " Mailbox: " + strMailloc + " Password: **** Linc File: " + strlincfilename);
                        }
                    }
                    else if (strRestoreMode.Trim().ToLowerInvariant() == "RestoreToLocal".Trim().ToLowerInvariant())
                    {
                        objUtil.Write_Trace("Started Office365 Local Restore to the path: " + strBackupFilePath);
                        // Both counters are zeroed before counting, so progress reflects only this
                        // run.
                        restoredMailCount = 0;
                        totalRestoreMailCount = 0;
                        // This first pass only opens each archive to add up its entries, so the
                        // total is known before extraction starts. The total includes entries that
                        // are later rejected or fail, so restoredMailCount can end below it.
                        foreach (string filename in lstOFLFiles)
                        {
                            using (ZipFile zip = ZipFile.Read(filename))
                                totalRestoreMailCount += zip.Count;
                        }
                        foreach (string filename in lstOFLFiles)
                        {
                            objUtil.Write_Trace("Office365 Local Restore: Extracting - " + filename + " to the path: " + strBackupFilePath);

                            using (ZipFile zip = ZipFile.Read(filename))
                            {
                                // Each entry is checked on its own. A rejected or failing entry is
                                // traced and skipped, and the rest of the archive still extracts.
                                // Files that already exist are overwritten without a prompt.
                                foreach (ZipEntry e1 in zip)
                                {
                                    try
                                    {
                                        if (IsEntryInsideFolder(strBackupFilePath, e1.FileName))
                                        {
                                            e1.Extract(strBackupFilePath, ExtractExistingFileAction.OverwriteSilently);
                                            restoredMailCount++;
                                        }
                                        else
                                        {
                                            objUtil.Write_Trace("Error in Office365 Local Restore: Entry outside the restore folder - " + e1.FileName);
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        objUtil.Write_Trace("Error in Office365 Local Restore: " + ex.Message.ToString());
                                    }
                                }
                            }
                        }
                        // File.Exists returns false for the empty name, so this step runs only
                        // when the .linc file was found. The .linc archive is unpacked, minus its
                        // .dat entries, into a temporary folder named setfolder\hash. Each .ofl
                        // archive found there is then extracted into its own subfolder of the
                        // restore folder, and the temporary folder is removed.
                        if (File.Exists(strlincfilename))
                        {
                            Directory.CreateDirectory(strBakupLincFile + hash);
                            objUtil.Write_Trace("Office365 Local Restore: Extracting - " + strlincfilename + " to the path: " + strBakupLincFile + hash);
                            using (ZipFile zip = ZipFile.Read(strlincfilename))
                            {
                                foreach (ZipEntry e1 in zip)
                                {
                                    // Entries ending in .dat are never extracted from the .linc
                                    // archive.
                                    if (!e1.FileName.EndsWith(".dat"))
                                    {
                                        try
                                        {
                                            if (IsEntryInsideFolder(strBakupLincFile + hash, e1.FileName))
                                            {
                                                e1.Extract(strBakupLincFile + hash, ExtractExistingFileAction.OverwriteSilently);
                                            }
                                            else
                                            {
                                                objUtil.Write_Trace("Error in Office365 Local Restore: Entry outside the restore folder - " + e1.FileName);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            objUtil.Write_Trace("Error in Office365 Local Restore: " + ex.Message.ToString());
                                        }
                                    }
                                }
                            }					
							
                            // The list is reused. It now holds the .ofl files found in the
                            // unpacked temporary folder and its subfolders, sorted.
                            lstOFLFiles.Clear();
                            foreach (string currentFile in Directory.EnumerateFiles(strBakupLincFile + hash, "*.*", SearchOption.AllDirectories))
                            {
                                if (currentFile.EndsWith(".ofl"))
                                {
                                    lstOFLFiles.Add(currentFile);
                                }
                            }
                            lstOFLFiles.Sort();
                            foreach (string strfname in lstOFLFiles)
                            {
                                // The target subfolder is the file name without its last .ofl
                                // suffix. Example: ...\hash\inbox.ofl extracts into <restore
                                // folder>\inbox\.
                                string filename = strfname.Substring(strfname.LastIndexOf('\\') + 1).Trim();
                                if (filename.EndsWith(".ofl"))
                                {
                                    filename = filename.Substring(0, filename.LastIndexOf(".ofl"));
                                }
                                // A failure to create the subfolder is ignored. Extraction below
                                // still runs against that path.
                                try
                                {
                                    if (!Directory.Exists(strBackupFilePath + filename))
                                    {
                                        Directory.CreateDirectory(strBackupFilePath + filename);
                                    }
                                }
                                catch
                                { }
                                objUtil.Write_Trace("Office365 Local Restore: Extracting - " + strfname + " to the path: " + strBackupFilePath + filename);
                                using (ZipFile zip = ZipFile.Read(strfname))
                                {
                                    foreach (ZipEntry e1 in zip)
                                    {
                                        try
                                        {
                                            if (IsEntryInsideFolder(strBackupFilePath + filename, e1.FileName))
                                            {
                                                e1.Extract(strBackupFilePath + filename, ExtractExistingFileAction.OverwriteSilently);
                                            }
                                            else
                                            {
                                                objUtil.Write_Trace("Error in Office365 Local Restore: Entry outside the restore folder - " + e1.FileName);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            objUtil.Write_Trace("Error in Office365 Local Restore: " + ex.Message.ToString());
                                        }
                                    }
                                }
                            }
                            // Directory.Delete without recursion throws on a folder that is not
                            // empty, and that exception is swallowed. DeleteBackupsetfolder then
                            // runs on the same path, and only its exceptions are traced.
                            try
                            {
                                try
                                {
                                    Directory.Delete(strBakupLincFile + hash);
                                }
                                catch { }
                                GarviNix.Utility.Util.DeleteBackupsetfolder(strBakupLincFile + hash);
                            }
                            catch (Exception ex)
                            {
                                objUtil.Write_Trace("Error in Office365Util.RestoreOffice365 while deleting directory: " + strBakupLincFile + hash + " Reason: " + ex.ToString());

                            }
                        }

                        objUtil.Write_Trace("Completed Office365 Local Restore.");
                    }
                }
                else
                {
                    // With too few arguments nothing is restored, yet the method still returns
                    // true.
                    objUtil.Write_Trace("Office365Util.RestoreOffice365 - Error in passing parameters for Microsoft 365 Restore.");
                }
            }
            catch (Exception ex)
            {
                // This catches anything not handled closer in, such as an unreadable archive, a
                // bad Count value or a Dorestore exception, and turns it into a false result.
                objUtil.Write_Trace("Error in Office365Util.RestoreOffice365: " + ex.ToString());
                bRet = false;
            }
            return bRet;
        }
    }
}
namespace GarviNix.AdvanceBackup.HyperV
{
    /// <summary>
    /// Static helpers over the Hyper-V WMI classes. Most of them query the Msvm_ComputerSystem
    /// whose Name equals the local machine name, then follow its Msvm_HostedDependency associators
    /// to reach the guest systems, reading ElementName, EnabledState and Name from each.
    /// </summary>
    public class HyperVUtil
    {
        public static string strOSVersionNo = string.Empty;
        public static string strAppDataPath { get; set; }
        public static string strExePath { get; set; }
        /// <summary>
        /// Holds the WMI namespace path last passed to CheckIsHyperVInstalled, GetVMMachines or
        /// GetVMMachines_path1, each of which overwrites it with its trimmed argument.
        /// GetVMMachines_Path leaves it unchanged.
        /// </summary>
        public static string strManagementScope = string.Empty;

        /// <summary>
        /// Returns true when the host query in the given namespace returns any object. A namespace
        /// that does not exist, or any other WMI error, is traced and gives false. The logger is
        /// built from strAppDataPath and strExePath as they currently stand.
        /// </summary>
        public static bool CheckIsHyperVInstalled(string strMgmtScope)
        {
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(strAppDataPath, strExePath);
            try
            {
                objUtil.Write_Trace("Entered HyperVUtil.CheckIsHyperVInstalled: " + strMgmtScope);
                strManagementScope = strMgmtScope.Trim();

                // The query is built by string concatenation and keeps only the object whose Name
                // is this machine's name.
                StringBuilder strQuery = new StringBuilder("SELECT * FROM Msvm_ComputerSystem WHERE Name = '" + Environment.MachineName + "'");
                ManagementObjectSearcher objManagement = new ManagementObjectSearcher(strManagementScope, strQuery.ToString());

                // Get() runs the query, and reading Count goes through the returned objects.
                if (objManagement.Get().Count > 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in HyperVUtil.CheckIsHyperVInstalled: " + ex.ToString());
            }
            return false;
        }

        /// <summary>
        /// Hands the VM name, id and backup folder to Hyperv.vmbackup.vm_restore and returns its
        /// result. An exception is traced and gives false. strError keeps whatever value the caller
        /// passed in.
        /// </summary>
        public static bool RestoreHyperV(string strVMName, string strVMID, string strBkpFolder, ref string strError)
        {
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(GarviNix.Utility.Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath);
            bool bRetVal = false;
            try
            {
                // Each pause is followed by DoEvents, which lets the calling thread's message loop
                // handle pending window messages while the restore runs on that same thread.
                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();


                objUtil.Write_Trace("Entered into HyperVUtil.RestoreHyperV()");
                objUtil.Write_Trace("HyperVUtil.RestoreHyperV():: Parameters for obj.vm_backup: vmname: " + strVMName + " vmid: " + strVMID + " backupfolder: " + strBkpFolder);

                objUtil.Write_Trace("Before calling obj.vm_restore() in HyperVUtil.RestoreHyperV()");


                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();

                Hyperv.vmbackup obj = new Hyperv.vmbackup();
                bRetVal = obj.vm_restore(strVMName, strVMID, strBkpFolder);




                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();


                objUtil.Write_Trace("After calling obj.vm_restore() in HyperVUtil.RestoreHyperV()");


                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in HyperVUtil.RestoreHyperV(): " + ex.ToString());
            }
            return bRetVal;
        }

        /// <summary>
        /// Starts the executable hidden with its output redirected, then polls once a second until
        /// no process with the same exe name is running. The standard output is drained on a
        /// background thread, so a child that writes a lot does not block on a full pipe.
        /// </summary>
        public static void ExecuteShellforHyperV(string executablepath)
        {
            string exename;
            StreamReader executionstatus;
            bool bExecutionstatus=false;
            try
            {
                exename = string.Empty;
                // exename is the last path segment with its quotes removed; IsExeRunning polls for
                // this name. Example: "C:\Tools\run.exe" in quotes becomes run.exe. A path with no
                // backslash makes Substring receive -1 and throw, and that exception is rethrown
                // to the caller.
                exename = executablepath.TrimEnd('\\');
                exename = exename.Substring(exename.LastIndexOf('\\'));
                exename = exename.Trim('\\');
                exename = exename.Replace("\"","");
                // UseShellExecute must be false for RedirectStandardOutput to be allowed.
                ProcessStartInfo objprocessStartInfo = new ProcessStartInfo(executablepath, string.Empty)
                {
                    UseShellExecute = false,
                    ErrorDialog = false,
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    Verb = "runas",
                    WindowStyle = ProcessWindowStyle.Hidden
                };

                Process processs = Process.Start(objprocessStartInfo);
                executionstatus = processs.StandardOutput;
                // Standard output is drained on a background thread, so a child that writes a lot
                // does not stall on a full pipe while this thread polls.
                new Thread(() => executionstatus.ReadToEnd()) { IsBackground = true }.Start();

                // Waits at least one second and ends only once no process with that exe name is
                // running, so another process with the same name also keeps it waiting.
                do
                {
                    System.Threading.Thread.Sleep(1000);
                    bExecutionstatus = GarviNix.Utility.Util.IsExeRunning(exename, false);
                } while (bExecutionstatus);



            }
            catch
            {
                // Any exception, including a failure to start the process, reaches the caller
                // unchanged.
                throw;
            }

        }
        /// <summary>
        /// Lists every guest hosted by the local machine as a VMDetails holding its name, a
        /// readable state, its id and its configuration version text, with VHDFilePath set to an
        /// empty string. It sets the static paths and the scope first. A WMI error ends the walk;
        /// the error is traced and the guests gathered so far are returned.
        /// </summary>
        public static List<VMDetails> GetVMMachines(string strVirtualString)
        {
            strAppDataPath = GarviNix.Utility.Util.GetLocalPath();
            strExePath = System.Windows.Forms.Application.StartupPath;
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(strAppDataPath, strExePath);
            List<VMDetails> vmDetails = new List<VMDetails>();
            XmlDocument Xmldocument = new XmlDocument();
            XmlNode xmlNode = Xmldocument.CreateElement("VMServiceDetail");
            Xmldocument.AppendChild(xmlNode);


            try
            {
                objUtil.Write_Trace("HyperVUtil GetVMMachines :: " + strVirtualString);

                strManagementScope = strVirtualString.Trim();

                StringBuilder strQuery = new StringBuilder("SELECT * FROM Msvm_ComputerSystem WHERE Name = '" + Environment.MachineName + "'");
                ManagementObjectSearcher objManagement = new ManagementObjectSearcher(strManagementScope, strQuery.ToString());

                // Every pause here adds 100 ms per host object and lets the UI message loop run
                // between WMI calls.
                System.Threading.Thread.Sleep(100);
                System.Windows.Forms.Application.DoEvents();
                
                foreach (ManagementObject InstanceObject in objManagement.Get())
                {
                    System.Threading.Thread.Sleep(100);
                    System.Windows.Forms.Application.DoEvents();

                    // Returns the objects linked to the host through Msvm_HostedDependency, which
                    // the loop below reads as guest VMs.
                    strQuery = new StringBuilder("ASSOCIATORS OF {" + InstanceObject.Path + "} WHERE AssocClass = Msvm_HostedDependency");
                    ManagementObjectSearcher objVMObeject = new ManagementObjectSearcher(strManagementScope, strQuery.ToString());

                    foreach (ManagementObject OInstanceObject in objVMObeject.Get())
                    {
                        PropertyDataCollection strProperty = OInstanceObject.SystemProperties;
                        string strVMName = OInstanceObject["ElementName"].ToString();
                        //Enabled = 2 means the VM is running, disabled = 3 is shutdown 32768 is paused 32769 is suspended
                        string strVMStatus = OInstanceObject["EnabledState"].ToString();
                        string strVMID = OInstanceObject["Name"].ToString();

                        string strversion = string.Empty;
                        string strErrmsg = string.Empty;
                        // The version string is parsed with the invariant culture, so a value with
                        // a dot parses the same under a locale that uses a comma for decimals. The
                        // text stays empty when the call reports an error or returns nothing. A
                        // value that is not a number throws and ends the whole listing through the
                        // outer catch.
                        string strtemversion = Hyperv.vmbackup.get_VmConfigurationVersion(strVMID,ref strErrmsg);
                        if (!string.IsNullOrEmpty(strtemversion) && string.IsNullOrEmpty(strErrmsg))
                        {
                            strversion = (GarviNix.Utility.Util.GetVersionText(Convert.ToDouble(strtemversion, CultureInfo.InvariantCulture))).ToString();
                        }

                        // Runs only when the argument exactly equals \root\virtualization\v2,
                        // untrimmed. In that case each VM is looked up again in
                        // root\virtualization\v2 and skipped when the lookup returns null.
                        if (strVirtualString == @"\root\virtualization\v2")
                        {
                            objUtil.Write_Trace("entered the comparision" + strVMID);
                            ManagementScope scope = new ManagementScope("root\\virtualization\\v2", null);
                            if (Hyperv.WmiUtilities.GetVirtualMachine(strVMID, scope) == null)
                            {
                                objUtil.Write_Trace("entered the comparision vm not found" + strVMID);
                                continue;
                            }
                        }

                        objUtil.Write_Trace("vmName: " + strVMName + " vmState: " + strVMStatus + " vmId: " + strVMID);

                        string strVhdfile = string.Empty;



                        // For a guest of class Msvm_ComputerSystem, the disk path is the first
                        // Connection value of the first resource whose ElementName is "Hard Disk
                        // Image". A VM without such a resource makes the [0] index throw inside
                        // the try, which is traced and leaves the path empty.
                        switch (OInstanceObject["__CLASS"].ToString().ToUpperInvariant())
                        {
                            case "MSVM_COMPUTERSYSTEM":
                            case "MSVM_VIRTUALSYSTEMSETTINGDATA":
                                var array = OInstanceObject.GetDevices();
                                if (array != null)
                                {
                                    try
                                    {
                                        strVhdfile = (array.Where(device => device["ElementName"].ToString().Equals("Hard Disk Image")).ToArray()[0]["Connection"] as string[]).First().ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        objUtil.Write_Trace("Error in HyperVUtil - VHDPath: " + ex.ToString());
                                    }
                                }
                                break;
                            case "MSVM_RESOURCEALLOCATIONSETTINGDATA":
                                if (OInstanceObject["ElementName"].ToString().Equals("Hard Disk Image", StringComparison.InvariantCultureIgnoreCase))
                                {
                                    try
                                    {
                                        strVhdfile = (OInstanceObject["Connection"] as string[]).First().ToString();
                                    }
                                    catch (Exception ex)
                                    {
                                        objUtil.Write_Trace("Error in HyperVUtil - VHDPath Connection:  " + ex.ToString());
                                    }
                                }
                                break;
                        }

                        string strStatus;
                        // Turns the EnabledState code into a label. Codes not listed here, such as
                        // 32772 or 32775, get the default text.
                        switch (strVMStatus)
                        {
                            case "0":
                                strStatus = "Unknown";
                                break;
                            case "2":
                                strStatus = "Running";
                                break;
                            case "3":
                                strStatus = "Turned Off";
                                break;
                            case "32768":
                                strStatus = "Paused";
                                break;
                            case "32769":
                                strStatus = "Suspended";
                                break;
                            case "32770":
                                strStatus = "Starting";
                                break;
                            case "32771":
                                strStatus = "Snapshotting";
                                break;
                            case "32773":
                                strStatus = "Saving";
                                break;
                            case "32774":
                                strStatus = "Stopping";
                                break;
                            case "32776":
                                strStatus = "Pausing";
                                break;
                            case "32777":
                                strStatus = "Resuming";
                                break;
                            default:
                                strStatus = "Code not recognized";
                                break;
                        }
                        // The constructor order is name, state, vhdfile, vmid, config, so the
                        // empty string goes to VHDFilePath and strversion goes to Config.
                        vmDetails.Add(new VMDetails(strVMName, strStatus, "", strVMID, strversion));

                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in HyperVUtil.GetVMMachines: " + ex.ToString());
            }

            return vmDetails;
        }
        /// <summary>
        /// Returns the distinct disk paths of the VM whose Name equals ID, compared with case. The
        /// paths come from the HostResource of its storage allocation settings. The scope is kept
        /// in a local variable, so strManagementScope is not changed.
        /// </summary>
        public static List<string> GetVMMachines_Path(string strVirtualString, string ID)
        {
            List<string> looppath = new List<string>();
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(strAppDataPath, strExePath);
            objUtil.Write_Trace("Entered GetVMMachines_Path");

            try
            {
                objUtil.Write_Trace("HyperVUtil GetVMMachines_Path :: " + strVirtualString + "ID  ::" + ID);

                string strScope = strVirtualString.Trim();

                StringBuilder strQuery = new StringBuilder("SELECT * FROM Msvm_ComputerSystem WHERE Name = '" + Environment.MachineName + "'");
                ManagementObjectSearcher objManagement = new ManagementObjectSearcher(strScope, strQuery.ToString());

                foreach (ManagementObject InstanceObject in objManagement.Get())
                {
                    strQuery = new StringBuilder("ASSOCIATORS OF {" + InstanceObject.Path + "} WHERE AssocClass = Msvm_HostedDependency");
                    ManagementObjectSearcher objVMObeject = new ManagementObjectSearcher(strScope, strQuery.ToString());

                    foreach (ManagementObject OInstanceObject in objVMObeject.Get())
                    {

                        PropertyDataCollection strProperty = OInstanceObject.SystemProperties;
                        string strVMName = OInstanceObject["ElementName"].ToString();
                        //Enabled = 2 means the VM is running, disabled = 3 is shutdown 32768 is paused 32769 is suspended
                        string strVMStatus = OInstanceObject["EnabledState"].ToString();
                        string strVMID = OInstanceObject["Name"].ToString();


                        if (strVMID == ID)
                        {
                            objUtil.Write_Trace("HyperVUtil GetVMMachines_Path match found ");

                            // A count other than one is only traced. Every related settings object
                            // is still walked.
                            ManagementObjectCollection virtualSystemSettingsCollection = OInstanceObject.GetRelated("Msvm_VirtualSystemSettingData");
                            if (virtualSystemSettingsCollection.Count != 1)
                            {
                                objUtil.Write_Trace("GetVMMachines_Path() : virtualSystemSettingsCollection.Count != 1");
                            }
                            foreach (ManagementObject vsd in virtualSystemSettingsCollection)
                            {
                                // Follows the Msvm_VirtualSystemSettingDataComponent relationship
                                // from each settings object to its
                                // Msvm_StorageAllocationSettingData instances.
                                foreach (ManagementObject sasd in vsd.GetRelated(
                                    "Msvm_StorageAllocationSettingData",
                                    "Msvm_VirtualSystemSettingDataComponent",
                                    null, null, null, null, false, null
                                    ))
                                {
                                    objUtil.Write_Trace("HyperVUtil GetVMMachines_Path vm names path entered. ");

                                    // Only entries whose ResourceType equals 31 are read. The
                                    // (ushort) cast throws if the property is not stored as a
                                    // uint16, and the outer catch then ends the whole search.
                                    if ((ushort)sasd["ResourceType"] == 31)
                                    {
                                        string[] hostResources = sasd["HostResource"] as string[];
                                        // A null HostResource gives an empty string, otherwise
                                        // only the first element is used. Paths of three
                                        // characters or fewer are skipped, so C:\ is dropped.
                                        // Duplicates are removed with a case-sensitive Contains.
                                        string hostResource = (hostResources == null) ? "" : hostResources[0];
                                        if (hostResource.ToString().Length > 3)
                                        {
                                            objUtil.Write_Trace("HyperVUtil GetVMMachines_Path vm names path:: " + hostResource.ToString());
                                            if (!looppath.Contains(hostResource.ToString()))
                                            {
                                                looppath.Add(hostResource.ToString());
                                            }
                                        }
                                        else
                                        {
                                            objUtil.Write_Trace("HyperVUtil GetVMMachines_Path vm names path empty:: ");

                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in HyperVUtil.GetVMMachines_Path: " + ex.ToString());
            }

            return looppath;
        }
        /// <summary>
        /// Collects the "Hard Disk Image" disk paths of the VM whose Name equals ID, in device
        /// order and with duplicates kept. It also overwrites strManagementScope.
        /// </summary>
        public static List<string> GetVMMachines_path1(string strVirtualString, string ID)
        {
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(strAppDataPath, strExePath);
            List<string> pathlistbasedonvm = new List<string>();
            objUtil.Write_Trace("Entered GetVMMachines_path1()");
            try
            {
                strManagementScope = strVirtualString.Trim();

                StringBuilder strQuery = new StringBuilder("SELECT * FROM Msvm_ComputerSystem WHERE Name = '" + Environment.MachineName + "'");
                ManagementObjectSearcher objManagement = new ManagementObjectSearcher(strManagementScope, strQuery.ToString());

                foreach (ManagementObject InstanceObject in objManagement.Get())
                {
                    strQuery = new StringBuilder("ASSOCIATORS OF {" + InstanceObject.Path + "} WHERE AssocClass = Msvm_HostedDependency");
                    ManagementObjectSearcher objVMObeject = new ManagementObjectSearcher(strManagementScope, strQuery.ToString());

                    foreach (ManagementObject OInstanceObject in objVMObeject.Get())
                    {
                        PropertyDataCollection strProperty = OInstanceObject.SystemProperties;
                        string strVMName = OInstanceObject["ElementName"].ToString();
                        //Enabled = 2 means the VM is running, disabled = 3 is shutdown 32768 is paused 32769 is suspended
                        string strVMStatus = OInstanceObject["EnabledState"].ToString();
                        string strVMID = OInstanceObject["Name"].ToString();

                        
                        if (strVMID == ID)
                        {
                            string strVhdfile = string.Empty;
                            switch (OInstanceObject["__CLASS"].ToString().ToUpperInvariant())
                            {
                                case "MSVM_COMPUTERSYSTEM":
                                case "MSVM_VIRTUALSYSTEMSETTINGDATA":
                                    var array = OInstanceObject.GetDevices();
                                    if (array != null)
                                    {
                                        try
                                        {
                                            
                                            // Counts the disk image devices, then reads the first
                                            // Connection of each one. A device with no Connection
                                            // throws inside the try, which is traced, and the
                                            // paths added before it stay in the list.
                                            int length = (OInstanceObject.GetDevices().Where(device => device["ElementName"].ToString().Equals("Hard Disk Image")).ToArray()).Count();
                                            for (int i = 0; i < length; i++)
                                            {
                                                ManagementObject[] array2 = (OInstanceObject.GetDevices().Where(device => device["ElementName"].ToString().Equals("Hard Disk Image")).ToArray());
                                                strVhdfile = (array2[i]["Connection"] as string[]).First().ToString();
                                                pathlistbasedonvm.Add(strVhdfile);
                                            }

                                        }
                                        catch (Exception ex)
                                        {
                                            objUtil.Write_Trace("Error in HyperVUtil - GetVMMachines_path1 : VHDPath: " + ex.ToString());
                                        }
                                    }
                                    strVhdfile = OInstanceObject.GetDevices().Where(Dev => Dev["ElementName"].ToString().Equals("Hard Disk Image")).Select(HD => (HD["Connection"] as string[]).First()).ToString();
                                    break;
                                case "MSVM_RESOURCEALLOCATIONSETTINGDATA":
                                    var arr = OInstanceObject.GetDevices();
                                    if (OInstanceObject["ElementName"].ToString().Equals("Hard Disk Image", StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        try
                                        {
                                            ManagementObject[] array2 = (OInstanceObject.GetDevices().Where(device => device["ElementName"].ToString().Equals("Hard Disk Image")).ToArray());
                                            int length = (OInstanceObject.GetDevices().Where(device => device["ElementName"].ToString().Equals("Hard Disk Image")).ToArray()).Count();
                                            for (int i = 0; i < length; i++)
                                            {


                                                strVhdfile = (array2[i]["Connection"] as string[]).First().ToString();
                                                pathlistbasedonvm.Add(strVhdfile);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            objUtil.Write_Trace("Error in HyperVUtil - VHDPath Connection:  " + ex.ToString());
                                        }
                                    }
                                    break;
                            }
                            string strStatus = string.Empty;
                          
                        }
                    }
                }
                objUtil.Write_Trace("Exited GetVMMachines_path1()");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in HyperVUtil.GetVMMachines_path1: " + ex.ToString());
            }

            return pathlistbasedonvm;
        }

        /// <summary>
        /// Writes the string into a new MemoryStream using StreamWriter's default UTF-8 encoding,
        /// then rewinds to position 0 so a reader starts at the beginning. The writer is not
        /// disposed, because disposing it would close the returned stream. If anything fails, the
        /// stream is returned as it is.
        /// </summary>
        public static Stream GenerateStreamFromString(string strInput)
        {
            MemoryStream strStream = new MemoryStream();
            try
            {
                StreamWriter writer = new StreamWriter(strStream);
                writer.Write(strInput);
                writer.Flush();
                strStream.Position = 0;
            }
            catch
            {
            }
            return strStream;
        }

        /// <summary>
        /// Reads HyperVMetadata.xml from the backup folder. The file can hold several XML documents
        /// back to back, so it is cut at each declaration and every part parses as its own
        /// document. A Machine element starts a new VMBackupInfo named by its Name attribute, and
        /// MetaData and VHDFile fill in fields. VMID sets the id and adds the record, so a machine
        /// with no VMID element is not returned. Read and parse errors are rethrown.
        /// </summary>
        public static List<VMBackupInfo> ParseHyperVData(string backupPath)
        {
            List<VMBackupInfo> vms = new List<VMBackupInfo>();
            try
            {
                string strAllText = File.ReadAllText(backupPath + "\\HyperVMetadata.xml");
                // Splitting removes the declaration text, so it is added back to each part.
                // Example: a file with two declarations yields two parts once the empty piece
                // before the first one is dropped.
                string[] strArray = strAllText.Split(new string[] { "<?xml version=" }, StringSplitOptions.RemoveEmptyEntries);
                VMBackupInfo vm = null;
                string strXMLPart = string.Empty;
                foreach (string strSingle in strArray)
                {
                    strXMLPart = "<?xml version=" + strSingle;
                    using (Stream strStream = GenerateStreamFromString(strXMLPart))
                    {
                        // With XmlResolver set to null, external entities and DTD references in
                        // the metadata are not fetched.
                        using (XmlReader reader = new XmlTextReader(new StringReader(strXMLPart)) { XmlResolver = null })
                        {
                            while (reader.Read())
                            {
                                // reader.Name also matches the closing Machine tag, which replaces
                                // vm with a new unnamed record. Records already added to the list
                                // are not affected.
                                switch (reader.Name)
                                {
                                    case ("Machine"):

                                        vm = new VMBackupInfo();
                                        vm.Name = reader.GetAttribute("Name");
                                        break;
                                    case ("MetaData"):
                                        vm.MetaDataFile = reader.ReadString();
                                        break;
                                    case ("VHDFile"):
                                        vm.VHDFile = reader.ReadString();
                                        break;
                                    case ("VMID"):
                                        vm.VMID = reader.ReadString();
                                        vms.Add(vm);
                                        break;
                                }
                            }
                        }
                    }
                }

            }
            catch (Exception)
            {
                throw;
            }
            return vms;
        }
    }


  

    /// <summary>
    /// Both methods decide what to do from the __CLASS system property, upper-cased. Any other
    /// class gives null.
    /// </summary>
    public static class VMObjectExtensions
    {


        /// <summary>
        /// Returns the first MSVM_VirtualSystemSettingData related to a computer system. It returns
        /// null when nothing is related or the object is another class.
        /// </summary>
        public static ManagementObject GetSettings(this ManagementObject VM)
        {
            switch (VM["__CLASS"].ToString().ToUpperInvariant())
            {
                case "MSVM_COMPUTERSYSTEM":
                    foreach (ManagementObject managementObject in VM.GetRelated("MSVM_VirtualSystemSettingData"))
                    {
                        return managementObject;
                    }
                    break;
            }
            return null;
        }
        /// <summary>
        /// A computer system goes through GetSettings, and a settings object goes straight to its
        /// related MSVM_ResourceAllocationSettingData. If GetSettings returns null, the GetRelated
        /// call throws a NullReferenceException.
        /// </summary>
        public static IEnumerable<ManagementObject> GetDevices(this ManagementObject VM)
        {
            switch (VM["__CLASS"].ToString().ToUpperInvariant())
            {
                case "MSVM_COMPUTERSYSTEM":
                    return GetSettings(VM).GetRelated("MSVM_ResourceAllocationSettingData").Cast<ManagementObject>();
                case "MSVM_VIRTUALSYSTEMSETTINGDATA":
                    return VM.GetRelated("MSVM_ResourceAllocationSettingData").Cast<ManagementObject>();
            }
            return null;
        }
    }

    /// <summary>
    /// Row for one listed VM. Name and State are fixed once it is built, and VMID, Config and
    /// VHDFilePath can be changed.
    /// </summary>
    [Serializable]
    public class VMDetails
    {
        private string strName;
        private string strState;
        private string strVmid;
        private string strConfig;

        private string strvhdfilePath;



        public VMDetails(string name, string state, string vhdfile, string vmid, string config)
        {
            strName = name;
            strState = state;
            strvhdfilePath = vhdfile;
            strVmid = vmid;
            strConfig = config;

        }

        public string Name { get { return strName; } }
        public string State { get { return strState; } }
        public string VMID { get { return strVmid; } set { strVmid = value; } }
        public string Config { get { return strConfig; } set { strConfig = value; } }
        public string VHDFilePath { get { return strvhdfilePath; } set { strvhdfilePath = value; } }
    }

    /// <summary>
    /// Filled by ParseHyperVData. Each property holds the attribute or element text exactly as read
    /// from the metadata file.
    /// </summary>
    public class VMBackupInfo
    {
        public string Name { get; set; }
        public string MetaDataFile { get; set; }
        public string VHDFile { get; set; }

        public string VMID { get; set; }
    }







}
