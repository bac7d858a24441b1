/*
 * Launches an external backup engine executable and prepares the argument lists it reads.
 * PrepareCommandParameters turns an EVSAPIParameters object, a module string and a device id into
 * newline-separated arguments. It picks between two argument dialects through RSYNC_ARCHITECTURE
 * and writes some results back into the shared objGlobal and APIParameters objects. ExecuteCmd
 * writes a parameter string to a UTF-8 file, starts the executable with that file's path plus
 * credential arguments, and hands the started process back by reference. WaitForFileCreation and
 * CheckProcessComplete then poll for an output file or for process exit, honoring a cancel file
 * and the shared cancel and abort flags. ReadandFillOutfile and ReadOutputFileContent turn engine
 * output into an XML string or into the device id to nickname dictionary, and each standard-output
 * line is forwarded through the AuthListOutputReceived event.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;
using GarviNix.Utility;
using GarviNix.Connect;
using System.Security;
using GarviNix.AppResource;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Holds the base paths, the engine dialect flag, and file and section names taken from
    /// resources. Most methods that need a Util helper create their own from APPDATA_PATH and
    /// EXEPATH, while WaitForFileCreation receives one from its caller. The state kept between
    /// calls is these fields, the device dictionary and the event subscribers.
    /// </summary>
    public class EVSLaunch
    {
        /// <summary>
        /// Selects between two command dialects. False gives the non-rsync arguments: the private
        /// key on the command line, --encode, --add-progress and --temp=. True gives the rsync
        /// ones: the key written to a file, the six basic rsync flags, and -n and -r. It is public
        /// and read on every call, so changing it between PrepareCommandParameters and ExecuteCmd
        /// would mix the two dialects in one launch.
        /// </summary>
        public bool RSYNC_ARCHITECTURE=false;
        /// <summary>
        /// Base folder for everything this class touches. Paths are built by plain string
        /// concatenation with IBCOMMON, strIBTemp, terminateFile and other names, so any separator
        /// between them must already be part of those values.
        /// </summary>
        private string APPDATA_PATH = "";
        private string EXEPATH = "";
        /// <summary>
        /// Profile file read from each user's own folder (base path, IBCOMMON, user name,
        /// backslash) for values such as KEYTYPE, ENCPATH and IS_FAST_RESTORE_SEARCH.
        /// </summary>
        private string IBWINSERVERINI = "";
        /// <summary>
        /// Profile file read from the shared common folder for UserName, the proxy settings,
        /// IsNewCygWin, UseCLU and ExchVersion. ELMERAIDRIVE below is the section name passed with
        /// it in most of those reads.
        /// </summary>
        private string IBWINIDRIVEINI = "";
        private string ELMERAIDRIVE = "";
        /// <summary>
        /// Backup set name compared exactly against backupSetName, alone and with "[Local]"
        /// appended, in PrepareCommandParameters. The next two fields are the folder names searched
        /// for inside the source path of the Office 365 and disk image sets.
        /// </summary>
        private string IBIDOFFICE365BKSET = string.Empty;
        private string IBIDOFFICE365BACKUP = string.Empty;
        private string IBIDDISKIMAGEDATA = string.Empty;
        private string IBCOMMON = "";
        private string TRACE = "";
        private string CYGWIN_PATH = "";
        /// <summary>
        /// Only the starting capacity of the argument builders. StringBuilder grows past it, so
        /// longer argument lists are not cut off. PrepareCommandParameters starts its main builder
        /// at twice this value.
        /// </summary>
        private int MAX_PATH_LEN = 2048;
        /// <summary>
        /// Profile user passed to Util only by ReadLDBStatus. PrepareCommandParameters takes its
        /// profile user from APIParameters.sProfileUser instead.
        /// </summary>
        private string ProfileUser = string.Empty;

        /// <summary>
        /// Switch texts for the engine. Those ending in "=" take their value appended directly with
        /// no space, as in "--port=" followed by the port. The others stand alone on their own line
        /// of the parameter list.
        /// </summary>
        public const string EVS_TYPE = "--type";
        public const string EVS_XMLOUT = "--xml-output";
        public const string EVS_ADD_PRG = "--add-progress";
        public const string EVS_PORT = "--port=";
        public const string EVS_PORTABLE = "--portable";
        public const string EVS_THUMBNAIL = "--thumbnail";
        public const string EVS_BAKPLOG = "--backup-log";
        public const string EVS_FILE_FROM = "--files-from=";
        public const string EVS_RENAME = "--rename2";
        public const string EVS_DEL_ITEM = "--delete-items";
        public const string EVS_NO_REL = "--no-relative";
        public const string EVS_RELATIVE = "--relative";
        public const string EVS_CRET_DIR = "--create-dir";
        public const string EVS_OLD_PATH = "--old-path=";
        public const string EVS_NEW_PATH = "--new-path=";
        public const string EVS_TRASH = "--trash";
        public const string EVS_SNAPSHOT_SEARCH = "--all";
        public const string EVS_SEARCH = "--search";
        public const string EVS_CASE = "--case";
        public const string EVS_VERSION = "--version-info";
        public const string EVS_BW_FILE = "--bw-file=";
        public const string EVS_UP_RATE = "--trf-uprate";
        public const string EVS_DN_RATE = "--trf-downrate";
        public const string EVS_MTO = "--moveto-original";
        public const string EVS_PVT_KEY = "--pvt-key=";
        public const string EVS_PSWD = "--password-file=";
        public const string EVS_UTF8_CMD = "--utf8-cmd=";
        public const string EVS_PROXY_PARAM = "--proxy=";
        public const string EVS_O = "--o=";
        public const string EVS_E = "--e=";
        public const string EVS_COPY = "--copy-within";
        public const string EVS_DFT = "--deletefrom-trash";
        public const string EVS_EMPTY_TRASH = "--empty-trash";
        public const string SNAP_SHOT = "--snap-shot2";
        public const string EVS_AUTH = "--auth-list";
        /// <summary>
        /// Single-dash rsync switches, used only on the rsync side of the auth-list and
        /// recursive-list branches.
        /// </summary>
        public const string RSYNC_AUTH = "-n";
        public const string RSYNC_RECURSSIVE = "-r";
        public const string EVS_GET_SIZE = "--get-size";
        public const string EVS_QUOTA = "--get-quota";
        public const string EVS_DBType = "--db-type2";
        public const string EVS_CALC_QUOTA = "--calc-quota";
        public const string EVS_SNAPSHOT_GETFOLDERSIZE = "--folder-size";
        public const string EVS_QUOTA_FROM = "--quota-fromfile";
        public const string EVS_TEMP = "--temp=";
        public const string EVS_CHK_CNL = "--chk-cancel=";
        public const string EVS_LIMIT = "--limit=";
        public const string EVS_ST_NO = "--rowid=";
        public const string EVS_SEARCH_FILE = "--file";
        public const string EVS_STR_ENCODE = "--string-encode=";
        public const string EVS_ENCODE = "--encode";
        public const string EVS_OUT_FILE = "--out-file=";
        public const string EVS_PORTABLE_DEST = "--portable-dest=";
        public const string EVS_NO_VERSIONS = "--no-versions";
        public const string EVS_GET_PROPERTY = "--properties";
        public const string EVS_PRV_VERSION = "--prv-versions=";
        public const string EVS_SNAPSHOT_STARTDATE = "--snapshot-sdate";
        public const string EVS_SNAPSHOT_ENDDATE = "--snapshot-edate";
        public const string EVS_ORGLOC_RST = "--restore-orgloc";
        public const string EVS_COMPNAME = "--comp-name=";
        public const string EVS_ORGLOC_RST_EXL = "--exl-orgrestore=";
        public const string EVS_FAST_RST_SEARCH = "--search-criteria=2";
        /// <summary>
        /// Holds six switches already joined by "\n", so one Append emits six separate lines. The
        /// same timeout switch is also written literally in the two snapshot branches.
        /// </summary>
        public const string RSYNC_BASIC_CMD = "-v" + "\n" + "-t" + "\n" + "--compress" + "\n" + "--progress" + "\n" + "--inplace" + "\n" + "--timeout=900";
        public const string RSYNC_LONG_FILE = "--long-path";
        public const string EVS_NO_AUTH = "--no-auth";
        public const string EVS_DEF_LOC = "--def-local=";
        public const string ENC_OPT = "--enc-opt";
        public const string MASK_NAME = "--mask-name";
        public const string DB_RECREATE = "--expressdb-recreate";
        public const string ENCDATA = "ENCDATA";
        public const string USER = "--user=";
        public const string CHKSUMCMD = "--checksum-check";
        public const string NICK_NAME = "--nick-name=";
        public const string HOME_PATH = "--home-path=";
        public const string EVS_DEVICE_ID = "--device-id=";
        public const string EVS_FILE_INDEX = "--file-index64=";
        public const string EVS_APP_INDEX = "--app-index64";
        public const string EVS_LIST_DEVICE = "--list-device";
        public const string EVS_LAST_INDEX = "--fileindex-last";
        public const string EVS_DEDUP_CHECK = "--dedup-check";
        public const string EVS_SEEKID = "--seekid";
        public const string EVS_SYNC_CHECK = "--mdt-check";
        public const string EVS_SERVER_ROOT = "--server-root=";

        /// <summary>
        /// Filled only by ReadOutputFileContent and never cleared in this class. Repeated reads on
        /// one instance therefore accumulate entries and keep the first nickname seen for each
        /// device id.
        /// </summary>
        public Dictionary<string, string> deviceIdNickNameDict = new Dictionary<string, string>();

        /// <summary>
        /// Handlers receive one line of engine standard output at a time. They run on the thread
        /// that delivers the process's asynchronous output events, not on the thread that called
        /// ExecuteCmd.
        /// </summary>
        public delegate void AuthListOutputHandler(string authlist);
        //declare event
        public event AuthListOutputHandler AuthListOutputReceived;

        /// <summary>
        /// Stores the two base paths, the dialect flag and the profile user, then caches the names
        /// taken from resources. CYGWIN_PATH is set here and is not changed anywhere else in this
        /// class.
        /// </summary>
        public EVSLaunch(string sLocalPath, string sFilePathName, bool bRsyncArchitecture, string sProfileUser)
        {
            APPDATA_PATH = sLocalPath;
            EXEPATH = sFilePathName;
            CYGWIN_PATH = "";
            RSYNC_ARCHITECTURE = bRsyncArchitecture;

            // Resource lookups happen once per instance, and every later path and profile read
            // uses these cached strings. A resource change therefore takes effect only for
            // instances created after it.
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBIDOFFICE365BKSET = ResourceDictionary.Resources.GetResource("IBIDOFFICE365BKSET");
            IBIDOFFICE365BACKUP = ResourceDictionary.Resources.GetResource("IBIDOFFICE365BACKUP");
            IBIDDISKIMAGEDATA = ResourceDictionary.Resources.GetResource("IBIDDISKIMAGEDATA");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            TRACE = ResourceDictionary.Resources.GetResource("TraceFileName");

            ProfileUser = sProfileUser;
        }

        //execute operation
        public bool ExecuteCmd(EVSGlobals objGlobal, string cmdParam, string sUserName, string sPasswod,
                               string sPvtKey, string sLocation, string sFileName, string sExePath, string sSessionFile,
                               bool bEncStorage, ref Process ps, string OPER_TYPE, string sSSLExeName, string backupSetName, bool isImpersonationRequired, object param = null)
        {
            // A fresh helper bound to this instance's paths writes the parameter file, reads
            // stored credentials and traces errors for this one launch.
            Util m_ObjUtil = new Util(APPDATA_PATH, EXEPATH);
            StringBuilder sCmdBuilder = new StringBuilder(MAX_PATH_LEN);
            string relativepath = "";
            try
            {
                // The command file is deleted before it is rewritten so the engine never reads
                // stale parameters left by an earlier run.
                Util.Delete(false, sLocation + "\\" + sFileName);
                // Short fixed pauses separate the delete, the rewrite and the launch, adding about
                // 2 ms each to every call.
                Thread.Sleep(2);

                // The full argument list goes into this UTF-8 file. The command line itself
                // carries only the file path and the credential arguments built below.
                m_ObjUtil.WriteintoUTF8file(sLocation, sFileName, cmdParam, true);
                Thread.Sleep(2);

                sCmdBuilder.Append(EVS_UTF8_CMD);
                // The converted path is wrapped in quotes so a location containing spaces stays
                // one argument.
                sCmdBuilder.Append("\"" + Util.ConvertToUnixPath(sLocation + "\\" + sFileName) + "\"");
                // Arguments in this builder are separated by carriage returns, whereas the
                // parameter file written above uses newlines.
                sCmdBuilder.Append("\r");

                if (RSYNC_ARCHITECTURE == false)
                {
                    // The operation type is matched here after Trim and lowercasing, so "
                    // StringEncodePswd " also qualifies. The wait test near the end of this method
                    // compares OPER_TYPE exactly, with no trimming or case folding.
                    if (OPER_TYPE.Trim().ToLowerInvariant() == "stringencodepswd" || OPER_TYPE.Trim().ToLowerInvariant() == "stringencodekey")
                    {
                        // The literal prefix is prepended to the already encrypted value only for
                        // the two string-encode operation types under the non-rsync engine;
                        // PrepareCommandParameters applies the same prefix to the same operations,
                        // so both places must stay in step.
                        sPasswod = "f05z6d9qA8" + Util.EncryptPrivateKey(sPasswod);
                        sPvtKey = "f05z6d9qA8" + Util.EncryptPrivateKey(sPvtKey);
                    }
                }

                // The password-file argument is always written for the non-rsync engine, and for
                // the rsync engine it is skipped only on the two string-encode operations.
                if (RSYNC_ARCHITECTURE == false || (RSYNC_ARCHITECTURE == true && (OPER_TYPE.Trim().ToLowerInvariant() != "stringencodepswd" && OPER_TYPE.Trim().ToLowerInvariant() != "stringencodekey")))
                {
                    sCmdBuilder.Append(EVS_PSWD);
                    sCmdBuilder.Append("\"");
                    sCmdBuilder.Append(sPasswod);
                    sCmdBuilder.Append("\"");
                }

                if (RSYNC_ARCHITECTURE == false)
                {
                    // The carriage-return separator comes first so the key switch starts a new
                    // argument instead of running into the quoted password.
                    sCmdBuilder.Append("\r");
                    sCmdBuilder.Append(EVS_PVT_KEY);
                    //replace " with \" before passing to ElmeRa.exe
                    if (sPvtKey.IndexOf("\"") >= 0)
                    {
                        // Embedded double quotes in the key are escaped with a backslash because
                        // the key is wrapped in quotes on the command line; without this an
                        // embedded quote would end the argument early.
                        sPvtKey = sPvtKey.Replace("\"", "\\\"");
                    }
                    sCmdBuilder.Append("\"");
                    sCmdBuilder.Append(sPvtKey);
                    sCmdBuilder.Append("\"");
                }
                else
                {
                    // Under the rsync engine the key is not placed on the command line; it is
                    // written to a per-user file and only that file's path is passed, and only
                    // when encrypted storage is on and the marker file exists.
                    if (bEncStorage && File.Exists(APPDATA_PATH + IBCOMMON + "\\" + sUserName.Trim() + "\\ibwtempenctxt"))
                    {
                        string sEVSPswd = "";
                        string sEVSPvtKey = "";
                        // The stored password read here is discarded. Only the private key is
                        // used, and only when it is not blank after trimming.
                        m_ObjUtil.ReadEvsEncPswdPvtKey(sUserName.Trim(), true, ref sEVSPswd, ref sEVSPvtKey);

                        if (sEVSPvtKey.Trim() != "")
                        {
                            // The key is written as ASCII into ibwrcmdfile in the user's folder,
                            // and the command line then names that file instead of the key.
                            // Nothing in this method deletes the file afterwards.
                            m_ObjUtil.WriteFile((APPDATA_PATH + IBCOMMON + "\\" + sUserName.Trim() + "\\"), "ibwrcmdfile", sEVSPvtKey, Encoding.ASCII);

                            sCmdBuilder.Append("\r");
                            sCmdBuilder.Append(EVS_PVT_KEY);
                            sCmdBuilder.Append("\"" + Util.ConvertToUnixPath(APPDATA_PATH + IBCOMMON + "\\" + sUserName.Trim() + "\\" + "ibwrcmdfile") + "\"");
                        }
                    }
                }
                // Collapses doubled backslashes, then splits at the last separator and rejoins
                // directory and file name, so a path such as "C:\\A\\\\B\\x.exe" ends up as
                // "C:\A\B\x.exe".
                sExePath = sExePath.Replace(@"\\", @"\");
                var index = sExePath.LastIndexOf("\\");
                // With no separator, or one only at index 0, the path is used as it stands.
                // Otherwise the split and rejoin rebuild exactly the same text, so only the
                // Replace above changes the path.
                if (index > 0)
                {
                    relativepath = sExePath.Substring(index + 1);
                    index = -1;
                    index = sExePath.LastIndexOf("\\");
                    if (index > 0)
                    {
                        sExePath = sExePath.Substring(0, index);
                        sExePath = sExePath + "\\" + relativepath;
                    }
                }
                // Set process start info for dll launch of EVS.
                ProcessStartInfo p = null;
                p = new ProcessStartInfo();
                p.FileName = sExePath;
                p.Arguments = sCmdBuilder.ToString();
                p.CreateNoWindow = true;
                // Shell execution is turned off because .NET allows standard-output redirection
                // only when UseShellExecute is false. The engine runs with no window.
                p.UseShellExecute = false;
                p.WindowStyle = ProcessWindowStyle.Hidden;
                p.RedirectStandardOutput = true;
                // The started process is handed back through ps so the caller can poll it, wait on
                // it or kill it. If Start throws, the catch below sets that reference to null.
                ps = Process.Start(p);

                // Only standard output is redirected, so the error handler never receives data
                // here.
                ps.ErrorDataReceived += new DataReceivedEventHandler(ps_OutputDataReceived);
                ps.OutputDataReceived += new DataReceivedEventHandler(ps_OutputDataReceived);
                // Asynchronous reading starts only after both handlers are attached. Output
                // written before this call waits in the pipe and is delivered once reading begins,
                // so early lines still reach the event.
                ps.BeginOutputReadLine();
                // For these three operation types the call blocks until the engine exits and its
                // output has been delivered through the event; other operation types return at
                // once.
                if(OPER_TYPE=="getdevicelist" || OPER_TYPE =="authlist" || OPER_TYPE == "snap-shot")
                {
                    ps.WaitForExit();
                }

                // True means only that the engine was started. Its own result has to be read from
                // its output or error files.
                return true;
            }
            catch (Exception ee)
            {
                // Any exception from the delete, either file write, the credential read or
                // Process.Start lands here, and the full exception text is traced.
                m_ObjUtil.Write_Trace("Error in ExecuteCmd - " + ee.ToString());
                // On any failure the process reference is cleared and the shared abort flag is
                // set, so callers see both a false return and an aborted global state.
                ps = null;
                objGlobal.OPER_ABORT = true;
                return false;
            }
        }

        /// <summary>
        /// Reads the engine's device listing line by line; each line that starts with "&lt;" is
        /// parsed as a single XML item element and its device_id and nick_name attributes are added
        /// to the dictionary.
        /// </summary>
        public void ReadOutputFileContent(string path)
        {
            string t;
            // Only the XML parsing below is guarded. A missing or unreadable file throws out of
            // this method to the caller.
            using (StreamReader sr = new StreamReader(path))
            {
                while ((t = sr.ReadLine()) != null)
                {
                    if (!string.IsNullOrEmpty(t))
                    {
                        // Lines whose first character is not "<" are skipped, and that includes
                        // indented XML.
                        if (t.StartsWith("<"))
                        {
                            try
                            {
                                XmlDocument doc = new XmlDocument();
                                // Each qualifying line must be a complete XML document on its own,
                                // and SelectSingleNode("item") finds the root only when it is
                                // named item. For example, <item device_id="7"
                                // nick_name="Office"/> adds the pair 7 to Office. A multi-line
                                // element or a line with another root throws and is skipped.
                                doc.LoadXml(t);
                                string deviceId = doc.SelectSingleNode("item").Attributes.GetNamedItem("device_id").Value;
                                string nickName2 = doc.SelectSingleNode("item").Attributes.GetNamedItem("nick_name").Value;

                                // Dictionary.Add throws on a duplicate device id or on a missing
                                // attribute; the empty catch swallows that, so the first entry for
                                // an id wins and bad lines are skipped.
                                deviceIdNickNameDict.Add(deviceId, nickName2);
                            }
                            catch
                            {

                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Shared by both output and error events; it forwards only non-empty lines and does
        /// nothing when no subscriber is attached.
        /// </summary>
        private void ps_OutputDataReceived(object sender, DataReceivedEventArgs e)
        {
            // A null Data value marks the end of the stream, so the final callback after the
            // engine closes its output is ignored here.
            if (!string.IsNullOrEmpty(e.Data) && AuthListOutputReceived != null)
            {
                AuthListOutputReceived(e.Data);
            }
        }

        //check for file creation
        public bool WaitForFileCreation(EVSGlobals objGlobal, string outfile, Process ps, long waittime, string sCancelFile, Util objUtil, string sCutOffTime)
        {
            // Counts polling passes rather than time: each pass sleeps about 5 ms plus the cancel
            // check, so a waittime of 1000 allows roughly 5 seconds or more before the engine is
            // killed.
            long nIteration = 0;
            try
            {
                do
                {
                    // Edge case: a waittime of 1 or less reaches the limit on the first pass. The
                    // method then returns false without ever checking for the file.
                    nIteration++;
                    // When the limit is reached a still-running engine is killed and false is
                    // returned, so a false return can mean timeout, cancel or abort.
                    if (nIteration >= waittime)
                    {
                        nIteration = 0;
                        if (ps.HasExited == false)
                        {
                            // Kill is attempted only while the engine is still running. If ps is
                            // null or Kill throws, the catch below returns false as well.
                            ps.Kill();
                        }
                        return false;
                    }
                    bool bFileExist = false;
                    int nCancelResult = 0;
                    // The cancel file turns into OPER_CANCEL; nCancelResult is never set by this
                    // code, so the abort flag is only honored when set elsewhere.
                    objUtil.VerifyForCancel(null, sCancelFile, "3", ref bFileExist);

                    if (bFileExist)
                        objGlobal.OPER_CANCEL = true;

                    if (nCancelResult != 0)
                        objGlobal.OPER_ABORT = true;

                    // The flags live on the shared objGlobal. Once any code has set one, each
                    // later call with that object returns false on its first pass until the flag
                    // is cleared elsewhere.
                    if (objGlobal.OPER_CANCEL || objGlobal.OPER_ABORT)
                        return false;

                    // The output file's existence is tested only after the first pass, so at least
                    // one cancel check and sleep always occur.
                    Thread.Sleep(5); //wait for 5milli sec
                } while (!File.Exists(outfile));
                // True only says the file exists. The engine may still be writing to it.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Keeps only the span from the first "&lt;item" to the last "/&gt;" and wraps it in a
        /// login root element so the fragment can be loaded as one XML document.
        /// </summary>
        public bool ReadandFillOutfile(string outpath, string outfile, ref string sFileoutData)
        {
            string sFileData = "";
            // Helper that reads the output file as UTF-8. Its -1 argument is passed through
            // unchanged.
            Util appUtil = new Util(APPDATA_PATH, EXEPATH);                

            try
            {
                appUtil.ReadUTF8file(outpath, outfile, ref sFileData, -1);
                Authentication objConnectInfo = new Authentication(APPDATA_PATH, EXEPATH);

                // An empty read returns false, including a read that leaves the text unset, and
                // sFileoutData keeps whatever value the caller passed in.
                if (sFileData != "")
                {
                    // The index test uses > 0, so when "<item" is at position 0 nothing is
                    // trimmed, which gives the same result.
                    if (sFileData.IndexOf("<item") > 0)
                        sFileData = sFileData.Trim().Substring(sFileData.Trim().IndexOf("<item"));

                    if (sFileData.LastIndexOf("/>") > 0)
                        sFileData = sFileData.Trim().Substring(0, (sFileData.Trim().LastIndexOf("/>") + 2));
                    
                    sFileData = "<login>" + sFileData.Trim() + "</login>";

                    sFileoutData = sFileData;

                    return true;
                }
                else
                    return false;
            }
            catch 
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the recalculation entry for the user and splits it on "&lt;&lt;", but the result
        /// is never inspected, so this method always returns false.
        /// </summary>
        public bool ReadLDBStatus(string sUserName)
        {
            // Unlike the other helpers created in this class, this one also receives ProfileUser.
            Util appUtil = new Util(APPDATA_PATH, EXEPATH, ProfileUser);

            string sLDBStatus = "";
            bool bLDBStatus = false;

            try
            {
                // The key read is "ReCalculate_" followed by the user name, for example
                // ReCalculate_user1, taken from the ELMERAIDRIVE section of the common profile.
                appUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "ReCalculate_" + sUserName, ref sLDBStatus);

                string[] sLDBStatusArray = sLDBStatus.Split(new string[] { "<<" }, StringSplitOptions.RemoveEmptyEntries);
            }
            catch (Exception ex)
            {
                appUtil.Write_Trace("Error in ReadingUser AccountType - " + ex.ToString());
                bLDBStatus = false;
            }

            return bLDBStatus;
        }

        //check if the current process has exited
        public bool CheckProcessComplete(EVSGlobals objGlobal, Process ProID, string sCancelFile)
        {
            bool bProcExit;
            int CountSec = 0;
            Util m_ObjUtil = new Util(APPDATA_PATH, EXEPATH);
            try
            {
                // The do-while body runs at least once, so one cancel check happens even when the
                // engine has already exited.
                bProcExit = ProID.HasExited;
                do
                {
                    bool bFileExist = false;
                    m_ObjUtil.VerifyForCancel(null, sCancelFile, "3", ref bFileExist);

                    if (bFileExist)
                        objGlobal.OPER_CANCEL = true;

                    // Cancel and abort are checked before exit on each pass. A flag set while the
                    // engine is finishing still turns the result into false.
                    if (objGlobal.OPER_CANCEL || objGlobal.OPER_ABORT)
                    {
                        // Kill can throw if the process has already exited; that lands in the
                        // catch and returns false as well.
                        ProID.Kill();
                        return false;
                    }
                    
                    // There is no timeout. The loop ends only when the engine exits, when a cancel
                    // or abort is seen, or when an exception occurs.
                    CountSec++;

                    // Sleeps 2 ms only on every third pass, so the loop spins hard between sleeps
                    // while waiting.
                    if ((CountSec % 3) == 0)
                    {
                        CountSec = 0;
                        Thread.Sleep(2);
                    }

                    bProcExit = ProID.HasExited;
                } while (!bProcExit);

                // True means the engine exited with neither cancel nor abort set. Its exit code is
                // not examined.
                return true;
            }
            catch (Exception ex)
            {
                m_ObjUtil.Write_Trace("Error encountered while checking if backup is complete. Reason: " + ex.Message.ToString());
                return false;
            }
        }

        

        //initialize searchType array
        private bool InitializeSearchStruct(string sOperation, bool setcase, bool limit, long limitval, long startval, ref GlobalType.SearchMethods searchType)
        {
            try
            {
                // Operation names are matched after Trim and lowercasing. "search" sets search and
                // clears Trash. "trash" sets Trash but leaves search as it was. Any other name
                // clears Trash and setcase and leaves search and Limit unchanged.
                switch (sOperation.Trim().ToLowerInvariant())
                {
                    case "search":
                        searchType.search = true;
                        searchType.Trash = false;
                        searchType.Limit = limit;
                        searchType.setcase = setcase;
                        break;

                    case "trash":
                        searchType.Trash = true;
                        searchType.Limit = limit;
                        searchType.setcase = setcase;
                        break;

                    default:
                        searchType.setcase = false;
                        searchType.Trash = false;
                        searchType.setcase = false;
                        break;
                }

                // Paging values are kept only when a limit is requested; otherwise both are reset
                // to 0.
                if (limit == true)
                {
                    // Example: limit true with limitval 50 and startval 100 stores 50 and 100.
                    // When Limit is set, PrepareCommandParameters writes these as --limit=50 and
                    // --rowid=100.
                    searchType.nMaxLimit = limitval;
                    searchType.nStartVal = startval;
                }
                else
                {
                    searchType.nMaxLimit = 0;
                    searchType.nStartVal = 0;
                }
                return true;
            }
            catch (Exception e)
            {
                Util objUtil = new Util(APPDATA_PATH, EXEPATH);
                objUtil.Write_Trace("Error in InitializeSearchStruct - " + e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Builds the proxy string in the form user:password@host:port from the profile and the
        /// stored password file; any failure yields an empty string.
        /// </summary>
        private string GetProxyForEVS()
        {
            Util objUtility = new Util(APPDATA_PATH, EXEPATH);

            string sPath = "";
            string sPort = "";
            string sUser = "";
            string sPass = "";

            try
            {
                // Host, port and user come from the Proxy section of the common profile, and the
                // password comes from the ibpwtemptxt file in the common folder and is decrypted
                // below. Example: user u, host h, port 8080 and password p give "u:p@h:8080".
                objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\", IBWINIDRIVEINI, "Proxy", "ProxyName", ref sPath);
                objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\", IBWINIDRIVEINI, "Proxy", "ProxyPort", ref sPort);
                objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\", IBWINIDRIVEINI, "Proxy", "ProxyUser", ref sUser);
                objUtility.Read_File(APPDATA_PATH + IBCOMMON + @"\", @"ibpwtemptxt", ref sPass);

                return sUser + ":" + Util.DecryptPwd(sPass) + "@" + sPath + ":" + sPort;
            }
            catch (Exception e)
            {
                objUtility.Write_Trace("Error in GetProxyString - " + e.ToString());
                // Any failure returns an empty string, and the caller still appends it after
                // --proxy=.
                return "";
            }
        }

        /// <summary>
        /// Builds the newline-separated engine arguments for one operation selected by the
        /// strucOptType flags, checked in the order written, so only the first true flag is used.
        /// </summary>
        public bool PrepareCommandParameters(EVSAPIParameters APIParameters, string sModuleString, string sSSLLocalPort, string backupSetName, 
            string deviceId, string fileIndexNumber, out StringBuilder cmd_param, object param = null)
        {
            // A null set name becomes empty so the later ToLowerInvariant and StartsWith calls on
            // it do not throw.
            if (string.IsNullOrEmpty(backupSetName))
                backupSetName = "";

            // This helper is bound to the caller's profile user. It serves every profile read,
            // path lookup and trace in this method.
            Util objUtility = new Util(APPDATA_PATH, EXEPATH, APIParameters.sProfileUser);            

            // A trailing slash is added before the empty check, so a blank module path becomes "/"
            // and still fails the Trim() == "" test only if it was whitespace; a truly empty
            // string becomes "/" and is accepted.
            sModuleString += "/";
            cmd_param = new StringBuilder(MAX_PATH_LEN);

            string sProxyString = "";

            string syncEnableFlag = "0";
            string sOutIndx = "";

            string sEVSPswd = "";
            string sEVSPvtKey = "";

            string sUsrNme = string.Empty;
            string str_encpath = string.Empty;

            string isNewCygWinStr = string.Empty;
            string isOpenFileBackup = string.Empty;

            // The current user name is read first because the ENCPATH read on the next line looks
            // in that user's own folder.
            objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUsrNme);
            objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\" + sUsrNme + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ENCPATH", ref str_encpath);
            objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "IsNewCygWin", ref isNewCygWinStr);
            // This read builds its folder from the literal text IBCOMMON plus a backslash, not
            // from the IBCOMMON resource value used on the neighboring lines.
            objUtility.ReadUserProfile(APPDATA_PATH + @"IBCOMMON\", IBWINIDRIVEINI, ELMERAIDRIVE, "ISNEWOPENFILEBACKUP", ref isOpenFileBackup);

            if (sModuleString.Trim() == "")
            {
                objUtility.Write_Trace("Error in function LaunchIBSync - Empty module path");
                cmd_param.Remove(0, cmd_param.Length);
                return false;
            }

            // The builder is replaced with one of double capacity. The empty-module return above
            // happens before this point.
            cmd_param = new StringBuilder(MAX_PATH_LEN * 2);

            try
            {
                // The temp folder must exist because the output, error and files-from paths built
                // below point inside it.
                if (!Directory.Exists(APPDATA_PATH + APIParameters.strIBTemp))
                {
                    Directory.CreateDirectory(APPDATA_PATH + APIParameters.strIBTemp);
                }
                else
                {
                    // The same output log is deleted twice; the second call repeats the first.
                    Util.Delete(false, APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog);
                    Util.Delete(false, APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog);
                }

                if (APIParameters.sPrivatekey.Trim() == "")
                {
                    string sKeypasstype = "";
                    objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\" + APIParameters.sUsername.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "KEYTYPE", ref sKeypasstype);

                    // Under the non-rsync engine a blank private key is replaced by the
                    // default-account marker when the key type is DEFAULT, and otherwise the build
                    // fails with a null builder.
                    if (RSYNC_ARCHITECTURE == false)
                    {
                        if (sKeypasstype.Trim() == "DEFAULT")
                        {
                            // The marker set here also decides --def-local=1 for local backups
                            // later in this method. Under the rsync engine a blank key stays blank
                            // and the build continues.
                            APIParameters.sPrivatekey = "DEFAULTACCOUNT";
                        }
                        if (APIParameters.sPrivatekey == "")
                        {
                            cmd_param = null;
                            return false;
                        }
                    }
                }

                // Reindex is a self-contained command: it returns right after the
                // database-recreate arguments and skips all other flags, including the port and
                // module path.
                if (APIParameters.strucOptType.reindex)
                {
                    cmd_param.Append(DB_RECREATE);
                    cmd_param.Append("\n");
                    cmd_param.Append(EVS_PORTABLE_DEST);
                    // The converted path is stored back into objGlobal.sPortablePath, so the
                    // shared global keeps the converted form after this call.
                    APIParameters.objGlobal.sPortablePath = Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath);
                    if (APIParameters.IsDedupServer == true)
                    {
                        // Example: with converted portable path P/, user user1 and server root R1,
                        // the destination is P/user1/R1 and a separate --server-root=R1 line
                        // follows. Otherwise it is P/user1/.
                        cmd_param.Append(APIParameters.objGlobal.sPortablePath + APIParameters.sUsername + @"/" + APIParameters.ServerRoot);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_SERVER_ROOT + APIParameters.ServerRoot);
                    }
                    else
                    {
                        cmd_param.Append(APIParameters.objGlobal.sPortablePath + APIParameters.sUsername + @"/");
                    }
                    cmd_param.Append("\n");
                    // --user= gets the lowercase user name, while the destination path above keeps
                    // the original case. The error log and cancel file values are appended as
                    // given, without the base path or path conversion.
                    cmd_param.Append(USER);
                    cmd_param.Append(APIParameters.sUsername.ToLowerInvariant());
                    cmd_param.Append("\n");
                    cmd_param.Append(EVS_E);
                    cmd_param.Append(APIParameters.sErrorLog);
                    cmd_param.Append("\n");
                    cmd_param.Append(EVS_CHK_CNL);
                    cmd_param.Append(APIParameters.terminateFile);
                    cmd_param.Append("\n");
                    return true;
                }
                else
                {
                    // Every operation except reindex starts from this shared prefix. Later
                    // arguments are mostly added with a leading "\n", so the list usually has no
                    // trailing separator.
                    cmd_param.Append(EVS_XMLOUT);

                    if (!RSYNC_ARCHITECTURE)
                    {
                        // The second argument selects which stored credential pair is read: false
                        // here for the non-rsync engine, true below for rsync.
                        objUtility.ReadEvsEncPswdPvtKey(APIParameters.sUsername, false, ref sEVSPswd, ref sEVSPvtKey);
                        // The separator is appended whether or not --encode follows. Without
                        // stored credentials, the next argument therefore comes after a blank
                        // line.
                        cmd_param.Append("\n");

                        // The encode flag is added only when stored encoded credentials exist,
                        // both password and key for the non-rsync engine and only the password for
                        // rsync.
                        if (!string.IsNullOrEmpty(sEVSPswd) && !string.IsNullOrEmpty(sEVSPvtKey))
                            cmd_param.Append(EVS_ENCODE);
                    }
                    else
                    {
                        objUtility.ReadEvsEncPswdPvtKey(APIParameters.sUsername, true, ref sEVSPswd, ref sEVSPvtKey);
                        cmd_param.Append("\n");

                        if (!string.IsNullOrEmpty(sEVSPswd))
                            cmd_param.Append(EVS_ENCODE);
                    }

                    // The ?. operator allows OpName to be null, but sPortablePath is used
                    // directly. For aclupload, a portable path starting with a backslash, such as
                    // a UNC share, adds --unc.
                    if (APIParameters.OpName?.ToLowerInvariant() == "aclupload" && APIParameters.objGlobal.sPortablePath.StartsWith(@"\"))
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append("--unc");
                    }

                    if (APIParameters.strucOptType.backup)
                    {
                        // The set name is compared without regard to case against the local
                        // machine backup set name.
                        if (APIParameters.objGlobal.BackupSetName?.ToLowerInvariant() == "IBMachineBkset[Local]".ToLowerInvariant() && 
                            APIParameters.objGlobal.sPortablePath.StartsWith(@"\"))
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append("--unc");
                        }
                    }

                    if (APIParameters.strucOptType.backup && APIParameters.isEmbMappedDrive)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append("--map-drive");
                    }

                    // EVS requires additional flag to perform ACL restore through mapped drive.
                    if (APIParameters.OpName?.ToLowerInvariant() == "aclupload" && !string.IsNullOrEmpty(APIParameters.objGlobal.sPortablePath))
                    {
                        // The drive letter is the path's first character; only letters are kept,
                        // and only a network drive adds the mapped-drive flag.
                        char drive = APIParameters.objGlobal.sPortablePath[0];
                        string driveString = drive.ToString();
                        driveString = char.IsLetter(driveString, 0) ? driveString : string.Empty;
                        if (!string.IsNullOrEmpty(driveString) && new DriveInfo(driveString).DriveType == DriveType.Network)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append("--map-drive");
                        }
                    }

                    // Restore with no current source path and no original-location restore uses
                    // non-relative paths; backup with upload types 1 or 2 uses relative paths
                    // instead.
                    if (APIParameters.strucOptType.restore && APIParameters.sCurrentSrcPath == "" && !APIParameters.org_loc_restore)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_NO_REL);
                    }
                    else if ((APIParameters.strucOptType.backup == true))
                    {
                        if (APIParameters.sUtilityUploadType == "1" || APIParameters.sUtilityUploadType == "2")
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_RELATIVE);
                            cmd_param.Append("\n");

                            // Only the non-rsync engine gets the per-type switch: type 1 adds
                            // --thumbnail and type 2 adds --backup-log. Each is written right
                            // after the separator already appended.
                            if (!RSYNC_ARCHITECTURE)
                            {
                                if (APIParameters.sUtilityUploadType == "1")
                                {
                                    cmd_param.Append(EVS_THUMBNAIL);
                                }
                                else if (APIParameters.sUtilityUploadType == "2")
                                {
                                    cmd_param.Append(EVS_BAKPLOG);
                                }
                            }
                        }
                    }


                    // Original-location restore adds --relative, then --comp-name=. The name is
                    // the device id on dedup servers and the computer name held by
                    // Restoreoriginal.Instance otherwise. --restore-orgloc comes last.
                    if (APIParameters.strucOptType.restore && APIParameters.org_loc_restore)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_RELATIVE);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_COMPNAME);
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append(deviceId);
                        }
                        else
                        {
                            cmd_param.Append(Restoreoriginal.Instance.computer_name);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_ORGLOC_RST);
                    }

                    // Progress output is requested only from the non-rsync engine.
                    if (!RSYNC_ARCHITECTURE)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_ADD_PRG);
                    }

                    // Application types 2 and 3 and local backup all use the portable destination;
                    // dedup servers append the device id to the path, and others clear the stored
                    // disk id.
                    if (APIParameters.objGlobal.IDRIVEAPPLICATION == 2 ||
                         APIParameters.objGlobal.IDRIVEAPPLICATION == 3 || APIParameters.bIsLocalBackup == true)
                    {
                        if (APIParameters.IsDedupServer == true)
                        {
                            // PortableDiskID is written on the shared objGlobal. The delete branch
                            // below reads it back for local backups on dedup servers.
                            APIParameters.objGlobal.PortableDiskID = deviceId;
                            sOutIndx = Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath + APIParameters.objGlobal.PortableDiskID + "\\");
                        }
                        else
                        {
                            APIParameters.objGlobal.PortableDiskID = string.Empty;
                            sOutIndx = Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_PORTABLE);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_PORTABLE_DEST);

                        // Destination order: sync enabled uses the portable path with a trailing
                        // slash. A non-dedup operation other than backup appends the MPC name
                        // folder. Dedup servers choose by upload type and operation. A non-dedup
                        // backup appends the computer name folder.
                        if (objUtility.IsSyncEnabled(sUsrNme))
                        {
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath + "\\"));
                        }
                        else if (APIParameters.IsDedupServer == false && (APIParameters.strucOptType.backup == false))
                        {
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath + objUtility.GetMPCName(APPDATA_PATH + APIParameters.strIBTemp + "\\") + "/"));
                        }
                        else if (APIParameters.IsDedupServer == true)
                        {
                            if (APIParameters.sUtilityUploadType != "6")
                            {
                                if (APIParameters.strucOptType.restore == true)
                                {
                                    cmd_param.Append(Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath));
                                }
                                else
                                {
                                    cmd_param.Append(sOutIndx);
                                }
                            }
                            else if (APIParameters.sUtilityUploadType == "6" && APIParameters.bIsLocalBackup)
                            {
                                // For local type 6 the server root comes from the stored device
                                // info. This value and the one in the next branch are appended
                                // without path conversion.
                                cmd_param.Append(APIParameters.objGlobal.sPortablePath + "/" + objUtility.GetDeviceInfo(APIParameters.sUsername).ServerRoot);
                            }
                            else
                            {
                                cmd_param.Append(APIParameters.objGlobal.sPortablePath + APIParameters.sUsername + "/" + APIParameters.ServerRoot);
                            }
                        }
                        else
                        {
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath + objUtility.GetCompName(APIParameters.sUsername) + "\\"));
                        }
                        // Name masking and the encryption option are added when the
                        // encryption-path setting is missing or equal to "1".
                        if (string.IsNullOrEmpty(str_encpath) || str_encpath.Equals("1"))
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(MASK_NAME);
                            cmd_param.Append("\n");
                            cmd_param.Append(ENC_OPT);
                        }
                    }

                    if (APIParameters.bIsLocalBackup == true)
                    {
                        // --def-local= is added only for local backups whose login checksum check
                        // passes. The value is 1 when the key holds the DEFAULTACCOUNT marker set
                        // earlier, and 0 otherwise.
                        if (objUtility.CheckForFileChecksum_Login(APIParameters.sUsername, APIParameters.sPassword))
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEF_LOC);
                            if (APIParameters.sPrivatekey.Equals("DEFAULTACCOUNT"))
                                cmd_param.Append("1");
                            else
                                cmd_param.Append("0");
                        }
                    }
                    cmd_param.Append("\n");
                    cmd_param.Append(EVS_PORT);
                    // Port choice: the rsync engine uses the given port, or with an SSL helper the
                    // local SSL port falling back to 43718; the non-rsync engine uses 443 for
                    // BackupNow sets and the given port otherwise.
                    BackupSetType? bkpsetType = objUtility.GetBackupsetType(backupSetName, APIParameters.sUsername);
                    if (RSYNC_ARCHITECTURE == true)
                    {
                        if (String.IsNullOrEmpty(APIParameters.sSSLExeName))
                        {
                            cmd_param.Append(APIParameters.sPortNum);
                        }
                        else
                        {
                            if (RSYNC_ARCHITECTURE == true)
                            {
                                if (!String.IsNullOrEmpty(sSSLLocalPort))
                                    cmd_param.Append(sSSLLocalPort);
                                else
                                    cmd_param.Append("43718");
                            }
                        }
                    }
                    else
                    {
                        // bkpsetType is nullable. A null result does not equal BackupNow, so the
                        // given port is used.
                        if (bkpsetType == BackupSetType.BackupNow)
                            cmd_param.Append("443");
                        else
                            cmd_param.Append(APIParameters.sPortNum);
                    }

                    // The proxy switch is added for the non-rsync engine only. Its value is empty
                    // if GetProxyForEVS failed.
                    if (APIParameters.bUseProxy == true && !RSYNC_ARCHITECTURE)
                    {
                        sProxyString = GetProxyForEVS();
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_PROXY_PARAM);
                        cmd_param.Append(sProxyString);
                    }

                    // The non-rsync engine gets a temp folder argument. Rsync instead gets the six
                    // basic transfer switches in a single append.
                    if (!RSYNC_ARCHITECTURE)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_TEMP);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH));
                    }
                    else
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(RSYNC_BASIC_CMD);
                     }

                    cmd_param.Append("\n");
                    // Under the non-rsync engine the auth-list operation gets no output-file
                    // argument here, so its listing can reach the caller through standard output
                    // instead.
                    if (APIParameters.strucOptType.authlist == false || RSYNC_ARCHITECTURE)
                    {
                        cmd_param.Append(EVS_O);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                    }
                    cmd_param.Append("\n");
                    cmd_param.Append(EVS_E);
                    cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                    cmd_param.Append("\n");
                    // The cancel-check path is the base path plus terminateFile, not a file inside
                    // strIBTemp like the output and error logs.
                    cmd_param.Append(EVS_CHK_CNL);
                    cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.terminateFile));

                    if (APIParameters.strucOptType.backup)
                    {
                        // Local backups ask the engine to keep no versions.
                        if(APIParameters.bIsLocalBackup)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_NO_VERSIONS);
                        }
                        // System-file mode is taken when a machine backup set, upload type 6 or
                        // the new open-file backup path applies, but the inner checks then exclude
                        // upload type 6 on both server kinds.
                        if (backupSetName.ToLowerInvariant() == "IBMachineBkset".ToLowerInvariant() || 
                            backupSetName.ToLowerInvariant() == "IBMachineBkset[Local]".ToLowerInvariant() || 
                            APIParameters.sUtilityUploadType.Trim() == "6" || 
                            APIParameters.IsOpenFileBackup && isNewCygWinStr == "1" && isOpenFileBackup != "0" && !APIParameters.bIsRsync)
                        {
                            if (APIParameters.IsDedupServer == true && APIParameters.sUtilityUploadType.Trim() != "6")
                            {
                                cmd_param.Append("\n");
                                cmd_param.Append("--system-file");
                            }
                            if (APIParameters.IsDedupServer == false && APIParameters.sUtilityUploadType.Trim() != "6")
                            {
                                cmd_param.Append("\n");
                                cmd_param.Append("--system-file");
                            }
                        }
                        // The rsync "-5" switch needs both encrypted storage and the ibwtempenctxt
                        // marker file, the same pair ExecuteCmd checks before passing the key
                        // file.
                        if (!RSYNC_ARCHITECTURE)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_TYPE);
                        }
                        else if (APIParameters.bEncStorage && System.IO.File.Exists(APPDATA_PATH + IBCOMMON + "\\" + APIParameters.sUsername.Trim() + "\\ibwtempenctxt"))
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append("-5");
                        }

                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_BW_FILE);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.sBWFile));
                        // From here on, the backup branch appends "\n" after each argument instead
                        // of before it.
                        cmd_param.Append("\n");

                        BackupSetType? backupSetTypeLocal = objUtility.GetBackupsetType(backupSetName, APIParameters.sUsername);

                        // --seekid is added for Default sets on dedup servers when enumeration
                        // comes from the database.
                        if (backupSetTypeLocal == BackupSetType.Default && APIParameters.IsDedupServer && APIParameters.IsEnumFromDB == true)
                        {
                            cmd_param.Append(EVS_SEEKID);
                            cmd_param.Append("\n");
                        }

                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append(NICK_NAME);
                            cmd_param.Append(objUtility.GetCompName(APIParameters.sUsername));
                            
                            cmd_param.Append("\n");
                            // Upload type 2 gets no --device-id line. Local type 6 uses the stored
                            // server root as its device id instead of the passed deviceId.
                            if (APIParameters.sUtilityUploadType != "2")
                            {
                                cmd_param.Append(EVS_DEVICE_ID);
                                if (APIParameters.sUtilityUploadType == "6" && APIParameters.bIsLocalBackup)
                                {
                                    cmd_param.Append(objUtility.GetDeviceInfo(APIParameters.sUsername).ServerRoot);
                                }
                                else
                                {
                                    cmd_param.Append(deviceId);
                                }
                                cmd_param.Append("\n");
                            }
                        }

                        cmd_param.Append(EVS_FILE_FROM);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sFilesFrom));
                        cmd_param.Append("\n");
                        // CYGWIN_PATH begins the source-path argument, and the code below finishes
                        // it on the same line.
                        cmd_param.Append(CYGWIN_PATH);                        

                        try
                        {
                            // Each application backup set trims the source path back to the part
                            // before its own data folder, for example "D:/Data/O365Backup/x/"
                            // becomes "D:/Data/" when the folder name is O365Backup. A missing
                            // folder makes IndexOf return -1 and Substring throw, which the empty
                            // catch hides, leaving the path unchanged.
                            if (backupSetName == IBIDOFFICE365BKSET)
                            {
                                string sTmpPath = APIParameters.sCurrentSrcPath.TrimEnd(new char[] { '/' });
                                sTmpPath = sTmpPath.Substring(0, sTmpPath.LastIndexOf(IBIDOFFICE365BACKUP + "/"));
                                APIParameters.sCurrentSrcPath = sTmpPath;
                            }
                            else if (backupSetName == IBIDOFFICE365BKSET + "[Local]")
                            {
                                // The [Local] variant does not trim trailing slashes first, unlike
                                // the plain set above.
                                string sTmpPath = APIParameters.sCurrentSrcPath;
                                sTmpPath = sTmpPath.Substring(0, sTmpPath.LastIndexOf(IBIDOFFICE365BACKUP + "/"));
                                APIParameters.sCurrentSrcPath = sTmpPath;
                            }
                            else if (backupSetName == Constants.DISKIMG_BKPSET || backupSetName == Constants.DISKIMG_BKPSET + "[Local]")
                            {
                                string sTmpPath = APIParameters.sCurrentSrcPath;
                                // Disk image, Exchange and brick sets cut at the first occurrence
                                // of their folder (IndexOf), while Office 365, SQL, VMware and
                                // Hyper-V cut at the last. Example with folder F: "D:/a/F/b/F/"
                                // becomes "D:/a/" with IndexOf but "D:/a/F/b/" with LastIndexOf.
                                sTmpPath = sTmpPath.Substring(0, sTmpPath.IndexOf(IBIDDISKIMAGEDATA + "/"));
                                APIParameters.sCurrentSrcPath = sTmpPath;
                            }
                            else if (backupSetName.StartsWith(Constants.SQL_BKPSET) || backupSetName.StartsWith(Constants.SQL_BKPSET + "[Local]"))
                            {
                                string sTmpPath = APIParameters.sCurrentSrcPath;
                                sTmpPath = sTmpPath.Substring(0, sTmpPath.LastIndexOf(Constants.SQL_BKP_FOLDER + "/"));
                                APIParameters.sCurrentSrcPath = sTmpPath;
                            }
                            else if (backupSetName.StartsWith(Constants.EXCH_BKPSET) || backupSetName.StartsWith(Constants.EXCH_BKPSET + "[Local]"))
                            {
                                string sTmpPath = string.Empty;
                                int iExchVersion = 0;
                                objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON, @"\" + IBWINIDRIVEINI, ELMERAIDRIVE, "ExchVersion", ref sTmpPath);

                                // A missing or non-numeric version parses to 0, so only 2010 and
                                // 2013 trim the path.
                                int.TryParse(sTmpPath, out iExchVersion);

                                if (iExchVersion == 2010 || iExchVersion == 2013)
                                {
                                    sTmpPath = APIParameters.sCurrentSrcPath;
                                    objUtility.Write_Trace("[EVSLaunch] : sTmpPath value Before: " + sTmpPath);

                                    sTmpPath = sTmpPath.Substring(0, sTmpPath.IndexOf(Constants.EXCH_BACKUP_FOLDER + "/"));
									objUtility.Write_Trace("[EVSLaunch] : sTmpPath value After: " + sTmpPath);

                                    APIParameters.sCurrentSrcPath = sTmpPath;
                                }
                                
                            }
                            else if (backupSetName.StartsWith(Constants.EXCH_BRICK_BKPSET) || backupSetName.StartsWith(Constants.EXCH_BRICK_BKPSET + "[Local]"))
                            {
                                string sTmpPath = string.Empty;
                                int iExchVersion = 0;
                                objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON, @"\" + IBWINIDRIVEINI, ELMERAIDRIVE, "ExchVersion", ref sTmpPath);

                                int.TryParse(sTmpPath, out iExchVersion);
                                // The brick set also needs brickstats.txt in the common folder
                                // before its path is trimmed.
                                if ((iExchVersion == 2010 || iExchVersion == 2013) && File.Exists(APPDATA_PATH + IBCOMMON + @"\brickstats.txt"))
                                {
                                    sTmpPath = APIParameters.sCurrentSrcPath;
                                    sTmpPath = sTmpPath.Substring(0, sTmpPath.IndexOf(Constants.EXCH_BRICK_BKPSET_FOLDER + "/"));
                                    APIParameters.sCurrentSrcPath = sTmpPath;
                                }

                            }
                            else if (backupSetName.StartsWith(Constants.VMWARE_BKPSET) || backupSetName.StartsWith(Constants.VMWARE_BKPSET + "[Local]"))
                            {
                                string sTmpPath = APIParameters.sCurrentSrcPath;
                                sTmpPath = sTmpPath.Substring(0, sTmpPath.LastIndexOf(Constants.VMWARE_BKP_FOLDER + "/"));
                                APIParameters.sCurrentSrcPath = sTmpPath;
                            }
                            else if (backupSetName.StartsWith(Constants.HYPERV_BKPSET) || backupSetName.StartsWith(Constants.HYPERV_BKPSET + "[Local]"))
                            {
                                string sTmpPath = APIParameters.sCurrentSrcPath;
                                sTmpPath = sTmpPath.Substring(0, sTmpPath.LastIndexOf(Constants.HYPV_BKP_FOLDER + "/"));
                                APIParameters.sCurrentSrcPath = sTmpPath;
                            }
                        }
                        catch
                        {
                        }
                        // For upload type 6 on a dedup server the trailing machine-backup folder
                        // is removed; for example "D:/x/IBMachineBackup/" becomes "D:/x/".
                        if (APIParameters.sUtilityUploadType.Trim() == "6" && APIParameters.IsDedupServer)
                        {
                            if (APIParameters.sCurrentSrcPath.EndsWith("/IBMachineBackup/"))
                            {
                                APIParameters.sCurrentSrcPath = APIParameters.sCurrentSrcPath.Substring(0, APIParameters.sCurrentSrcPath.Length - "/IBMachineBackup/".Length);
                                if (!APIParameters.sCurrentSrcPath.EndsWith("/"))
                                {
                                    APIParameters.sCurrentSrcPath += "/";
                                }
                            }
                        }
                        else if (APIParameters.sUtilityUploadType.Trim() == "6" && APIParameters.IsDedupServer == false)
                        {
                            StringBuilder version = new StringBuilder(string.Empty);
                            try
                            {
                                // On a non-dedup server upload type 6 drops the last two path
                                // parts, or the last one for local backup; for example "a/b/c/d"
                                // becomes "/a/b/" remotely and "/a/b/c/" locally.
                                string[] deviceFolder = APIParameters.sCurrentSrcPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
                                if (!APIParameters.bIsLocalBackup)
                                {
                                    // Edge case: a remote path with fewer than three parts, or a
                                    // local one with fewer than two, adds nothing, so the path
                                    // becomes just "/".
                                    for (int i = 0; i < deviceFolder.Length - 2; i++)
                                    {
                                        version.Append("/" + deviceFolder[i]);
                                    }
                                }
                                else
                                {
                                    for (int i = 0; i < deviceFolder.Length - 1; i++)
                                    {
                                        version.Append("/" + deviceFolder[i]);
                                    }
                                }

                            }
                            catch (Exception ex)
                            {

                            }
                            APIParameters.sCurrentSrcPath = version.ToString() + "/";
                        }
                        // With mirror transfer off, an empty current path falls back to the source
                        // path and a non-empty one is used alone. With it on, a UNC current path
                        // is used alone, a machine set adds a trailing slash, and all other cases
                        // join the source and current paths.
                        if (APIParameters.objGlobal.NO_MIRROR_TRF == false)
                        {
                            if (string.IsNullOrEmpty(APIParameters.sCurrentSrcPath))
                            {
                                cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath + APIParameters.sCurrentSrcPath));
                            }
                            else
                            {
                                cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sCurrentSrcPath));
                            }
                        }
                        else
                        {
                            if (APIParameters.sCurrentSrcPath.StartsWith(@"\\"))
                            {
                                cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sCurrentSrcPath));
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(APIParameters.objGlobal.BackupSetName) && (APIParameters.objGlobal.BackupSetName.ToLowerInvariant() == "IBMachineBkset".ToLowerInvariant() || APIParameters.objGlobal.BackupSetName.ToLowerInvariant() == "IBMachineBkset[Local]".ToLowerInvariant()))
                                    cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath + APIParameters.sCurrentSrcPath + "/"));
                                else if (APIParameters.sUtilityUploadType == "6" && !string.IsNullOrEmpty(APIParameters.sCurrentSrcPath))
                                {
                                    cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath + APIParameters.sCurrentSrcPath));
                                }
                                else
                                    cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath + APIParameters.sCurrentSrcPath));
                            }
                        }

                        cmd_param.Append("\n");
                        // The module string and destination are written on one line with no
                        // separator, so they form a single argument.
                        cmd_param.Append(sModuleString);

                        BackupSetType? backupSetType = objUtility.GetBackupsetType(backupSetName, APIParameters.sUsername);
                        // For dedup servers with default or BackupNow sets the destination is left
                        // out unless the upload type is 2.
                        bool bSkipDestination = APIParameters.IsDedupServer &&
                            (backupSetType == BackupSetType.Default || backupSetType == BackupSetType.BackupNow) &&
                            APIParameters.sUtilityUploadType != "2";

                        if (!bSkipDestination)
                        {
                            if (APIParameters.sUtilityUploadType == "6" && APIParameters.bIsLocalBackup)
                            {
                                // For local type 6 the destination is prefixed with the portable
                                // drive, trimmed of its trailing slash so the join has a single
                                // slash. User and server root, or user and computer name, folders
                                // are added after it.
                                cmd_param.Append(Util.ConvertToUnixPath(objUtility.GetPortableDrive(objUtility.APPDATA_PATH, true)).TrimEnd('/')+ Util.ConvertToUnixPath(APIParameters.sDestination));
                            }
                            else
                                cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sDestination));

                            if (APIParameters.sUtilityUploadType == "6" && APIParameters.bIsLocalBackup)
                            {
                                if (APIParameters.IsDedupServer)
                                    cmd_param.Append(APIParameters.sUsername + "/" + objUtility.GetDeviceInfo(APIParameters.sUsername).ServerRoot + "/");
                                else
                                    cmd_param.Append(APIParameters.sUsername + "/" + objUtility.GetCompName(APIParameters.sUsername) + "/");
                            }
                        }

                        // For dedup servers with Default or BackupNow sets, this adds the
                        // destination when the new open-file backup path applies. It uses the same
                        // two profile settings read at the start of the method.
                        if (APIParameters.IsOpenFileBackup && isNewCygWinStr == "1" && isOpenFileBackup != "0" && !APIParameters.bIsRsync)
                        {
                            if (backupSetType == BackupSetType.Default || backupSetType == BackupSetType.BackupNow)
                            {
                                if (APIParameters.IsDedupServer)
                                    cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sDestination));
                            }
                        }

                        if (RSYNC_ARCHITECTURE == true)
                        {
                            // Under the rsync engine, a destination that newly enters the
                            // created-directory hash triggers a remote directory-creation call
                            // before the engine runs.
                            if (objUtility.InsertCreateDirHash(APIParameters.objGlobal, APIParameters.sDestination) == true)
                            {
                                objUtility.ExecuteCGIForRemDirAndRename(APIParameters.sUsername, APIParameters.sPassword, APIParameters.bUseProxy,
                                    APIParameters.sDestination,"", "", APPDATA_PATH, EXEPATH, true);
                            }
                        }
                    }
                    else if (APIParameters.strucOptType.restore == true)
                    {
                        // Rsync restores add --long-path, plus -5 with encrypted storage. Unlike
                        // backup, no marker file is required here.
                        if (!RSYNC_ARCHITECTURE)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_TYPE);
                        }
                        else
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(RSYNC_LONG_FILE);
                            if (APIParameters.bEncStorage)
                            {
                                cmd_param.Append("\n");
                                cmd_param.Append("-5");
                            }
                        }
                        if (APIParameters.strucSearch.Trash)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_TRASH);
                        }
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            cmd_param.Append(deviceId);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_FILE_FROM);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sFilesFrom));

                        if (RSYNC_ARCHITECTURE)
                        {
                            // Under rsync a snapshot index found in the path is moved onto the
                            // module string and the path is reduced to its subfolders; the same
                            // rewrite is done for auth-list and recursive listing.
                            string sBackUpVersion = Util.ParseSnapShotFoldersIndex(APIParameters.sCurrentSrcPath, APIParameters.sUsername);
                            if (sBackUpVersion.Trim() != "")
                            {
                                sModuleString = sModuleString.TrimEnd(new char[] { '/' });
                                sModuleString += sBackUpVersion;
                                APIParameters.sCurrentSrcPath = Util.GetSnapShotSubFolders(APIParameters.sCurrentSrcPath, APIParameters.sUsername);
                            }
                        }

                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        // sOutIndx is reused to hold the converted portable path. When it differs
                        // from the source path the portable path is the target; otherwise the
                        // target is the source plus the current path.
                        sOutIndx = Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath);
                        if (APIParameters.objGlobal.IDRIVEAPPLICATION == 2 || APIParameters.objGlobal.IDRIVEAPPLICATION == 3 || APIParameters.bIsLocalBackup == true)
                        {
                            if (!sOutIndx.Equals(APIParameters.sSourcePath))
                            {
                                cmd_param.Append(Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath));
                            }
                            else
                            {
                                cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath + APIParameters.sCurrentSrcPath));
                            }

                            // The value read is the profile's UserName, the same key read into
                            // sUsrNme, and that is what IsSyncEnabled receives. Without sync the
                            // MPC name folder is appended.
                            objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref syncEnableFlag);
                            if (objUtility.IsSyncEnabled(syncEnableFlag) == false)
                            {
                                cmd_param.Append("/" + objUtility.GetMPCName(APPDATA_PATH + APIParameters.strIBTemp + "/") + "/");
                            }
                        }
                        else if (APIParameters.objGlobal.NO_MIRROR_TRF == false)
                        {
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                        }
                        else
                        {
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath + APIParameters.sCurrentSrcPath));
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(CYGWIN_PATH);
                        // Doubled slashes are collapsed after conversion. Replace works left to
                        // right without overlap, so "a///b" becomes "a//b", not "a/b".
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sDestination).Replace("//", "/"));
                        cmd_param.Append("\n");
                    }
                    else if (APIParameters.strucOptType.authlist == true)
                    {
                        // When the trash listing comes from an optimized database, or the server
                        // is dedup, the builder is cleared and rebuilt from scratch, dropping the
                        // common flags added above.
                        if (APIParameters.IsDedupServer == false && (APIParameters.IsOptimizedDB == false || APIParameters.strucSearch.Trash == false))
                        {
                            string sAsPerCLU = string.Empty;
                            objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UseCLU", ref sAsPerCLU);

                            // Application type 4 with UseCLU set to "1" gets an extra output-file
                            // argument, built without CYGWIN_PATH.
                            if (APIParameters.objGlobal.IDRIVEAPPLICATION == 4 && sAsPerCLU == "1")
                            {
                                cmd_param.Append("\n");
                                cmd_param.Append(EVS_O);
                                cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                            }
                            cmd_param.Append("\n");

                            if (!RSYNC_ARCHITECTURE)
                            {
                                if (APIParameters.IsDedupServer == true)
                                {
                                    cmd_param.Append(EVS_DEVICE_ID);
                                    cmd_param.Append(deviceId);
                                    cmd_param.Append("\n");
                                }
                                // Non-rsync lists with --auth-list. Rsync uses -n and then moves
                                // any snapshot index found in the destination onto the module
                                // string.
                                cmd_param.Append(EVS_AUTH);
                            }
                            else
                            {
                                cmd_param.Append(RSYNC_AUTH);
                            }

                            if (RSYNC_ARCHITECTURE)
                            {
                                string sBackUpVersion = Util.ParseSnapShotFoldersIndex(APIParameters.sDestination, APIParameters.sUsername);
                                if (sBackUpVersion.Trim() != "")
                                {
                                    sModuleString = sModuleString.TrimEnd(new char[] { '/' });
                                    sModuleString += sBackUpVersion;
                                    APIParameters.sDestination = Util.GetSnapShotSubFolders(APIParameters.sDestination, APIParameters.sUsername);
                                }
                            }

                            cmd_param.Append("\n");
                            cmd_param.Append(sModuleString);
                            // The module and the destination path form one argument, as in the
                            // other branches.
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sDestination));
                        }
                        else
                        {
                            // Setting Capacity to 0 after Length 0 shrinks the buffer; appends
                            // that follow grow it again.
                            cmd_param.Length = 0;
                            cmd_param.Capacity = 0;

                            // The rebuilt list always sends --encode and the given port. It has no
                            // --temp, no cancel file and no CYGWIN_PATH prefix on its log paths.
                            cmd_param.Append(EVS_XMLOUT);
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_ENCODE);
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_PORT);
                            cmd_param.Append(APIParameters.sPortNum);
                            cmd_param.Append("\n");
                            if (APIParameters.IsDedupServer == true)
                            {
                                cmd_param.Append(EVS_DEVICE_ID);
                                cmd_param.Append(deviceId);
                                cmd_param.Append("\n");
                            }
                            cmd_param.Append(EVS_AUTH);
                            if (APIParameters.strucSearch.Trash)
                            {
                                cmd_param.Append("\n");
                                cmd_param.Append(EVS_TRASH);
                            }
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_O);
                            cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_E);
                            cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                            cmd_param.Append("\n");
                            cmd_param.Append(sModuleString);
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sDestination));
                        }
                    }
                    else if (APIParameters.strucOptType.recur_list == true)
                    {
                        cmd_param.Append("\n");
                        if (!RSYNC_ARCHITECTURE)
                        {
                            // Non-rsync uses --auth-list. Rsync uses --relative, -n and -r on
                            // separate lines.
                            cmd_param.Append(EVS_AUTH);
                        }
                        else
                        {
                            cmd_param.Append(EVS_RELATIVE);
                            cmd_param.Append("\n");
                            cmd_param.Append(RSYNC_AUTH);
                            cmd_param.Append("\n");
                            cmd_param.Append(RSYNC_RECURSSIVE);
                        }

                        if (RSYNC_ARCHITECTURE)
                        {
                            // As in restore, a snapshot index found in the source path is moved
                            // onto the module string, and the source path is reduced to its
                            // subfolders.
                            string sBackUpVersion = Util.ParseSnapShotFoldersIndex(APIParameters.sSourcePath, APIParameters.sUsername);
                            if (sBackUpVersion.Trim() != "")
                            {
                                // The date suffix is a fixed six-digit tail appended after the
                                // date value, so each bound passed to the engine is the caller's
                                // date followed by "000123"; the same tail is used in the snapshot
                                // operation below, and changing one without the other would make
                                // the two commands pass differently shaped bounds.
                                sModuleString = sModuleString.TrimEnd(new char[] { '/' });
                                sModuleString += sBackUpVersion;
                                APIParameters.sSourcePath = Util.GetSnapShotSubFolders(APIParameters.sSourcePath, APIParameters.sUsername);
                            }
                        }

                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                    }
                    else if (APIParameters.strucOptType.search == true)
                    {
                        if (APIParameters.strucSearch.search == true)
                        {
                            if (APIParameters.IsDedupServer == true)
                            {
                                cmd_param.Append("\n");
                                cmd_param.Append(EVS_DEVICE_ID);
                                cmd_param.Append(deviceId);
                                // On dedup servers a restore search adds the fast-restore
                                // criterion here. The profile check below can add the same switch
                                // independently for restore operations.
                                if (APIParameters.strucSearch.restore == true)
                                {
                                    cmd_param.Append("\n");
                                    cmd_param.Append(EVS_FAST_RST_SEARCH);
                                }
                            }
                            cmd_param.Append("\n");
                            string sFastRestoreSearchFlag = string.Empty;
                            objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\" + sUsrNme + @"\", IBWINSERVERINI, ELMERAIDRIVE, "IS_FAST_RESTORE_SEARCH", ref sFastRestoreSearchFlag);
                            // opType is lowercased without a null check. A null value throws, and
                            // the method returns false through the catch.
                            if (APIParameters.opType.ToLowerInvariant() == "restore" && sFastRestoreSearchFlag == "1")
                            {
                                cmd_param.Append(EVS_FAST_RST_SEARCH);
                                cmd_param.Append("\n");
                            }
                            cmd_param.Append(EVS_SEARCH);
                            cmd_param.Append("\n");


                            cmd_param.Append(EVS_SEARCH_FILE);
                        }
                        else if (APIParameters.strucSearch.Trash == true)
                        {
                            if (APIParameters.IsDedupServer == true)
                            {
                                cmd_param.Append("\n");
                                cmd_param.Append(EVS_DEVICE_ID);
                                cmd_param.Append(deviceId);
                            }
                            cmd_param.Append("\n");
                            string sFastRestoreSearchFlag = string.Empty;
                            objUtility.ReadUserProfile(APPDATA_PATH + IBCOMMON + @"\" + sUsrNme + @"\", IBWINSERVERINI, ELMERAIDRIVE, "IS_FAST_RESTORE_SEARCH", ref sFastRestoreSearchFlag);
                            // For trash searches the fast criterion is added when the profile flag
                            // is "1" for a restore, or whenever strucSearch.restore is set,
                            // whatever the server type.
                            if ((sFastRestoreSearchFlag == "1" && APIParameters.opType.ToLowerInvariant() == "restore") || APIParameters.strucSearch.restore)
                            {
                                cmd_param.Append(EVS_FAST_RST_SEARCH);
                                cmd_param.Append("\n");
                            }
                            cmd_param.Append(EVS_SEARCH);
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_TRASH);
                            cmd_param.Append("\n");

                            cmd_param.Append(EVS_SEARCH_FILE);
                        }
                        else if (APIParameters.strucSearch.Snapshot == true)
                        {
                            if (APIParameters.IsDedupServer == true)
                            {
                                cmd_param.Append("\n");
                                cmd_param.Append(EVS_DEVICE_ID);
                                cmd_param.Append(deviceId);
                            }
                            cmd_param.Append("\n");
                            cmd_param.Append(SNAP_SHOT);
                            cmd_param.Append("\n");
                            cmd_param.Append("--timeout=900");
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_SNAPSHOT_SEARCH);
                            cmd_param.Append("\n");
                            // param must carry a GlobalType.SnapshotDetails, and a null or other
                            // value throws so the method returns false. The dates are concatenated
                            // as they are, while the snapshot operation below first converts them
                            // with DatetimeToLong.
                            GlobalType.SnapshotDetails snapshotlist = (GlobalType.SnapshotDetails)param;
                            cmd_param.Append("--snapshot-sdate=");
                            cmd_param.Append("" + snapshotlist.startDate + "000123");
                            cmd_param.Append("\n");
                            cmd_param.Append("--snapshot-edate=");
                            cmd_param.Append("" + snapshotlist.endDate + "000123");

                            if (APIParameters.strucSearch.snapshotSize == true)
                            {
                                cmd_param.Append("\n");
                                cmd_param.Append(EVS_SNAPSHOT_GETFOLDERSIZE);
                            }
                        }
                        // The case flag is skipped for snapshot listings.
                        if (APIParameters.strucSearch.setcase == true && APIParameters.strucSearch.Snapshot == false)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_CASE);
                        }

                        if (APIParameters.strucSearch.Limit == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_LIMIT);
                            // These values come from strucSearch, which InitializeSearchStruct
                            // sets to zero when no limit is requested.
                            cmd_param.Append(APIParameters.strucSearch.nMaxLimit.ToString());
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_ST_NO);
                            cmd_param.Append(APIParameters.strucSearch.nStartVal.ToString());
                        }

                        // --prv-versions= is added only for positive version numbers. Zero or less
                        // sends nothing.
                        if (APIParameters.nOlderVersionNo > 0)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_PRV_VERSION);
                            cmd_param.Append(APIParameters.nOlderVersionNo.ToString());
                        }

                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        if (APIParameters.objGlobal.IDRIVEAPPLICATION == 2 || APIParameters.objGlobal.IDRIVEAPPLICATION == 3)
                        {
                            // Application types 2 and 3 search under the portable path plus the
                            // computer name folder and end with a separator. Other types search
                            // the source path.
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath) + objUtility.GetCompName(APIParameters.sUsername) + "/");
                            cmd_param.Append("\n");
                        }
                        else
                        {
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                        }
                    }
                    else if (APIParameters.strucOptType.delete == true)
                    {
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            // For local backups the device id is PortableDiskID. On dedup servers,
                            // the portable block above set it to deviceId earlier in this same
                            // call.
                            cmd_param.Append(APIParameters.bIsLocalBackup ? APIParameters.objGlobal.PortableDiskID: deviceId);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_DEL_ITEM);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_FILE_FROM);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sFilesFrom));

                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        if (APIParameters.objGlobal.IDRIVEAPPLICATION == 2 || APIParameters.objGlobal.IDRIVEAPPLICATION == 3 || APIParameters.bIsLocalBackup == true)
                        {
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.objGlobal.sPortablePath));
                            // Without sync the target gets a device folder: PortableDiskID on
                            // dedup servers, the MPC name otherwise.
                            if (objUtility.IsSyncEnabled(sUsrNme) == false)
                            {
                                if (APIParameters.IsDedupServer == true)
                                    cmd_param.Append(APIParameters.objGlobal.PortableDiskID + "/");
                                else
                                    cmd_param.Append(objUtility.GetMPCName(APPDATA_PATH + APIParameters.strIBTemp + "/") + "/");
                            }
                            cmd_param.Append("\n");
                        }
                        else
                        {
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                        }
                    }
                    else if (APIParameters.strucOptType.mto == true)
                    {
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            cmd_param.Append(deviceId);
                        }
                        cmd_param.Append("\n");
                        // Move-to-original, delete-from-trash and empty-trash share one shape: an
                        // optional device id, the operation switch, the files-from list, then the
                        // module plus source path.
                        cmd_param.Append(EVS_MTO);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_FILE_FROM);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sFilesFrom));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                    }
                    else if (APIParameters.strucOptType.dft == true)
                    {
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            cmd_param.Append(deviceId);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_DFT);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_FILE_FROM);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sFilesFrom));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                    }
                    else if (APIParameters.strucOptType.emptyTrash == true)
                    {
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            cmd_param.Append(deviceId);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_EMPTY_TRASH);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_FILE_FROM);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sFilesFrom));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                    }
                    else if (APIParameters.strucOptType.snapshot == true)
                    {
                        // This branch casts param to the singular GlobalType.SnapshotDetail, not
                        // the SnapshotDetails type used by snapshot search. A mismatched or null
                        // param makes the method return false.
                        GlobalType.SnapshotDetail snapshotobj = (GlobalType.SnapshotDetail)param;
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            cmd_param.Append(deviceId);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append("--snapshot-sdate=");
                        cmd_param.Append(Util.DatetimeToLong(snapshotobj.startDate) + "000123");
                        cmd_param.Append("\n");
                        cmd_param.Append("--snapshot-edate=");
                        cmd_param.Append(Util.DatetimeToLong(snapshotobj.endDate) + "000123");
                        cmd_param.Append("\n");
                        cmd_param.Append(SNAP_SHOT);
                        cmd_param.Append("\n");
                        cmd_param.Append("--timeout=900");
                        cmd_param.Append("\n");
                        // Here the folder-size switch is followed by a separator and placed before
                        // the module line, so its order differs from the snapshot search branch.
                        if (APIParameters.strucSearch.snapshotSize == true)
                        {
                            cmd_param.Append(EVS_SNAPSHOT_GETFOLDERSIZE);
                            cmd_param.Append("\n");
                        }
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                        cmd_param.Append("\n");
                    }
                    else if (APIParameters.strucOptType.versions == true)
                    {
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            cmd_param.Append(deviceId);
                        }
                        if (APIParameters.strucSearch.Trash == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_TRASH);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_VERSION);
                        // Portable versions add --portable and --portable-dest= with the
                        // destination path.
                        if (APIParameters.objGlobal.IDRIVEAPPLICATION == 2 || APIParameters.objGlobal.IDRIVEAPPLICATION == 3 || APIParameters.bIsLocalBackup == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_PORTABLE);
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_PORTABLE_DEST);
                            cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sDestination));
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                    }
                    else if (APIParameters.strucOptType.createdir == true)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_CRET_DIR);
                        cmd_param.Append("\n");
                        // The new directory name sits on its own line between the switch and the
                        // module path.
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.strNewDirName));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                    }
                    else if (APIParameters.strucOptType.rename == true)
                    {
                        int nImgFile = 0;
                        string sThumbFile = "";

                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_RENAME);

                        cmd_param.Append("\n");

                        // The rename file lists old and new names as pairs on separate lines;
                        // image files also get the thumbnail variants, and type 2 adds the video
                        // variant as well.
                        sThumbFile = EVS_O + Util.ConvertToUnixPath(APIParameters.strucRename.sOldName) + "\r\n";
                        sThumbFile = sThumbFile + "--n=" + Util.ConvertToUnixPath(APIParameters.strucRename.sNewName) + "\r\n";

                        // Thumbnail renames are never added under rsync or for local backup.
                        if (RSYNC_ARCHITECTURE || APIParameters.bIsLocalBackup == true)
                            nImgFile = 0;
                        else
                            nImgFile = Util.CheckforImageFile(APIParameters.strucRename.sOldName);

                        // Example: an image file (type 1) renames 4 pairs: the file plus _THINT,
                        // _THSML and _THTIN. A type 2 file renames 5 pairs by adding _THVID. Any
                        // other value renames only the file itself.
                        if (nImgFile == 1 || nImgFile == 2)
                        {
                            sThumbFile = sThumbFile + EVS_O + Util.ConvertToUnixPath(APIParameters.strucRename.sOldName) + "_THINT\r\n";
                            // This line ends with "\n" only, unlike the other pairs, which end
                            // with "\r\n".
                            sThumbFile = sThumbFile + "--n=" + Util.ConvertToUnixPath(APIParameters.strucRename.sNewName) + "_THINT\n";
                            sThumbFile = sThumbFile + EVS_O + Util.ConvertToUnixPath(APIParameters.strucRename.sOldName) + "_THSML\r\n";
                            sThumbFile = sThumbFile + "--n=" + Util.ConvertToUnixPath(APIParameters.strucRename.sNewName) + "_THSML\r\n";
                            sThumbFile = sThumbFile + EVS_O + Util.ConvertToUnixPath(APIParameters.strucRename.sOldName) + "_THTIN\r\n";
                            sThumbFile = sThumbFile + "--n=" + Util.ConvertToUnixPath(APIParameters.strucRename.sNewName) + "_THTIN\r\n";
                            if (nImgFile == 2)
                            {
                                sThumbFile = sThumbFile + EVS_O + Util.ConvertToUnixPath(APIParameters.strucRename.sOldName) + "_THVID\r\n";
                                sThumbFile = sThumbFile + "--n=" + Util.ConvertToUnixPath(APIParameters.strucRename.sNewName) + "_THVID\r\n";
                            }
                        }
                        // sThumbFile always holds at least the first pair, so the files-from file
                        // is rewritten for every rename.
                        if (sThumbFile != "")
                            objUtility.WriteintoUTF8file(APPDATA_PATH + APIParameters.strIBTemp + "\\", APIParameters.sFilesFrom, sThumbFile, true);

                        cmd_param.Append(EVS_FILE_FROM);
                        cmd_param.Append(Util.ConvertToUnixPath(CYGWIN_PATH + APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sFilesFrom));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                    }
                    else if (APIParameters.strucOptType.bandwidth_up == true)
                    {
                        cmd_param.Append("\n");
                        // Bandwidth, database type and quota queries send just their switch and
                        // the module string, with no path appended.
                        cmd_param.Append(EVS_UP_RATE);
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                    else if (APIParameters.strucOptType.bandwidth_dn == true)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_DN_RATE);
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                    else if (APIParameters.strucOptType.getDBType == true)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_DBType);
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                    else if (APIParameters.strucOptType.getquotasize == true)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_QUOTA);
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                    else if (APIParameters.strucOptType.getquotasizefrom == true)
                    {
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_QUOTA_FROM);
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                    else if (APIParameters.strucOptType.getfoldersize == true)
                    {
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            cmd_param.Append(deviceId);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_GET_SIZE);
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                    }
                    else if (APIParameters.strucOptType.stringencodepswd == true)
                    {
                        // String-encode lists are rebuilt from scratch and start with a blank
                        // line. They hold only the value, an output file and an error file.
                        cmd_param.Length = 0;
                        cmd_param.Capacity = 0;
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_STR_ENCODE);

                        // Only the non-rsync engine gets the fixed prefix plus the encrypted
                        // password; rsync gets the password as given. ExecuteCmd applies the same
                        // treatment to its password argument for the stringencodepswd operation
                        // type.
                        if (RSYNC_ARCHITECTURE == false)
                            cmd_param.Append("f05z6d9qA8" + Util.EncryptPrivateKey(APIParameters.sPassword));
                        else
                            cmd_param.Append(APIParameters.sPassword);

                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_OUT_FILE);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_E);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                    }
                    else if (APIParameters.strucOptType.stringencodekey == true)
                    {
                        cmd_param.Length = 0;
                        cmd_param.Capacity = 0;
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_STR_ENCODE);

                        if (RSYNC_ARCHITECTURE == false)
                            cmd_param.Append("f05z6d9qA8" + Util.EncryptPrivateKey(APIParameters.sPrivatekey));
                        else
                            cmd_param.Append(APIParameters.sPrivatekey);

                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_OUT_FILE);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_E);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                    }
                    else if (APIParameters.strucOptType.stringencodersynckey == true)
                    {
                        cmd_param.Length = 0;
                        cmd_param.Capacity = 0;
                        // The proxy string is still empty at this point because it is filled only
                        // on the non-rsync proxy path above, so the proxy argument is passed with
                        // no value.
                        if (APIParameters.bUseProxy == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_PROXY_PARAM);
                            cmd_param.Append(sProxyString);
                        }

                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_STR_ENCODE);
                        // The rsync key-encode request passes the key unchanged and adds no
                        // prefix, whichever engine is selected.
                        cmd_param.Append(APIParameters.sPrivatekey);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_OUT_FILE);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_E);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                    }
                    else if (APIParameters.strucOptType.property == true)
                    {
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            cmd_param.Append(deviceId);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_GET_PROPERTY);
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                        cmd_param.Append(Util.ConvertToUnixPath(APIParameters.sSourcePath));
                    }
                    else if (APIParameters.strucOptType.createfilelink == true)
                    {
                        // The file-link list is rebuilt without --xml-output and starts with a
                        // blank line. It sends the computer name as nickname, plus --dedup-check
                        // over the files-from list.
                        cmd_param.Length = 0;
                        cmd_param.Capacity = 0;
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_ENCODE);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_PORT);
                        cmd_param.Append(APIParameters.sPortNum);
                        cmd_param.Append("\n");
                        cmd_param.Append(NICK_NAME);
                        cmd_param.Append(objUtility.GetCompName(APIParameters.sUsername));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_DEDUP_CHECK);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_FILE_FROM);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sFilesFrom));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_O);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_E);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                    //Add support for backupindexes against devicid,username and fileindex
                    else if (APIParameters.strucOptType.getIndexes == true)
                    {
                        // Index, device list, sync check and last-index requests discard all
                        // earlier flags and build their own argument set.
                        cmd_param.Length = 0;
                        cmd_param.Capacity = 0;

                        // The index list asks for a search of one device starting from
                        // fileIndexNumber, which is appended exactly as passed.
                        cmd_param.Append(EVS_XMLOUT);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_ENCODE);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_PORT);
                        cmd_param.Append(APIParameters.sPortNum);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_TYPE);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_SEARCH);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_DEVICE_ID);
                        cmd_param.Append(deviceId);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_FILE_INDEX);
                        cmd_param.Append(fileIndexNumber);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_APP_INDEX);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_O);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_E);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                    else if (APIParameters.strucOptType.getDeviceList == true)
                    {
                        cmd_param.Length = 0;
                        cmd_param.Capacity = 0;

                        cmd_param.Append(EVS_XMLOUT);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_ENCODE);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_PORT);
                        cmd_param.Append(APIParameters.sPortNum);
                        cmd_param.Append("\n");
                        // Device listings are requested with --list-device alone, with no device
                        // id. The listing goes to the output log named below.
                        cmd_param.Append(EVS_LIST_DEVICE);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_O);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_E);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                    else if (APIParameters.strucOptType.syncCheck == true)
                    {
                        cmd_param.Length = 0;
                        cmd_param.Capacity = 0;

                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_ENCODE);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_PORT);
                        cmd_param.Append(APIParameters.sPortNum);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_ADD_PRG);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_SYNC_CHECK);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_DEVICE_ID);
                        cmd_param.Append(deviceId);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_CHK_CNL);
                        // The cancel file here is sCancelFile inside strIBTemp, unlike the common
                        // prefix, which uses terminateFile at the base path.
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sCancelFile));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_FILE_FROM);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sFilesFrom));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_O);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_E);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                    else if (APIParameters.strucOptType.getLastIndex == true)
                    {
                        cmd_param.Length = 0;
                        cmd_param.Capacity = 0;

                        cmd_param.Append(EVS_XMLOUT);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_LAST_INDEX);
                        // The last-index request names a device only on dedup servers.
                        if (APIParameters.IsDedupServer == true)
                        {
                            cmd_param.Append("\n");
                            cmd_param.Append(EVS_DEVICE_ID);
                            cmd_param.Append(deviceId);
                        }
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_ENCODE);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_PORT);
                        cmd_param.Append(APIParameters.sPortNum);
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_O);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sOutputLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(EVS_E);
                        cmd_param.Append(Util.ConvertToUnixPath(APPDATA_PATH + APIParameters.strIBTemp + "\\" + APIParameters.sErrorLog));
                        cmd_param.Append("\n");
                        cmd_param.Append(sModuleString);
                    }
                }
                // If no operation flag matches, true is still returned with only the common
                // prefix, which ends without a module string.
                return true;
            }
            catch (Exception e)
            {
                // On an exception, cmd_param keeps whatever was built so far. Only the blank-key
                // case above returns a null builder.
                objUtility.Write_Trace("Error in function LaunchIBSync - " + e.ToString());
                return false;
            }
        }
    }
}
