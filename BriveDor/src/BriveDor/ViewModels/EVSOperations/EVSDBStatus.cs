/*
 * Runs a "getdbtype" operation through ExecuteThread, reads the result file it leaves in the
 * user's IDTEMP folder and records the derived flags in INI-style user profiles. UpdateDBStatus
 * and UpdateFastRestoreStatus set up the same GlobalOperation: file names from
 * VerifyAndReassignFileName, a retry count, the current process and a temp folder. UpdateDBStatus
 * turns the output into "new db" and compression flags. UpdateFastRestoreStatus keeps the last
 * meaningful output line and checks it against a stored size threshold. Both pass the shared
 * sVerificationCheck by ref to ThreadInterface, read it when the call returns false, and log
 * exceptions instead of throwing them.
 */
using GarviNix.Utility;
using UserControls.Utility;
using System;
using System.IO;

namespace BriveDor.ViewModels.EVSOperations
{
    public class EVSDBStatus
    {
        private delegate void changeLabel();
        private delegate void valueDelegate();
        /// <summary>
        /// Built once in the constructor and used for every file-name lookup, profile read or
        /// write, and trace in this class.
        /// </summary>
        private GarviNix.Utility.Util objUtil;
        string strResourceValue = "";
        /// <summary>
        /// Shared by both update methods; ThreadInterface receives it by ref, and it is examined
        /// only when that call returns false.
        /// </summary>
        private string sVerificationCheck = "";
        /// <summary>
        /// Profile folder and file names, looked up from the resource dictionary in the constructor
        /// and used for every profile path below.
        /// </summary>
        string IBWINSERVERINI = ""; string IBWINIDRIVEINI = ""; string ELMERAIDRIVE = ""; string IBCOMMON = "";
        /// <summary>
        /// Resolves the profile names first, then builds Util from the log path, the exe path and
        /// the current profile name with special characters stripped.
        /// </summary>
        public EVSDBStatus()
        {
            IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");
            Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();
            objUtil = new GarviNix.Utility.Util(m_GlobalOp.sLogPath, m_GlobalOp.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));
        }
        public void UpdateDBStatus()
        {
            try
            {
                // Cleared before anything else, so any failure or empty output below leaves the
                // static flag false.
                Client.Utility.UserDetails.IsOptimizedDB = false;
                GarviNix.Utility.GlobalType.SearchMethods searchMethods = new GarviNix.Utility.GlobalType.SearchMethods();
                GarviNix.Utility.GlobalType.RenameDetail renameDetail = new GarviNix.Utility.GlobalType.RenameDetail();
                Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();
                Client.Utility.Parser objParse = new Client.Utility.Parser();
                Client.ClientEVSOperations.ExecuteThread m_ExecThread = new Client.ClientEVSOperations.ExecuteThread();
                m_GlobalOp.OpType = "getdbtype";
                string sArgsFile = "";
                // VerifyAndReassignFileName fills sArgsFile by ref, which is why the local is
                // reset to "" before each later lookup.
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "DBType_Args", ".txt", ref sArgsFile);
                m_GlobalOp.sArgsFile = sArgsFile;

                m_GlobalOp.nTotRetryCount = 4;// set to less no of retry count
                m_GlobalOp.pWinProcess = System.Diagnostics.Process.GetCurrentProcess();
                sArgsFile = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, ("DBType_term_" + Util.CurrentUser(m_GlobalOp.sAppPath)), ".txt", ref sArgsFile);
                m_GlobalOp.sTerminateFile = sArgsFile;

                // Relative to sAppPath; the output file is later read from sAppPath\sLocalTemp\
                // plus ExecuteThread.sOutData.
                m_GlobalOp.sLocalTemp = Util.CurrentUser(m_GlobalOp.sAppPath) + "\\IDTEMP";

