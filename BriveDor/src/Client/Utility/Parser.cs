/*
 * Turns one server reply record into the fields of an AttributeDetails passed by ref, and returns
 * true or false to say whether the read succeeded. One overload takes a reply already split into
 * name/value pairs; the other takes a raw single self-closing tag and picks which attributes to
 * read from GlobalOp.OpType. For file listings, both overloads choose between two attribute-name
 * sets using the same rule: a "UseCLU" value read from the user profile, forced to "1" by
 * application type, trash restore, snapshot restore or a large-file folder on a dedup server. Any
 * exception makes an overload return false, so the record may be left partly filled.
 */
using System;
using System.Collections.Generic;
using GarviNix.Utility;

namespace Client.Utility
{
    public class Parser
    {
        /// <summary>
        /// Created by the constructor and used by both overloads to read the profile value and to
        /// run the optimized-DB and large-file-folder checks.
        /// </summary>
        GarviNix.Utility.Util objUtil;
        /// <summary>
        /// Built by the constructor. The XMLParser overloads take a parameter of the same name,
        /// which hides this field, so they work on the caller's instance; ParseSnapShotFolders uses
        /// this field instead.
        /// </summary>
        private GlobalOperation GlobalOp;
        /// <summary>
        /// Reads a reply that is already split into name/value pairs. Any missing key or null value
        /// throws inside the try, so the record may be only partly filled and the method returns
        /// false.
        /// </summary>
        public bool XMLParser(GlobalOperation GlobalOp, Dictionary<string, string> strData, ref AttributeDetails fAttributes, string parentPath = "")
        {
            try
            {
                // Starts empty and is filled by ref from the profile. Only the exact value "1"
                // later selects the fname/file_ver/mod_time key set.
                string accessDeniedValue = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI,objUtil.ELMERAIDRIVE, "UseCLU", ref accessDeniedValue);

                // Forces the first key set for the two named applications when the user's DB is
                // optimized and a trash restore is running, but only if this is not a dedup
                // server.
                if (((UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.BRIVEDOR) || (UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.IDNOTEXPLORER))
                    && objUtil.IsOptimizedDB(GlobalOp.sUsername) && GlobalOp.isTrashRestore && !GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                {
                    accessDeniedValue = "1";
                }

                if ((UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.BRIVEDOR) || (UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.IDNOTEXPLORER))
                {
                    // For the same two applications, a snapshot restore forces the first key set
                    // whatever the other conditions are.
                    if (GlobalOp.IsSnapShotRestore)
                        accessDeniedValue = "1";
                }
                //For Displaying All versions from CEViewer for Dedup server
                if ((objUtil.IsLargeFileFolderSelected(parentPath)) && (GarviNix.Utility.UtilDedup.Instance.IsDedupServer))
                {
                    accessDeniedValue = "1";
                }

                // Rsync users, the business and mirror-backup applications, local backups and a
                // flag of "1" all read fname, file_ver, mod_time and restype as they stand. Every
                // other case reads name, ver and lmd, and derives restype from is_dir.
                if (UserDetails.GetUserDetailsObj().bIsRsyncUser || UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.IDRIVEBUSINESS ||
                    UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.IDMIRRORBACKUP || GlobalOp.bIsLocalBackup || accessDeniedValue == "1")
                {
                    fAttributes.fName = strData["fname"];
                    fAttributes.fSize = strData["size"];
                    fAttributes.fVersion = strData["file_ver"];
                    fAttributes.fMod_Time = strData["mod_time"];
                    fAttributes.frestype = strData["restype"];
                    // Calling ToString on a null value throws, and the catch turns that into
                    // false, with the fields above already assigned.
                    fAttributes.wlib = strData["wlib"].ToString();

                }
                else
                {
                    fAttributes.fName = strData["name"];
                    fAttributes.fSize = strData["size"];
                    fAttributes.fVersion = strData["ver"];
                    fAttributes.fMod_Time = strData["lmd"];
                    // The comparison ignores case. For example, "True" becomes "true" and gives
                    // "D", while "0" or "1" gives "F".
                    fAttributes.frestype = strData["is_dir"].ToString().ToLowerInvariant() == "true" ? "D" : "F";
                    fAttributes.wlib = strData["wlib"].ToString();
                }
            }
            catch (Exception)
            {
                return false;
            }
            // Reached only when every key lookup above succeeded.
            return true;
        }

