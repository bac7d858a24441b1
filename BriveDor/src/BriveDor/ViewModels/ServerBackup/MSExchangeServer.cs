using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System.Runtime.InteropServices;
using GarviNix.Utility;
using GarviNix.AppResource;
using CDOEXM;
using ADODB;
using System.Diagnostics;
using System.Threading;
using ExchDBBkp;
#if !WIN32_NATIVE
// Built without WIN32_NATIVE (as here), ExchangeAPI.dll's entry points are the Exchange stand-in's.
using static ExchangeStandIn.ExchangeApi;
#endif
using System.ComponentModel;
using IDUserControlLib.ViewModels;
using BriveDor.ViewModels.ServerBackup.BrickExchange;
using BriveDor.ViewModels.ServerBackup;
using BriveDor.ViewModels.Utility;

namespace BriveDor.ViewModels.ServerBackup
{
    public class MSExchangeServer
    {
        /// <summary>
        /// Which exchnage  is installed 
        /// </summary>
        public long sExchangeVersion;
        private string sExchangeServerName;
        private long ExchangeVersion;

        public const string BRICKRSTSTATUS = "IBExchBrickRestoreStatus.txt";
        public const string BRICKRESTORE = "IBExchBrickRestore.txt";

        public bool IsEBLRestoreInProgress = false;

        public string IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
        string strRestoreMailBox = string.Empty;

        #region Implementation Imports
#if WIN32_NATIVE
        //dll to check whether machine is hsing Exchnage
        [DllImport("ExchangeAPI.dll")]
        static extern long IsExchangeInstalled();

        //dll to Free the Exchange API
        [DllImport("ExchangeAPI.dll")]
        static extern bool FreeExchangeDll();

        //dll to load the Exchange API
        [DllImport("ExchangeAPI.dll", EntryPoint = "LoadExchangeDll")]
        static extern bool LoadExchangeDll();

        [DllImport("ExchangeAPI.dll")]
        private static extern bool SetPrivilegeBkp();

        [DllImport("ExchangeAPI.dll")]
        private static extern bool ReleasePrivilege();

        //dll to get the Servername from Exchange Server
        [DllImport("ExchangeAPI.dll")]
        private static extern long GetServerName([MarshalAs(UnmanagedType.LPWStr)] string wszServername);

        [DllImport("ExchangeAPI.dll")]
        private static extern long GetBackupRestoreRegistered([MarshalAs(UnmanagedType.LPWStr)] string wszServername,
                                                                      [MarshalAs(UnmanagedType.LPWStr)] string wszRegisterApps);

        [DllImport("ExchangeAPI.dll")]
        private static extern long GetInstanceNames([MarshalAs(UnmanagedType.LPWStr)] string wszServername, [MarshalAs(UnmanagedType.LPWStr)] string wszAnnotation, [MarshalAs(UnmanagedType.LPWStr)] string wszInstancenames);

        [DllImport("ExchangeAPI.dll")]
        private static extern long GetDatabaseDisplaynames([MarshalAs(UnmanagedType.LPWStr)] string wszServername, [MarshalAs(UnmanagedType.LPWStr)] string wszAnnotation, [MarshalAs(UnmanagedType.LPWStr)] string wszInstancenames, [MarshalAs(UnmanagedType.LPWStr)] string wszDatabasename);
#endif

        //This function retrieves a string value from the specified key in the specified file.

        [DllImport("kernel32")]
        private static extern int GetPrivateProfileString(string section, string key, string def, StringBuilder retVal, int size, string filePath);

        // Defining an event
        public delegate void IsRestoreinProgresshandler(bool value);
        public event IsRestoreinProgresshandler IsRestoreinProgressevent;

