/*
 * Runs the "fileindex-last" operation for a user through EVSOperations, then reads the output file
 * it leaves and stores the index number and last database recreation time in that user's server
 * profile. The steps must run in this order, because the parse step reads a file that only the
 * command produces. The file is found from the application-data path, the Windows account name,
 * the LastIndex folder and the output file name, the same folder and file names handed to the
 * command.
 */
using System;
using System.Windows.Forms;
using GarviNix.Utility;
using GarviNix.BackupRestore;
using System.Web;
using System.IO;
using System.Diagnostics.Eventing.Reader;
using System.Management.Automation;

namespace GarviNix.Deduplication.Indexing
{
    public class LastIndexFinder
    {
        Util objUtil;

        public string FilePath;

        const string _lastIndexFolderName = "LastIndex";
        const string _lastIndexFileOutputName = "LastIndex_Output.txt";
        const string _lastIndexFileErrorName = "LastIndex_Error.txt";
        const string _lastIndexFileArgsName = "LastIndex_Arg.txt";
        const string _lastIndexFileCancelName = "LastIndex_Cancel.txt";

        public LastIndexFinder()
        {
            // Relative path such as LastIndex\LastIndex_Output.txt on Windows; callers prefix it
            // with the application-data path and the account name.
            FilePath = _lastIndexFolderName + Path.DirectorySeparatorChar + _lastIndexFileOutputName;
            objUtil = new Util(Util.GetLocalPath(), Application.StartupPath);
        }

        public void FindLastIndexAndSave(String userName)
        {
            // This Util carries the current Windows account name and is used for the profile
            // writes and the error trace below.
            Util util = new Util(Util.GetLocalPath(), Application.StartupPath, System.Environment.UserName);

            try
            {
                LastIndexFinder objSF = new LastIndexFinder();
                // The profile name passed is the Windows account name, not userName, so the output
                // folder matches the path read on the next step.
                objSF.ExecuteLastIndexCommand(userName, System.Environment.UserName);

                String lastIndex = String.Empty;
                string lastDBRecordTime = String.Empty;
                // The boolean result is ignored; on failure both out values stay empty, so nothing
                // is written.
                objSF.GetLastIndexNumber(Util.GetAppDataPath() + System.Environment.UserName + Path.DirectorySeparatorChar + objSF.FilePath,
                                                        out lastIndex, out lastDBRecordTime);
                // Only non-empty values are written, so a failed or empty run leaves the
                // previously stored profile entries unchanged.
                if (!String.IsNullOrEmpty(lastIndex))
                {
                    util.WriteUserServerProfile("FileIndexNumber", lastIndex, userName);
                }
                if (!String.IsNullOrEmpty(lastDBRecordTime))
                {
                    util.WriteUserServerProfile("ServerDBRecreationTime", lastDBRecordTime, userName);
                }
            }
            catch (Exception ex)
            {
                // Errors are only traced, never rethrown to the caller.
                util.Write_Trace("Error in FindLastIndexAndSave: " + ex.ToString());
            }
        }

        public void ExecuteLastIndexCommand(string username,string profileName)
        {

            ExecuteEVSCommand(username, profileName);

        }

        private void ExecuteEVSCommand(string username, string profileName)
        {
            try
            {
                EVSGlobals objEVSGlobals = new EVSGlobals();
                global::GarviNix.BackupRestore.EVSOperations objEVSOps = new EVSOperations(objUtil.APPDATA_PATH, objUtil.EXEPATH,false);
                GlobalType.SearchMethods PreSetSearchMethod = new GlobalType.SearchMethods();
                GlobalType.RenameDetail OldNewRename;
                GlobalType.OperationTypes optype = new GlobalType.OperationTypes();

                OldNewRename = new GlobalType.RenameDetail();
                // Sets the operation type from the "fileindex-last" command name.
                objEVSOps.InitializeOpStruct("fileindex-last", ref optype);

                String OperationIssued = string.Empty;

                string password = string.Empty; string encyptpassword = string.Empty;

                // Fills password and encyptpassword by ref for the API parameters.
                objUtil.ReadEvsEncPswdPvtKey(username, false, ref password, ref encyptpassword);

                EVSAPIParameters objEVSApi = new EVSAPIParameters();
                // Output, error, cancel and argument files are given as bare names, with
                // profileName\LastIndex passed as the folder for them.
                objEVSApi.IntialiseEVSAPIParameters(objEVSGlobals, optype, PreSetSearchMethod, OldNewRename, username, password, "", "", "", _lastIndexFileOutputName,
                    _lastIndexFileErrorName, _lastIndexFileCancelName, _lastIndexFileArgsName, "", profileName + Path.DirectorySeparatorChar + _lastIndexFolderName, "", OperationIssued,
                    encyptpassword, 1, false, 0, true, "", "", "fileindex-last", false, "443", "", false, "", "",0, false, profileName, false,
                    UtilDedup.Instance.IsDedupServerUser(username), UtilDedup.Instance.IsDedupServerEnabledUser(username), false, "", false, false, "", false);

                objEVSOps.EVS_API_EXECUTE(objEVSApi, string.Empty, objUtil.GetDeviceId(username, false), String.Empty, null);



            }
            catch (Exception ex)
            {
                // Failures are swallowed, so FindLastIndexAndSave still goes on to parse whatever
                // output file exists.
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
        }

        /// <summary>
        /// Gets Last Index Number and LastDBRecreateTime from LastIndex_Output file
        /// </summary>
        public bool GetLastIndexNumber(string inputfile, out string LastIndexNumber, out string dbLastRecreateTime)
        {
            bool success = false;
            LastIndexNumber = String.Empty;
            dbLastRecreateTime = string.Empty;

            //attribute types : Last Index number = index , last DB record time = last_recreate_time

            try
            {
                string line;

                using (System.IO.StreamReader file = new System.IO.StreamReader(inputfile))
                {
                    while ((line = file.ReadLine()) != null)
                    {
                        // Only lines that begin exactly with "<item", with no leading whitespace,
                        // are examined.
                        if (!String.IsNullOrEmpty(line))
                        {
                            if (line.StartsWith("<item"))
                            {
                                try
                                {

                                    // If this succeeds but the next call throws, LastIndexNumber
                                    // keeps its value and the loop moves on to later "<item"
                                    // lines.
                                    LastIndexNumber = Util.GetAttributeValue("index=\"", line);
                                    dbLastRecreateTime = Util.GetAttributeValue("last_recreate_time=\"", line);
                                    // Stops at the first item line whose two extractions both
                                    // succeed.
                                    break;
                                }
                                catch(Exception)
                                {

                                }
                            }
                        }
                    }
                }
                // True whenever the file could be opened and read, even if no item line was found.
                success = true;

            }
            catch (Exception ex)
            {
                // A missing or unreadable file ends up here and the method returns false with
                // empty out values.
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
            }
            return success;
        }
    }
}
