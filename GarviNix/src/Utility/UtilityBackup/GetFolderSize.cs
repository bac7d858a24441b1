/*
 * Gets the size and file count of a remote or locally indexed folder for a user. The EVS path runs
 * in three steps: GetUserDetails fills a parameter struct from the user's stored profile,
 * EVSGetFolderSize runs the EVS operation with it, and ParseEVSOutput reads the output file the
 * operation writes. That output file name and temp folder are set in GetUserDetails and must match
 * what GetFolderSize_EVS passes to the parser. GetFolderSize_DB answers the same question from the
 * local database instead. Errors are written to the trace log rather than thrown.
 */
using System;
using System.Media;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.BackupRestore;


namespace GarviNix.Utility.UtilityBackup
{
    class GetFolderSize
    {
        #region Global Declaration

   

        /// <summary>
        /// Resource-name values loaded once in the constructor and passed to ReadUserProfile when
        /// reading the account type.
        /// </summary>
        private string IBWINSERVERINI = "";
        private string IBWINIDRIVEINI = "";
        private string ELMERAIDRIVE = "";
        /// <summary>
        /// Used as a raw prefix in path concatenation here (APPDATA_PATH + IBCOMMON, APPDATA_PATH +
        /// "IDLOGTEMP\"), so it must end with a path separator.
        /// </summary>
        public string APPDATA_PATH = "";
        public string EXEPATH = "";
        public string IBCOMMON = "";
        /// <summary>
        /// Converted to an int32 in EVSGetFolderSize; a non-numeric resource value makes that step
        /// fail and the size query return false.
        /// </summary>
        public string APPLICATIONID = "";
        

        #endregion

        #region  Constructor
        /********************************************************/
        /* Constructor to create Object							*/
        /********************************************************/
        public GetFolderSize(string sAppDataPath, string sExePath)
        {
            // Resource lookups happen once per instance, so every method after this sees the same
            // profile and folder names.
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            APPLICATIONID = ResourceDictionary.Resources.GetResource("Id");

            APPDATA_PATH = sAppDataPath;
            EXEPATH = sExePath;
        } /* End constructor */

        #endregion

        #region FOLDER SIZE 

        /********************************************************/
        /* This is a public method to get the folder size
            parameters:
            sFolderPath		-		path of the folder for which the size has to be taken 
            sFolderSize		-		string to hold the size of the folder 
            sFileCount      -       string to hold the count of files under the folder
            error handling:
            error written to the trace log
            return: 
            true unless an exception occurred
        /********************************************************/