        /// <summary>
        /// Empty input returns false at once. Otherwise the text must reduce to one self-closing
        /// tag before any field is read. An OpType that matches no case sets no field and still
        /// returns true.
        /// </summary>
        public bool XMLParser(GlobalOperation GlobalOp, String strData, ref AttributeDetails fAttributes, string parentPath = "")
        {
            try
            {

                //Validate byte data

                if (strData != "")
                {
                    // If the tag starts later in the string, for example "\n<item fname=\"a\"/>"
                    // (index 1), the prefix is dropped. If there is no '<' (index -1), the text is
                    // kept as it is and fails the check below.
                    int index = strData.IndexOf('<');
                    if (index > 0) { strData = strData.Substring(index); }
                    // Only '\n' characters are trimmed, so a trailing '\r' or space after "/>"
                    // makes the next check fail and the method return false.
                    strData = strData.Trim('\n');

                    // A tag closed by a separate end element does not end in "/>" and is rejected
                    // here.
                    if (strData.StartsWith("<") == true && strData.EndsWith("/>") == true)
                    {
                        switch (GlobalOp.OpType)
                        {
                            case "Backup":
                                // An empty desc marks a per-file progress record, so every
                                // progress field is read. A non-empty desc keeps only the user and
                                // backup-set names next to the description.
                                fAttributes.fDesc = GetAttributeValue("desc=\"", strData);
                                if (fAttributes.fDesc == "")
                                {
                                    fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                    fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                    fAttributes.fVersion = GetAttributeValue("file_ver=\"", strData);
                                    fAttributes.fCumSize = GetAttributeValue("cumsize=\"", strData);
                                    fAttributes.fTotelapse = GetAttributeValue("telapse=\"", strData);
                                    fAttributes.fTotleft = GetAttributeValue("tleft=\"", strData);
                                    fAttributes.fTotpercentage = GetAttributeValue("totpers=\"", strData);
                                    fAttributes.fTottrfrate = GetAttributeValue("totrfsize=\"", strData);
                                    fAttributes.fTrfrate = GetAttributeValue("trfrate=\"", strData);
                                    fAttributes.fBkupstart = GetAttributeValue("bckstart=\"", strData);
                                    fAttributes.fType = GetAttributeValue("type=\"", strData);
                                    fAttributes.fUserName = GetAttributeValue("username=\"", strData);
                                    fAttributes.fBackUpsetName = GetAttributeValue("bkpSetName=\"", strData);
                                    // One variable serves both counts. TryParse writes 0 on
                                    // failure, so an unreadable remainingFilesCount gives 0, not
                                    // the backed-up count.
                                    long count;
                                    long.TryParse(GetAttributeValue("backedupFilesCount=\"", strData), out count);
                                    fAttributes.fBackedupFilesCount = count;
                                    long.TryParse(GetAttributeValue("remainingFilesCount=\"", strData), out count);
                                    fAttributes.fRemainingFilesCount = count;
                                }
                                else
                                {
                                    fAttributes.fUserName = GetAttributeValue("username=\"", strData);
                                    fAttributes.fBackUpsetName = GetAttributeValue("bkpSetName=\"", strData);
                                }
                                break;

                            // Same layout as Backup, but without the backup-set name and the two
                            // file counts.
                            case "Restore":
                                fAttributes.fDesc = GetAttributeValue("desc=\"", strData);
                                if (fAttributes.fDesc == "")
                                {
                                    fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                    fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                    fAttributes.fVersion = GetAttributeValue("file_ver=\"", strData);
                                    fAttributes.fCumSize = GetAttributeValue("cumsize=\"", strData);
                                    fAttributes.fTotelapse = GetAttributeValue("telapse=\"", strData);
                                    fAttributes.fTotleft = GetAttributeValue("tleft=\"", strData);
                                    fAttributes.fTotpercentage = GetAttributeValue("totpers=\"", strData);
                                    fAttributes.fTottrfrate = GetAttributeValue("totrfsize=\"", strData);
                                    fAttributes.fTrfrate = GetAttributeValue("trfrate=\"", strData);
                                    fAttributes.fBkupstart = GetAttributeValue("bckstart=\"", strData);
                                    fAttributes.fType = GetAttributeValue("type=\"", strData);
                                    fAttributes.fUserName = GetAttributeValue("username=\"", strData);
                                }
                                else
                                {
                                    fAttributes.fUserName = GetAttributeValue("username=\"", strData);
                                }
                                break;

                            case "authlist":

                                // Repeats the profile read and overrides of the dictionary
                                // overload, so both overloads choose the same key set in the same
                                // session.
                                string sCLUFlagFileValue = string.Empty;
                                objUtil.ReadUserProfile(GlobalOp.sAppPath + objUtil.IBCOMMON + "\\", objUtil.IBWINIDRIVEINI,objUtil.ELMERAIDRIVE, "UseCLU", ref sCLUFlagFileValue);

                                if (((UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.BRIVEDOR) || (UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.IDNOTEXPLORER))
                                    && objUtil.IsOptimizedDB(GlobalOp.sUsername) && GlobalOp.isTrashRestore && !GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                                {
                                    sCLUFlagFileValue = "1";
                                }

                                //Snapshot restore, version restore should not use common cache files
                                if ((UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.BRIVEDOR) || (UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.IDNOTEXPLORER))
                                {
                                    if (GlobalOp.IsSnapShotRestore)
                                        sCLUFlagFileValue = "1";
                                }

                                // For Displaying All versions from CEViewer for Dedup server
                                if((objUtil.IsLargeFileFolderSelected(parentPath)) && (GarviNix.Utility.UtilDedup.Instance.IsDedupServer))
                                {
                                    sCLUFlagFileValue = "1";
                                }

                                // Same selection rule as the dictionary overload, but the second
                                // key set reads resname, not name.
                                if (UserDetails.GetUserDetailsObj().bIsRsyncUser == true || UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.IDRIVEBUSINESS ||
                                    UserDetails.IDRIVEAPPLICATION == (UInt16)IDRIVEAPPS.IDMIRRORBACKUP || GlobalOp.bIsLocalBackup || sCLUFlagFileValue == "1")
                                {
                                    fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                    fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                    fAttributes.fVersion = GetAttributeValue("file_ver=\"", strData);
                                    fAttributes.fMod_Time = GetAttributeValue("mod_time=\"", strData);
                                    fAttributes.frestype = GetAttributeValue("restype=\"", strData);
                                    fAttributes.wlib = GetAttributeValue("wlib=\"", strData);
                                }
                                else
                                {
                                    // This branch leaves wlib untouched, so it keeps whatever
                                    // value the record held before the call.
                                    fAttributes.fName = GetAttributeValue("resname=\"", strData);
                                    fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                    fAttributes.fVersion = GetAttributeValue("ver=\"", strData);
                                    fAttributes.fMod_Time = GetAttributeValue("lmd=\"", strData);
                                    // Here restype "1" maps to "F" and any other value, including
                                    // an empty one, maps to "D". The first branch copies restype
                                    // as it is.
                                    fAttributes.frestype = GetAttributeValue("restype=\"", strData) == "1" ? "F" : "D";
                                }
                                break;

                            // The same keys as the first authlist set, plus ref_id.
                            case "search":
                                fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                fAttributes.fVersion = GetAttributeValue("file_ver=\"", strData);
                                fAttributes.fRefId = GetAttributeValue("ref_id=\"", strData);
                                fAttributes.fMod_Time = GetAttributeValue("mod_time=\"", strData);
                                fAttributes.frestype = GetAttributeValue("restype=\"", strData);
                                fAttributes.wlib = GetAttributeValue("wlib=\"", strData);
                                break;

                            // Versions read "ver" rather than "file_ver", and leave frestype
                            // unset.
                            case "versions":
                                fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                fAttributes.fVersion = GetAttributeValue("ver=\"", strData);
                                fAttributes.fMod_Time = GetAttributeValue("mod_time=\"", strData);
                                fAttributes.wlib = GetAttributeValue("wlib=\"", strData);
                                break;

                            // The folder total goes into fSize and files_count is stored as a
                            // string. message and desc are both kept so the caller can show an
                            // error.
                            case "getsize":
                                fAttributes.fQuotaError = GetAttributeValue("message=\"", strData);
                                fAttributes.fDesc = GetAttributeValue("desc=\"", strData);
                                fAttributes.fSize = GetAttributeValue("folder_size=\"", strData);
                                fAttributes.fCount = GetAttributeValue("files_count=\"", strData);
                                break;

                            case "getquota":
                                fAttributes.fQuotaError = GetAttributeValue("message=\"", strData);
                                fAttributes.fDesc = GetAttributeValue("desc=\"", strData);
                                fAttributes.fTotalQuota = GetAttributeValue("totalquota=\"", strData);
                                fAttributes.fUsedQuota = GetAttributeValue("usedquota=\"", strData);
                                fAttributes.fCount = GetAttributeValue("files_count=\"", strData);
                                break;

                            // These three operation types share one record layout. If the
                            // converted count is not a valid Int64, Int64.Parse throws, and the
                            // method returns false with fName already set.
                            case "delete":
                            case "dft":
                            case "archive cleanup":
                                fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                string file_count = GetAttributeValue("tot_items_deleted=\"", strData);
                                fAttributes.fTotalItems = Int64.Parse(Util.ConvertToType("int64", file_count));
                                break;

                            // Same as the delete group, except that the total comes from
                            // tot_items_moved.
                            case "mto":
                                fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                string file_count1 = GetAttributeValue("tot_items_moved=\"", strData);
                                fAttributes.fTotalItems = Int64.Parse(Util.ConvertToType("int64", file_count1));
                                break;

                            // Upload and download rate replies both carry a single trf_rate
                            // attribute.
                            case "bandwidth_up":
                            case "bandwidth_dn":
                                fAttributes.fTrfrate = GetAttributeValue("trf_rate=\"", strData);
                                break;

                            case "getproperties":
                                // The creation time is stored in the modification-time field.
                                fAttributes.fMod_Time = GetAttributeValue("create_time=\"", strData);
                                fAttributes.fCount = GetAttributeValue("files_count=\"", strData);
                                fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                break;

                            case "snap-shot":
                                fAttributes.fSize = GetAttributeValue("folder_size=\"", strData);
                                fAttributes.fCount = GetAttributeValue("files_count=\"", strData);
                                break;

                            // Paths are normalised to forward slashes. With isdir "1", "a\\b"
                            // becomes "a/b/" and restype "D". Any other isdir value gives "F" and
                            // leaves the name without a trailing slash.
                            case "wimsearch":
                                fAttributes.fName = GetAttributeValue("fname=\"", strData).Replace('\\', '/');
                                if (GetAttributeValue("isdir=\"", strData) == "1")
                                {
                                    if (!fAttributes.fName.EndsWith("/"))
                                        fAttributes.fName = fAttributes.fName + "/";

                                    fAttributes.frestype = "D";
                                }
                                else
                                {
                                    fAttributes.frestype = "F";
                                }
                                fAttributes.fSize = GetAttributeValue("size=\"", strData);

                                // mdt is read as seconds since 1970-01-01 UTC and shown in local
                                // time using the current culture's default format. For example,
                                // 86400 is 1970-01-02 00:00 UTC before conversion. A value that is
                                // not a number throws, and the method returns false with the name,
                                // type and size already set.
                                long mdt = Convert.ToInt64(GetAttributeValue("mdt=\"", strData));
                                System.DateTime dtDateTime = new DateTime(1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
                                dtDateTime = dtDateTime.AddSeconds(mdt);
                                DateTime lastmodDateTime = dtDateTime.ToLocalTime();
                                fAttributes.fMod_Time = lastmodDateTime.ToString();

                                fAttributes.WimIndexes = GetAttributeValue("wim_indexes=\"", strData);

                                break;
                        }
                        // Reached for every OpType, including ones no case handles.
                        return true;

                    }
                    else { return false; }
                }
                else { return false; }
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Order matters here: GlobalOp must exist first, because its sAppPath and sEXEPath are
        /// passed to the Util constructor.
        /// </summary>
        public Parser()
        {
            GlobalOp = new GlobalOperation();
            objUtil = new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
        }

        /// <summary>
        /// Forwards to the static Util helper. Callers pass the attribute name together with its
        /// opening '="', for example "size=\"".
        /// </summary>
        public string GetAttributeValue(string strAttribName, string sTemp_str)
        {
            return Util.GetAttributeValue(strAttribName, sTemp_str);
        }

        public string ParseSnapShotFolders(string sData)
        {
            // Uses the username of the instance the constructor built, not of any GlobalOperation
            // passed to XMLParser.
            return Util.ParseSnapShotFolders(sData, GlobalOp.sUsername);
        }
    }
}
