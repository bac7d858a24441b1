/*
 * Lists the entries under a path inside a WIM backup image by running an external command-line
 * tool on a background worker, then parsing the numbered result files that the tool writes as they
 * appear. StartAuthListProcess stores the request, builds a config helper for the drive's root
 * folder, checks the encryption key hash, loads the reference WIMs and starts the worker. The
 * worker writes the tool's options, one per line, into Command.txt and starts the tool. It then
 * polls for authlistN files, parsing each one only once its successor exists, and parses the last
 * one after the tool exits. Parsed entries collect in fileitems and folderitems, and
 * AuthlistCompletedevent fires when the worker finishes or an early check fails.
 */
using GarviNix;
using GarviNix.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using GarviNix.Wimlib;
using TreeControls.Tree;
using BackupSetType = GarviNix.Utility.BackupSetType;
using System.Linq;

namespace Backup.Utility
{
    class WimLibAuthList
    {
        /// <summary>
        /// Created in the constructor with cancellation and progress reporting turned on, and wired
        /// to DoWork and RunWorkerCompleted.
        /// </summary>
        BackgroundWorker auth_bgworker = null;
        string Itempath;
        Util objutil;
        /// <summary>
        /// Static, so every instance sees the same value; StartAuthListProcess sets it true when a
        /// listing starts.
        /// </summary>
        public static bool IsWimAuthRunning = false;

        /// <summary>
        /// Set true when a listing starts, and set false on a failed key check, an early stop, an
        /// exception, or a result file that cannot be parsed after the tool has exited.
        /// </summary>
        public bool IsWimAuthSuccess = false;
        /// <summary>
        /// Checked before the tool starts, while result files are polled (the tool is then killed),
        /// and on each XML node while a file is parsed.
        /// </summary>
        public bool StopWimAuth = false;
        WimlibConfigHelper configHelper;

        /// <summary>
        /// File name of the listing tool, joined to objutil.EXEPATH to build the path that is
        /// started.
        /// </summary>
        const string WIM_EXE = "id_lutil.exe";
        public const string AUTHLIST_FOLDER = "AuthList";

        /// <summary>
        /// Reference WIM paths from the config helper, passed to the tool as --ref options in list
        /// order and reversed when there is more than one.
        /// </summary>
        public List<string> Ref_files;
        /// <summary>
        /// True only for a Backup set listed at "/" or "/IDMachineBackup/"; the tool is then asked
        /// for index "1", and folder index lists are padded with 2 up to IndexNumber.
        /// </summary>
        public bool SetallIndexes = false;

        /// <summary>
        /// Every file record from every parsed result file, in read order, with no merging.
        /// </summary>
        public List<TreeControls.Tree.TreeDetails> fileitems;
        /// <summary>
        /// Folders keyed by name; a folder seen in several indexes keeps one entry whose Indexes
        /// list grows.
        /// </summary>
        public Dictionary<string, TreeControls.Tree.TreeDetails> folderitems;

        public BackupSetType Backuptype { get; private set; }

        public string Username = "";

        public string profilename = "";

        /// <summary>
        /// Taken from the selected WIM's LastIndex in DoWork, and used as the upper bound when
        /// folder index lists are padded.
        /// </summary>
        public long IndexNumber = 1;

        /// <summary>
        /// Temp folder path relative to APPDATA_PATH; it starts as Local\AuthList and may be
        /// swapped for a numbered folder by VerifyAndReassignTempPath.
        /// </summary>
        public string AuthlistTemp = "";

        public delegate void Authlistcompleted();

        /// <summary>
        /// Raised from the worker's completion handler, or directly by StartAuthListProcess when it
        /// fails before the worker starts.
        /// </summary>
        public event Authlistcompleted AuthlistCompletedevent;