        public bool GetFolderSize_EVS(string sCalledFrom, string sUserName,
                                      string sOpType, int nRetryCnt, string sFolderPath, ref string sFolderSize, 
                                      ref string sFileCount)
        {            
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            GlobalType.StructParams struUserDetails = new GlobalType.StructParams();
            
            try
            {
                struUserDetails.sUsername = sUserName;

                // The op type passed on is always "getsize"; the caller's sOpType is not used
                // here.
                if (GetUserDetails(sCalledFrom, sUserName, "getsize", nRetryCnt, sFolderPath, ref struUserDetails))
                {
                    // The parser runs only when the EVS call reports success, so on failure
                    // sFolderSize and sFileCount keep whatever the caller passed in.
                    if (EVSGetFolderSize(struUserDetails))
                        ParseEVSOutput(APPDATA_PATH + @"IDLOGTEMP\", "OutputFile_GetFolderSize_Log.txt", ref  sFolderSize, ref  sFileCount);
                }
                // Returns true even when user details could not be read or the EVS call failed;
                // only an exception gives false.
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in GetFolderSize_EVS. Reason: " + ex.Message);
                return false;
            }            
        }
        /// <summary>
        /// Scans the EVS output for self-closing XML-like lines carrying folder_size and
        /// files_count attributes and writes the parsed values into the ref outputs.
        /// </summary>
        private void ParseEVSOutput(string sFolderPath, string sFileName, ref string sFolderSize, ref string sFileCount)
        {
            string sValue = string.Empty;
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            string[] lines = null;
            string _origin_xmlstring = string.Empty;
            string sDirSize = string.Empty;
            string sFiles = string.Empty;

            try
            {
                
                if (objUtil.ReadUTF8file(sFolderPath, sFileName, ref sValue, 0) && 
                    !String.IsNullOrEmpty(sValue))
                {
                    
                    // Splitting on both '\n' and '\r' with RemoveEmptyEntries treats CRLF as a
                    // single break and drops blank lines.
                    lines = sValue.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    // A file with only one non-empty line is ignored, so the outputs stay
                    // unchanged.
                    if (lines.Length > 1)
                    {
                        for (long i = 0; i < lines.Length; i++)
                        {
                            if (lines[i] != "")
                            {
                                _origin_xmlstring = lines[i];
                                int start = _origin_xmlstring.IndexOf('<');
                                // Drops any prefix before the first '<', e.g. "abc<item a=\"1\"/>"
                                // becomes "<item a=\"1\"/>"; a line with no '<' gives -1 and is
                                // kept as is, then fails the next check.
                                if (start > 0)
                                {
                                    _origin_xmlstring = _origin_xmlstring.Substring(start);
                                }
                                // Every matching line overwrites the outputs, so the last matching
                                // line in the file decides the result.
                                if (_origin_xmlstring.StartsWith("<") && _origin_xmlstring.EndsWith(@"/>"))
                                {
                                    sDirSize = Util.GetAttributeValue("folder_size=\"", _origin_xmlstring);
                                    sFiles = Util.GetAttributeValue("files_count=\"", _origin_xmlstring);

                                    if (!string.IsNullOrEmpty(sDirSize))
                                    {
                                        // Keeps the text before the last space, e.g. "2048 X"
                                        // gives "2048"; a value with no space makes Substring
                                        // throw, and the catch below only traces it.
                                        sFolderSize = sDirSize.Trim().Substring(0,sDirSize.LastIndexOf(' '));
                                        if(string.IsNullOrEmpty(sFolderSize))
                                            sFolderSize = "0";
                                        // The numeric text goes through ConvertToType and
                                        // long.Parse before FormatSize turns it into the display
                                        // string.
                                        sFolderSize = Util.FormatSize(long.Parse(Util.ConvertToType("int64", sFolderSize)));
                                    }
                                    
                                    if (!string.IsNullOrEmpty(sFiles))
                                    {
                                        sFileCount = sFiles.Trim();
                                    }
                                    
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Parse errors are logged and swallowed; outputs set before the failure remain.
                objUtil.Write_Trace("Error in ParseEVSOutput. Reason: " + ex.Message);
            }
        }
        public bool GetFolderSize_DB(string sCalledFrom, string sUserName,
                                     string sFolderPath, ref string sFolderSize, 
                                     ref string sFileCount)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);

            try
            {

                // Opens the main database for the given user, queries the folder, then
                // uninitializes it; the returned status is not checked.
                LDB.EVSLDBOPerations objEvsDB = LDB.EVSLDBOPerations.GetLDBObject(APPDATA_PATH, EXEPATH, Util.CurrentUser(APPDATA_PATH));
                objEvsDB.DB_InitializeDB(APPDATA_PATH, sUserName,LDB.DedupUtility.DBOpType.MAINDB, "");
                bool nStatus = objEvsDB.DB_GetFolderSize(sFolderPath, "",ref sFolderSize, ref sFileCount);
                objEvsDB.DB_UnInitializeDB();
                

                // Returns true whenever no exception occurs, even if the lookup found nothing.
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in GetFolderSize_DB. Reason: " + ex.Message);
                return false;
            }            
        }
        /// <summary>
        /// Returns false for an empty user name, an empty decrypted password file or an "ibwin"
        /// account type; otherwise fills struUserDetails for a getsize run.
        /// </summary>
        public bool GetUserDetails(string sCalledFrom, string sUserName, string sOpType, int nRetryCnt, 
                                   string sFolderPath, ref GlobalType.StructParams struUserDetails)
        {
            string sAccType = string.Empty;
            string sPvtKey = string.Empty;
            string sUserDetails = string.Empty;
            string sComputerName = string.Empty;
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);

            try
            {
                if (string.IsNullOrEmpty(sUserName))
                {
                    return false;
                }
                struUserDetails.sUsername = sUserName;


                objUtil.Read_File(APPDATA_PATH + IBCOMMON + "\\" + sUserName.Trim() + "\\", sUserName.Trim() + ".txt",ref sUserDetails);
                sUserDetails = Util.DecryptPwd(sUserDetails);

                if (string.IsNullOrEmpty(sUserDetails))
                {
                    return false;
                }

                struUserDetails.sPassword = sUserDetails;

                sComputerName = objUtil.GetCompName(sUserName);

                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref sAccType);

                // The account type is trimmed and compared case-insensitively; only "ibsync" gets
                // a private key and port 443, and types other than "ibsync" or "ibwin" continue
                // without them.
                if (sAccType.Trim().ToLowerInvariant() == "ibsync")  
                {

                    objUtil.GetPvtKey(struUserDetails.sUsername, ref sPvtKey);
                    struUserDetails.sPvtKey = sPvtKey;
                    struUserDetails.bRsync = false;
                    struUserDetails.sPortNum = "443";
                }
                else if (sAccType.Trim().ToLowerInvariant() == "ibwin")
                {
                    return false;
                }
                struUserDetails.bNoMirrorTrf = true;

                // An empty folder path targets the computer's root, e.g. computer "PC1" gives
                // "/PC1/".
                if (String.IsNullOrEmpty(sFolderPath))
                {
                    struUserDetails.sDestination = "/" + sComputerName + "/";
                }
                else
                    struUserDetails.sDestination = sFolderPath;

                     
                struUserDetails.sSourcePath = "";
                // The retry count stored is always 2; nRetryCnt is not copied into the struct.
                struUserDetails.nRetryCnt = 2;
                struUserDetails.sOpType = sOpType;

                struUserDetails.bProxy = objUtil.GetProxyStatus();

                struUserDetails.sAppDataPath = APPDATA_PATH;
                struUserDetails.sExePath = EXEPATH;
                struUserDetails.sCalledFrom = sCalledFrom;
                struUserDetails.sArgsFile = "GetSize_Args_Log.txt";
                struUserDetails.sCLUCloseFile = "GetSize_term_Log.txt";
                // The temp folder and output file names here must stay in step with the path and
                // name GetFolderSize_EVS hands to ParseEVSOutput.
                struUserDetails.sCLUTempPath = "IDLOGTEMP";
                struUserDetails.sOutputFile = "OutputFile_GetFolderSize_Log.txt";
                struUserDetails.sErrorFile = "ErrorFile_GetFolderSize_Log.txt";
                // Both dedup flags are resolved per user so EVSGetFolderSize can pass them to the
                // EVS parameters.
                struUserDetails.IsDedupServer = GarviNix.Utility.UtilDedup.Instance.IsDedupServerUser(sUserName);
                struUserDetails.IsDedupUser = GarviNix.Utility.UtilDedup.Instance.IsDedupServerEnabledUser(sUserName);

                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ReadUserDetails. Reason: " + ex.Message);
                return false;
            }            
        }       
        /// <summary>
        /// Builds the EVS parameter set from the struct with the getfoldersize operation type and
        /// runs it, returning the execute result.
        /// </summary>
        private bool EVSGetFolderSize(GlobalType.StructParams struUserDetails)
        {
            string sBrivedorAppId 	= string.Empty;

            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            EVSGlobals objEVSGlobals = new EVSGlobals();
            BackupRestore.EVSOperations evsOperation = new BackupRestore.EVSOperations(APPDATA_PATH, EXEPATH, struUserDetails.bRsync);
            GlobalType.SearchMethods struSearchMethod = new GlobalType.SearchMethods();
            GlobalType.RenameDetail struRename = new GlobalType.RenameDetail();
            GlobalType.OperationTypes struOpType = new GlobalType.OperationTypes();

            try
            {                
                // The application id resource becomes an int32 before the call.
                objEVSGlobals.IDRIVEAPPLICATION = Convert.ToInt32(Util.ConvertToType("int32", APPLICATIONID));
                struOpType.getfoldersize = true;

                EVSAPIParameters evsapiParameters;
                evsapiParameters = new EVSAPIParameters();
                // Arguments are positional; sDestination is supplied twice, and the private key
                // and port are empty unless GetUserDetails saw an "ibsync" account.
                evsapiParameters.IntialiseEVSAPIParameters(objEVSGlobals, struOpType, struSearchMethod,
                           struRename, struUserDetails.sUsername, struUserDetails.sPassword,
                           struUserDetails.sCLUCloseFile, struUserDetails.sFilesFrom,
                           struUserDetails.sDestination, struUserDetails.sOutputFile, 
                           struUserDetails.sErrorFile, "", struUserDetails.sArgsFile, 
                           struUserDetails.sDestination, struUserDetails.sCLUTempPath, "", 
                           sBrivedorAppId, struUserDetails.sPvtKey, struUserDetails.nRetryCnt, 
                           struUserDetails.bProxy, 0, false, "", "", struUserDetails.sOpType, 
                        struUserDetails.bRsync, struUserDetails.sPortNum, "", false, "0", "", 0, false, 
                        Util.CurrentUser(APPDATA_PATH), false, struUserDetails.IsDedupServer, struUserDetails.IsDedupUser, false, "", false, false, "", false);
                if (evsOperation.EVS_API_EXECUTE(evsapiParameters, null))
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                // Any exception while building or running the call is traced and reported as
                // false, so GetFolderSize_EVS skips parsing.
                objUtil.Write_Trace("Error in EVSGetFolderSize. Reason: " + ex.Message);
                return false;
            }            
        }        

        #endregion
    }
}