        private void Log(string classname, string message, [System.Runtime.CompilerServices.CallerMemberName] string methodName = "")
        {
            if (message == null)
                message = string.Empty;
            objUtil.Write_Trace(classname + ": " + methodName + ": " + message);
        }
        #endregion
        private SynchronizationContext uiContext;
        private BackgroundWorker bgExchangeBrickRestore;
        private GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(CurrentUserData.AppPath, CurrentUserData.ExePath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
        public MSExchangeServer(long version)
        {
            sExchangeVersion = version;
            ExchangeVersion = version;
        }

        /// <summary>
        /// To check Exchnage server is installed or not
        /// </summary>
        public long IsExchange()
        {
            int sret = 0;
            try
            {
                sret = (int)IsExchangeInstalled();
                sExchangeVersion = sret;

            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
            return sret;
        }
        /// <summary>
        /// For Geting the Servername and database list for Exchange 2010 and 2013
        /// </summary>
        public void Fillexchangeview2010(ref string ServerName, ref Hashtable m_ExchangeDB, ref string sError)
        {
            try
            {
                // Any version other than 2013 uses the 2010 helper.
                string IB_ID_EXCHBKP = (sExchangeVersion == 2013) ? IB_ID_EXCHBKP2013EXE : IB_ID_EXCHBKP2010EXE;
                GarviNix.Utility.Util objutil = new GarviNix.Utility.Util(CurrentUserData.AppPath, CurrentUserData.ExePath);
                // Blocks until the helper exits; the helper with argument "0" is expected to write
                // ExchTreeInfo.ini, which is read below.
                ShellExecuteforSQlExchange(CurrentUserData.ExePath + IB_ID_EXCHBKP, "0");
                if (File.Exists(Util.GetAppDataPath() + "ExchTreeInfo.ini"))
                {
                    string sExch = "";
                    objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", "IBEXCHINFO", "EXCHANGE", ref sExch);

                    if (sExch == "1")
                    {
                        objutil.Write_Trace("MSExchangeServer: ShellExecuteforSQlExchange : PK1");
                        sExch = "";
                        objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", "IBEXCHINFO", "EXCHServer", ref sExch);
                        ServerName = sExch;

                        sExch = "";
                        objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", "IBEXCHINFO", "EXCHDatabaseNames", ref sExch);

                        // When no EXCHDatabaseNames key exists, the list is read from a key named
                        // after the server.
                        if (String.IsNullOrEmpty(sExch))
                        {
                            objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", "IBEXCHINFO", ServerName, ref sExch);
                        }
                        // Hashtable.Add throws if the caller's table already holds this key; the
                        // exception is only logged.
                        m_ExchangeDB.Add("EXCHDatabaseNames", sExch);
                    }
                    else
                    {
                        sError = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("EXCH_SRV_NOT_INSTALLED");
                    }

                }
            }

            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
        }

        /// <summary>
        /// This Function returns the path up to its last backslash
        /// </summary>
        public string GetEndIndex(string sPath)
        {
            try
            {
                int EndIndex;
                EndIndex = sPath.LastIndexOf('\\');
                // With no backslash, LastIndexOf gives -1 and Substring throws; the catch then
                // returns an empty string.
                return sPath.Substring(0, EndIndex);
            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
                return "";
            }
        }
        /// <summary>
        /// This Function is used to Read Ini value from Exchange Backup
        /// </summary>
        public void ReadExchangeBackupIni(string sIniFilePath, ref string sServername, ref string sExchVer, ref Hashtable Exchgangeinfo)
        {
            try
            {
                string value = string.Empty;
                string storedb = string.Empty;
                int no_of_database = 0;
                // Only the folder of sIniFilePath is used; the file name is always read as
                // ExchBackupINI.ini.
                string strPath = GetEndIndex(sIniFilePath);
                #region Get Servername
                objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "Microsoft Exchange Server", "SNAME", ref value);
                if (string.IsNullOrEmpty(value))
                {
                    objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "Microsoft Exchange Server", "SAName", ref value);
                }
                sServername = value;
                #endregion

                #region Get Database name
                value = string.Empty;
                objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "EXCHDB_BACKUP", "VSS_NOSPLIT", ref value);
                if (value.Trim().ToLowerInvariant() == "yes")
                {
                    value = string.Empty;
                    objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "BACKEDUP Databases", "DB", ref value);
                    if (!string.IsNullOrEmpty(value))
                    {
                        // With VSS_NOSPLIT the DB value holds '#'-separated names; they are joined
                        // again with a leading backspace, e.g. "A#B" gives "\bA\bB".
                        foreach (var str in value.Split(new[] { "#" }, StringSplitOptions.RemoveEmptyEntries))
                        {
                            storedb = storedb + SpecialCharacters.Backspace + str;
                        }
                        Exchgangeinfo.Add(sServername, storedb);
                    }
                }
                else
                {
                    #region ExchangeMicrosoftServer
                    objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "Microsoft Exchange Server", "VSSBackup", ref value);
                    // A VSSBackup value longer than one character marks a VSS backup; the database
                    // list then sits directly under the server key and has no storage groups.
                    if (value.Length > 1)
                    {
                        sExchVer = "VSSBackup";
                        objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "BACKEDUP Databases", "NODB", ref value);
                        // A missing or non-numeric NODB throws here, and the catch leaves
                        // Exchgangeinfo only partly filled.
                        no_of_database = Convert.ToInt32(value);
                        storedb = string.Empty;
                        for (int i = 1; i <= no_of_database; i++)
                        {
                            string val = "";
                            objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "BACKEDUP Databases", "DB" + Convert.ToString(i), ref val);
                            // Prepending reverses the order: DB1=A, DB2=B gives "B\bA\b".
                            storedb = val + SpecialCharacters.Backspace + storedb;
                        }
                        Exchgangeinfo.Add(sServername, storedb);
                    }
                    else
                    {
                        #region ExchangeBackupMicrosoftStorageGroups
                        string StoreGroup = "";
                        string sStgrpname = "";
                        objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "BACKEDUP STORAGE GROUPS", "NOSG", ref value);
                        if (value.Length >= 1)
                        {
                            int Storeno = Convert.ToInt32(value);
                            for (int i = 1; i <= Storeno; i++)
                            {
                                objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "BACKEDUP STORAGE GROUPS", "SG" + Convert.ToString(i), ref value);
                                if (value.Length > 1)
                                {
                                    StoreGroup = StoreGroup + SpecialCharacters.Backspace + value;
                                    string sgrpno = "";
                                    sStgrpname = "BKP INFO OF->" + value;
                                    string Noofstgrp = "NODB";
                                    objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", sStgrpname, Noofstgrp, ref sgrpno);
                                    if (sgrpno.Length >= 1)
                                    {
                                        int m = Convert.ToInt32(sgrpno);
                                        storedb = "";
                                        for (int j = 1; j <= m; j++)
                                        {
                                            string val = "";
                                            objUtil.ReadUserProfile(strPath, "ExchBackupINI.ini", "BKP INFO OF->" + value, "DB" + Convert.ToString(j), ref val);
                                            // Each database adds a trailing backspace as well as
                                            // the one before the previous list, so empty pieces
                                            // appear; readers split on backspace and skip empty
                                            // pieces.
                                            storedb = val + SpecialCharacters.Backspace + storedb + SpecialCharacters.Backspace;
                                        }
                                    }
                                    // Hashtable.Add throws on a duplicate storage-group name,
                                    // which ends parsing through the outer catch.
                                    Exchgangeinfo.Add(value, storedb);
                                }
                            }
                            Exchgangeinfo.Add(sServername, StoreGroup);
                        }
                        #endregion
                    }
                    #endregion
                }
                #endregion


            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
        }

        /// <summary>
        /// This Function is used to Write Exchange Profile content to the restore ini files
        /// </summary>
        public void WriteExchangeProfile(ref Hashtable Exchgangeinfo, string m_Folderpath, string Storagepath, int nversion, ref int nStgCount, ref int dbcount)
        {
            try
            {
                List<string> dbList = new List<string>();
                Hashtable Storagetb = new Hashtable();
                Hashtable Dbtb = new Hashtable();
                // Storagepath is split on backspace characters; empty pieces from leading or
                // trailing separators are skipped in the loop.
                string[] Storage = Storagepath.Split(SpecialCharacters.Backspace);
                string sAppData = Util.GetLocalPath();
                // Old restore INIs are deleted first so that the NOSG/NODB counters written below
                // are not mixed with values from an earlier run.
                Util.Delete(false, sAppData + "\\IBCOMMON\\" + "\\ExchRestoreINI.ini");
                Util.Delete(false, CurrentUserData.AppPath + "\\IBCOMMON\\" + "\\ExchRestoreINI.ini");
                for (int i = 0; i < Storage.Length; i++)
                {
                    string sData = "";
                    if (Storage[i] != string.Empty)
                    {
                        int fwdPos = Storage[i].IndexOf(Constants.BACK_SLASH);
                        // Each non-empty Storage entry has to contain a backslash. Without one,
                        // IndexOf gives -1, Substring throws, and the catch below ends the whole
                        // method.
                        sData = Storage[i].Substring(0, fwdPos);
                        List<string> FileList = new List<string>();

                        GetFolderSizeitems(m_Folderpath, Constants.STAR_DOT_STAR, false, ref FileList);

                        objUtil.Write_Trace("File List : " + string.Join("+", FileList.ToArray()) + "\r\nApp data path : " + sAppData);

                        List<string> storegrouplist = new List<string>();
                        foreach (string key in Exchgangeinfo.Keys)
                        {
                            #region StorageGroup
                            string GroupStorage = m_Folderpath + key;
                            for (int m = 0; m < FileList.Count; m++)
                            {
                                #region FileList
                                if (FileList[m].Length >= GroupStorage.Length)
                                {
                                    string sfolderstrng = FileList[m].Substring(0, GroupStorage.Length);
                                    if (sfolderstrng == GroupStorage)
                                    {
                                        if (sData.IndexOf('\\') > 0)
                                        {
                                            sData = sData.Substring(0, sData.IndexOf('\\'));
                                        }
                                        // Storage entries have the form "group\database"; sData is
                                        // cut back to the group part so it can be compared with
                                        // each key of Exchgangeinfo.
                                        if (sData == key)
                                        {
                                            object temp = Storagetb[key];
                                            if (temp == null)
                                            {
                                                Storagetb.Add(key, key);
                                                nStgCount++;

                                                // Storage-group counts go under AppPath only for
                                                // 2007; the local app-data copy is written for every
                                                // version.
                                                if (nversion == 2007)
                                                {
                                                    objUtil.WriteUserProfile(CurrentUserData.AppPath, "\\IBCOMMON" + "\\ExchRestoreINI.ini", "RESTORE INFORMATION", "NOSG", nStgCount.ToString());
                                                    objUtil.WriteUserProfile(CurrentUserData.AppPath, "\\IBCOMMON" + "\\ExchRestoreINI.ini", "RESTORE INFORMATION", "SG" + nStgCount.ToString(), key);
                                                }

                                                objUtil.Write_Trace("App data path1 : " + sAppData);
                                                objUtil.WriteUserProfile(sAppData, "\\IBCOMMON" + "\\ExchRestoreINI.ini", "RESTORE INFORMATION", "NOSG", nStgCount.ToString());
                                                objUtil.WriteUserProfile(sAppData, "\\IBCOMMON" + "\\ExchRestoreINI.ini", "RESTORE INFORMATION", "SG" + nStgCount.ToString(), key);

                                            }
                                            storegrouplist.Add(key);
                                            // Only the first matching file of a storage group
                                            // writes NOSG/SG; when the group was already recorded,
                                            // the file scan stops without writing a log path
                                            // again.
                                            if (temp != null)
                                            {
                                                break;
                                            }

                                            #region LogFile              

                                            // The doubled backslashes are literal characters in
                                            // the string, e.g. "X\\Log Files\\". Directory.Exists
                                            // accepts the extra separators.
                                            string stemp = FileList[m].Substring(0, GroupStorage.Length) + "\\\\Log Files\\\\";
                                            if (Directory.Exists(stemp))
                                            {
                                                if (nversion == 2007)
                                                {
                                                    objUtil.WriteUserProfile(CurrentUserData.AppPath, "\\IBCOMMON" + "\\\\ExchRestoreINI.ini", "RST OF->" + key, key + "->LOG PATH", stemp);
                                                }
                                                else
                                                {
                                                    objUtil.WriteUserProfile(sAppData, "\\IBCOMMON" + "\\\\ExchRestoreINI.ini", "RST OF->" + key, key + "->LOG PATH", stemp);
                                                }
                                            }
                                            #endregion
                                            break;
                                        }
                                    }
                                }
                                #endregion
                            }
                            #endregion
                        }

                        for (int n = 0; n < storegrouplist.Count; n++)
                        {
                            #region LOG

                            object o_list = Exchgangeinfo[storegrouplist[n]];
                            if (o_list != null)
                            {
                                string[] p_list = o_list.ToString().Split(SpecialCharacters.Backspace);
                                for (int q = 0; q < p_list.Length; q++)
                                {
                                    if (p_list[q] != "")
                                    {
                                        string tempdataA = Storage[i];
                                        string tempdataB = storegrouplist[n] + Constants.BACK_SLASH + p_list[q];
                                        string tempdataC = string.Empty;
                                        // A prefix match is allowed, so selecting "SG1\DB" also
                                        // matches database "DB1" in "SG1". tempdataC stays empty
                                        // when the candidate is not longer than the selection.
                                        if (tempdataB.Length > tempdataA.Length)
                                        {
                                            tempdataC = tempdataB.Substring(0, tempdataA.Length);
                                        }
                                        if ((tempdataA == tempdataB) || (tempdataC == tempdataA))
                                        {
                                            string sStatus = "";
                                            string sStatusstorgrp = "Status " + storegrouplist[n];
                                            string sStatusdb = p_list[q];
                                            objUtil.ReadUserProfile(sAppData + "\\IBCOMMON\\", "ExchSystemPathRestore.ini", sStatusstorgrp, sStatusdb, ref sStatus);

                                            // Only databases reported as offline, or without a
                                            // recorded status, are written for restore; mounted
                                            // ones are logged and skipped.
                                            if (sStatus == "cdoexmOffline" || sStatus == "")
                                            {
                                                #region DB                      
                                                string temdataS1 = storegrouplist[n] + Constants.BACK_SLASH + p_list[q];
                                                string temdataS2 = string.Empty;
                                                if (temdataS1.Length > tempdataA.Length)
                                                {
                                                    temdataS2 = temdataS1.Substring(0, tempdataA.Length);
                                                }
                                                // Dbtb stops the same selection from being counted
                                                // twice when several storage groups or databases
                                                // match it.
                                                if (((tempdataA == temdataS1) || (temdataS2 == tempdataA)) && (Dbtb[tempdataA] == null))
                                                {
                                                    Dbtb.Add(tempdataA, tempdataA);
                                                    // dbcount runs across all storage groups and is
                                                    // passed by ref, so DB numbering carries over from
                                                    // earlier calls too.
                                                    dbcount++;
                                                    // An empty status means GetExchangeStatusinfo did
                                                    // not record the database; its entries go to the
                                                    // AppPath INI. Offline ones go to the local app-data
                                                    // INI.
                                                    if (sStatus == "")
                                                    {
                                                        objUtil.WriteUserProfile(CurrentUserData.AppPath + "\\IBCOMMON\\", "\\ExchRestoreINI.ini", "RST OF->" + storegrouplist[n], "NODB", dbcount.ToString());

                                                        objUtil.WriteUserProfile(CurrentUserData.AppPath + "\\IBCOMMON\\", "\\ExchRestoreINI.ini", "RST OF->" + storegrouplist[n],
                                                                                p_list[q] + "->BKP PATH", m_Folderpath + storegrouplist[n] + "\\" + p_list[q] + "\\");
                                                        objUtil.WriteUserProfile(CurrentUserData.AppPath + "\\IBCOMMON\\", "\\ExchRestoreINI.ini", "RST OF->" + storegrouplist[n],
                                                                                "DB" + dbcount.ToString(), p_list[q]);
                                                    }
                                                    else
                                                    {
                                                        objUtil.WriteUserProfile(sAppData + "\\IBCOMMON\\", "\\ExchRestoreINI.ini", "RST OF->" + storegrouplist[n], "NODB", dbcount.ToString());

                                                        objUtil.WriteUserProfile(sAppData + "\\IBCOMMON\\", "\\ExchRestoreINI.ini", "RST OF->" + storegrouplist[n],
                                                                                p_list[q] + "->BKP PATH", m_Folderpath + storegrouplist[n] + "\\" + p_list[q] + "\\");
                                                        objUtil.WriteUserProfile(sAppData + "\\IBCOMMON\\", "\\ExchRestoreINI.ini", "RST OF->" + storegrouplist[n],
                                                                                "DB" + dbcount.ToString(), p_list[q]);
                                                    }
                                                    dbList.Add(storegrouplist[n] + "\\" + p_list[q]);
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                objUtil.Write_Trace("Unable Reastore the Database");

                                            }

                                        }
                                    }
                                }
                            }
                            #endregion
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
        }

        /// <summary>
        /// This Function is used to list the Files under a Folder, recursively
        /// </summary>
        public void GetFolderSizeitems(string sEnumPath, string SearchCriteria, Boolean bFile, ref List<string> m_enumFiles)
        {

            IntPtr Invalid_file_Handle = new IntPtr(-1);
            // Starts as INVALID_HANDLE_VALUE (-1), so the close checks below skip FindClose when
            // FindFirstFile never returned a handle.
            IntPtr file_handle = new IntPtr(-1);
            string cFilename = "";
            UtilDeclare.WIN32_FIND_DATA win32_find_data = new UtilDeclare.WIN32_FIND_DATA();
            bool b_success = false;
            string sFilename = "";
            string sPathname = "";
            string sWorkpath = "";
            string sLongPathPrefix = "\\\\?\\";
            int counter = 0;
            try
            {
                sWorkpath = sEnumPath;
                if (!bFile)
                {
                    // A single drive letter such as "D" becomes "D:\" so the search starts at the
                    // drive root.
                    if (sWorkpath.Length == 1)
                        sWorkpath += ":\\";
                    if (!sWorkpath.EndsWith(Constants.BACK_SLASH))
                        sWorkpath += Constants.BACK_SLASH;

                    // The trailing NUL is passed on to FindFirstFile with the search pattern, e.g.
                    // "D:\Bkp\" + "*.*" + "\0".
                    sPathname = sWorkpath + SearchCriteria + "\0";

                }
                else
                {
                    sPathname = sWorkpath;
                }
                // Paths over 240 characters get the "\\?\" prefix so FindFirstFile can open paths
                // longer than the normal MAX_PATH limit of 260.
                if (sPathname.Length > 240)
                {
                    file_handle = UtilDeclare.FindFirstFile(sLongPathPrefix + sPathname, out win32_find_data);
                }
                else
                {
                    file_handle = UtilDeclare.FindFirstFile(sPathname, out win32_find_data);
                }
                if (file_handle != Invalid_file_Handle)
                {
                    do
                    {
                        // The 1 ms sleep on each entry yields the thread during long scans, which
                        // slows enumeration of large trees.
                        Thread.Sleep(1);
                        counter++;
                        cFilename = Util.StripNull(win32_find_data.cFileName, false);
                        // "." and ".." are skipped; recursing into them would loop forever.
                        if (cFilename == "." || cFilename == "..")
                        {
                            b_success = UtilDeclare.FindNextFile(file_handle, out win32_find_data);
                            continue;
                        }
                        win32_find_data.cFileName = Util.StripNull(win32_find_data.cFileName, false);
                        if (win32_find_data.cFileName.CompareTo("") == 0)
                        {
                            b_success = UtilDeclare.FindNextFile(file_handle, out win32_find_data);
                            continue;
                        }
                        // When bFile is true, sFilename stays empty and sWorkpath already names
                        // the file, so the entry added below is the path exactly as it was passed
                        // in.
                        if (!bFile)
                        {
                            sFilename = win32_find_data.cFileName;
                        }
                        if ((counter % 10) == 0)
                        {
                            counter = 0;
                        }
                        // An entry whose attributes equal 22 is skipped and is neither recursed
                        // into nor listed.
                        if (UtilDeclare.GetFileAttributes(sWorkpath + sFilename) != 22)
                        {
                            // Directories are walked recursively and only files are added, so
                            // m_enumFiles holds file paths and no folder entries.
                            if ((sFilename != "") && ((win32_find_data.dwFileAttributes & FileAttributes.Directory) != 0))
                            {
                                GetFolderSizeitems(sWorkpath + sFilename, SearchCriteria, bFile, ref m_enumFiles);
                            }
                            else
                            {
                                m_enumFiles.Add(sWorkpath + sFilename);
                            }
                        }
                        b_success = UtilDeclare.FindNextFile(file_handle, out win32_find_data);

                    }
                    while (b_success);
                    // The handle is closed here and set to -1, so the second check below cannot
                    // close it twice.
                    if (file_handle != Invalid_file_Handle)
                    {
                        UtilDeclare.FindClose(file_handle);
                        file_handle = Invalid_file_Handle;
                    }
                }
                if (file_handle != Invalid_file_Handle)
                {
                    UtilDeclare.FindClose(file_handle);
                    file_handle = Invalid_file_Handle;
                }

            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }

        }

        /// <summary>
        /// This Function is to Restore MicrosoftExchange Server
        /// </summary>
        public bool ExchSrvrRestore(string TempPath, string ExchIniPath, long VersionExch)
        {
            string sCmdLinevalue = "";
            string Executepath = "";
            string Long3Path = "";
            bool status = true;
            string sAppData = Util.GetLocalPath();
            string filename = ResourceDictionary.Resources.GetResource("IB_ID_EXCHBKP64EXE");
            try
            {
                Long3Path = Util.GetShortPath(CurrentUserData.AppPath + "\\");
                Util.Delete(false, sAppData + "\\IBCOMMON\\ExRestStatus.ini");
                objUtil.WriteUserProfile(sAppData + "\\IBCOMMON\\", "ExRestStatus.ini", "EXCHRESTORE", "RestTempPath", TempPath + "\\\\");
                objUtil.WriteUserProfile(sAppData + "\\IBCOMMON\\", "ExRestStatus.ini", "EXCHRESTORE", "BackupINIFilePath", ExchIniPath);
                if (VersionExch == 2007)
                {
                    // The mode digit and the short AppPath are joined with no space, e.g. "
                    // 2C:\PROGRA~1\App\".
                    sCmdLinevalue = " 2" + Long3Path;
                    Executepath = "\"" + Long3Path + filename + "\"";
                }
                else if (VersionExch == 2010)
                {
                    // The 2010 path is the resource value without the AppPath prefix or quotes,
                    // unlike the other branches.
                    Executepath = IB_ID_EXCHBKP2010EXE;
                }
                else if (VersionExch == 2013)
                {
                    Executepath = "\"" + Long3Path + IB_ID_EXCHBKP2013EXE + "\"";
                }
                else
                {
                    sCmdLinevalue = " 2" + Long3Path;
                    Executepath = "\"" + Long3Path + IB_ID_EXCHBKPEXE + "\"";
                }
                ShellExecuteforSQlExchange(Executepath, sCmdLinevalue);
                string sResult = "";
                objUtil.ReadUserProfile(sAppData + "\\IBCOMMON\\", "ExRestStatus.ini", "EXCHRESTORE", "Status", ref sResult);
                // Success depends only on the helper writing Status=1 to ExRestStatus.ini; the
                // file is deleted beforehand so an old result cannot be read.
                status = (sResult == "1");
            }
            catch (Exception exp)
            {
                status = false;
                Log("MSExchangeServer", exp.Message.ToString());
            }
            return status;
        }

        /// <summary>
        ///  Exe Name  based on version
        /// </summary>
        public String ExeName
        {
            get
            {
                // Any version other than 2013, including 2007 and 0, maps to the 2010 helper.
                if (ExchangeVersion != 2013)
                    return IB_ID_EXCHBKP2010EXE;
                else
                    return IB_ID_EXCHBKP2013EXE;
            }
        }

        /// <summary>
        /// This function is to get Exchange Srvr Status info
        /// </summary>
        public bool GetExchangeStatusinfo()
        {
            try
            {
                string sAppData = Util.GetLocalPath();
                Util objutil = objUtil;
                ExchangeServerClass exchsrvr = new ExchangeServerClass();
                IStorageGroup exchstorgrp = new StorageGroupClass();
                MailboxStoreDBClass exchmgbxstrdb = new MailboxStoreDBClass();
                PublicStoreDBClass exchpblstrdb = new PublicStoreDBClass();
                String strServername = System.Environment.MachineName;
                // Connects to the local machine by name; CDOEXM objects are reused and reopened
                // for each storage group or store.
                exchsrvr.DataSource.Open(strServername, null, ConnectModeEnum.adModeReadWrite, RecordCreateOptionsEnum.adOpenIfExists, RecordOpenOptionsEnum.adOpenSource, null, null);
                int count = 0;
                int value = 0;
                string temp = "";
                foreach (object objStgGrp in (IEnumerable)exchsrvr.StorageGroups)
                {
                    value++;
                    exchstorgrp.DataSource.Open(objStgGrp.ToString(), null, ConnectModeEnum.adModeReadWrite, RecordCreateOptionsEnum.adOpenIfExists, RecordOpenOptionsEnum.adOpenSource, null, null);
                    temp = "SG" + Convert.ToString(value);
                    string storage = exchstorgrp.Name;
                    objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", "SYSPATH", exchstorgrp.Name, exchstorgrp.SystemFilePath);
                    objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", "EXCHDETAILS", temp, exchstorgrp.Name);
                    objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", "EXCHDETAILS", "NOSG", Convert.ToString(value));

                    count = 0;

                    foreach (string db in (IEnumerable)exchstorgrp.MailboxStoreDBs)
                    {
                        count++;
                        exchmgbxstrdb.DataSource.Open(db, null, ConnectModeEnum.adModeReadWrite, RecordCreateOptionsEnum.adOpenIfExists, RecordOpenOptionsEnum.adOpenSource, null, null);
                        temp = "DB" + count.ToString();
                        Console.WriteLine("Store Name: " + exchmgbxstrdb.Name);
                        Console.WriteLine("Status: " + exchmgbxstrdb.Status.ToString());
                        Console.WriteLine("Storage Quota Limit: " + exchmgbxstrdb.StoreQuota.ToString());
                        Console.WriteLine("Over Quota Limit: " + exchmgbxstrdb.OverQuotaLimit.ToString());
                        Console.WriteLine("HardLimit: " + exchmgbxstrdb.HardLimit.ToString());
                        Console.WriteLine("");
                        objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", storage, temp, exchmgbxstrdb.Name);
                        objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", storage, "NODB", Convert.ToString(count));
                        temp = exchmgbxstrdb.Status.ToString();
                        // These "Status <group>" sections are read by WriteExchangeProfile to
                        // decide which databases may be restored.
                        objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", "Status" + " " + storage, exchmgbxstrdb.Name, temp);
                        objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", "Status" + " " + storage, "NODB", count.ToString());
                    }

                    foreach (string db in (IEnumerable)exchstorgrp.PublicStoreDBs)
                    {
                        exchpblstrdb.DataSource.Open(db, null, ConnectModeEnum.adModeReadWrite, RecordCreateOptionsEnum.adOpenIfExists, RecordOpenOptionsEnum.adOpenSource, null, null);
                        Console.WriteLine("Store Name: " + exchpblstrdb.Name);
                        Console.WriteLine("Status: " + exchpblstrdb.Status.ToString());
                        Console.WriteLine("");
                        // Public stores go on with the same counter as mailbox stores, so NODB in
                        // each group counts both kinds.
                        count++;
                        temp = "DB" + count.ToString();
                        objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", storage, temp, exchpblstrdb.Name);
                        objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", storage, "NODB", count.ToString());
                        temp = exchpblstrdb.Status.ToString();
                        objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", "Status" + " " + storage, exchpblstrdb.Name, temp);
                        objutil.WriteUserProfile(sAppData + "\\IBCOMMON", "ExchSystemPathRestore.ini", "Status" + " " + storage, "NODB", count.ToString());
                    }
                }
            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
                return false;
            }
            return true;
        }


        /// <summary>
        /// This Function is used to Restore Microsoft Exchnage Server
        /// </summary>
        public bool ExchangeRestore(List<string> Db_List, string Sch_Username, string ExchDest, string sRecDBName, long exchangeversion)
        {
            bool Status = true;
            // Sets the version that ExeName uses to choose the helper.
            ExchangeVersion = exchangeversion;

            try
            {
                string sAppData = Util.GetLocalPath();
                string LogError = sAppData + "\\IBCOMMON\\VSS_status.txt";
                string parameter = Path.Combine(Util.GetShortPath(CurrentUserData.ExePath), ExeName);
                string restorefailure = sAppData + "\\IBCOMMON\\restorefailure.txt";
                string mountfailure = sAppData + "\\IBCOMMON\\mountfailure.txt";
                string mount = sAppData + "\\IBCOMMON\\mount.txt";
                string exchangePath = sAppData + "\\IBCOMMON\\ExchangeVSS_Trace.txt";
                // Failure marker files are removed first; the helpers create them, and their
                // presence afterwards is the only failure signal checked.
                Util.Delete(false, restorefailure);
                Util.Delete(false, mountfailure);
                Util.Delete(false, mount);
                Util.Delete(false, exchangePath);
                Util.Delete(false, LogError);

                ExchDest = objUtil.GetUNCPath(ExchDest);
                string restoreset = "";
                for (int i = 0; i < Db_List.Count; i++)
                {
                    restoreset = restoreset + Db_List[i] + SpecialCharacters.Backspace;
                }

                string sRestoreFile;

                sRestoreFile = sAppData + "\\IBCOMMON\\" + Sch_Username + "\\RestoresetExch2010.txt";
                objUtil.WriteFile(sAppData + "\\IBCOMMON\\" + Sch_Username, "\\RestoresetExch2010.txt", restoreset, System.Text.Encoding.ASCII, false);

                string cmdLine = "\"3\"" + " " + "\"" + ExchDest + "\\" + "\"" + " " + "\"" + sRestoreFile + "\"";

                // Every backslash in the command line is doubled, including UNC prefixes, e.g.
                // "\\srv\x" becomes "\\\\srv\\x".
                cmdLine = cmdLine.Replace("\\", "\\\\");
                string VSSnosplit = string.Empty;
                // VSS_NOSPLIT backups are restored in-process through Exch_db; other backups go to
                // the external helper with mode "3".
                objUtil.ReadUserProfile(ExchDest + "\\", "ExchBackupINI.ini", "EXCHDB_BACKUP", "VSS_NOSPLIT", ref VSSnosplit);
                if (VSSnosplit.Trim().ToLowerInvariant() == "yes")
                {
                    bool bisEMPbkp = false;
                    string sesslogfile = null;
                    string sattachFile = null;
                    // A non-empty recovery database name turns on the bisEMPbkp flag.
                    if (!string.IsNullOrEmpty(sRecDBName))
                    {
                        bisEMPbkp = true;
                    }
                    ExchDBBkp.Exch_db obj_proxyrestore = new ExchDBBkp.Exch_db();
                    obj_proxyrestore.ExchangeRestore(ExchDest + "\\", sRestoreFile, sRecDBName, sesslogfile, sattachFile, bisEMPbkp);
                }
                else
                {
                    ShellExecuteforSQlExchange(parameter, cmdLine);
                }

                //if a failure file exists, the restore did not succeed
                Status = !File.Exists(restorefailure) && !File.Exists(mountfailure);

            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
                return false;
            }
            return Status;
        }

        /// <summary>
        /// This function is to Write Destination and version for Exchange 
        /// </summary>
        public static void WriteDestinationAndVersion(string Path, string version, int local, string driveLocation = "")
        {
            string IDPWDINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            string IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            string ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            string sAppData = Util.GetLocalPath();
            Util objUtil = new Util(sAppData, CurrentUserData.AppPath);
            if (local == 1)
                objUtil.WriteUserProfile(sAppData, "\\" + IBCOMMON + "\\" + IDPWDINI, ELMERAIDRIVE, "APIEXCHANGE_LOCAL", Path);
            else if (local == 2)
                objUtil.WriteUserProfile(sAppData, "\\" + IBCOMMON + "\\" + IDPWDINI, ELMERAIDRIVE, "APIEXCHANGE_ONLINE", Path);
            else
                objUtil.WriteUserProfile(sAppData, "\\" + IBCOMMON + "\\" + IDPWDINI, ELMERAIDRIVE, "APIEXCHANGE_EXPRESS", Path);
            objUtil.WriteUserProfile(sAppData, "\\" + IBCOMMON + "\\" + IDPWDINI, ELMERAIDRIVE, "ExchVersion", version);
        }
        /// <summary>
        /// This Function is to ExecutePath for SQL Exchange
        /// </summary>

        public static void ShellExecuteforSQlExchange(string Executepath, string sCmdLine)
        {
            try
            {
                // Argument strings are passed unchanged; callers add their own quotes around paths
                // that contain spaces.
                System.Diagnostics.ProcessStartInfo pInfo = new System.Diagnostics.ProcessStartInfo(Executepath, sCmdLine);
                pInfo.UseShellExecute = false;
                pInfo.ErrorDialog = false;
                pInfo.CreateNoWindow = true;
                pInfo.RedirectStandardOutput = true;
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(pInfo);
                StreamReader mystream = p.StandardOutput;
                // Polls every millisecond until the child exits. Standard output is read to the
                // end first, so the child cannot stall on a full pipe.
                mystream.ReadToEnd();
                do
                {
                    Thread.Sleep(1);
                }
                while (!p.HasExited);
            }
            catch (Exception exp)
            {
                GarviNix.Utility.Util objutil = new GarviNix.Utility.Util(CurrentUserData.AppPath, CurrentUserData.ExePath);
                objutil.Write_Trace("MSExchangeServer: ShellExecuteforSQlExchange : " + exp.Message.ToString());
                throw;
            }
        }
        /// <summary>
        /// Fill the values to TreeView for Exchange 2007
        /// </summary>
        public bool FillExchangeViewfor2007(ref string ServerName, ref Hashtable m_ExchangeInfo)
        {
            try
            {
                string ExchangeName = "";
                string ExchangeAnnotation = "";
                string Exchangedatabase = "";
                #region Gettingthe Server names                     
                string[] sAnnotation = null;

                try
                {
                    if (IsExchange() == 0)
                    {
                        objUtil.Write_Trace("Unable to retrieve the information from Exchange Server." +
                            "\\nPlease check if exchange server is running.");
                    }
                    else
                    {
                        long version = sExchangeVersion;
                        // Backup privilege and the Exchange DLL are set up before any query. On
                        // failure the method returns false, and ReleasePrivilege/FreeExchangeDll
                        // are not called here.
                        bool Lib_return = SetPrivilegeBkp();
                        if (!Lib_return)
                        {
                            objUtil.Write_Trace("Error in SetPrivilegeBkp");
                            return Lib_return;
                        }
                        if (!LoadExchangeDll())
                        {
                            objUtil.Write_Trace("Error in LoadExchangeDll");
                            return false;
                        }
                        // The padded strings serve as output buffers for the native calls: 600
                        // characters for the server name and 3000 for the annotations. The native
                        // side writes into them, and the result is trimmed of spaces and NULs.
                        ExchangeName = ExchangeName.PadLeft(600, ' ');
                        ExchangeAnnotation = ExchangeAnnotation.PadLeft(3000, ' ');
                        // Only version 1 from IsExchangeInstalled is read here; other nonzero
                        // values return true with nothing filled.
                        if (version == 1)
                        {
                            if ((int)GetServerName(ExchangeName) == 0)
                            {
                                sExchangeServerName = ExchangeName.Trim().Trim('\0');
                                ExchangeName = ExchangeName.Trim().Trim('\0');
                                ServerName = ExchangeName;
                                objUtil.WriteUserProfile(Util.GetLocalPath(), "\\ExchTreeInfo.ini", "IBEXCHINFO", "EXCHServer", ExchangeName);
                            }
                            if ((int)GetBackupRestoreRegistered("", ExchangeAnnotation) == 0)
                            {
                                ExchangeAnnotation = ExchangeAnnotation.Trim().Trim('\0');
                                objUtil.WriteUserProfile(Util.GetLocalPath(), "\\ExchTreeInfo.ini", "IBEXCHINFO", "EXCHAnnotName", ExchangeAnnotation);
                                sAnnotation = ExchangeAnnotation.Split('#');
                                for (int j = 0; j < sAnnotation.Length; j++)
                                {
                                    if (sAnnotation[j].ToLowerInvariant() == "Microsoft Information Store".ToLowerInvariant())
                                    {
                                        m_ExchangeInfo.Add("EXCHAnnotName", "Microsoft Information Store");
                                        string Instancenames = "";
                                        // 6000 characters are reserved for the '#'-separated
                                        // instance list.
                                        Instancenames = Instancenames.PadLeft(6000, ' ');
                                        GetInstanceNames(ExchangeName, sAnnotation[j], Instancenames);
                                        // The INI value is written before trimming, so it includes
                                        // the padding.
                                        objUtil.WriteUserProfile(Util.GetLocalPath(), "\\ExchTreeInfo.ini", "IBEXCHINFO", "EXCHInstanceNames", Instancenames);
                                        Instancenames = Instancenames.Trim().Trim('\0');
                                        m_ExchangeInfo.Add(ExchangeName, Instancenames);
                                        string[] Instancename = Instancenames.Split('#');
                                        for (int i = 0; i < Instancename.Length; i++)
                                        {
                                            if (Instancename[i] != "")
                                            {
                                                Exchangedatabase = "".PadLeft(600, ' ');
                                                GetDatabaseDisplaynames(ExchangeName, sAnnotation[j], Instancename[i], Exchangedatabase);
                                                objUtil.WriteUserProfile(Util.GetLocalPath(), "\\ExchTreeInfo.ini", Instancename[i], "EXCHDatabaseNames", Exchangedatabase);
                                                Exchangedatabase = Exchangedatabase.Trim().Trim('\0');
                                                // Instances with no database names are left out of
                                                // the table, while the 2003 variant adds them with
                                                // an empty value.
                                                if (Exchangedatabase != "")
                                                {
                                                    m_ExchangeInfo.Add(Instancename[i], Exchangedatabase);
                                                }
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
                    Log("MSExchangeServer", ex.Message.ToString(), "FillExchangeViewfor2007");
                }
                #endregion

            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
            return true;
        }

        /// <summary>
        /// Fill the values to TreeView for Exchange 2003
        /// </summary>
        public bool FillExchangeviewfor2003(ref string Server, ref Hashtable ExchangeTree)
        {
            try
            {
                string ExchangeName = "";
                string ExchangeAnnotation = "";
                string Exchangedatabase = "";
                #region Gettingthe Server names              
                string[] sAnnotation = null;

                try
                {
                    if (IsExchange() == 0)
                    {
                        objUtil.Write_Trace("Unable to retrieve the information from Exchange Server." +
                            "\\nPlease check if exchange server is running.");
                    }
                    else
                    {
                        long version = sExchangeVersion;
                        bool Lib_return = SetPrivilegeBkp();
                        if (!Lib_return)
                        {
                            objUtil.Write_Trace("Error in SetPrivilegeBkp");
                            return Lib_return;
                        }
                        if (!LoadExchangeDll())
                        {
                            objUtil.Write_Trace("Error in LoadExchangeDll");
                            return false;
                        }
                        ExchangeName = ExchangeName.PadLeft(600, ' ');
                        ExchangeAnnotation = ExchangeAnnotation.PadLeft(3000, ' ');
                        if (version == 1)
                        {
                            if ((int)GetServerName(ExchangeName) == 0)
                            {
                                sExchangeServerName = ExchangeName.Trim().Trim('\0');
                                ExchangeName = ExchangeName.Trim().Trim('\0');
                                Server = ExchangeName;
                                objUtil.WriteUserProfile(Util.GetLocalPath(), "\\ExchTreeInfo.ini", "IBEXCHINFO", "EXCHServer", ExchangeName);
                            }
                            if ((int)GetBackupRestoreRegistered("", ExchangeAnnotation) == 0)
                            {
                                ExchangeAnnotation = ExchangeAnnotation.Trim().Trim('\0');
                                objUtil.WriteUserProfile(Util.GetLocalPath(), "\\ExchTreeInfo.ini", "IBEXCHINFO", "EXCHAnnotName", ExchangeAnnotation);
                                sAnnotation = ExchangeAnnotation.Split('#');
                                for (int j = 0; j < sAnnotation.Length; j++)
                                {
                                    if (sAnnotation[j].ToLowerInvariant() == "Microsoft Information Store".ToLowerInvariant())
                                    {
                                        ExchangeTree.Add("EXCHAnnotName", "Microsoft Information Store");
                                        string Instancenames = "";
                                        Instancenames = Instancenames.PadLeft(6000, ' ');
                                        GetInstanceNames(ExchangeName, sAnnotation[j], Instancenames);
                                        objUtil.WriteUserProfile(Util.GetLocalPath(), "\\ExchTreeInfo.ini", "IBEXCHINFO", "EXCHInstanceNames", Instancenames);
                                        Instancenames = Instancenames.Trim().Trim('\0');
                                        // Keyed by Server, which is set only when GetServerName
                                        // succeeded.
                                        ExchangeTree.Add(Server, Instancenames);
                                        string[] Instancename = Instancenames.Split('#');
                                        for (int i = 0; i < Instancename.Length; i++)
                                        {
                                            Exchangedatabase = "".PadLeft(600, ' ');
                                            if (Instancename[i] != "")
                                            {
                                                GetDatabaseDisplaynames(ExchangeName, sAnnotation[j], Instancename[i], Exchangedatabase);
                                                Exchangedatabase = Exchangedatabase.Trim().Trim('\0');
                                                ExchangeTree.Add(Instancename[i], Exchangedatabase);
                                                objUtil.WriteUserProfile(Util.GetLocalPath(), "\\ExchTreeInfo.ini", Instancename[i], "EXCHDatabaseNames", Exchangedatabase);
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
                    Log("MSExchangeServer", ex.Message.ToString(), "FillExchangeviewfor2003");
                }
                #endregion

            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
            return true;
        }
        /// <summary>
        /// To fill the Mailboxes for the above version of Exchange
        /// </summary>
        public bool FillMailboxfortree(ref List<string> SRName, ref Hashtable m_ExchangeInfo)
        {
            try
            {

                string sMailbox = String.Empty;
                // A new table replaces the caller's, so earlier entries are dropped.
                m_ExchangeInfo = new Hashtable();
                ShellExecuteforSQlExchange(CurrentUserData.ExePath + "\\" + ExeName, "4");
                if (File.Exists(Util.GetAppDataPath() + "\\" + "ExchTreeInfo.ini"))
                {
                    objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", "IBEXCHINFO", "EXCHANGE", ref sMailbox);
                    if (!string.IsNullOrEmpty(sMailbox))
                    {
                        sMailbox = String.Empty;
                        objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", "IBEXCHINFO", "EXCHServer", ref sMailbox);
                        string[] sValues = sMailbox.Split(SpecialCharacters.Backspace);
                        // EXCHServer holds several servers separated by backspace when it has at
                        // least two pieces, e.g. "\bS1\bS2"; otherwise it is one server name.
                        if (sValues.Length >= 2)
                        {
                            for (int cnt = 0; cnt < sValues.Length; cnt++)
                            {
                                if (!string.IsNullOrEmpty(sValues[cnt]))
                                {
                                    SRName.Add(sValues[cnt]);
                                    sMailbox = String.Empty;
                                    objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", sValues[cnt], "Exchdatabase", ref sMailbox);
                                    try
                                    {
                                        m_ExchangeInfo.Add(sValues[cnt], sMailbox);
                                    }
                                    catch (Exception exp)
                                    {
                                        objUtil.Write_Trace("Error in FillMailboxfortree - removing the item: " + exp.Message.ToString());
                                        objUtil.Write_Trace("Error in FillMailboxfortree - removing the item name: " + sValues[cnt]);
                                        // On a duplicate key, the newer database list replaces the
                                        // old one.
                                        m_ExchangeInfo.Remove(sValues[cnt]);
                                        m_ExchangeInfo.Add(sValues[cnt], sMailbox);
                                    }

                                    if (!string.IsNullOrEmpty(sMailbox))
                                    {
                                        string[] sdblist = sMailbox.Split(SpecialCharacters.Backspace);
                                        for (int databaseCnt = 0; databaseCnt < sdblist.Length; databaseCnt++)
                                        {
                                            if (sdblist[databaseCnt] != String.Empty)
                                            {
                                                sMailbox = String.Empty;
                                                objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", sValues[cnt], sdblist[databaseCnt], ref sMailbox);
                                                if (!string.IsNullOrEmpty(sMailbox))
                                                {
                                                    // Mailbox lists are keyed "server\database".
                                                    m_ExchangeInfo.Add(sValues[cnt] + "\\" + sdblist[databaseCnt], sMailbox);
                                                }

                                            }
                                        }
                                    }

                                }
                            }
                        }
                        else
                        {
                            string sTemp = sMailbox;
                            SRName.Add(sMailbox);
                            sMailbox = String.Empty;
                            objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", "IBEXCHINFO", sTemp, ref sMailbox);
                            try
                            {
                                m_ExchangeInfo.Add(sTemp, sMailbox);
                            }
                            catch (Exception exp)
                            {
                                objUtil.Write_Trace("Error in FillMailboxfortree - removing the item: " + exp.Message.ToString());
                                objUtil.Write_Trace("Error in FillMailboxfortree - removing the item name: " + sTemp);
                                m_ExchangeInfo.Remove(sTemp);
                                m_ExchangeInfo.Add(sTemp, sMailbox);
                            }
                            if (!string.IsNullOrEmpty(sMailbox))
                            {
                                string[] sdblist = sMailbox.Split(SpecialCharacters.Backspace);
                                for (int databaseCnt = 0; databaseCnt < sdblist.Length; databaseCnt++)
                                {
                                    if (sdblist[databaseCnt] != String.Empty)
                                    {
                                        sMailbox = String.Empty;
                                        objUtil.ReadUserProfile(Util.GetAppDataPath(), "ExchTreeInfo.ini", sTemp, sdblist[databaseCnt], ref sMailbox);
                                        if (!string.IsNullOrEmpty(sMailbox))
                                        {
                                            m_ExchangeInfo.Add(sTemp + "\\" + sdblist[databaseCnt], sMailbox);
                                        }

                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
            return true;
        }

        /// <summary>
        /// This Function is to Restore brick level for Microsoft Exchnage Server
        /// </summary>
        public void DoBricklevelRestore(string applicationpath, string Destinationpath, string username, string sessionfilename, string strRestoreMailBoxname)
        {
            try
            {
                // Captured on the calling UI thread so the completion message can be shown there;
                // calling from a thread without a context leaves this null and the Send at the end
                // throws.
                uiContext = SynchronizationContext.Current;
                IsEBLRestoreInProgress = true;
                strRestoreMailBox = strRestoreMailBoxname;
                bgExchangeBrickRestore = new BackgroundWorker();
                bgExchangeBrickRestore.DoWork += new DoWorkEventHandler(bgExchangeBrickRestore_DoWork);
                bgExchangeBrickRestore.RunWorkerCompleted += new RunWorkerCompletedEventHandler(bgExchangeBrickRestore_RunWorkerCompleted);

                DateTime dbkpDate = new DateTime();
                dbkpDate = System.DateTime.Now;
                string sbkptime = string.Format("{0:MM-dd-yyyy  HH-mm-ss}", dbkpDate);

                objUtil.Write_Trace("Started Exchange Server brick level Restore");

                objUtil.WriteUserProfile(applicationpath + "\\" + IBCOMMON + "\\" + username, EXCHBRICKINI, ELMERAIDRIVE, "EXCHRESTORE", Destinationpath);
                objUtil.WriteUserProfile(applicationpath + "\\" + IBCOMMON + "\\" + username, EXCHBRICKINI, ELMERAIDRIVE, "SessionLog", applicationpath + "\\IBCOMMON\\Session\\" + Constants.EXCH_BRICK_BKPSET + sbkptime);
                objUtil.WriteUserProfile(applicationpath + "\\" + IBCOMMON + "\\" + username, EXCHBRICKINI, ELMERAIDRIVE, "MainSessionLog", applicationpath + "\\IBCOMMON\\Session\\" + sessionfilename);

                string Executepath = "\"" + CurrentUserData.ExePath + Constants.EXCH_BRICK_EXE + "\"";
                string newCmdLine = string.Empty;

                string version = string.Empty;
                objUtil.ReadUserProfile(Util.GetAppDataPath() + Constants.BACK_SLASH + IBCOMMON + Constants.BACK_SLASH, IBWINIDRIVEINI, ELMERAIDRIVE, "ExchVersion", ref version);

                // Only versions other than 2010/2013 need the registration helper before a
                // restore.
                if (version != "2013" && version != "2010")
                {
                    ExecuteShellforSQlExchange(("\"" + CurrentUserData.ExePath + IBREGEXE + "\""), " RegisterRedemption");
                }

                // applicationpath and IBCOMMON are joined here with no separator, unlike the
                // BRICKRESTORE paths; RunWorkerCompleted builds its status path the same way.
                GarviNix.Utility.Util.Delete(false, applicationpath + IBCOMMON + "\\" + BRICKRSTSTATUS);

                GarviNix.Utility.Util.Delete(false, applicationpath + "\\" + IBCOMMON + "\\Session\\restore\\" + BRICKRESTORE);
                try
                {
                    GarviNix.Utility.SecureFile.CreateEmptyFile(applicationpath + "\\" + IBCOMMON + "\\Session\\" + BRICKRESTORE);
                }
                catch (Exception exp)
                {
                    Log("MSExchangeServer", exp.Message.ToString());
                }

                // The status file holds "1" while a restore runs and is reset to "0" on
                // completion.
                WriteExchangeStatus(applicationpath + IBCOMMON + "\\" + BRICKRSTSTATUS, "1");
                BrickExchangeControlViewModel.Instance.BrickExchangeRestoreVM.IsProgressTabVisible = true; //visible the progress bar while restore is in progress
                BrickExchangeControlViewModel.Instance.BrickExchangeRestoreVM.ServerProgressVM.ProgressReset(false);


                // Username is placed between the mode digits with no spaces, e.g. " 1user3".
                newCmdLine = " 1" + username + "3";

                // Args: [0] exe, [1] command line, [2] destination used by ClusterRestore.
                bgExchangeBrickRestore.RunWorkerAsync(new string[] { Executepath, newCmdLine, Destinationpath });
            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
        }


        /// <summary>
        /// This function is to update the BackgroundWorker while doing restore.
        /// Using this BackgroundWorker method so that restore percentage progress gets updated frequently and without delay.
        /// </summary>
        private void bgExchangeBrickRestore_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                bool calling_DB = false;

                if (e.Argument is string[])
                {
                    string[] args = e.Argument as string[];

                    string version = string.Empty;
                    objUtil.ReadUserProfile(Util.GetAppDataPath() + Constants.BACK_SLASH + IBCOMMON + Constants.BACK_SLASH, IBWINIDRIVEINI, ELMERAIDRIVE, "ExchVersion", ref version);
                    if (version == "2013" || version == "2010")
                    {
                        calling_DB = true;
                    }
                    if (calling_DB)
                    {
                        // ClusterRestore takes the mailbox and destination as quoted arguments;
                        // this keyword is also what turns on progress polling in
                        // ExecuteShellforSQlExchange.
                        string sCmdLine = "ClusterRestore " + "\"" + strRestoreMailBox + "\"" + " " + "\"" + args[2] + "\"";

                        if (version == "2013")
                        {
                            ExecuteShellforSQlExchange(("\"" + CurrentUserData.ExePath + "\\" + Constants.EXCH_2013_EXE + "\""), "InitiateBkRs");
                            // InitiateBkRs runs to completion first; the second run performs the
                            // mailbox restore.
                            System.Threading.Thread.Sleep(10);
                            e.Result = ExecuteShellforSQlExchange(("\"" + CurrentUserData.ExePath + "\\" + Constants.EXCH_2013_EXE + "\""), sCmdLine);
                        }
                        // For 2013, only the 2013 helper runs; the brick helper is not started
                        // afterwards.
                        else if (version == "2010")
                        {
                            ExecuteShellforSQlExchange(("\"" + CurrentUserData.ExePath + "\\" + Constants.EXCH_2010_EXE + "\""), "InitiateBkRs");
                            System.Threading.Thread.Sleep(10);
                            e.Result = ExecuteShellforSQlExchange(("\"" + CurrentUserData.ExePath + "\\" + Constants.EXCH_2010_EXE + "\""), sCmdLine);

                        }
                        else
                        {
                            e.Result = ExecuteShellforSQlExchange(("\"" + CurrentUserData.ExePath + "\\" + Constants.EXCH_BRICK_EXE + "\""), sCmdLine);
                        }

                    }
                    else if (args != null && args.Length >= 2)
                    {
                        e.Result = ExecuteShellforSQlExchange(args[0], args[1]);
                    }
                }
            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
        }

        /// <summary>
        /// This function is to perform the action after the restore is complete.
        /// </summary>
        private void bgExchangeBrickRestore_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                IsEBLRestoreInProgress = false;

                //Event raised whe brick level restore complete
                if (IsRestoreinProgressevent != null)
                    IsRestoreinProgressevent(false);

                WriteExchangeStatus(Util.GetAppDataPath() + IBCOMMON + "\\" + BRICKSTATUS, "0");
                objUtil.Write_Trace("Completed Exchange Server brick level restore for mailbox");

                // Send blocks the worker-completion path until the message box closes on the UI
                // thread.
                uiContext.Send(x => IDUserControlLib.ViewModels.MessageBoxServices.BriveDorMessageBoxForm.Show(IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage(Equals(e.Result, true) ? "MSG_BRICK_RESTORECOMPLETE" : "MSG_EXCH_RESTOREFAILED"),
                                         IDUserControlLib.ViewModels.MessageBoxServices.PopupType.OkCancel, IDUserControlLib.ViewModels.MessageBoxServices.WindowType.RotatingLoader,
                            checkOnTop: false), null);
            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString());
            }
        }

        public bool ExecuteShellforSQlExchange(string Executepath, string sCmdLine)
        {
            try
            {
                GarviNix.Utility.Util objutil = new GarviNix.Utility.Util(CurrentUserData.AppPath, CurrentUserData.ExePath);
                string GUID = string.Empty;
                Stopwatch timer = null;
                try
                {
                    //get the GUID for the brick restore
                    objutil.ReadUserProfile(Util.GetAppDataPath() + "\\" + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref GUID);
                    //until we get the GUID. no need to start the timer. because we can't guess the remaining bytes to calculate ETA
                    timer = new Stopwatch();
                    timer.Reset();
                    timer.Start();
                }
                catch (Exception)
                {
                }
                System.Diagnostics.ProcessStartInfo pInfo = new System.Diagnostics.ProcessStartInfo(Executepath.Trim('"'), sCmdLine);
                pInfo.UseShellExecute = false;
                pInfo.ErrorDialog = false;
                pInfo.CreateNoWindow = true;
                pInfo.RedirectStandardOutput = true;
                System.Diagnostics.Process p = System.Diagnostics.Process.Start(pInfo);
                StreamReader mystream = p.StandardOutput;
                mystream.ReadToEndAsync();
                do
                {
                    // Checks progress and cancel every 5 seconds, so cancel can take up to that
                    // long to act.
                    Thread.Sleep(5000);
                    if (sCmdLine.Contains("ClusterRestore"))
                    {
                        BrickExchangeControlViewModel.Instance.BrickExchangeRestoreVM.CalculateBrickRestoreProgress(GUID, timer);
                        if (BrickExchangeControlViewModel.Instance.BrickExchangeRestoreVM.CheckForRestoreCancel())
                        {
                            objutil.Write_Trace("Brick level restore operation canceled by user.");
                            // Kill stops only the helper process; files it has partly written stay
                            // in place.
                            p.Kill();
                            break;
                        }
                    }
                }
                while (!p.HasExited);
            }
            catch (Exception) { return false; }
            return true;
        }

        /// <summary>
        /// To write Exchange Status
        /// </summary>
        public void WriteExchangeStatus(string Path, string Content)
        {
            try
            {
                GarviNix.Utility.SecureFile.WriteAllText(Path, Content);

            }
            catch (Exception exp)
            {
                Log("MSExchangeServer", exp.Message.ToString()); ;
            }
        }
        static string IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        static string IBWININI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
        static string IB_ID_EXCHBKP2010EXE = ResourceDictionary.Resources.GetResource("IB_ID_EXCHBKP2010EXE");
        static string IB_ID_EXCHBKP2013EXE = ResourceDictionary.Resources.GetResource("IB_ID_EXCHBKP2013EXE");
        static string IB_ID_EXCHBKPEXE = ResourceDictionary.Resources.GetResource("IB_ID_EXCHBKPEXE");
        public static string EXCHBRICKINI = ResourceDictionary.Resources.GetResource("IBIDEXCHBRICKINI");
        static string ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");

        /// <summary>
        /// exe string for registration in exchange brick level
        /// </summary>
        public static string IBREGEXE = ResourceDictionary.Resources.GetResource("ELMERA_BRIVEDOR_REGEXE");
        public static string BRICKSTATUS = ResourceDictionary.Resources.GetResource("IBIDEXCHBRICKSTATUSTXT");
    }

}