        /// <summary>
        /// Builds the Util helper for the current profile and the worker; fileitems and folderitems
        /// are created once here and cleared at the start of each run.
        /// </summary>
        public WimLibAuthList()
        {
            objutil = new Util(Util.GetLocalPath(),
                                Application.StartupPath,
                                Util.StripSpecialChars(Util.GetCurrentProfilename()));
            AuthlistTemp = Path.Combine("Local", AUTHLIST_FOLDER);
            fileitems = new List<TreeControls.Tree.TreeDetails>();
            folderitems = new Dictionary<string, TreeControls.Tree.TreeDetails>();
            auth_bgworker = new BackgroundWorker
            {
                WorkerSupportsCancellation = true,
                WorkerReportsProgress = true
            };
            auth_bgworker.DoWork += new DoWorkEventHandler(Auth_bgworker_DoWork);
            auth_bgworker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Auth_bgworker_RunWorkerCompleted);
        }

        /// <summary>
        /// Runs after DoWork ends, whether it returned early or not; exceptions thrown by
        /// subscribers are swallowed.
        /// </summary>
        private void Auth_bgworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            try
            {
                AuthlistCompletedevent?.Invoke();
            }

            catch (Exception)
            {
            }
        }

        /// <summary>
        /// The argument is the selected WIM version passed to RunWorkerAsync; configHelper must
        /// already be set by StartAuthListProcess.
        /// </summary>
        private void Auth_bgworker_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                string selectedwimversion = (string)e.Argument;
                WimFileConfigInfo wimfileinfo = configHelper.GetSelectedWimFileInfo(selectedwimversion);
                string Selectedwimfile = wimfileinfo.WimFilePath;
                // LastIndex is converted to a number so SetallIndexes padding knows how many
                // indexes exist.
                IndexNumber = Convert.ToInt64(wimfileinfo.LastIndex);

                string command;
                Process objProc;
                // The content of this file, or "" if it is absent, is Base64-encoded and passed as
                // the tool's second argument.
                string encfile = Path.Combine(objutil.APPDATA_PATH, objutil.IBCOMMON, Username, "idwtemp");
                string lutilexe = Path.Combine(objutil.EXEPATH, WIM_EXE);
                string itempath = Itempath;
                string resultpath = "";
                string filename = "";

                fileitems.Clear();
                folderitems.Clear();

                // Picks a temp folder that is either absent or freshly deleted; the result
                // replaces AuthlistTemp for this and later runs.
                VerifyAndReassignTempPath(objutil, objutil.APPDATA_PATH, AuthlistTemp, AUTHLIST_FOLDER, out string outputPath);
                AuthlistTemp = outputPath;

                // The Logs folder is removed so authlist files left over from a previous run are
                // not taken for new output.
                var authlistpath = Path.Combine(objutil.APPDATA_PATH, AuthlistTemp, "Logs");
                if (Directory.Exists(authlistpath + Path.DirectorySeparatorChar))
                {
                    Directory.Delete(authlistpath + Path.DirectorySeparatorChar, true);
                }

                SetallIndexes = false;
                if (Backuptype == BackupSetType.Backup)
                {
                    if (itempath == "/" || itempath == "/IDMachineBackup/")
                    {
                        SetallIndexes = true;
                    }
                }
                if (StopWimAuth)
                {
                    IsWimAuthSuccess = false;
                    return;
                }
                StringBuilder command_args = new StringBuilder();
                #region Generating arguments to list items of wim file


                // Each option sits on its own line. For example, path "/Docs/", SetallIndexes
                // false and one reference gives: id_lutil.exe, dir, the WIM path, all, --ref=...,
                // --path=/Docs/, --authlistpath=<Logs>, --detailed, --logpath=<Logs>.
                command = "";
                command = command + "id_lutil.exe" + "\n";
                command = command + "dir" + "\n";
                command = command + Selectedwimfile + "\n";
                if (SetallIndexes)
                {
                    command = command + "1" + "\n";
                }
                else
                {
                    command = command + "all" + "\n";
                }

                foreach (string file in Ref_files)
                {
                    command = command + "--ref=" + file + "\n";
                }

                command = command + "--path=" + itempath + "\n";
                command = command + "--authlistpath=" + authlistpath + "\n";
                command = command + "--detailed" + "\n";
                command = command + "--logpath=" + authlistpath;


                // The tool reads its options from this file rather than from the command line.
                objutil.WriteintoUTF8file(authlistpath, "Command.txt", command, true);

                string encryptedFlagValue = string.Empty;
                if (File.Exists(encfile))
                {
                    encryptedFlagValue = File.ReadAllText(encfile, Encoding.UTF8);
                }
                string EncryptedAppProfilePath = Convert.ToBase64String(Encoding.UTF8.GetBytes(encryptedFlagValue));
                // First argument: the quoted Command.txt path; second: the Base64 text built
                // above.
                command_args.Append("\"" + Path.Combine(Path.Combine(authlistpath, "Command.txt")) + "\"");
                command_args.Append(" ");
                command_args.Append(EncryptedAppProfilePath);
                objProc = Process.Start(new ProcessStartInfo
                {
                    FileName = lutilexe,
                    Arguments = command_args.ToString(),
                    CreateNoWindow = true,
                    UseShellExecute = false,
                    WindowStyle = ProcessWindowStyle.Hidden,
                });
                #endregion
                // The tool's first result file is read as authlist1 when SetallIndexes is set and
                // as authlist0 otherwise.
                int authlist_count;
                if (SetallIndexes)
                {
                    authlist_count = 1;
                }
                else
                {
                    authlist_count = 0;
                }

                resultpath = Path.Combine(authlistpath, "authlist" + authlist_count.ToString());
                filename = Path.Combine(authlistpath, "authlist" + (authlist_count + 1).ToString());
                // A file is parsed only after the next-numbered file appears, taken as proof that
                // the tool has finished writing it. Trace from count 0: authlist1 appears,
                // authlist0 is parsed, count becomes 1, and the loop waits for authlist2.
                while (!objProc.HasExited || File.Exists(filename))
                {
                    if (File.Exists(filename))
                    {
                        IDLogger.WriteLocalTrace("authlist file check completed: " + filename);
                        if (StopWimAuth)
                        {
                            objProc.Kill();
                            IsWimAuthSuccess = false;
                            IDLogger.WriteLocalTrace("inside stoplocalauth");
                            return;
                        }
                        // While the tool runs, a parse failure leaves the counter in place, so
                        // the same file is retried after the next 50 ms sleep.
                        if (PopulateAuthListData(resultpath))
                        {
                            authlist_count++;
                            resultpath = Path.Combine(authlistpath, "authlist" + authlist_count.ToString());
                            filename = Path.Combine(authlistpath, "authlist" + (authlist_count + 1).ToString());
                        }
                        else
                        {
                            IDLogger.WriteLocalTrace("authlist parsing failed: " + resultpath);
                            // Once the tool has exited, a file that fails to parse is skipped so
                            // the loop can move on and end.
                            if (objProc.HasExited)
                            {
                                IsWimAuthSuccess = false;
                                authlist_count++;
                                resultpath = Path.Combine(authlistpath, "authlist" + authlist_count.ToString());
                                filename = Path.Combine(authlistpath, "authlist" + (authlist_count + 1).ToString());
                            }
                        }
                    }
                    // Polls every 50 ms while the tool runs.
                    System.Threading.Thread.Sleep(50);
                }
                IDLogger.WriteLocalTrace("Final parsing of authlist file : " + resultpath);
                // The last file has no successor to wait for, so it is parsed after the loop; its
                // result is not checked.
                PopulateAuthListData(resultpath);// For the last parsing file

                // A nonzero exit code is only logged and leaves IsWimAuthSuccess unchanged.
                if (objProc.ExitCode != 0 && !StopWimAuth)
                {
                    IDLogger.WriteLocalTrace(string.Format("Authlist - id_lutil.exe terminated abruptly with error code : {0}.", objProc.ExitCode));
                }
            }
            catch (Exception e1)
            {
                IsWimAuthSuccess = false;
                IDLogger.WriteLocalTrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, e1));
            }
        }

        /// <summary>
        /// Resets the state flags, then fails fast by raising AuthlistCompletedevent directly when
        /// the key hash check fails or any step throws; otherwise the work continues on the worker.
        /// </summary>
        public void StartAuthListProcess(string itempath, string selectedwimversion, string username, string portabledrive, string profile, string serverRoot, BackupSetType backupType)
        {
            try
            {
                Itempath = itempath;
                IsWimAuthSuccess = true;
                StopWimAuth = false;
                IsWimAuthRunning = true;
                Backuptype = backupType;
                Username = username;
                profilename = profile;

                string RootFolder = Path.Combine(portabledrive.TrimEnd('\\'), "Local", username, serverRoot) + "\\";
                configHelper = new WimlibConfigHelper(RootFolder, objutil, backupType);

                string encfile = Path.Combine(objutil.APPDATA_PATH, objutil.IBCOMMON, Username, "idwtemp");
                if (!configHelper.VerifyHashForEncKey(encfile))
                {
                    IsWimAuthSuccess = false;
                    AuthlistCompletedevent?.Invoke();
                    return;
                }

                Ref_files = new List<string>();
                // Replaces the empty list created just above with the config helper's list for the
                // selected version.
                Ref_files = configHelper.GetRefWims(selectedwimversion);

                if (Ref_files.Count > 1)
                {
                    Ref_files.Reverse();
                }
                // RunWorkerAsync throws if the worker is still busy; the catch below
                // reports that as a failed listing.
                auth_bgworker.RunWorkerAsync(selectedwimversion);
            }
            catch (Exception)
            {
                IsWimAuthSuccess = false;
                AuthlistCompletedevent?.Invoke();
            }
        }
        /// <summary>
        /// Reads one result file as UTF-16, parses it as an XML fragment, and turns every node that
        /// has attributes into a folder or file entry. Returns false when the file is missing, an
        /// IOException occurs, or any other exception is raised (for example malformed XML);
        /// returns true once the reader has been run through.
        /// </summary>
        private bool PopulateAuthListData(string authlistresultfile)
        {
            bool lResult = false;

            try
            {
                if (File.Exists(authlistresultfile))
                {
                    String sData;
                    XmlReaderSettings settings = new XmlReaderSettings();
                    settings.ConformanceLevel = ConformanceLevel.Fragment;

                    try
                    {
                        using (StreamReader objResult = new StreamReader(authlistresultfile, Encoding.Unicode))
                        {
                            sData = objResult.ReadToEnd();
                        }
                        // Every '&' is escaped so that raw ampersands in names do not break the
                        // XML reader.
                        sData = sData.Replace("&", "&amp;");
                        using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(sData)))
                        {
                            using (XmlReader reader = XmlReader.Create(stream, settings))
                            {
                                while (reader.Read())
                                {

                                    if (StopWimAuth)
                                    {
                                        lResult = false;
                                        break;
                                    }
                                    if (reader.HasAttributes)
                                    {
                                        string name = reader.GetAttribute("fname");
                                        string isdir = reader.GetAttribute("isdir");
                                        string lastUpdatetime = reader.GetAttribute("mdt");
                                        string size = reader.GetAttribute("size");
                                        string Index=reader.GetAttribute("Index");
                                        if (isdir == "1")
                                        {
                                            TreeDetails directoryDetail = new TreeDetails();
                                            // mdt holds seconds since the Unix epoch in UTC, shown
                                            // as local time; for example, "0" yields 1970/01/01
                                            // 00:00:00 UTC in local time.
                                            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                            DateTime dateTime = origin.AddSeconds(Convert.ToDouble(lastUpdatetime)).ToLocalTime();
                                            directoryDetail.ModifiedDate = dateTime.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                            directoryDetail.Size = "";
                                            // The trailing slash marks a folder; for example,
                                            // Itempath "/Docs/" and name "A" give "/Docs/A/".
                                            directoryDetail.FullPath = string.Format("{0}{1}/", Itempath, name);
                                            if (!string.IsNullOrEmpty(name))
                                            {
                                                directoryDetail.Name = name;
                                            }
                                            string Indexnumbers = Index;
                                            directoryDetail.Indexes = Indexnumbers;
                                            // For example, Index "1" and IndexNumber 3 give
                                            // "1,2,3".
                                            if(SetallIndexes)
                                            {
                                                for(int j= 2; j <= IndexNumber;j ++)
                                                {
                                                    directoryDetail.Indexes += ","+ j.ToString();
                                                }
                                            }
                                            directoryDetail.ResType = TreeDetails.ResourceType.FOLDER;
                                            // Merging by name: existing "1,2" plus a record with
                                            // Index "3" gives "1,2,3", while Index "2" leaves it
                                            // unchanged; the whole Index string is compared with
                                            // each listed number.
                                            if (!folderitems.ContainsKey(name))
                                            {
                                                folderitems.Add(name, directoryDetail);
                                            }
                                            else
                                            {
                                                string sourceIndexNumbers = folderitems[name].Indexes;
                                                string[] Numbers = sourceIndexNumbers.Split(',');
                                                bool isIndexExist = false;
                                                for(int k=0;k<Numbers.Length;k++)
                                                {
                                                    if (Numbers[k] == Indexnumbers)
                                                    {
                                                        isIndexExist = true;
                                                        break;
                                                    }
                                                }
                                                if(!isIndexExist)
                                                {
                                                    folderitems[name].Indexes = sourceIndexNumbers + "," + Indexnumbers;
                                                }
                                            }
                                        }
                                        else
                                        {
                                            TreeDetails fileDetail = new TreeDetails();
                                            DateTime origin = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                                            DateTime dateTime = origin.AddSeconds(Convert.ToDouble(lastUpdatetime)).ToLocalTime();
                                            fileDetail.ModifiedDate = dateTime.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                                            fileDetail.ResType = TreeDetails.ResourceType.FILE;
                                            fileDetail.Size = size;
                                            // Size is converted to a 64-bit number before
                                            // formatting it for display.
                                            fileDetail.FormattedSize = Util.FormatSize(Convert.ToInt64(Util.ConvertToType("int64", size)));
                                            // Both branches give "/" + name when Itempath is "/".
                                            fileDetail.FullPath = (Itempath == "/") ? "/" + name : string.Format("{0}{1}", Itempath, name);
                                            fileDetail.Indexes = Index;
                                            if (!string.IsNullOrEmpty(name))
                                            {
                                                fileDetail.Name = name;
                                            }
                                            // Files are appended without a duplicate check, so a
                                            // file present in several indexes produces several
                                            // entries.
                                            fileitems.Add(fileDetail);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    catch (IOException iex)
                    {
                        IDLogger.WriteLocalTrace("IO exception while reading authlist file : " + authlistresultfile + iex);
                        return lResult;
                    }

                    lResult = true;
                }
                else
                {
                    return lResult;
                }
            }
            catch (Exception e1)
            {
                IDLogger.WriteLocalTrace(string.Format("Error occurred in location : {0}.{1}. Error : {2}.", GetType().Name, MethodBase.GetCurrentMethod().Name, e1));
                lResult = false;
            }
            return lResult;
        }

        /// <summary>
        /// Makes sure the temp folder under sFldLocation is free to use. If it exists it is
        /// deleted; if it still exists afterwards, the path becomes Local\&lt;OpName&gt;&lt;i&gt;\
        /// and the check is repeated, at most until i reaches 10. Example: an undeletable
        /// Local\AuthList becomes Local\AuthList1\, then Local\AuthList2\. On an exception it
        /// returns false and sets sOutPath to "".
        /// </summary>
        protected bool VerifyAndReassignTempPath(Util objUtil, string sFldLocation, string sCLUPath, string OpName, out string sOutPath)
        {
            string strTemp = "";
            int i = 1;

            try
            {
                // Ensures a separator, so the relative path can be appended by plain
                // concatenation.
                if (!sFldLocation.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    sFldLocation += Path.DirectorySeparatorChar;

                do
                {
                    if (!Directory.Exists(sFldLocation + sCLUPath))
                        break;

                    Util.Delete(true, sFldLocation + sCLUPath);

                    if (!Directory.Exists(sFldLocation + sCLUPath))
                        break;

                    strTemp = strTemp.TrimEnd(new char[] { Path.DirectorySeparatorChar }) + OpName + i.ToString();
                    if (!strTemp.EndsWith(Path.DirectorySeparatorChar.ToString()))
                        strTemp = strTemp + Path.DirectorySeparatorChar;
                    i++;
                    sCLUPath = strTemp;
                    strTemp = "";

                    sCLUPath = "Local" + Path.DirectorySeparatorChar + sCLUPath;

                } while (i < 10);

                sOutPath = sCLUPath;
                return true;
            }
            catch
            {
                sOutPath = "";
                return false;
            }
        }
    }
}