                sArgsFile = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "OutputFile_DBType", ".txt", ref sArgsFile);
                m_GlobalOp.sOutputLog = sArgsFile;
                sArgsFile = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "ErrorFile_DBType", ".txt", ref sArgsFile);
                m_GlobalOp.sErrorLog = sArgsFile;

                Write_UITrace("EVSDBStatus.UpdateDBStatus: ");
                if (m_ExecThread.ThreadInterface(m_GlobalOp, searchMethods, renameDetail, ref sVerificationCheck, false, null))
                {
                    string strPwd = "";
                    Client.Utility.AttributeDetails attribs = new Client.Utility.AttributeDetails();
                    // The whole output text lands in strPwd; an unreadable or empty file skips
                    // every profile write.
                    if (objUtil.ReadUTF8file((m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp + "\\"), m_ExecThread.sOutData, ref strPwd, 0))
                    {
                        if (!string.IsNullOrEmpty(strPwd))
                        {
                            bool isNewDB = IsNewDB(m_GlobalOp, objUtil, strPwd, ref attribs);
                            Client.Utility.UserDetails.IsOptimizedDB = isNewDB;

                            // Needs the exact attribute text n_acc="1"; any other spacing or value
                            // counts as disabled and writes "0".
                            bool isCompressionEnabled = strPwd.Contains("n_acc=\"1\"") ? true : false;

                            // Written to the per-user folder under the local path, IBCOMMON and
                            // the user name.
                            objUtil.WriteUserProfile((Util.GetLocalPath() + IBCOMMON + "\\" + m_GlobalOp.sUsername + "\\"), IBWINSERVERINI, ELMERAIDRIVE, "IsCompressionEnabled", (isCompressionEnabled) ? "1" : "0");

                            // On a dedup server the static IsOptimizedDB flag is still set above,
                            // but the profile value is left as it was.
                            if (!GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                            {
                                objUtil.WriteUserProfile((Util.GetLocalPath() + IBCOMMON + "\\" + m_GlobalOp.sUsername + "\\"), IBWINSERVERINI, ELMERAIDRIVE, "IsOptimizedDB", ((isNewDB) ? "1" : "0"));
                            }
                        }
                    }
                }
                else
                {
                    if (sVerificationCheck != "")
                    {
                        Write_UITrace(sVerificationCheck);
                        // The lower-cased message is compared with the localized
                        // encryption-verification failure text; on a match a Logout instance
                        // raises the private key view.
                        if (sVerificationCheck.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                        {
                            BriveDor.ViewModels.LoginProcess.Logout Logout = new BriveDor.ViewModels.LoginProcess.Logout();
                            Logout.RaiseShowPvtKeyView();
                        }
                        strResourceValue = LocalizationUtility.GetLocalizationString("MSG_CALC_QUOTA");
                        // Falls back to fixed English text when the localization lookup returns
                        // null or empty.
                        strResourceValue = String.IsNullOrEmpty(strResourceValue) ? "Click to calculate used quota" : strResourceValue;
                    }
                }
            }
            catch (Exception ex)
            {
                Write_UITrace("Error in EVSDBStatus.UpdateDBStatus: " + ex.Message);
            }
        }

        public void UpdateFastRestoreStatus()
        {
            Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();

            try
            {
                string sLongValue = string.Empty;
                // The threshold lives in IBWINIDRIVEINI under the log path's IBCOMMON folder, not
                // in the per-user folder that the result is written to.
                objUtil.ReadUserProfile((m_GlobalOp.sLogPath + IBCOMMON + "\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "FAST_RESTORE_DB_SIZE", ref sLongValue);

                if (string.IsNullOrWhiteSpace(sLongValue))
                {
                    // Default threshold is 1024*1024*1024 = 1073741824, which fits in int. It is
                    // written back so that later calls read the same value.
                    sLongValue = (1024 * 1024 * 1024).ToString();
                    objUtil.WriteUserProfile((m_GlobalOp.sLogPath + IBCOMMON + "\\"), IBWINIDRIVEINI, ELMERAIDRIVE, "FAST_RESTORE_DB_SIZE", sLongValue);
                }

                // A non-numeric stored value throws here; the outer catch logs it and no status is
                // written.
                long dbSize = long.Parse(sLongValue);

                GarviNix.Utility.GlobalType.SearchMethods searchMethods = new GarviNix.Utility.GlobalType.SearchMethods();
                GarviNix.Utility.GlobalType.RenameDetail renameDetail = new GarviNix.Utility.GlobalType.RenameDetail();
                Client.Utility.Parser objParse = new Client.Utility.Parser();
                Client.ClientEVSOperations.ExecuteThread m_ExecThread = new Client.ClientEVSOperations.ExecuteThread();
                m_GlobalOp.OpType = "getdbtype";
                string sArgsFile = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "DBType_Args", ".txt", ref sArgsFile);
                m_GlobalOp.sArgsFile = sArgsFile;

                m_GlobalOp.nTotRetryCount = 4;// set to less no of retry count
                m_GlobalOp.pWinProcess = System.Diagnostics.Process.GetCurrentProcess();
                sArgsFile = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, ("DBType_term_" + Util.CurrentUser(m_GlobalOp.sAppPath)), ".txt", ref sArgsFile);
                m_GlobalOp.sTerminateFile = sArgsFile;

                m_GlobalOp.sLocalTemp = Util.CurrentUser(m_GlobalOp.sAppPath) + "\\IDTEMP";

                sArgsFile = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "OutputFile_DBType", ".txt", ref sArgsFile);
                m_GlobalOp.sOutputLog = sArgsFile;
                sArgsFile = "";
                objUtil.VerifyAndReassignFileName(m_GlobalOp.sAppPath, "ErrorFile_DBType", ".txt", ref sArgsFile);
                m_GlobalOp.sErrorLog = sArgsFile;

                Write_UITrace("EVSDBStatus.UpdateFastRestoreStatus: ");
                if (m_ExecThread.ThreadInterface(m_GlobalOp, searchMethods, renameDetail, ref sVerificationCheck, false, null))
                {
                    string strOutData = "";
                    string strPattern = "connection established";

                    // Keeps the last non-blank line that is not "connection established"
                    // (case-insensitive). Example: lines "Connection established", "42", "" give
                    // "42". The kept line is not trimmed.
                    foreach (string sline in File.ReadLines(m_GlobalOp.sAppPath + "\\" + m_GlobalOp.sLocalTemp + "\\" + m_ExecThread.sOutData))
                    {
                        if (!string.IsNullOrWhiteSpace(sline.Trim()) && sline.Trim().ToLowerInvariant() != strPattern)
                        {
                            strOutData = sline;
                        }
                    }

                    // No meaningful line means the IS_FAST_RESTORE_SEARCH profile value is left
                    // unchanged.
                    if (strOutData != "")
                    {
                        objUtil.Write_UITrace("FastRestore Query Result : " + strOutData);
                        // Decides from the user name, the query result line and the size threshold
                        // read above.
                        bool isFastRestoreSearch = objUtil.IsFastRestoreSearchSupported(m_GlobalOp.sUsername, strOutData, dbSize);
                        objUtil.Write_UITrace("isFastRestore Search Enabled = " + isFastRestoreSearch);
                        objUtil.WriteUserProfile((Util.GetLocalPath() + IBCOMMON + "\\" + m_GlobalOp.sUsername + "\\"), IBWINSERVERINI, ELMERAIDRIVE, "IS_FAST_RESTORE_SEARCH", (isFastRestoreSearch) ? "1" : "0");
                    }
                }
                else
                {
                    if (sVerificationCheck != "")
                    {
                        Write_UITrace(sVerificationCheck);
                        if (sVerificationCheck.ToLowerInvariant() == LocalizationUtility.GetLocalizationString("EVS_LOGIN_ERR_ENC_V_FAILED"))
                        {
                            BriveDor.ViewModels.LoginProcess.Logout Logout = new BriveDor.ViewModels.LoginProcess.Logout();
                            Logout.RaiseShowPvtKeyView();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logs the full exception text, unlike UpdateDBStatus, which logs only the
                // message.
                objUtil.Write_UITrace("Error in EVSDBStatus.UpdateFastRestoreStatus() : " + ex?.ToString());
            }
        }

        /// <summary>
        /// True only when "new db" occurs after the first character of the lower-cased text. "type:
        /// new db" gives true, but text that starts with "new db" gives false because IndexOf
        /// returns 0.
        /// </summary>
        bool IsNewDB(Client.Utility.GlobalOperation m_GlobalOp, GarviNix.Utility.Util objUtil, string str, ref Client.Utility.AttributeDetails attribs)
        {
            try
            {
                if (str.ToLower().IndexOf("new db") > 0)
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                Write_UITrace("Error in EVSDBStatus.XMLParsing: " + ex.Message);
            }
            return false;
        }
        /// <summary>
        /// Wraps Util.Write_UITrace and swallows any exception, so a logging failure never escapes
        /// into the callers' catch blocks.
        /// </summary>
        public void Write_UITrace(String str)
        {
            try
            {
                Client.Utility.GlobalOperation m_GlobalOp = new Client.Utility.GlobalOperation();
                objUtil.Write_UITrace(str);
            }
            catch { }
        }
    }
}
