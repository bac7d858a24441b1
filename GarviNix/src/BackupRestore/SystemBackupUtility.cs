/*
 * Looks up a user's system-backup sessions and checks whether a machine backup exists. The
 * constructor reads UserName from the common profile, and every later path and call depends on it.
 * IsAlreadyBackedup resolves a backup drive or share and asks a portable LDB object whether the
 * "/IDMachineBackup/" folder exists. GetAllSessionIDs writes its arguments to a file in a
 * per-profile temp folder, runs a hidden command-line tool that reads that file, and parses IDs
 * from the XML lines of the tool's output file. The three single-ID getters call it again each
 * time and pick one entry, returning "" on a miss or an error.
 */
using System;
using System.Collections.Generic;
using GarviNix.AppResource;
using GarviNix.LDB;
using GarviNix.Utility;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace GarviNix.BackupRestore
{
    public class SystemBackupUtility
    {
        /// <summary>
        /// Resource strings used as folder, file and section names when reading profile values.
        /// </summary>
        private string IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
        private string IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
        private string ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        private string IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        /// <summary>
        /// File names placed inside tempFolderPath for one run of the command-line tool.
        /// </summary>
        private const string sessionIDOutputFile = "SessionID_Output.txt";
        private const string sessionIDArgsFile = "SessionID_Args.txt";

        private const string sessionIDErrorFile = "SessionID_Error.txt";

        private Util objUtil;

        public string UserName;

        private string ProfileName;
        /// <summary>
        /// Rebuilt on every GetAllSessionIDs call as LocalPath + ProfileName + "\SystemBackup\".
        /// </summary>
        private string tempFolderPath = "";
        /// <summary>
        /// Encoding enabled command line parameters for e.g. Hindi, Japanese Languages
        /// </summary>
        private string UTF8COMMAND = "--utf8-cmd=\"{0}\" --password-file=\"{1}\" --pvt-key=\"{2}\"";

        public SystemBackupUtility(string profilename)
        {
            ProfileName = profilename;
            UserName = string.Empty;
            objUtil = new Util(Util.GetAppDataPath(), Application.StartupPath);

            objUtil.ReadUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref UserName);
        }

        /// <summary>
        /// To chk whether the currentsystem is backedup or not
        /// </summary>
        public bool IsAlreadyBackedup()
        {
            bool FolderFound = false;
            try
            {
                string PortableDrive = string.Empty;
                // Reads the user-specific EMBLOCALBACKUPPATH first and falls back to the common
                // PortableDrive value only when that is null or empty.
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EMBLOCALBACKUPPATH", ref PortableDrive);
                if (String.IsNullOrEmpty(PortableDrive))
                {
                    PortableDrive = string.Empty;
                    objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref PortableDrive);
                }
                // Normalizes to a root, for example "E" becomes "E:\" and "\\host\share" becomes
                // "\\host\share\", while "E:\" is left as is.
                if (!PortableDrive.EndsWith(":\\"))
                {
                    if (PortableDrive.StartsWith(@"\"))
                    {
                        PortableDrive += @"\";
                    }
                    else
                    {
                        PortableDrive += @":\";
                    }
                }
                // Passes the device ServerRoot as the second argument only for dedup server users,
                // otherwise "".
                FolderFound = PortableEVSLDBOPerations.GetPortableLDBObject(objUtil.APPDATA_PATH, Application.ExecutablePath, Util.CurrentUser(Util.GetLocalPath()), PortableDrive).IsFolderePathExists("/IDMachineBackup/",
                    UtilDedup.Instance.IsDedupServerUser(UserName) ? objUtil.GetDeviceInfo(UserName).ServerRoot : "");
            }
            catch (Exception ex)
            {
                // Any exception is traced and the method reports false.
                objUtil.Write_Trace(@"Error in IsAlreadyBackedup(): " + ex.ToString());
            }
            return FolderFound;
        }

        public List<string> GetAllSessionIDs(string deviceId)
        {
            List<string> ids = new List<string>();

            tempFolderPath = GarviNix.Utility.Util.GetLocalPath() + ProfileName + @"\SystemBackup\";
            // Newline-separated tool options with placeholders for port, output file, error file,
            // device id and user path. They are written to the args file rather than the command
            // line so that non-ASCII text survives.
            string cmdArgs = "--encode\n--xml-output\n--port={0}\n--o={1}\n--e={2}\n--device-id={3}\n\n{4}\n--get-sys-fileid";

            try
            {
                string outputFilePath = Util.ConvertToUnixPath(tempFolderPath + sessionIDOutputFile);
                string errorFilePath = Util.ConvertToUnixPath(tempFolderPath + sessionIDErrorFile);
                string argsFilePath = Util.ConvertToUnixPath(tempFolderPath + sessionIDArgsFile);

                // Deletes and recreates the folder so that output from an earlier run is never
                // parsed as this run's result.
                if (Util.FolderExists(tempFolderPath))
                {
                    Util.DeleteFileFolderList(new List<string> { tempFolderPath });
                }
                Util.CreateDirStructure(tempFolderPath);

                string encryptKey = "";
                string pvtKey = "";

                objUtil.ReadEvsEncPswdPvtKey(UserName, false, ref encryptKey, ref pvtKey);

                string pwdsvrip = string.Empty;
                objUtil.ReadUserProfile(Util.GetLocalPath() + IBCOMMON + "\\" + UserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RSYNCSERVER", ref pwdsvrip);
                // Builds a remote path such as "user1@host::home/" from the user name and the
                // RSYNCSERVER profile value.
                string userPath = string.Format("{0}@{1}::home/", UserName, pwdsvrip);

                Process process = new Process();
                ProcessStartInfo info = new ProcessStartInfo();
                info.FileName = Application.StartupPath + "\\cmd_sdutil\\" + ResourceDictionary.Resources.GetResource("CmdLineEXEName");
                string arguments = string.Format(cmdArgs, "900", outputFilePath, errorFilePath, deviceId, userPath);
                // Removes any old args file before writing the new one in UTF-8.
                GarviNix.Utility.Util.Delete(false, tempFolderPath + sessionIDArgsFile);
                objUtil.WriteFile(tempFolderPath, sessionIDArgsFile, arguments, System.Text.Encoding.UTF8);
                // The tool gets only the args file path plus the encryption and private keys that
                // were read earlier.
                info.Arguments = string.Format(UTF8COMMAND, argsFilePath, encryptKey, pvtKey);
                info.UseShellExecute = false;
                info.CreateNoWindow = true;
                info.RedirectStandardOutput = true;
                info.WindowStyle = ProcessWindowStyle.Hidden;
                process.StartInfo = info;
                // Standard output is redirected, and reading it asynchronously keeps the pipe
                // drained so the child can't stall before WaitForExit returns. The results come
                // from the output file, not from stdout.
                if (process.Start())
                {
                    process.BeginOutputReadLine();
                    process.WaitForExit();
                }

                // If the tool produced no output file, the list stays empty.
                if (File.Exists(Util.ConvertToWinPath(outputFilePath)))
                {
                    string fileContents = File.ReadAllText(Util.ConvertToWinPath(outputFilePath));
                    //Ignoring garbage output converting as it is not in xml format
                    fileContents = String.Join(Environment.NewLine, fileContents.Split(Environment.NewLine.ToCharArray()).Where(line => line.StartsWith(@"<")));
                    foreach (string line in fileContents.Split(Environment.NewLine.ToCharArray(), StringSplitOptions.RemoveEmptyEntries))
                    {
                        // Takes the value after ID=" on each XML line. IDs keep the order in which
                        // the tool wrote them.
                        string id = Util.GetAttributeValue("ID=\"", line);
                        ids.Add(id);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in GetAllSessionIDs() : " + ex);
            }
            return ids;
        }


        public string GetSessionID(string deviceId, string version)
        {
            string sessionId = "";
            try
            {
                // A non-numeric version throws here and yields "". A null string converts to 0, so
                // it picks the first entry.
                int iVersion = Convert.ToInt32(version);
                List<string> ids = GetAllSessionIDs(deviceId);
                // With three IDs, version "2" returns ids[2], and version "3" returns "". A
                // negative value passes this check, but the indexer throws and the catch returns
                // "".
                if (ids != null && ids.Count > iVersion)
                {
                    sessionId = ids[iVersion];
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in GetLatestSessionID() : " + ex);
            }
            return sessionId;
        }

        /// <summary>
        /// Same selection as GetSessionID but with an int index defaulting to 0. A negative index
        /// throws inside the try and returns "".
        /// </summary>
        public string GetSessionIDByIndex(string deviceId, int index = 0)
        {
            string sessionId = "";
            try
            {
                List<string> ids = GetAllSessionIDs(deviceId);
                if (ids != null && ids.Count > index)
                {
                    sessionId = ids[index];
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in GetSessionIDByIndex() : " + ex);
            }
            return sessionId;
        }

        /// <summary>
        /// Returns the first ID in the tool's output order, or "" when there are none. Each call
        /// runs the tool again.
        /// </summary>
        public string GetLatestSessionID(string deviceId)
        {
            string sessionId = "";
            try
            {
                List<string> ids = GetAllSessionIDs(deviceId);
                if (ids != null && ids.Count > 0)
                {
                    sessionId = ids.First();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in GetLatestSessionID() : " + ex);
            }
            return sessionId;
        }

    }
}
