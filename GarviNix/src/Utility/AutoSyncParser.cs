/*
 * Turns one line of sync-engine output, a single self-closing XML-like element, into fields of an
 * AutoSyncAttributeDetails object. XMLParser drops any text before the first '<' and checks the
 * element's shape. It then picks which attributes to read by the operation type and hands each
 * lookup to Util.GetAttributeValue. XMLParser also records the app path, exe path and user name in
 * instance fields. ParseSnapShotFolders reads the stored user name, so it sees an empty name until
 * XMLParser has run at least once on the same instance.
 */
using System;
using System.Web;
using System.Security.Cryptography;
using System.Timers;
using System.Data.SqlClient;

namespace GarviNix.Utility
{
    /// <summary>
    /// Holds the parsed attribute text for one output line. Each XMLParser case fills only its own
    /// subset of fields, so when one object is reused across lines, the fields a case doesn't set
    /// keep their earlier values.
    /// </summary>
    public class AutoSyncAttributeDetails
    {
        public string fName;
        public string fSize;
        public string frestype;
        public string fMod_Time;
        public string fVersion;
        public string fRefId;
        public string fType;
        public string fCumSize;
        public string fTottrfrate;
        public string fTrfrate;
        public string fTotpercentage;
        public string fTotelapse;
        public string fTotleft;
        public string fBkupstart;
        public string fDesc;
        public string fCount;
        public string fTotalQuota;
        public string fUsedQuota;
        public string fQuatoError;
        /// <summary>
        /// The only numeric field: the item count from the delete, cleanup and move results, parsed
        /// to Int64 rather than kept as text.
        /// </summary>
        public long fTotalItems;
    };
    public class AutoSyncParser {

