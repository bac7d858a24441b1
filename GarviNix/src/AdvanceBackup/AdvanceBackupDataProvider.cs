/*
 * Dispatches advanced-backup commands that arrive over TCP to the VMware, Office 365, SQL Server,
 * Hyper-V and disk-image helpers, and packs their results into an AdvanceBackupResponse.
 * ProcessAdvanceBackupcommand switches on the command kind and checks the concrete command type
 * before calling the matching Connect or Get method. Those methods leave their output in this
 * object's properties (VMList, VMVersion, Office365MailBoxes, Databases, SimpleDbList) and their
 * failure text in the shared sError field, and the switch then copies both into the response. A
 * Connect call must therefore run before its property or sError is read, and each command
 * overwrites what the previous one left. The SQLInstance in objSqlInst keeps the server,
 * credentials and log settings from one command to the next, so a dump-parse or restore runs on
 * whatever the last SQL command set.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using GarviNix.Utility;
using GarviNix.TCP;
using SQLWrapperdll;
using GarviNix.AdvanceBackup.SQLUserDefinedTypes;
using GarviNix.AdvanceBackup.Office365;
using GarviNix.AdvanceBackup.HyperV;
using GarviNix.AdvanceBackup.DiskImage;

namespace GarviNix.AdvanceBackup
{
    /// <summary>
    /// One instance serves a sequence of commands, and its properties hold only the results of the
    /// most recent call of each kind.
    /// </summary>
    public class AdvanceBackupDataProvider
    {
        #region Private Variables

        /// <summary>
        /// INI file name read from resources in the constructor; the NetUse handler passes it to
        /// ReadUserProfile to find the user name.
        /// </summary>
        private string IBWINIDRIVEINI = string.Empty;
        /// <summary>
        /// Section name, from resources, that is used together with IBWINIDRIVEINI when reading the
        /// user profile.
        /// </summary>
        private string ELMERAIDRIVE = string.Empty;
        /// <summary>
        /// Shared by the SQL login, dump-parse and restore commands, so server and credential
        /// values set by one are still present for the next.
        /// </summary>
        SQL.SQLInstance objSqlInst = new SQL.SQLInstance();
        /// <summary>
        /// Full path of the SQL error log; ConnectToServer builds it and checks it after
        /// connecting.
        /// </summary>
        private string errorFile = string.Empty;
        /// <summary>
        /// Failure text left by the last Connect call; the switch copies it into resp.ErrorMessage
        /// when a call fails.
        /// </summary>
        private string sError = string.Empty;

        #endregion

        #region Properties

        /// <summary>
        /// Filled only by a successful SQL login; a failed login leaves the previous list in place.
        /// </summary>
        public List<DatabaseDetail> Databases { get; set; }
        public List<string> SimpleDbList { get; set; }
        public List<string> Office365MailBoxes { get; set; }
        /// <summary>
        /// Set by every ConnectToVMwareServer call that reaches its result step, even when the call
        /// fails, so it can be an empty list.
        /// </summary>
        public List<string> VMList { get; set; }
        public string VMVersion { get; set; }

        #endregion

        //constructor
        public AdvanceBackupDataProvider()
        {
            // Both values are looked up once here and reused for every NetUse command this
            // instance handles.
            this.IBWINIDRIVEINI = AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            this.ELMERAIDRIVE = AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        }

        #region Public Methods

        /// <summary>
        /// To proceec the Advance Backup commands through TCP sockets.
        /// </summary>
        /// <param name="advcommand"></param>
        /// <returns>AdvanceBackupResponse Object.</returns>
        public AdvanceBackupResponse ProcessAdvanceBackupcommand(AdvanceBackupCommand advcommand)
        {
            //command to be returned.
            AdvanceBackupResponse resp = new AdvanceBackupResponse();
            // Left unassigned here; each case that writes trace lines creates its own Util.
            Utility.Util objUtil;
            try
            {
                // A null command skips the switch and returns the freshly built response with
                // nothing set.
                if (advcommand != null)
                {
                    switch (advcommand.AdvCommand)
                    {
                        case AdvanceCommands.VMWareList:
                            resp.CommandType = AdvanceCommands.VMWareList;
                            // When the command is not a VMwareLoginCommand, the response carries
                            // only CommandType.
                            if (advcommand is VMwareLoginCommand)
                            {
                                //Fetching list of VM's within VMwarebox.
                                VMwareLoginCommand VmWareLgnCmd = advcommand as VMwareLoginCommand;
                                // The Host field chooses which VMware call runs inside
                                // ConnectToVMwareServer (see the host-type branches there).
                                resp.IsSuccess = ConnectToVMwareServer(VmWareLgnCmd.Server, VmWareLgnCmd.Port, VmWareLgnCmd.UserName, VmWareLgnCmd.Password, VmWareLgnCmd.Host);
                                // Copied before the success check because ConnectToVMwareServer
                                // sets VMVersion whatever the outcome.
                                resp.VMVersion = VMVersion;
                                if (resp.IsSuccess)
                                {
                                    resp.Response = VMList;
                                }
                                else
                                {
                                    resp.ErrorMessage = sError;
                                }
                            }
                            break;
                        case AdvanceCommands.Office365Login:
                            resp.CommandType = AdvanceCommands.Office365Login;
                            if (advcommand is Office365LoginCommand)
                            {
                                //Fetching list of Mailbox users from Office 365.
                                Office365LoginCommand Officelgncmd = advcommand as Office365LoginCommand;
                                // Inside the call, the user name can be replaced by the content of
                                // user.txt and the password by a fetched access token, so the
                                // password sent in the command is not what lists the mailboxes.
                                resp.IsSuccess = ConnectToOffice365Server(Officelgncmd.Server, Officelgncmd.UserName, Officelgncmd.Password);
                                if (resp.IsSuccess)
                                {
                                    resp.Response = Office365MailBoxes;
                                }
                                else
                                {
                                    resp.ErrorMessage = sError;
                                }
                            }
                            break;
                        case AdvanceCommands.Office365Restore:
                            {
                                // Util is built from the local data path and the startup folder;
                                // its APPDATA_PATH and IBCOMMON give the common folder used below.
                                objUtil = new Utility.Util(Util.GetLocalPath(), Application.StartupPath);
                                resp.CommandType = AdvanceCommands.Office365Restore;
                                objUtil.Write_Trace("CommandType: " + resp.CommandType);
                                if (advcommand is Office365Restore)
                                {
                                    try
                                    {
                                        Office365Restore office365 = advcommand as Office365Restore;

                                        Office365Util office = new Office365Util();

                                        // The restore arguments and credentials come from the
                                        // command as they are.
                                        resp.IsSuccess = office.RestoreOffice365(office365.lstRestoreArgs, office365.strUserName, office365.strPassword);
                                        // The progress file is deleted once RestoreOffice365
                                        // returns, whatever it returned; if RestoreOffice365
                                        // throws, control jumps to the catch and the file is left
                                        // in place.
                                        Util.DeleteFileEx(objUtil.APPDATA_PATH + objUtil.IBCOMMON + @"\ofc365rst.txt");//Delete ofc365rst.txt-- progress file

                                    }
                                    catch (Exception exc)
                                    {
                                        // Only the message is traced, and the exception goes no
                                        // further than this catch.
                                        objUtil.Write_Trace("Error in AdvanceCommands.Office365Restore: " + exc.Message.ToString());
                                    }
                                }
                                break;
                            }
                        case AdvanceCommands.SQLInstanceList:
                            resp.CommandType = AdvanceCommands.SQLInstanceList;
                            if (advcommand is SQLInstanceList)
                            {
                                //Fetching list of SQL instance in a particular machine.
                                resp.IsSuccess = true;
                                resp.Response = GetSQLInstances();
                            }
                            break;
                        case AdvanceCommands.SQLLogin:
                            {
                                resp.CommandType = AdvanceCommands.SQLLogin;
                                if (advcommand is SQLLoginCommand)
                                {
                                    SQLLoginCommand SqlLgnCmd = advcommand as SQLLoginCommand;
                                    // ConnectToServer stores this server and these credentials in
                                    // objSqlInst, and later dump-parse and restore commands start
                                    // from them.
                                    resp.IsSuccess = ConnectToServer(SqlLgnCmd.Server, SqlLgnCmd.UserName, SqlLgnCmd.Password);
                                    if (resp.IsSuccess)
                                    {
                                        // Databases is set only on success, whereas SimpleDbList
                                        // is refreshed on every call that does not throw.
                                        resp.Response = Databases;
                                        resp.SimpleDBList = SimpleDbList;
                                    }
                                    else
                                    {
                                        resp.ErrorMessage = sError;
                                    }

                                }
                                break;
                            }
                        case AdvanceCommands.SQLParseDMP:
                            {
                                resp.CommandType = AdvanceCommands.SQLParseDMP;
                                if (advcommand is SQLParseDMP)
                                {
                                    SQLParseDMP SqlParseDMPCmd = advcommand as SQLParseDMP;
                                    string dmppath = SqlParseDMPCmd.DMPPath;
                                    // These assignments overwrite the login's server and
                                    // credentials on the shared instance, so the dump is read
                                    // through the server named in this command.
                                    objSqlInst.ServerName = SqlParseDMPCmd.Server;
                                    objSqlInst.Username = SqlParseDMPCmd.UserName;
                                    objSqlInst.Password = SqlParseDMPCmd.Password;
                                    objSqlInst.OriginalUncPath = SqlParseDMPCmd.OriginalUncPath;


                                    // The Response is null when the dump could not be read;
                                    // LoadSelectedDMPFiles also redirects objSqlInst's AppPath and
                                    // log names to the attach files.
                                    resp.Response = LoadSelectedDMPFiles(dmppath);
                                }
                                break;
                            }

                        case AdvanceCommands.SQLRestore:
                            objUtil = new Utility.Util(Util.GetLocalPath(), Application.StartupPath);
                            resp.CommandType = AdvanceCommands.SQLRestore;
                            objUtil.Write_Trace("CommandType: " + resp.CommandType);
                            if (advcommand is SQLRestore)
                            {
                                try
                                {
                                    SQLRestore objSqlRestore = advcommand as SQLRestore;
                                    // The dump file name is echoed back before the restore starts,
                                    // so it is present even if the restore throws.
                                    resp.Response = objSqlRestore.DMPFile;

                                    // ResotreSQLDB takes the server and credentials from
                                    // CommandParams when that string holds at least three fields;
                                    // otherwise it keeps the values from the last SQL command.
                                    resp.IsSuccess = objSqlInst.ResotreSQLDB(objSqlRestore.CommandParams, objSqlRestore.OriginalUncPath, objSqlRestore.DMPDetailsList, objSqlRestore.DBCollection);
                                }
                                catch (Exception exc)
                                {
                                    objUtil.Write_Trace("Error in AdvanceCommands.SQLRestore: " + exc.Message.ToString());
                                }
                            }
                            break;
                        case AdvanceCommands.NetUse:
                            {
                                resp.CommandType = AdvanceCommands.NetUse;
                                if (advcommand is NetUseCommand)
                                {
                                    objUtil = new Utility.Util(Util.GetLocalPath(), Application.StartupPath);
                                    objUtil.Write_Trace("Received NetUseCommand TCP message.");

                                    NetUseCommand nuCmd = advcommand as NetUseCommand;
                                    // CheckNetUseCommand collects every error it meets into this
                                    // list, and GetErrorByPriority later picks one of them.
                                    List<string> lstErrors = new List<string>();
                                    string uncPath = string.Empty;
                                    string strUserName = "";
                                    //Read UserName from BriveDorWinMain.ini
                                    objUtil.ReadUserProfile(objUtil.APPDATA_PATH + objUtil.IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                                    //Status file
                                    string StatusFileName = objUtil.APPDATA_PATH + objUtil.IBCOMMON + @"\" + strUserName + @"\" + "NetUseCommandStatus.txt";


                                    objUtil.Write_Trace("Entering CheckNetUseCommandNew2() from TCP.");
                                    string sMessage = string.Empty;
                                    string sError = string.Empty;
                                    // On return, uncPath holds the path that was connected, and
                                    // the caller uses it both in the response and in the status
                                    // file.
                                    resp.IsSuccess = objUtil.CheckNetUseCommand(nuCmd.UncPath, nuCmd.UserName,
                                        nuCmd.Password, ref lstErrors, ref uncPath, "");

                                    if (resp.IsSuccess)
                                    {
                                        resp.Response = uncPath;
                                        objUtil.Write_Trace("Creating  NetUseCommandStatus file with Status = 1.");
                                        // The status file holds a status flag, "::", then a
                                        // detail, e.g. "1::" followed by the connected UNC path;
                                        // the failure branch writes "0::" followed by the error
                                        // text instead.
                                        System.IO.File.WriteAllText(StatusFileName, "1::" + uncPath);

                                        string error2 = string.Empty;
                                        // Once the check has succeeded, the connection is deleted;
                                        // the result of the deletion is only traced and does not
                                        // change IsSuccess.
                                        if (objUtil.CheckNetUse_Delete(uncPath, ref error2, ""))
                                        {
                                            objUtil.Write_Trace("[ExecuteNetUseCommands]: Connection deleted successfully. ");
                                        }
                                        else
                                        {
                                            objUtil.Write_Trace("[ExecuteNetUseCommands]: Connection could not be deleted. UNCPath: " + uncPath + " Error:" + error2);
                                        }
                                    }
                                    else
                                    {
                                        // The single message chosen from the collected errors
                                        // becomes both the response's error and the status file's
                                        // detail.
                                        string strError = objUtil.GetErrorByPriority(lstErrors);
                                        resp.Response = uncPath;
                                        resp.ErrorMessage = strError;
                                        objUtil.Write_Trace("Creating  NetUseCommandStatus file with Status = 0.");
                                        System.IO.File.WriteAllText(StatusFileName, "0::" + strError);
                                    }
                                    objUtil.Write_Trace("Exiting CheckNetUseCommandNew2() from TCP.");
                                }
                                break;
                            }
                        case AdvanceCommands.VDDKDownload:
                            {
                                resp.CommandType = AdvanceCommands.VDDKDownload;

                                if (advcommand is VDDKDownloadCommand)
                                {
                                    sError = string.Empty;
                                    VDDKDownloadCommand VDDKDwnCmd = advcommand as VDDKDownloadCommand;
                                    // The check uses the VM version sent with the command, and its
                                    // result alone decides IsSuccess; sError was cleared just
                                    // before it.
                                    resp.IsSuccess = global::AdvanceBackup.AdvanceBackupInterface.CheckVddkFileExist(VDDKDwnCmd.VMVersion, ProgressType.OnlineRestore);
                                    if (!resp.IsSuccess)
                                    {
                                        resp.ErrorMessage = sError;
                                    }
                                }
                                break;
                            }
                        case AdvanceCommands.HyperVList:
                            {
                                // Created outside the try so that both catch blocks can trace
                                // through it.
                                Util objJsonLogs = new Util(Util.GetLocalPath(), Application.StartupPath);
                                try
                                {
                                    resp.CommandType = AdvanceCommands.HyperVList;
                                    if (advcommand is HyperVList)
                                    {
                                        // The \root\virtualization namespace is queried first, and
                                        // \root\virtualization\v2 only when that returns null or
                                        // no machines.
                                        List<VMDetails> vmdetails = HyperVUtil.GetVMMachines(@"\root\virtualization");
                                        if (vmdetails == null || vmdetails.Count == 0)
                                        {
                                            vmdetails = HyperVUtil.GetVMMachines(@"\root\virtualization\v2");
                                        }

                                        // If both queries returned null, this loop throws and the
                                        // outer catch ends the case, leaving only CommandType set.
                                        foreach (VMDetails vmdetail in vmdetails)
                                        {
                                            try
                                            {
                                                // Up to four lookups run in order
                                                // (GetVMMachines_Path on both namespaces, then
                                                // GetVMMachines_path1 on both), and the first
                                                // non-empty result is kept.
                                                List<string> vmdetail_path = HyperVUtil.GetVMMachines_Path(@"\root\virtualization", vmdetail.VMID);
                                                if (vmdetail_path == null || vmdetail_path.Count == 0)
                                                {
                                                    vmdetail_path = HyperVUtil.GetVMMachines_Path(@"\root\virtualization\v2", vmdetail.VMID);
                                                }
                                                if (vmdetail_path == null || vmdetail_path.Count == 0)
                                                {
                                                    vmdetail_path = HyperVUtil.GetVMMachines_path1(@"\root\virtualization", vmdetail.VMID);

                                                    if (vmdetail_path == null || vmdetail_path.Count == 0)
                                                    {
                                                        vmdetail_path = HyperVUtil.GetVMMachines_path1(@"\root\virtualization\v2", vmdetail.VMID);
                                                    }
                                                }
                                                // Keeps only paths ending in .vhd or .vhdx, ignoring
                                                // case and surrounding spaces; if every lookup
                                                // returned null this throws, the inner catch traces
                                                // it and the VM is left without a disk path.
                                                List<string> vhd_filepath = vmdetail_path.Where(vmpath => (vmpath.Trim().ToLower().EndsWith(".vhd") || vmpath.Trim().ToLower().EndsWith(".vhdx"))).ToList();
                                                // Finds the entry with this VMID in the list itself,
                                                // which is the one returned in the response.
                                                VMDetails vm = vmdetails.Where(x => x.VMID == vmdetail.VMID).FirstOrDefault();

                                                if (vm != null)
                                                {
                                                    string vhdfile_path = string.Empty;
                                                    foreach (string vdh_file in vhd_filepath)
                                                    {
                                                        vhdfile_path = vhdfile_path + vdh_file + ",";
                                                    }
                                                    // The disk paths are joined with commas, e.g.
                                                    // "a.vhd" and "b.vhdx" become "a.vhd,b.vhdx"; with
                                                    // no disks the result is an empty string.
                                                    vm.VHDFilePath = vhdfile_path.TrimEnd(',');
                                                }
                                            }
                                            catch (Exception ex)
                                            {

                                                objJsonLogs.Write_Trace("Error in AdvanceCommands.HyperVList - Internal catch block:  " + ex.Message);
                                            }
                                        }

                                        resp.Response = vmdetails;

                                        // A non-null list counts as success even when it is empty.
                                        if (vmdetails != null)
                                        {
                                            resp.IsSuccess = true;
                                        }
                                        else
                                        {
                                            resp.IsSuccess = false;
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    objJsonLogs.Write_Trace("Error in AdvanceCommands.HyperVList - External catch block: " + ex.Message);
                                }
                                break;
                            }
                        case AdvanceCommands.HyperVRestore:
                            {
                                resp.CommandType = AdvanceCommands.HyperVRestore;
                                if (advcommand is HyperVRestoreCommand)
                                {
                                    bool bUseJson = false;
                                    Util objJsonUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
                                    // HypervInput.dat in the data folder decides which restore
                                    // path runs; when it is missing, the shell fallback below is
                                    // used.
                                    if (System.IO.File.Exists(objJsonUtil.APPDATA_PATH + "HypervInput.dat"))
                                    {
                                        // Only the file's first line is read, split on '\b' with
                                        // empty fields dropped; an empty file throws, and the
                                        // outer catch returns the response with only CommandType
                                        // set.
                                        string[] strData = System.IO.File.ReadAllLines(objJsonUtil.APPDATA_PATH + "HypervInput.dat")[0].Split(new char[] { '\b' }, StringSplitOptions.RemoveEmptyEntries);
                                        // At least eight fields are needed, because field 7 is the
                                        // input folder and fields 0 and 1 go to RestoreHyperV.
                                        if (strData.Length > 7)
                                        {
                                            string sInputPath = strData[7];
                                            // The direct restore runs only when the input folder
                                            // contains Hypervbackup.ini; otherwise control falls
                                            // through to the shell fallback.
                                            if (System.IO.File.Exists(sInputPath + "\\Hypervbackup.ini"))
                                            {
                                                bUseJson = true;
                                                string error = string.Empty;
                                                bool isSuccess = false;

                                                // Waits half a second and pumps pending window
                                                // messages before and after the restore.
                                                Thread.Sleep(500);
                                                Application.DoEvents();
                                                isSuccess = HyperVUtil.RestoreHyperV(strData[0], strData[1], sInputPath, ref error);
                                                Thread.Sleep(500);
                                                Application.DoEvents();

                                                resp.ErrorMessage = error;
                                                resp.IsSuccess = isSuccess;
                                            }
                                            else
                                            {
                                                bUseJson = false;
                                            }
                                        }
                                    }

                                    // The fallback runs the command's executable through
                                    // HyperVUtil and then writes "completed" to hypvrest.txt
                                    // without checking the outcome; IsSuccess is not set on this
                                    // path.
                                    if (!bUseJson)
                                    {
                                        HyperVUtil.ExecuteShellforHyperV((advcommand as HyperVRestoreCommand).FullPathExe);
                                        Util objUtilhypvrest = new Util(Util.GetLocalPath(), Application.StartupPath);
                                        File.WriteAllText(objUtilhypvrest.APPDATA_PATH + objUtilhypvrest.IBCOMMON + @"\hypvrest.txt", "completed");
                                    }
                                }
                                break;
                            }
                        case AdvanceCommands.DiskImageList:
                            resp.CommandType = AdvanceCommands.DiskImageList;
                            if (advcommand is DiskImageList)
                            {
                                DiskImageUtil objDiskImage = new DiskImageUtil();
                                List<DriveInfoDetails> diskImages = objDiskImage.FillDrivesListView();
                                // Success means only that a list came back; an empty drive list
                                // still counts as success.
                                resp.IsSuccess = diskImages != null ? true : false;
                                resp.Response = diskImages;
                            }
                            break;
                    }
                }

            }
            catch { }

            // Exceptions that escape a case are swallowed by the empty catch above, so the caller
            // gets back whatever had been set by that point, possibly only CommandType.
            return resp;
        }
        /// <summary>
        /// To get the list of SQL INstances in the system.
        /// </summary>
        /// <returns>Array of string of SQL Instances</returns>
        public string[] GetSQLInstances()
        {
            Util objUtil = new Util();
            string sMessage = string.Empty;
            // SQLInstance reads the installed instances from the registry, and the array can be
            // empty.
            string[] array = objSqlInst.GetSQLInstances();
            if (array.Length > 0)
            {
                sMessage = string.Join("\r\n", array);
            }
            // The joined message is not used; the caller receives the array itself.
            return array;
        }


        /// <summary>
        /// To connect to VMWare Server
        /// </summary>
        /// <param name="server">Server IP</param>
        /// <param name="port">Server Port.</param>
        /// <param name="username">>Server User</param>
        /// <param name="password">Server passowrd.</param>
        /// <returns>True or False</returns>
        public bool ConnectToVMwareServer(string server, string port, string username, string password, Util.VMwareHostType hosttype)
        {
            bool isSuccess = false;
            Util objJsonLogs = null;

            try
            {
                objJsonLogs = new Util(Util.GetLocalPath(), Application.StartupPath);
                string error = string.Empty;
                string Hostconnet = string.Empty;
                string Version = string.Empty;

                objJsonLogs.Write_Trace("Entered into AdvanceBackupDataProvider.ConnectToVMwareServer.");
                List<string> VMdatastoreFiles = new List<string>();
                VmwareBackup.Vmware vmware = new VmwareBackup.Vmware();


                // Vsphere and ViCentre fill VMdatastoreFiles through different calls, while
                // Connect only tests the connection and reports a status text in Hostconnet; any
                // other host type calls nothing and returns false.
                if (hosttype == Util.VMwareHostType.Vsphere)
                {
                    vmware.GetVMwaremachines(server, username, password, port, ref VMdatastoreFiles, ref error, ref Version);
                }
                else if (hosttype == Util.VMwareHostType.ViCentre)
                {
                    vmware.GetVMdatastore(server, username, password, port, ref VMdatastoreFiles, ref error, ref Version);
                }
                else if (hosttype == Util.VMwareHostType.Connect)
                {
                    vmware.connect(server, username, password, port, ref Hostconnet, ref error, ref Version);
                }

                // The results are stored before success is decided, so VMList, sError and
                // VMVersion reflect this call even when it fails.
                VMList = VMdatastoreFiles;
                sError = error;
                VMVersion = Version;

                if (hosttype == Util.VMwareHostType.Connect)
                {
                    // A Connect call succeeds only when the status text is "success", ignoring
                    // case and surrounding spaces.
                    if (Hostconnet.Trim().ToLowerInvariant() == "success")
                    {
                        isSuccess = true;
                    }

                    objJsonLogs.Write_Trace("Output from AdvanceBackupDataProvider.ConnectToVMwareServer - Version: " + Version + " Error: " + error);
                }
                else
                {
                    objJsonLogs.Write_Trace("TEST:: Output from AdvanceBackupDataProvider.ConnectToVMwareServer: " + VMdatastoreFiles.ToArray() + " Version: " + Version + " Error: " + error);

                    // For the two listing types, success means at least one entry came back; an
                    // error text does not affect it by itself.
                    isSuccess = VMdatastoreFiles.Count > 0;

                    if (VMdatastoreFiles.Count > 0)
                    {
                        objJsonLogs.Write_Trace("Output from AdvanceBackupDataProvider.ConnectToVMwareServer: " + VMdatastoreFiles.ToArray() + " Version: " + Version + " Error: " + error);
                    }
                }

                try
                {
                    // Runs on every call that reaches this point, and because failures are ignored
                    // it never changes isSuccess.
                    Utility.Util.WriteIntoRegistry(@"HKEY_LOCAL_MACHINE", @"SOFTWARE\Wow6432Node\VMware, Inc.\VMware Virtual Disk Development Kit", "VerifySSLCertificates", "0", "DWORD");
                }
                catch
                {
                }
            }
            catch (Exception ex)
            {
                // If the exception comes before the results are stored, VMList, sError and
                // VMVersion keep their previous values.
                objJsonLogs.Write_Trace("Error in AdvanceBackupDataProvider.ConnectToVMwareServer: " + ex.ToString());
            }

            objJsonLogs.Write_Trace("Returned from AdvanceBackupDataProvider.ConnectToVMwareServer.");
            return isSuccess;
        }

        /// <summary>
        /// Reads tenant.txt and user.txt from the common data folder and returns an empty string
        /// when either is missing. Otherwise it puts the user.txt text, unmodified, into
        /// global_administrator, runs Package_graph\msgraph.exe next to this assembly and, after it
        /// exits, returns the content of token.txt, or an empty string when that file is absent or
        /// anything throws.
        /// </summary>
        public static string getToken(ref string global_administrator)
        {
            Util objJsonLogs = null;
            try
            {
                objJsonLogs = new Util(Util.GetLocalPath(), Application.StartupPath);
                string exec_path = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location);
                Process process = null;
                ProcessStartInfo startInfo = new ProcessStartInfo(exec_path + @"\Package_graph\msgraph.exe");
                startInfo.UseShellExecute = false;
                startInfo.ErrorDialog = false;
                startInfo.CreateNoWindow = true;
                startInfo.RedirectStandardOutput = false;

                startInfo.Verb = "runas";
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                string tenantId = string.Empty;
                string output = string.Empty;
                // The tenant text is used exactly as read, without trimming.
                if (File.Exists(objJsonLogs.APPDATA_PATH + objJsonLogs.IBCOMMON + "\\tenant.txt"))
                {
                    tenantId = File.ReadAllText(objJsonLogs.APPDATA_PATH + objJsonLogs.IBCOMMON + "\\tenant.txt");
                }
                else
                {
                    return string.Empty;
                }

                if (File.Exists(objJsonLogs.APPDATA_PATH + objJsonLogs.IBCOMMON + "\\user.txt"))
                {
                    global_administrator = File.ReadAllText(objJsonLogs.APPDATA_PATH + objJsonLogs.IBCOMMON + "\\user.txt");
                }
                else
                {
                    return string.Empty;
                }

                // The arguments are "1", a space and the tenant text, e.g. tenant T gives "1 T".
                startInfo.Arguments = "1" + " " + tenantId;
                process = Process.Start(startInfo);
                // Polls HasExited every 100 ms and continues only after the process has ended.
                while (true)
                {
                    Thread.Sleep(100);
                    if (process.HasExited == true)
                        break;
                }
                Console.WriteLine("get token completed");
                if (File.Exists(objJsonLogs.APPDATA_PATH + objJsonLogs.IBCOMMON + "\\token.txt"))
                {
                    return File.ReadAllText(objJsonLogs.APPDATA_PATH + objJsonLogs.IBCOMMON + "\\token.txt");
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception ex)
            {
                objJsonLogs.Write_Trace("Error in AdvanceBackupDataProvider.getToken " + ex.ToString());
                return string.Empty;
            }
        }

        /// <summary>
        /// To connect to Office365 Server
        /// </summary>
        /// <param name="server">Server IP.</param>
        /// <param name="username">Server username.</param>
        /// <param name="password">Server password.</param>
        /// <returns>True or False</returns>
        public bool ConnectToOffice365Server(string server, string username, string password)
        {
            bool isSuccess = false;
            Util objJsonLogs = null;
            string token = string.Empty;

            try
            {
                objJsonLogs = new Util(Util.GetLocalPath(), Application.StartupPath);
                string error = string.Empty;
                objJsonLogs.Write_Trace("Entered into AdvanceBackupDataProvider.ConnectToOffice365Server.");
                // Reset at the start so that an early failure leaves an empty list rather than the
                // previous result.
                Office365MailBoxes = new List<string>();

                // The officecred2.txt path next to this assembly is passed on to ListMailboxSMTP.
                string sPath = System.IO.Path.GetDirectoryName(System.Reflection.Assembly.GetExecutingAssembly().Location) + "\\officecred2.txt";
                office365lib.office365bkp officelib = new office365lib.office365bkp();
                string strTokenResp = string.Empty;
                string STATUS_FOLDER_PATH = objJsonLogs.APPDATA_PATH + objJsonLogs.IBCOMMON;

                string tenantId = string.Empty;
                // When tenant.txt is missing, tenantId stays empty and the token request still
                // runs; only a file that is present but blank ends the call here.
                if (File.Exists(STATUS_FOLDER_PATH + "\\tenant.txt"))
                {
                    tenantId = File.ReadAllText(STATUS_FOLDER_PATH + "\\tenant.txt").Trim();
                    if (string.IsNullOrEmpty(tenantId))
                    {
                        objJsonLogs.Write_Trace("AdvanceBackupDataProvider.ConnectToOffice365Server: tenantId is empty");
                        sError = "Unable to fetch tenant id.";
                        return false;
                    }
                }

                // When user.txt exists, its trimmed content replaces the username parameter, and a
                // blank file ends the call.
                if (File.Exists(STATUS_FOLDER_PATH + "\\user.txt"))
                {
                    username = File.ReadAllText(STATUS_FOLDER_PATH + "\\user.txt").Trim();
                    if (string.IsNullOrEmpty(username))
                    {
                        objJsonLogs.Write_Trace("AdvanceBackupDataProvider.ConnectToOffice365Server: globalAdminName is empty");
                        sError = "Unable to fetch username";
                        return false;
                    }
                }

                try
                {
                    GarviNix.Connect.HttpConnect httpConnect = new GarviNix.Connect.HttpConnect(objJsonLogs.APPDATA_PATH, objJsonLogs.EXEPATH);
                    // Requests a token from the tenant's /oauth2/v2.0/token endpoint using the
                    // client-credentials grant with the outlook.office.com .default scope; the
                    // response body goes into strTokenResp.
                    bool ISSUCCESS = httpConnect.HttpPost("login.microsoftonline.com", "/" + tenantId + "/oauth2/v2.0/token?",
                    "grant_type=client_credentials&client_id=" + Constants.office365AppID + "&client_secret=" + Constants.office365ClientSecret + "&scope=https://outlook.office.com/.default", false,
                    "https://", "POST", out strTokenResp, "application/x-www-form-urlencoded", true);
                    if (!ISSUCCESS)
                    {
                        objJsonLogs.Write_Trace("");
                    }

                    // The password parameter is reused to hold the access token taken from the
                    // JSON reply, and it is empty when the reply has no token.
                    password = Util.GetJsonAttribValue(@"access_token", strTokenResp);
                }
                catch (Exception ex)
                {
                    objJsonLogs.Write_Trace("AdvanceBackupDataProvider.ConnectToOffice365Server exception in token generation:" + ex.ToString());
                    sError = "Error while fetching token. Reason: " + ex.Message.ToString();
                    return false;
                }

                // An empty token, whether from a failed post or a reply without access_token, ends
                // the call before any mailbox is listed.
                if (string.IsNullOrEmpty(password))
                {
                    objJsonLogs.Write_Trace("AdvanceBackupDataProvider.ConnectToOffice365Server: token generation failed");
                    sError = "Unable to fetch token";
                    return false;
                }

                // The same user name goes into both user arguments, and the token is passed in
                // place of a password.
                Office365MailBoxes = officelib.ListMailboxSMTP(username, username, password, ref error, sPath);
                if (string.IsNullOrEmpty(error))
                {
                    error = "Unable to fetch graph token ID";
                }
                sError = error;
                objJsonLogs.Write_Trace("Output from AdvanceBackupDataProvider.ConnectToOffice365Server - ListMailboxes count: " + Office365MailBoxes.Count + " Error: " + (string.IsNullOrEmpty(error) ? "No Error" : error));

                // Success means at least one mailbox came back.
                isSuccess = Office365MailBoxes.Count > 0;


            }
            catch (Exception ex)
            {
                // The message kept in sError is the one the Office365Login case copies into the
                // response.
                sError = "Error in AdvanceBackupDataProvider.ConnectToOffice365Server: " + ex.Message.ToString();
                objJsonLogs.Write_Trace("Error in AdvanceBackupDataProvider.ConnectToOffice365Server: " + ex.ToString());
            }

            objJsonLogs.Write_Trace("Returned from AdvanceBackupDataProvider.ConnectToOffice365Server.");
            return isSuccess;
        }

        /// <summary>
        /// To connect to SQL server
        /// </summary>
        /// <param name="server">machine IP</param>
        /// <param name="username">User name</param>
        /// <param name="password">User pwd</param>
        /// <returns>true or false</returns>
        public bool ConnectToServer(string server, string username, string password)
        {
            // Connects with the given credentials and, when no error log appears, loads the
            // database list into Databases. The simple-recovery database list is loaded on every
            // call that does not throw.
            bool isSuccess = false;

            try
            {
                // Cleared first, so a failed check that finds no error file leaves sError empty.
                sError = string.Empty;
                objSqlInst.ServerName = server;
                objSqlInst.Username = username;
                objSqlInst.Password = password;
                objSqlInst.TraceFile = "SQLTraceFile.txt";
                objSqlInst.ErrorLog = "SQLError.txt";
                objSqlInst.OutputLog = "SQLDBList.txt";
                objSqlInst.Error = sError;
                // Points the SQL logs at the common data folder; LoadSelectedDMPFiles later points
                // AppPath at the startup folder, and this line sets it back.
                objSqlInst.AppPath = objSqlInst.LocalAppPath + "\\";

                errorFile = string.Format("{0}{1}", objSqlInst.AppPath, objSqlInst.ErrorLog);
                string errorTraceFile = string.Format("{0}{1}", objSqlInst.AppPath, objSqlInst.TraceFile);
                string outPut = string.Format("{0}{1}", objSqlInst.AppPath, objSqlInst.OutputLog);

                // Old logs are deleted first so that an error file or database list from an
                // earlier login cannot be read as this one's.
                Util.Delete(false, errorFile);
                Util.Delete(false, errorTraceFile);
                Util.Delete(false, outPut);

                //To -Connect Sql server.
                objSqlInst.GetDatabaseFromDLL();
                //Check for errors.
                if (string.IsNullOrEmpty(objSqlInst.Error))
                {
                    //Check if error file exist.
                    if (File.Exists(errorFile))
                    {
                        // GetDatabaseFromDLL reports a failed connection by writing the error log
                        // and does not set Error, so the existence of this file is what marks
                        // failure; its text becomes sError.
                        isSuccess = false;
                        StreamReader rdr = new StreamReader(errorFile);
                        if (rdr != null)
                        {
                            sError = rdr.ReadToEnd();
                            rdr.Close();
                        }
                    }
                    else
                    {
                        isSuccess = true;
                        // Databases is read back from the output log that GetDatabaseFromDLL just
                        // wrote.
                        Databases = objSqlInst.GetDatabaseList();
                    }
                }
                // To get the simple recovery Model
                SQLDetails sqlDetails = new SQLDetails();
                // Runs whatever the login result, with the same server and credentials; if it
                // throws, the catch returns the isSuccess decided above.
                SimpleDbList = sqlDetails.Getsimplerecoverymodel(server, username, password);
            }
            catch (Exception)
            {
            }

            return isSuccess;
        }


        /// <summary>
        /// To get the Dump Files.
        /// </summary>
        /// <param name="dmpFile"></param>
        /// <returns></returns>
        private DMPDetails LoadSelectedDMPFiles(string dmpFile)
        {
            // Returns null when the dump cannot be read, either because GetFilelistfromfile
            // returned null or because it threw.
            DMPDetails dmpdetail = null;

            try
            {
                string sError = string.Empty;
                // The attach logs go to the startup folder, unlike the login logs, which go to the
                // common data folder.
                objSqlInst.AppPath = System.Windows.Forms.Application.StartupPath;
                objSqlInst.TraceFile = "SQLAttachTraceFile.txt";
                objSqlInst.OutputLog = "SQLAttachLog.txt";
                objSqlInst.ErrorLog = "SQLErrorAttachFile.txt";
                objSqlInst.Error = sError;
                // GetFilelistfromfile reads this path, unless the OriginalUncPath set by the
                // caller is non-empty, in which case that path is read instead.
                objSqlInst.Database = dmpFile;
                dmpdetail = objSqlInst.GetFilelistfromfile();
            }
            catch (Exception)
            {
            }

            return dmpdetail;
        }

        #endregion
    }
}
