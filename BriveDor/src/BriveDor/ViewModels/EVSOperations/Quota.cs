/*
 * Fetches the signed-in user's storage quota by running a quota operation through ExecuteThread,
 * reading its output file and turning used and total byte counts into a display string and a
 * percentage. GetQuota chooses between the "getquotasize" and "getquotasizefrom" operations using
 * the minutes since a timestamp kept in a profile entry, fills a GlobalOperation with credentials
 * and working-file paths, and awaits the run. XMLParsing pulls the values out of the output,
 * caches them in per-user profile keys and passes them to CalculateandDisplayQuota and
 * WriteQuotaToINI. When the output has no recognised markers, QuatoFromFile builds the text from
 * the cached keys. The bQuotaSuccess flag set during parsing and the public QuotaPercentage field
 * written during calculation are state shared across calls on one instance.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Client;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using GarviNix.Utility;
using Client.ClientEVSOperations;
using Client.Utility;
using System.Diagnostics;
using GarviNix.AppResource;
using Application = Client.Constants.ApplicationType;

namespace BriveDor.ViewModels.EVSOperations
{
    public class Quota
    {
        private String IBCOMMON = "IBCOMMON";
        /// <summary>
        /// These resource strings are passed as the second and third arguments of every profile
        /// read and write below, together with a folder built from the app or log path and a key.
        /// </summary>
        private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = String.Empty;
        /// <summary>
        /// Holds the last computed percentage as text, for example "50%"; it stays empty until
        /// CalculateandDisplayQuota has run at least once.
        /// </summary>
        public string QuotaPercentage = string.Empty;
        /// <summary>
        /// Set to true by XMLParsing when the output carries the success markers;
        /// CalculateandDisplayQuota requires it before it raises the quota-upgrade prompt.
        /// </summary>
        private bool bQuotaSuccess;
        GarviNix.Utility.Util objUtil;
        /// <summary>
        /// Scratch holder for localized strings that are read and then replaced by a fallback when
        /// the resource is empty.
        /// </summary>
        private string strResourceValue = String.Empty;
        public Quota()
        {
            IBCOMMON = "IBCOMMON";
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            // The utility object is built once from CurrentUserData, so its paths and profile name
            // are fixed at construction time.
            objUtil = new GarviNix.Utility.Util(CurrentUserData.AppPath, CurrentUserData.ExePath, CurrentUserData.ProfileName);
        }

        /// <summary>
        /// Returns the formatted quota text. It returns empty when the run fails or the output is
        /// empty, and "Refresh Quota" when the error matches the localized encryption-verification
        /// message. Exceptions are logged and swallowed, so the result is then empty.
        /// </summary>
        public async Task<string> GetQuota(bool quotafromfile)
        {
            string quota = string.Empty;
            try
            {
                GarviNix.Utility.GlobalType.SearchMethods strucSearch = new GarviNix.Utility.GlobalType.SearchMethods();
                GarviNix.Utility.GlobalType.RenameDetail strucRename = new GarviNix.Utility.GlobalType.RenameDetail();
                Parser clientParser = new Parser();
                ExecuteThread m_threadExecute = new ExecuteThread();
                GlobalOperation m_GlobalOp = new GlobalOperation();
                m_GlobalOp.sUsername = CurrentUserData.Username;
                m_GlobalOp.sPassword = CurrentUserData.Password;
                m_GlobalOp.sPvtKey = CurrentUserData.PrivateKey;
                m_GlobalOp.sAppPath = CurrentUserData.AppPath;
                m_GlobalOp.sEXEPath = CurrentUserData.ExePath;
                // With quotafromfile false the plain size query always runs and no timestamp is
                // consulted.
                if (!quotafromfile)
                    m_GlobalOp.OpType = "getquotasize";
                else
                {
                    // GetQuotafromTimeDifferent returns minutes since the stored stamp, or 0 when
                    // no usable stamp existed or reading failed. Example: a stamp 7 minutes old
                    // gives 7 and the from-file query runs with a fresh stamp; a stamp 3 minutes
                    // old gives 3 and the plain query runs instead.
                    double quotafrom = -1;
                    quotafrom = GetQuotafromTimeDifferent(m_GlobalOp.sUsername, objUtil, m_GlobalOp);
                    if (quotafrom >= 5 || quotafrom == 0)
                    {
                        m_GlobalOp.OpType = "getquotasizefrom";
                        objUtil.Write_UITrace("--quota-fromfile will be executed");
                        // Stamp layout is month/day/year/hour/minute/second; only month, day and
                        // year are zero-padded, and GetQuotafromTimeDifferent reads the parts back
                        // by position in this order.
                        objUtil.WriteUserProfile(m_GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, m_GlobalOp.sUsername + "_QuotaFrom", DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour.ToString() + "/" + DateTime.Now.Minute.ToString() + "/" + DateTime.Now.Second.ToString());
                    }
                    else
                    {
                        // Resetting the flag makes XMLParsing expect the plain response form,
                        // which matches the operation actually chosen here.
                        quotafromfile = false;
                        m_GlobalOp.OpType = "getquotasize";
                        objUtil.Write_UITrace("--get-quota will be executed");
                    }
                }
                string sLocation = null;
                // Each working-file path comes back through the ref argument; sLocation is cleared
                // before every later call so one result does not carry into the next.
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "Quota_Args", ".txt", ref sLocation);
                m_GlobalOp.sArgsFile = sLocation;
                m_GlobalOp.nTotRetryCount = 4;
                m_GlobalOp.pWinProcess = Process.GetCurrentProcess();
                sLocation = string.Empty;
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "GetQuota_term_" + GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sAppPath), ".txt", ref sLocation);
                m_GlobalOp.sTerminateFile = sLocation;
                // sLocalTemp is relative; the output file is later read from the app path joined
                // with this folder.
                m_GlobalOp.sLocalTemp = GarviNix.Utility.Util.CurrentUser(m_GlobalOp.sAppPath) + "\\" + "IDTEMP";
                sLocation = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "OutputFile_GetQuota", ".txt", ref sLocation);
                m_GlobalOp.sOutputLog = sLocation;
                sLocation = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "ErrorFile_GetQuota", ".txt", ref sLocation);
                m_GlobalOp.sErrorLog = sLocation;
                objUtil.Write_UITrace("Sent Quota Request to Thread");
                // Task.Run moves the thread interface call off the caller's context, and the await
                // resumes with its TaskResults.
                TaskResults results = await Task.Run(() => m_threadExecute.ThreadInterfaceAsync(m_GlobalOp, strucSearch, strucRename, false));
                // The run counts as good only when it executed and reported no error text at all.
                if (results.isExecuted && String.IsNullOrEmpty(results.errors))
                {

                    objUtil.Write_UITrace("Got Quota Result from thread successfully without errors");
                    string strFetchedRecords = "";
                    AttributeDetails sAttribs = new AttributeDetails();
                    // The output file name comes from sOutData on the same ExecuteThread, so it is
                    // only valid after the awaited run; a failed read or empty content leaves
                    // quota empty.
                    if (objUtil.ReadUTF8file(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp + "\\", m_threadExecute.sOutData, ref strFetchedRecords, 0))
                    {
                        if (strFetchedRecords != "")
                        {
                            quota = XMLParsing(m_GlobalOp, objUtil, strFetchedRecords, ref sAttribs, quotafromfile);
                            objUtil.Write_UITrace("GetQuota Parsing output: " + quota);
                        }
                    }
                    // After a good run both PTRY entries for the user are reset, to "0" and to an
                    // empty string.
                    objUtil.WriteUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRY_" + m_GlobalOp.sUsername, "0");
                    objUtil.WriteUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRYTIME_" + m_GlobalOp.sUsername, "");
                }
                else if (results.errors.ToLowerInvariant() == IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                {
                    // The error text is lowercased before comparison with the localized message,
                    // so the match ignores case only on the response side. Setting the flag lets
                    // the view model react, and the sentinel string replaces a quota value.
                    ViewModelService.Instance.IsPrivateKeyAuthenticationFailed = true;
                    return "Refresh Quota";
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Quota.GetQuota" + ex.Message);
            }
            return quota;
        }

               
        /// <summary>
        /// Handles two response forms. With bQuotafrom false it needs "SUCCESS" and reads the
        /// totalquota and usedquota attributes. With bQuotafrom true it needs quota_used and
        /// files_count and takes the total from the cached TQUOTA key. Any other text falls back to
        /// QuatoFromFile. Errors are logged and yield an empty string.
        /// </summary>
        private string XMLParsing(GlobalOperation m_GlobalOp, GarviNix.Utility.Util objUtil, string str, ref AttributeDetails attribs, bool bQuotafrom)
        {
            string sValue = "";
            string sFileQuota = string.Empty;
            try
            {
                if (!bQuotafrom)
                {
                    // IndexOf greater than 0 means a marker at the very start of the text is not
                    // accepted.
                    if (str.IndexOf("SUCCESS") > 0)
                    {
                        bQuotaSuccess = true;
                        // Attribute extraction: find the opening text, skip its length and read up
                        // to the next quote. For totalquota="1073741824" this yields 1073741824. A
                        // missing closing quote makes Substring throw, and the outer catch then
                        // returns empty.
                        int nStart = str.IndexOf("totalquota=\"");
                        if (nStart >= 0)
                        {
                            nStart += ("totalquota=\"").Length;
                            int nEnd = str.IndexOf("\"", nStart);
                            String sValue1 = str.Substring(nStart, nEnd - nStart);
                            if (sValue1 != "")
                            {
                                attribs.FileTotalQuota = sValue1;
                            }
                        }
                        nStart = 0;
                        nStart = str.IndexOf("usedquota=\"");
                        if (nStart >= 0)
                        {
                            nStart += ("usedquota=\"").Length;
                            int nEnd = str.IndexOf("\"", nStart);
                            String sValue1 = str.Substring(nStart, nEnd - nStart);
                            if (sValue1 != "")
                            {
                                attribs.FileUsedQuota = sValue1;
                            }
                        }

                        // A used value from the server is cached under both EVSUSEDQUOTA and
                        // USPACEBYTES. Without one, the cached EVSUSEDQUOTA is used unless it is
                        // empty or "0".
                        if (!string.IsNullOrEmpty(attribs.FileUsedQuota))
                        {
                            objUtil.WriteUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\" + m_GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "EVSUSEDQUOTA", attribs.FileUsedQuota);
                            objUtil.WriteUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\" + m_GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", attribs.FileUsedQuota);
                        }
                        else
                        {
                            objUtil.ReadUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\" + m_GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "EVSUSEDQUOTA", ref sValue);
                            if (sValue != "" && sValue != "0")
                            {
                                attribs.FileUsedQuota = sValue;
                            }
                        }
                        // The display text is built before the byte values are written.
                        // WriteQuotaToINI reads the total from the TQUOTA key, not from the
                        // totalquota value parsed here.
                        sFileQuota = CalculateandDisplayQuota(attribs, objUtil, m_GlobalOp);
                        WriteQuotaToINI(attribs.FileUsedQuota, objUtil, m_GlobalOp);
                    }
                    else
                    {
                        sFileQuota = QuatoFromFile(objUtil, m_GlobalOp);
                    }
                }
                else if (str.IndexOf("quota_used") > 0 && str.IndexOf("files_count") > 0)
                {
                    // In this form the marker checks also need a position above 0, so text that
                    // starts with quota_used is not accepted.
                    bQuotaSuccess = true;
                    int nStart = str.IndexOf("quota_used=\"");
                    if (nStart >= 0)
                    {
                        nStart += ("quota_used=\"").Length;
                        int nEnd = str.IndexOf("\"", nStart);
                        string sValue1 = str.Substring(nStart, nEnd - nStart);
                        // Example: a quota_used value of "52428800 17" is cut at the last space to
                        // "52428800". A value with no space makes Substring throw, which the outer
                        // catch logs, and the result is empty.
                        sValue1 = sValue1.Substring(0, sValue1.LastIndexOf(" "));//This is to remove 'files_count' value which is appended to 'quota_used' by server.
                        sValue1 = sValue1.Trim();
                        if (sValue1 != "")
                        {
                            attribs.FileUsedQuota = sValue1;
                        }
                    }
                    string sTotalQuota = "";
                    // This form carries no total, so the cached TQUOTA value stands in for it when
                    // present.
                    objUtil.ReadUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\" + m_GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref sTotalQuota);
                    if (sTotalQuota != "")
                    {
                        attribs.FileTotalQuota = sTotalQuota;
                    }
                    if (!string.IsNullOrEmpty(attribs.FileUsedQuota))
                    {
                        objUtil.WriteUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\" + m_GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "EVSUSEDQUOTA", attribs.FileUsedQuota);
                        objUtil.WriteUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\" + m_GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", attribs.FileUsedQuota);
                    }
                    else
                    {
                        objUtil.ReadUserProfile(m_GlobalOp.sLogPath + IBCOMMON + "\\" + m_GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "EVSUSEDQUOTA", ref sValue);
                        if (sValue != "" && sValue != "0")
                        {
                            attribs.FileUsedQuota = sValue;
                        }
                    }
                    sFileQuota = CalculateandDisplayQuota(attribs, objUtil, m_GlobalOp);
                    WriteQuotaToINI(attribs.FileUsedQuota, objUtil, m_GlobalOp);
                }
                else
                {
                    sFileQuota = QuatoFromFile(objUtil, m_GlobalOp);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Quota.XMLParsing" + ex.Message);
            }
            return sFileQuota;
        }

        /// <summary>
        /// Stores raw used bytes under USPACEBYTES, then used and total in whole megabytes under
        /// UsedSpace and TotalSpace. Integer division truncates: 5242880 bytes gives 5, and 1048575
        /// gives 0. A parse failure skips every write after it.
        /// </summary>
        private void WriteQuotaToINI(string usedQuota, GarviNix.Utility.Util ObjUtil, GlobalOperation GlobalOp)
        {
            string sVal = "";
            try
            {
                ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", usedQuota);
                Int64 usedSpace;
                // ConvertToType prepares the text before Int64.Parse, which throws on anything it
                // cannot read.
                usedSpace = Int64.Parse(GarviNix.Utility.Util.ConvertToType("int64", usedQuota));
                if (usedSpace != 0)
                    usedSpace = ((usedSpace / 1024) / 1024);
                ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "UsedSpace", usedSpace.ToString());
                // The total comes from the TQUOTA key, so TotalSpace follows whatever total was
                // last cached there.
                ObjUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref sVal);
                Int64 totalSpace = Int64.Parse(GarviNix.Utility.Util.ConvertToType("int64", sVal));
                if (totalSpace != 0)
                    totalSpace = ((totalSpace / 1024) / 1024);
                ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "TotalSpace", totalSpace.ToString());
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Quota.WriteQuotaToINI: " + ex.Message);
            }
        }

        /// <summary>
        /// Builds the display from cached keys when the response was not usable. When both TQUOTA
        /// and USPACEBYTES are present it reuses CalculateandDisplayQuota, with its percentage and
        /// QUOTALIMIT side effects. Otherwise rsync users with a total see "0 KB of &lt;total&gt;",
        /// other users see a prompt to calculate, and rsync users without a total get an empty
        /// string.
        /// </summary>
        private string QuatoFromFile(GarviNix.Utility.Util objUtil, GlobalOperation GlobalOp)
        {
            string QuotaLimit = "";
            string sUsedQuota = "";
            string sFilQuota = "";
            string sValue = string.Empty;
            AttributeDetails sAttribs = new AttributeDetails();
            try
            {
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "TQUOTA", ref sFilQuota);
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", ref QuotaLimit);
                objUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "USPACEBYTES", ref sUsedQuota);

                if (sUsedQuota != "" && sFilQuota != "")
                {
                    sAttribs.FileTotalQuota = sFilQuota;
                    sAttribs.FileUsedQuota = sUsedQuota;
                    sValue = CalculateandDisplayQuota(sAttribs, objUtil, GlobalOp);
                }
                else
                {
                    if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                    {
                        if (!String.IsNullOrEmpty(sFilQuota))
                        {
                            strResourceValue = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_OF");
                            // An empty localized string falls back to the literal " of ", which
                            // keeps the separator spaces.
                            strResourceValue = String.IsNullOrEmpty(strResourceValue) ? " of " : strResourceValue;
                            sValue = "0 KB" + strResourceValue + FormatSize(sFilQuota);
                        }
                    }
                    else
                    {
                        strResourceValue = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_CALC_QUOTA");
                        strResourceValue = String.IsNullOrEmpty(strResourceValue) ? "Click to calculate used quota" : strResourceValue;
                        sValue = strResourceValue;
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Quota.QuatoFromFile: " + ex.Message);
            }
            return sValue;
        }

        /// <summary>
        /// Computes the percentage and display text from used and total byte strings, sets
        /// QUOTALIMIT in the profile and may request the upgrade prompt. QuotaPercentage is written
        /// even after an exception, with whatever percentage was reached.
        /// </summary>
        private string CalculateandDisplayQuota(AttributeDetails sAttribs, GarviNix.Utility.Util ObjUtil, GlobalOperation GlobalOp)
        {
            string ifd = "", fq = "", szQuota = "", sQuota = "";
            int nPercentage = 0;
            string sValue = string.Empty;
            try
            {
                double ifsq, fsq;
                ifd = sAttribs.FileTotalQuota;
                fq = sAttribs.FileUsedQuota;
                // sValue holds the SUBACC entry. The display branches compare it with "true"
                // exactly, while the QUOTALIMIT checks ignore case.
                ObjUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref sValue);
                // An empty or "0" value on either side skips the division entirely, which avoids
                // dividing by zero and leaves the percentage at 0.
                if (fq != "" && fq != "0" && ifd != "" && ifd != "0")
                {
                    ifsq = System.Convert.ToDouble(fq);
                    fsq = System.Convert.ToDouble(ifd);
                    // The cast truncates: 536870912 used of 1073741824 gives 50, and 999 of 1000
                    // gives 99. Usage above the total yields values over 100.
                    nPercentage = (int)(ifsq / fsq * 100);
                    if (!ObjUtil.CheckforMobileOnlyAcc(GlobalOp.sUsername))
                    {
                        double ifs;
                        ifs = System.Convert.ToDouble(fq);
                        // With SUBACC "true", rsync users see used of total, other users see only
                        // the used size, and a non-positive used value gives an empty string.
                        if (sValue == "true")
                        {
                            if (ifs > 0)
                            {
                                if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                                {
                                    sQuota = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_SPACE_USED") +
                                    FormatSize(fq) + " " + IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_OF")+ " " + FormatSize(ifd);
                                }
                                else
                                {
                                    sQuota = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_SPACE_USED") +
                                    FormatSize(fq);
                                }
                            }
                            else
                                sQuota = "";
                        }
                        else
                        {
                            if (ifs > 0)
                            {
                                strResourceValue = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_OF_USED");
                                strResourceValue = String.IsNullOrEmpty(strResourceValue) ? MKeys.MSG_OF_USED : strResourceValue;
                                // The format string receives the formatted used size as its first
                                // argument and the total as its second; MKeys supplies the pattern
                                // when the resource is empty.
                                sQuota = string.Format(strResourceValue, FormatSize(fq), FormatSize(ifd));
                            }
                            else
                            {
                                // A non-positive used value shows only the total quota.
                                sQuota = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_QUOTA") + FormatSize(ifd);
                            }
                        }
                    }
                    else
                    {
                        // Mobile-only accounts are shown used space alone, with no total.
                        strResourceValue = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_USED_SPACE");
                        strResourceValue = String.IsNullOrEmpty(strResourceValue) ? MKeys.MSG_USED_SPACE : strResourceValue;
                        sQuota = strResourceValue + FormatSize(fq);
                    }
                }
                else
                {
                    // Without usable numbers, SUBACC "true" yields a single space, other accounts
                    // show the total, and mobile-only accounts show "0 KB".
                    nPercentage = 0;
                    if (!ObjUtil.CheckforMobileOnlyAcc(GlobalOp.sUsername))
                    {
                        if (sValue == "true")
                            sQuota = " ";
                        else
                        {
                            sQuota = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("LBL_QUOTA") + FormatSize(ifd);
                        }
                    }
                    else
                    {
                        strResourceValue = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizationString("MSG_USED_SPACE");
                        strResourceValue = String.IsNullOrEmpty(strResourceValue) ? MKeys.MSG_USED_SPACE : strResourceValue;
                        sQuota = strResourceValue + "0 KB";
                    }
                }

                string sPlan = "";

                // PLAN is read from the profile and compared after trimming and lowercasing, so
                // "Unpaid" matches in any case.
                ObjUtil.ReadUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sPlan);
                // QUOTALIMIT is set to 1 only for an Unpaid plan, outside BriveDor360, and when
                // SUBACC is not "true"; in every other case it is reset to 0.
                if (nPercentage >= 100)
                {
                    if (sPlan.Trim().ToLower() == "Unpaid".ToLower() && UserDetails.IDRIVEAPPLICATION != Application.BriveDor360 && sValue.ToLower() != "true")
                    {
                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", "1");
                    }
                    else
                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", "0");
                }
                else
                    ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", "0");

                // This second pass writes the same QUOTALIMIT value again. It only adds the
                // upgrade prompt, which needs a successful parse on this instance, the exceed flag
                // raised elsewhere and a percentage of at least 100.
                if (bQuotaSuccess && ViewModelService.Instance.bShowQuotaExceed)
                {
                    if (nPercentage >= 100)
                    {
                        if (sPlan.Trim().ToLower() == "Unpaid".ToLower() && UserDetails.IDRIVEAPPLICATION != Application.BriveDor360 && sValue.ToLower() != "true")
                        {
                            ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", "1");
                        }
                        else
                            ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", "0");
                        ViewModelService.Instance.ShowQuotaUpgradeConfirmation = true;
                    }
                    else
                        ObjUtil.WriteUserProfile(GlobalOp.sLogPath + IBCOMMON + "\\" + GlobalOp.sUsername, IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", "0");
                }
                // The exceed flag is cleared on every calculation, so each raising of it leads to
                // at most one prompt.
                ViewModelService.Instance.bShowQuotaExceed = false;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Quota.CalculateandDisplayQuota: " + ex.Message);
            }
            // Set outside the try so the field is refreshed even when formatting failed; for
            // example 50 becomes "50%".
            QuotaPercentage = nPercentage + "%";
            return sQuota;
        }

        /// <summary>
        /// Returns minutes elapsed since the stored stamp for this user, for example 7.5 for a
        /// stamp 7 minutes 30 seconds old. A missing entry or one with fewer than five parts gets a
        /// new stamp and returns 0. A stamp in the future gives a negative value, which GetQuota
        /// treats like a recent one. Any exception returns 0 without writing.
        /// </summary>
        public double GetQuotafromTimeDifferent(string sUserName, GarviNix.Utility.Util objUtil, GlobalOperation GlobalOp)
        {
            try
            {
                string ssVal = "";
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, sUserName + "_QuotaFrom", ref ssVal);
                if (ssVal != "")
                {
                    string[] sSplit = ssVal.Split("/".ToCharArray());
                    if (sSplit.Length >= 5)
                    {
                        // Parts map by position: index 2 is the year, 0 the month, 1 the day, then
                        // hour, minute and second at indexes 3 to 5.
                        DateTime dd = new DateTime(int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sSplit[2])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sSplit[0])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sSplit[1])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sSplit[3])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sSplit[4])), int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sSplit[5])));
                        // The current time is rebuilt at whole-second precision so it lines up
                        // with the stored stamp.
                        DateTime dd1 = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                        TimeSpan ts = new TimeSpan();
                        ts = dd1 - dd;
                        return (ts.TotalMinutes);
                    }
                    else
                    {
                        objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, sUserName + "_QuotaFrom", DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour.ToString() + "/" + DateTime.Now.Minute.ToString() + "/" + DateTime.Now.Second.ToString());
                        return (0);
                    }
                }
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, sUserName + "_QuotaFrom", DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour.ToString() + "/" + DateTime.Now.Minute.ToString() + "/" + DateTime.Now.Second.ToString());
                return (0);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Quota.GetQuotafromTimeDifferent: " + ex.Message);
                return (0);
            }
        }

        /// <summary>
        /// Converts a byte-count string to Int64 and formats it with the utility's FormatSize.
        /// Empty or non-numeric input is logged and returns "0".
        /// </summary>
        public string FormatSize(string bytes)
        {
            try
            {
                GlobalOperation Gbl = new GlobalOperation();
                return GarviNix.Utility.Util.FormatSize(Int64.Parse(GarviNix.Utility.Util.ConvertToType("int64", bytes))).ToString();
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Quota.FormatSize: " + ex.Message);
                return "0";
            }
        }

    }
}