        private string sAppPath = string.Empty;
        private string sEXEPath = string.Empty;
        /// <summary>
        /// Set on every XMLParser call and read by ParseSnapShotFolders.
        /// </summary>
        private string sUsername = string.Empty;
        Util objUtil;
        /// <summary>
        /// Constructor to initialize Appath
        /// </summary>
        public AutoSyncParser()
        {
            // Built while sAppPath and sEXEPath are still empty; later XMLParser calls change
            // those fields but don't rebuild objUtil.
            objUtil = new Util(sAppPath, sEXEPath);
        }
        /// <summary>
        /// Returns true when strData holds a correctly shaped element, even if opType matches no
        /// case and nothing is filled in. Returns false for empty input, for input not shaped as
        /// '&lt;...' ending in '/&gt;', or on any exception.
        /// </summary>
        public bool XMLParser(string appPath, string exePath, string username,string opType,string strData, ref AutoSyncAttributeDetails fAttributes)
        {
            try
            {
                sAppPath = appPath;
                sEXEPath = exePath;
                sUsername = username;
                // A null strData passes this test, then IndexOf throws NullReferenceException,
                // which the catch turns into false.
                if (strData != "")
                {
                    // Drops any prefix before the first '<'. Example: '12 <item fname="a" />' has
                    // pos 3 and becomes '<item fname="a" />'. A pos of 0 needs no trimming, and a
                    // pos of -1 (no '<') leaves the text as it is, so the next check fails.
                    int pos = strData.IndexOf('<');
                    if (pos > 0)
                    {
                        strData = strData.Substring(pos);
                    }

                    // The element must be self-closing, and the text must end exactly with '/>'.
                    // Trailing spaces or a closing tag such as '</item>' make this false.
                    if (strData.StartsWith("<") && strData.EndsWith("/>"))
                    {
                        switch (opType)
                        {
                            case "Backup":

                                // A desc attribute marks a status or message line. Only when its
                                // lookup yields an empty string are the per-file progress
                                // attributes read.
                                fAttributes.fDesc = GetAttributeValue("desc=\"",strData);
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
                                }
                                break;

                            // Reads the same attribute set as Backup.
                            case "Restore":
                                fAttributes.fDesc = GetAttributeValue("desc=\"",strData);
                                if (fAttributes.fDesc == "") {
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
                                }
                                break;

                            case "authlist":
                                fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                fAttributes.fVersion = GetAttributeValue("file_ver=\"", strData);
                                fAttributes.fMod_Time = GetAttributeValue("mod_time=\"", strData);
                                fAttributes.frestype = GetAttributeValue("restype=\"", strData);
                                break;

                            case "search":
                                fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                fAttributes.fVersion = GetAttributeValue("file_ver=\"", strData);
                                fAttributes.fRefId = GetAttributeValue("ref_id=\"", strData);
                                fAttributes.fMod_Time = GetAttributeValue("mod_time=\"", strData);
                                fAttributes.frestype = GetAttributeValue("restype=\"", strData);
                                break;

                            case "versions":
                                fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                fAttributes.fSize = GetAttributeValue("size=\"", strData);
                                // Here the version comes from 'ver=', not from 'file_ver=' as in
                                // the other file listings.
                                fAttributes.fVersion = GetAttributeValue("ver=\"", strData);
                                fAttributes.fMod_Time = GetAttributeValue("mod_time=\"", strData);
                                break;

                            case "getsize":
                                
                                    fAttributes.fSize = GetAttributeValue("folder_size=\"", strData);
                                    fAttributes.fCount = GetAttributeValue("files_count=\"", strData);
                                    break;
                           // message goes into fQuatoError and desc goes into fDesc; both are read
                           // whichever of them is present.
                           case "getquota":
                                    fAttributes.fQuatoError= GetAttributeValue("message=\"", strData);
                                    fAttributes.fDesc = GetAttributeValue("desc=\"", strData);
                                    fAttributes.fTotalQuota = GetAttributeValue("totalquota=\"", strData);
                                    fAttributes.fUsedQuota = GetAttributeValue("usedquota=\"", strData);
                                    fAttributes.fCount = GetAttributeValue("files_count=\"", strData);
                                    break;

                            case "delete":
                            case "dft":
                            case "periodic cleanup":
                            case "archive cleanup":
                                
                                    fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                    string Totalitems = GetAttributeValue("tot_items_deleted=\"", strData);
                                    // If the text returned by Util.ConvertToType isn't a valid
                                    // Int64, Int64.Parse throws and the whole call returns false,
                                    // though fName is already set.
                                    fAttributes.fTotalItems = Int64.Parse(Util.ConvertToType("int64",Totalitems));
                                    break;

                            case "mto":
                                
                                    fAttributes.fName = GetAttributeValue("fname=\"", strData);
                                    string Totitems = GetAttributeValue("tot_items_moved=\"", strData);
                                    // Parsed the same way as in the delete cases, but the count
                                    // comes from tot_items_moved.
                                    fAttributes.fTotalItems = Int64.Parse(Util.ConvertToType("int64",Totitems));
                                    break;

                            case "bandwidth_up":
                            case "bandwidth_dn":
                                // Reads 'trf_rate=' with an underscore, unlike the 'trfrate=' read
                                // for Backup and Restore.
                                fAttributes.fTrfrate = GetAttributeValue("trf_rate=\"", strData);
                                break;
                        };
                        return true;
                    }
                    else
                        return false;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                // Every exception ends here, including one from a null fAttributes. Fields
                // assigned before the failure stay set.
                return false;
            }
        }
        /// <summary>
        /// This method is used to get value for the given attribute.
        /// </summary>
        /// <param name="strAttribName">Attribute Name</param>
        /// <param name="sTemp_str">Input String(XML String)</param>
        /// <returns>Attribute Value</returns>
        public string GetAttributeValue(string strAttribName,string sTemp_str)
        {
            // Each attribute name passed in includes the '="' suffix, e.g. 'fname="'.
            return Util.GetAttributeValue(strAttribName, sTemp_str);
        }
        /// <summary>
        /// Parses the snapshot folder data for the current user.
        /// </summary>
        /// <param name="sData">The Input string</param>
        /// <returns></returns>
        public string ParseSnapShotFolders(string sData)
        {
            // Uses the user name from the most recent XMLParser call, or an empty string before
            // any call.
            return Util.ParseSnapShotFolders(sData, sUsername);
        }
    }
}
