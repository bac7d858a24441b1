/*
 * Fetches a user's storage quota for the tray by running a quota operation from the EVS library on
 * a worker thread, then reading its text output and saving the figures into per-user INI profiles.
 * cont_GetQuota is the entry point. It uses a timestamp kept in the profile to choose between the
 * from-file quota run and the plain get-quota run. It then loads the decrypted password and
 * private key into fields and starts EVSExecute, which reads those fields. When the worker ends,
 * XMLParsing reads the output file, fills the quota attributes, and calls WriteQuotaToINI to store
 * the raw figures along with values divided by 1024 twice. All settings paths are built from
 * sAppPath, IBCOMMON and the user name, using the resource strings loaded in the constructor.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Threading;
using System.Xml.XPath;
using System.Security.Cryptography;
using System.Globalization;
using BackupTray;
using GarviNix.Utility;
using GarviNix.BackupRestore;

namespace BackupTray.Forms
{
    /// <summary>
    /// Holds one user's name, credentials and paths; every profile key and per-user folder is built
    /// from sUserName, so one instance serves one user.
    /// </summary>
    class EVSGetTrayQuota
    {
        /// <summary>
        /// Set to true by XMLParsing when the reply has the expected markers; nothing in this class
        /// sets it back to false.
        /// </summary>
        private bool bQuotaSuccess;    //used for getquota        
        /// <summary>
        /// Status text chosen by QuatoFromFile when stored quota figures are incomplete; the
        /// localized string is used unless it is empty, in which case an English fallback is used.
        /// </summary>
        private string strResourceValue = string.Empty;
        /// <summary>
        /// Field instance used by EVSExecute, IsRsyncUser, GetProxyStatus, QuatoFromFile and
        /// WriteQuotaToINI.
        /// </summary>
        GarviNix.Utility.Util objUtil;

        string sVerificationCheck = string.Empty;
        /// <summary>
        /// Resource strings read in the constructor; IBCOMMON is appended to sAppPath as a folder,
        /// and the others fill the second and third positions of the profile read and write calls.
        /// </summary>
        string IBWINSERVERINI = string.Empty;
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;
        string IBCOMMON = string.Empty;
        string sAppPath = string.Empty;
        string sExePath = string.Empty;

        string sUserName = string.Empty;
        /// <summary>
        /// Decrypted in cont_GetQuota and empty until that runs, so IsRsyncUser sends an empty
        /// password if it is reached first.
        /// </summary>
        string sPassword = string.Empty;
        /// <summary>
        /// Private key passed to the EVS call, either the caller's value or the one found by
        /// GetPvtKey.
        /// </summary>
        string sPvtKey = string.Empty;
        /// <summary>
        /// Value of the "Id" resource; IsRsyncUser queries the server profile only when it equals
        /// "4".
        /// </summary>
        string IDRIVEAPPLICATION = string.Empty;
        public EVSGetTrayQuota(string sUser_Name, string sApp_Path, string sExe_Path)
        {
            // Affects only the calling thread's UI culture, so localized strings fetched on this
            // thread follow the user's chosen language.
            System.Threading.Thread.CurrentThread.CurrentUICulture = new CultureInfo(GarviNix.Localization.LocalizationResourceManager.Instance.UserChosenLanguage);
            IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            IDRIVEAPPLICATION = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("Id");
            sUserName = sUser_Name;
            sAppPath = sApp_Path;
            sExePath = sExe_Path;
            objUtil = new Util(sAppPath, sExePath);
        }
        #region Get quota size
        /// <summary>
        /// The from-file run is honoured only if the last one was at least five minutes ago or no
        /// usable stamp exists. A non-empty pvtKey overrides the stored key. The call blocks while
        /// pumping UI messages until the EVS call ends.
        /// </summary>
        public void cont_GetQuota(bool bQuotaFrom, string pvtKey = "")
        {            
            GarviNix.Utility.EVSGlobals objGlobal = new EVSGlobals();

            GarviNix.Utility.GlobalType.OperationTypes strucOptType = new GarviNix.Utility.GlobalType.OperationTypes();

            GarviNix.Utility.GlobalType.SearchMethods strucSearch = new GarviNix.Utility.GlobalType.SearchMethods();
            GarviNix.Utility.GlobalType.RenameDetail strucRename = new GarviNix.Utility.GlobalType.RenameDetail();
            Thread thrdExecute = null;

            string m_Argument = string.Empty;
            AttributeDetails attribs = new AttributeDetails();

            Parser objXmlPar = new Parser();
            // This local instance shadows the field inside the method, while EVSExecute still uses
            // the field.
            GarviNix.Utility.Util objUtil = new Util(sAppPath, sExePath);
            if (bQuotaFrom)
            {
                double quotafromtimediff = -1.0;
                quotafromtimediff = GetQutoafromTimeDifferent(sUserName, objUtil);

                // Example: a stamp 7.5 minutes old gives 7.5, so the from-file run goes ahead and
                // the stamp is renewed; 3 minutes gives 3, so get-quota runs instead. A result of
                // 0 means no stamp, a malformed stamp, a read error, or a run in the same second.
                if ((quotafromtimediff >= 5) || (quotafromtimediff == 0))       //validate time
                {
                    objUtil.Write_Trace("--quota-fromfile will be executed from Tray");
                    // Stamp layout is month/day/year/hour/minute/second, with a two-digit month
                    // and day, a four-digit year and unpadded time parts;
                    // GetQutoafromTimeDifferent reads it back by these positions.
                    objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, sUserName + "_QuotaFrom", DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);
                    strucOptType.getquotasizefrom = true;
                    strucOptType.getquotasize = false;
                }
                else
                {
                    // Cleared so XMLParsing reads the output in the get-quota format.
                    bQuotaFrom = false;
                    strucOptType.getquotasizefrom = false;
                    strucOptType.getquotasize = true;
                    objUtil.Write_Trace("--get-quota will be executed from Tray");
                }
            }
            else
            {
                strucOptType.getquotasizefrom = false;
                strucOptType.getquotasize = true;
            }

            string strPwd = string.Empty;
            // The password is stored encrypted in <user>.txt inside the user's folder under
            // IBCOMMON, and is decrypted into the field that EVSExecute reads.
            objUtil.Read_File(sAppPath + IBCOMMON + "\\" + sUserName.Trim() + "\\", sUserName + ".txt", ref strPwd);
            sPassword = GarviNix.Utility.Util.DecryptPwd(strPwd);

            // A caller-supplied key wins; otherwise GetPvtKey fills sPvtKey by reference.
            if (string.IsNullOrEmpty(pvtKey))
                objUtil.GetPvtKey(sUserName, ref sPvtKey);
            else
                sPvtKey = pvtKey;

            string processID = string.Empty;

            try
            {
                // The EVS call runs on its own thread while this loop polls every 2 ms and calls
                // DoEvents, so other UI handlers can run and call into this class before the
                // method returns.
                thrdExecute = new Thread(() => { EVSExecute(objGlobal, strucOptType, strucSearch, strucRename); });
                thrdExecute.Start();
                do
                {
                    Thread.Sleep(2);
                    System.Windows.Forms.Application.DoEvents();
                } while (thrdExecute.IsAlive);

                string strOutputFn = string.Empty;

                // Parsing happens only if the file could be read and is non-empty; otherwise
                // attribs stays untouched, but the profile reset below still runs.
                if (objUtil.ReadUTF8file(sAppPath + "IDTEMP\\", "OutputFile_GetQuota.txt", ref strOutputFn))
                {
                    if (strOutputFn != "")
                        XMLParsing(objUtil, strOutputFn, ref attribs, bQuotaFrom);
                }
                // PTRY_<user> is set to 0 and PTRYTIME_<user> is cleared whether or not a quota
                // was parsed; an exception earlier in the try skips both writes.
                objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRY_" + sUserName, "0");
                objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRYTIME_" + sUserName, "");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("cont_GetQuota (Tray): " + ex.Message);
            }
        }

        /// <summary>
        /// Runs on the worker thread and relies on sUserName, sPassword and sPvtKey being set
        /// first. Exceptions are traced in full, with the stack, instead of reaching the caller.
        /// </summary>
        private void EVSExecute(GarviNix.Utility.EVSGlobals objGlobal, GarviNix.Utility.GlobalType.OperationTypes strucOptType, GarviNix.Utility.GlobalType.SearchMethods strucSearch, GarviNix.Utility.GlobalType.RenameDetail strucRename)
        {
            string strFileName = string.Empty;
            try
            {
                // Each file name comes back through strFileName, which is cleared before each
                // later call so no earlier name is passed in.
                objUtil.VerifyAndReassignFileName(sAppPath, "Quota_Args", ".txt", ref strFileName);
                string configFile = strFileName;
                strFileName = "";

                // The current user is part of the termination file name, so the name differs per
                // logged-in user.
                objUtil.VerifyAndReassignFileName(sAppPath, "GetQuota_term_" + Util.CurrentUser(sAppPath), ".txt", ref strFileName);
                string terminationFilePath = strFileName;
                // Relative temp folder given to the EVS parameters; cont_GetQuota reads the output
                // back from sAppPath + "IDTEMP\\".
                string sTempFilePath = "\\IDTEMP";

                strFileName = "";
                objUtil.VerifyAndReassignFileName(sAppPath, "OutputFile_GetQuota", ".txt", ref strFileName);
                string outputFilesPath = strFileName;

                strFileName = "";
                objUtil.VerifyAndReassignFileName(sAppPath, "ErrorFile_GetQuota", ".txt", ref strFileName);
                string sErrorFilesPath = strFileName;

                EVSOperations EVSAPI = new EVSOperations(sAppPath, sExePath, false);
                GarviNix.Utility.GlobalType.SearchMethods struSearch = new GarviNix.Utility.GlobalType.SearchMethods();
                GarviNix.Utility.GlobalType.RenameDetail struRename = new GarviNix.Utility.GlobalType.RenameDetail();

                EVSAPIParameters evsApiParam = new EVSAPIParameters();

                // The argument list is positional, so any change must follow the parameter order
                // of IntialiseEVSAPIParameters. The dedup flags are looked up for this user from
                // UtilDedup at call time.
                evsApiParam.IntialiseEVSAPIParameters(objGlobal, strucOptType, struSearch, struRename, sUserName, sPassword,
                    terminationFilePath, "", "", outputFilesPath, sErrorFilesPath, "",
                    configFile, "", sTempFilePath, "", "", sPvtKey,
                    1, false, 0, true, "", "", "mdt-check", false,
                    "443", "", false, "", "", 0, false, GarviNix.Utility.Util.CurrentUser(sAppPath), false, GarviNix.Utility.UtilDedup.Instance.IsDedupServerUser(sUserName), GarviNix.Utility.UtilDedup.Instance.IsDedupServerEnabledUser(sUserName), false
                        );

                // Runs synchronously on the worker thread, and cont_GetQuota waits for that thread
                // to end before reading the output.
                EVSAPI.EVS_API_EXECUTE(evsApiParam, false, null, "");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("EVSExecute (Tray): " + ex.ToString());
            }
        }

        #endregion


        /// <summary>
        /// To get User type as IBWIN
        /// </summary>
        /// <returns></returns>
        private bool IsRsyncUser()
        {
            string sValue = string.Empty;
            try
            {
                // Any value other than "4", a failed read, an empty ACCTYPE, a value other than
                // IBWIN, or an exception all give false.
                if (IDRIVEAPPLICATION == "4")
                {
                    if (objUtil.ReadServerProfile(sAppPath + IBCOMMON + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", sUserName, sPassword, ref sValue))
                    {
                        if (sValue != "")
                        {
                            if (sValue == "IBWIN")
                            {
                                return true;
                            }
                            else
                            {
                                return false;
                            }
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("IsRsyncUser (Tray): " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// To get Proxy status whether Proxy enabled(true) or disabled(false)
        /// </summary>
        /// <returns></returns>
        public bool GetProxyStatus()
        {
            string sProxyIP = "";
            string sProxyPort = "";
            try
            {
                objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyName", ref sProxyIP);
                objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "Proxy", "ProxyPort", ref sProxyPort);

                // Returns true only when both ProxyName and ProxyPort in the Proxy section are
                // non-empty; a read error gives false.
                if (sProxyIP != "" && sProxyPort != "")
                    return true;
                else
                    return false;

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Pulls quota figures from the output text by substring search, not an XML parser. The
        /// get-quota reply must contain SUCCESS, and the from-file reply must contain both
        /// quota_used and files_count, each after the first character; otherwise nothing changes. A
        /// malformed value throws into the catch, which only traces it.
        /// </summary>
        private void XMLParsing(GarviNix.Utility.Util objUtil, string str, ref AttributeDetails attribs, bool bQuotafrom)
        {
            string sUsedQuota = "";
            try
            {
                if (!bQuotafrom)
                {
                    if (str.IndexOf("SUCCESS") > 0)
                    {
                        bQuotaSuccess = true;
                        int pos = 0;
                        // Example: for totalquota="1000", pos moves past the opening quote, endpos
                        // finds the closing one, and Substring yields 1000. A missing closing
                        // quote makes endpos -1 and Substring throws.
                        pos = str.IndexOf("totalquota=\"");
                        if (pos >= 0)
                        {
                            pos = pos + "totalquota=\"".Length;
                            int endpos = str.IndexOf("\"", pos);
                            string sTotalQuota = str.Substring(pos, endpos - pos);
                            if (sTotalQuota != "")
                            {
                                attribs.fTotalQuota = sTotalQuota;
                            }
                        }

                        pos = 0;
                        pos = str.IndexOf("usedquota=\"");
                        if (pos >= 0)
                        {
                            pos = pos + "usedquota=\"".Length;
                            int endpos = str.IndexOf("\"", pos);
                            string sQuota = str.Substring(pos, endpos - pos);
                            if (sQuota != "")
                            {
                                attribs.fUsedQuota = sQuota;
                            }
                        }
                        //EVSUSEDQUOTA - Used Quota value from getquota-fromfile utility
                        objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "EVSUSEDQUOTA", ref sUsedQuota);
                        // A non-empty, non-zero EVSUSEDQUOTA from the user's INI replaces the
                        // parsed used value before it is stored.
                        if (sUsedQuota != "" && sUsedQuota != "0")
                        {
                            attribs.fUsedQuota = sUsedQuota;
                        }
                        WriteQuotaToINI(attribs.fUsedQuota);
                    }
                }
                else
                {
                    if (str.IndexOf("quota_used") > 0 && str.IndexOf("files_count") > 0)
                    {
                        bQuotaSuccess = true;
                        int pos = 0;
                        pos = str.IndexOf("quota_used=\"");
                        if (pos >= 0)
                        {
                            pos = pos + "quota_used=\"".Length;
                            int endpos = str.IndexOf("\"", pos);
                            string sQuota = str.Substring(pos, endpos - pos);
                            // Keeps the text before the last space and trims it, so "512 x"
                            // becomes 512; a value with no space makes LastIndexOf return -1, and
                            // Substring throws.
                            sQuota = sQuota.Substring(0, sQuota.LastIndexOf(" "));
                            sQuota = sQuota.Trim();
                            if (sQuota != "")
                            {
                                attribs.fUsedQuota = sQuota;
                            }
                        }
                        string sTotalQuota = "";
                        // The from-file reply carries no total, so it comes from TQUOTA in the
                        // user's INI.
                        objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref sTotalQuota);
                        //EVSUSEDQUOTA - Used Quota value from getquota-fromfile utility
                        objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "EVSUSEDQUOTA", ref sUsedQuota);
                        // Called before the EVSUSEDQUOTA override below, so the INI receives the
                        // parsed value while attribs may end up with the override, unlike in the
                        // get-quota branch.
                        WriteQuotaToINI(attribs.fUsedQuota);
                        if (sTotalQuota != "")
                        {
                            attribs.fTotalQuota = sTotalQuota;
                        }

                        if (sUsedQuota != "" && sUsedQuota != "0")
                        {
                            attribs.fUsedQuota = sUsedQuota;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("XMLParsing (Tray): " + ex.Message);
            }
        }

        /// <summary>
        /// Fills quota figures only from values already in the user's INI, without an EVS call. If
        /// used or total is missing, it sets strResourceValue instead.
        /// </summary>
        private void QuatoFromFile()
        {
            string sUsedQuota = "";
            string sTotalQuota = "";
            string sQuotaDisplay = "";
            AttributeDetails attribs = new AttributeDetails();
            try
            {
                objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref sTotalQuota);
                //QUOTALIMIT - Proper Quota size from getquotasize utility
                objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", ref sQuotaDisplay);
                //USPACEBYTES - Used Quota size from getquotasize utility
                objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", ref sUsedQuota);

                if (sUsedQuota != "" && sTotalQuota != "")
                {
                    attribs.fTotalQuota = sTotalQuota;
                    attribs.fUsedQuota = sUsedQuota;
                }
                else
                {
                    // IsRsyncUser needs sPassword, which only cont_GetQuota fills.
                    if (IsRsyncUser())
                    {
                        // With no stored total, strResourceValue is left unchanged.
                        if (!string.IsNullOrEmpty(sTotalQuota))
                        {
                            strResourceValue = UserControls.Utility.LocalizationUtility.GetLocalizationString("MSG_OF");

                            strResourceValue = string.IsNullOrEmpty(strResourceValue) ? " of " : strResourceValue;
                        }
                    }
                    else
                    {
                        strResourceValue = UserControls.Utility.LocalizationUtility.GetLocalizationString("MSG_CALC_QUOTA");
                        strResourceValue = string.IsNullOrEmpty(strResourceValue) ? "Click to calculate used quota" : strResourceValue;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("QuatoFromFile (Tray): " + ex.Message);
            }
        }

        /// <summary>
        /// Stores the raw value under USPACEBYTES, then writes UsedSpace and TotalSpace as the used
        /// value and TQUOTA, each divided by 1024 twice with integer division; for example, 1572864
        /// gives 1 and 5368709120 gives 5120.
        /// </summary>
        private void WriteQuotaToINI(string usedQuota)
        {
            string sTotalQuota = "";
            try
            {
                objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", usedQuota);

                // If this conversion fails, USPACEBYTES is already written, but neither UsedSpace
                // nor TotalSpace is updated.
                long lUsedQuota = long.Parse(Util.ConvertToType("int64", usedQuota));

                if (lUsedQuota != 0)
                {
                    lUsedQuota = lUsedQuota / 1024 / 1024;
                }

                objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "UsedSpace", lUsedQuota.ToString());

                objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref sTotalQuota);

                // A TQUOTA that fails to parse leaves UsedSpace updated and TotalSpace unchanged.
                long lTotalQuota = long.Parse(Util.ConvertToType("int64", sTotalQuota));

                if (lTotalQuota != 0)
                {
                    lTotalQuota = lTotalQuota / 1024 / 1024;
                }
                objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\" + sUserName, IBWINSERVERINI, ELMERAIDRIVE, "TotalSpace", lTotalQuota.ToString());
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("WriteQuotaToINI (Tray): " + ex.Message);
            }
        }
        /// <summary>
        /// Returns the minutes since the stored stamp, with the current time cut to whole seconds.
        /// A missing stamp, or one with too few parts, is replaced by the current time and 0 is
        /// returned; a parse or date error returns 0 without writing.
        /// </summary>
        public double GetQutoafromTimeDifferent(string sUserName, GarviNix.Utility.Util objUtil)
        {
            try
            {
                string strRead = "";
                objUtil.ReadUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, sUserName + "_QuotaFrom", ref strRead);
                TimeSpan objDiff;
                if (strRead != "")
                {
                    // Parts are month, day, year, hour, minute and second, so index 2 is the year
                    // and indexes 0 and 1 are the month and day.
                    string[] strValue = strRead.Split("/".ToCharArray());
                    if (strValue.Length >= 5)
                    {
                        DateTime oldTime = new DateTime(int.Parse(Util.ConvertToType("Int32", strValue[2])), int.Parse(Util.ConvertToType("Int32", strValue[0])), int.Parse(Util.ConvertToType("Int32", strValue[1])), int.Parse(Util.ConvertToType("Int32", strValue[3])), int.Parse(Util.ConvertToType("Int32", strValue[4])), int.Parse(Util.ConvertToType("Int32", strValue[5])));
                        // Example: a stamp for 10:00:00 read at 10:07:30 gives 7.5.
                        objDiff = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second) - oldTime;
                        return objDiff.TotalMinutes;
                    }
                    else
                    {
                        objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, sUserName + "_QuotaFrom", DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);
                        return 0;
                    }
                }
                else
                {
                    objUtil.WriteUserProfile(sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, sUserName + "_QuotaFrom", DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);
                    return 0;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("GetQutoafromTimeDifferent (Tray): " + ex.Message);
                return 0;
            }
        }
        public void RSyncQuotaDisplay(string method, string usedQuota)
        {
        }
    }
}
