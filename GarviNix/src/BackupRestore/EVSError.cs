using System;
using System.IO;
using GarviNix.Utility;
using GarviNix.AppResource;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// Reads the error log the engine writes (--e=) after a run and sorts what it says:
    /// connection trouble asks for a retry (ParseEVSErrors returns false), account and key
    /// failures stop the job (abort reason and ErrMsg for the tray and the e-mail report), any
    /// other text is handed back in sErrors for the session log.
    /// </summary>
    public class EVSError
    {
        public const string EVS_ERR_DNS_NOT_FOUND = "could not resolve host";
        public const string EVS_ERR_CONN_REFUSED = "connection refused";
        public const string EVS_ERR_CONN_TIMEOUT = "connection timed out";
        public const string EVS_ERR_CONN_RESET = "connection reset";
        public const string EVS_ERR_NETWORK_UNREACHABLE = "network is unreachable";
        public const string EVS_ERR_NO_ROUTE = "no route to host";
        public const string EVS_ERR_TIMEOUT = "io timeout";
        public const string EVS_ERR_ENC_VERIFY = "encryption verification failed";
        public const string EVS_ERR_ENC_KEY_LEN = "private encryption key should have minimum";
        public const string EVS_ERR_ACC_CANCELLED = "account has been cancelled";
        public const string EVS_ERR_ACC_MAINTENANCE = "account is under maintenance";
        public const string EVS_ERR_ACC_EXPIRED = "account has expired";
        public const string EVS_ERR_ACC_BLOCKED = "account has been blocked";
        public const string EVS_ERR_LOGIN_MISMATCH = "username or password mismatch";
        public const string EVS_ERR_DEVICEID_DELETED = "device has been deleted";

        private static readonly string[] RetryErrors = { EVS_ERR_DNS_NOT_FOUND, EVS_ERR_CONN_REFUSED, EVS_ERR_CONN_TIMEOUT, EVS_ERR_CONN_RESET, EVS_ERR_NETWORK_UNREACHABLE, EVS_ERR_NO_ROUTE, EVS_ERR_TIMEOUT };

        private string APPDATA_PATH = string.Empty;
        private string EXEPATH = string.Empty;
        private string IBCOMMON = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;

        public EVSError(string sAppPath, string sExePath)
        {
            APPDATA_PATH = sAppPath;
            EXEPATH = sExePath;
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        }

        /// <summary>
        /// Backup engines: fatal errors abort the job and are recorded for the tray.
        /// </summary>
        public bool ParseEVSErrors(EVSGlobals objGlobal, GlobalType.ENGINE objEngine, string sErrorPath, string sErrorFile, ref string sErrors,
                                   string sUsername, string sOpType, string sSessionFile, string sOpName, string sProfileUser)
        {
            return ParseEVSErrors(objGlobal, ref objEngine, sErrorPath, sErrorFile, ref sErrors, sUsername, sOpType, sSessionFile, sOpName, sProfileUser, true, true);
        }

        /// <summary>
        /// Returns false when the run has to be retried (the error log could not be read or names
        /// a connection failure; sErrors then holds the failure). Otherwise true, with the error
        /// text in sErrors ("" when the run had none). bUpdateProfile writes ErrMsg and the abort
        /// reason for a fatal error, bAbortOnFatal sets OPER_ABORT for it.
        /// </summary>
        public bool ParseEVSErrors(EVSGlobals objGlobal, ref GlobalType.ENGINE objEngine, string sErrorPath, string sErrorFile, ref string sErrors,
                                   string sUsername, string sOpType, string sSessionFile, string sOpName, string sProfileUser, bool bUpdateProfile, bool bAbortOnFatal)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH, sProfileUser);
            sErrors = string.Empty;
            try
            {
                if (string.IsNullOrEmpty(sErrorFile) || !File.Exists(sErrorPath + sErrorFile))
                    return true;

                string sErrorText = string.Empty;
                if (!objUtil.ReadUTF8file(sErrorPath, sErrorFile, ref sErrorText, -1))
                {
                    sErrors = "Unable to read the error log";
                    return false;
                }
                sErrorText = sErrorText.Replace("\0", string.Empty).Trim();
                if (sErrorText == string.Empty)
                    return true;

                string sLower = sErrorText.ToLowerInvariant();
                foreach (string sRetry in RetryErrors)
                {
                    if (sLower.Contains(sRetry))
                    {
                        sErrors = sRetry;
                        objUtil.Write_Trace("[EVSError] Retry required for " + sUsername + " - " + sErrorText);
                        return false;
                    }
                }

                sErrors = sErrorText;
                string sAbortReason, sErrMsg;
                if (GetFatalError(sLower, sOpType, out sAbortReason, out sErrMsg))
                {
                    objUtil.Write_Trace("[EVSError] " + sOpType + " stopped for " + sUsername + " - " + sErrorText);
                    if (bAbortOnFatal)
                        objGlobal.OPER_ABORT = true;
                    if (bUpdateProfile)
                    {
                        objUtil.WriteAbortReason(sOpName, sAbortReason);
                        objUtil.WriteUserProfile(APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ErrMsg", sErrMsg);
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ParseEVSErrors - " + ex.ToString());
                return false;
            }
        }

        /// <summary>
        /// Abort reason (as SendMail reads it) and tray message for errors that no retry mends.
        /// </summary>
        private static bool GetFatalError(string sLowerError, string sOpType, out string sAbortReason, out string sErrMsg)
        {
            string sRestoreSuffix = (sOpType ?? string.Empty).ToLowerInvariant() == "restore" ? "_RST" : string.Empty;
            sAbortReason = string.Empty;
            sErrMsg = string.Empty;
            if (sLowerError.Contains(EVS_ERR_ENC_VERIFY) || sLowerError.Contains(EVS_ERR_ENC_KEY_LEN))
            {
                sAbortReason = "13";
                sErrMsg = "PVTKEYMISMATCH" + sRestoreSuffix;
            }
            else if (sLowerError.Contains(EVS_ERR_LOGIN_MISMATCH))
            {
                sAbortReason = "17";
                sErrMsg = "UNAMEPSWMISMATCH" + sRestoreSuffix;
            }
            else if (sLowerError.Contains(EVS_ERR_ACC_CANCELLED))
            {
                sAbortReason = "5";
                sErrMsg = "LOGINFAILED_CANCEL";
            }
            else if (sLowerError.Contains(EVS_ERR_ACC_MAINTENANCE))
            {
                sAbortReason = "6";
                sErrMsg = "LOGINFAILED_MAINTENANCE";
            }
            else if (sLowerError.Contains(EVS_ERR_ACC_EXPIRED))
            {
                sAbortReason = "7";
                sErrMsg = "LOGINFAILED_EXPIRE";
            }
            else if (sLowerError.Contains(EVS_ERR_ACC_BLOCKED))
            {
                sAbortReason = "12";
                sErrMsg = "LOGINFAILED_BLOCKED";
            }
            else if (sLowerError.Contains(MKeys.EVS_ERR_DEVICEID_NOT_FOUND))
            {
                sAbortReason = "12";
                sErrMsg = "EVS_ERR_DEVICEID_NOT_FOUND";
            }
            else if (sLowerError.Contains(MKeys.EVS_ERR_DEVICEID_INVALID))
            {
                sAbortReason = "12";
                sErrMsg = "EVS_ERR_DEVICEID_INVALID";
            }
            else if (sLowerError.Contains(EVS_ERR_DEVICEID_DELETED))
            {
                sAbortReason = "12";
                sErrMsg = "EVS_ERR_DEVICEID_DELETED";
            }
            return sAbortReason != string.Empty;
        }
    }
}
