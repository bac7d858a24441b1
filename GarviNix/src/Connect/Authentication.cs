using System;
using System.Web;
using GarviNix.AppResource;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;

namespace GarviNix.Connect
{
    /// <summary>
    /// Signs a user in to the account server (ServerName, page ValidateAccountPage) and records
    /// the account's state in the profile: the account type, WebDAV server, dedup flag, the
    /// encryption key's state and type (KEYSTATUS SET or NOT SET, KEYTYPE PRIVATE or DEFAULT)
    /// and the server that configures the key (QUOTASERVER) on success, AccErr (C cancelled,
    /// E expired, M maintenance) and ACCBLOCKED when the server refuses. The server answers with
    /// a JSON object; see the fields read below.
    /// </summary>
    public class Authentication
    {
        public const string ValidateAccountPage = "/evs/validateAccount";

        private readonly string appPath;
        private readonly string exePath;
        private readonly Util objUtil;
        private readonly string IBCOMMON;
        private readonly string IBWINIDRIVEINI;
        private readonly string IBWINSERVERINI;
        private readonly string ELMERAIDRIVE;

        /// <summary>
        /// The user's private encryption key when one is set; it stays on this machine.
        /// </summary>
        public string privatekey = string.Empty;
        public bool IsAutoLogin { get; set; }
        /// <summary>
        /// Set when the sign-in is for the sync account.
        /// </summary>
        public bool bSync { get; set; }

        public Authentication(string appPath, string exePath)
        {
            this.appPath = appPath;
            this.exePath = exePath;
            objUtil = new Util(appPath, exePath);
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        }

        public bool Cont_login(string sUserName, string sPassword, bool bProxy, ref string sMessage, ref SyncLoginOutData loginOutData, string sCalledFrom)
        {
            string outUser, outPassword;
            bool retry = false;
            return Cont_login(sUserName, sPassword, bProxy, ref sMessage, ref loginOutData, sCalledFrom, out outUser, out outPassword, ref retry, string.Empty, false);
        }

        /// <summary>
        /// Returns true when the server accepts the user. The user name and password come back as
        /// the server knows them. sMessage gets the server's reason on refusal, or "sendfailure"
        /// when no server answered, which also sets bRetryRequired.
        /// </summary>
        public bool Cont_login(string sUserName, string sPassword, bool bProxy, ref string sMessage, ref SyncLoginOutData loginOutData, string sCalledFrom,
            out string sOutUserName, out string sOutPassword, ref bool bRetryRequired, string sUUID, bool isRegisteringForPrivate)
        {
            sOutUserName = sUserName;
            sOutPassword = sPassword;
            try
            {
                string parameters = "uname=" + HttpUtility.UrlEncode(sUserName ?? string.Empty) +
                                    "&pwd=" + HttpUtility.UrlEncode(sPassword ?? string.Empty) +
                                    "&from=" + HttpUtility.UrlEncode(sCalledFrom ?? string.Empty);
                if (!string.IsNullOrEmpty(sUUID))
                    parameters += "&uuid=" + HttpUtility.UrlEncode(sUUID);
                if (isRegisteringForPrivate)
                    parameters += "&pvtreg=1";
                if (bSync)
                    parameters += "&sync=1";

                HttpConnect connect = new HttpConnect(appPath, exePath) { IsAutoLogin = IsAutoLogin };
                string response;
                bool answered = connect.ExecutePost(ResourceDictionary.Resources.GetResource("ServerName"), ValidateAccountPage, parameters,
                    bProxy, "POST", out response, "application/x-www-form-urlencoded");

                JObject result = null;
                if (!string.IsNullOrEmpty(response))
                {
                    try { result = JObject.Parse(response); }
                    catch (Exception) { result = null; }
                }
                if (result == null)
                {
                    sMessage = "sendfailure";
                    bRetryRequired = true;
                    objUtil.Write_Trace("Cont_login(" + sCalledFrom + "): no answer from the account server");
                    return false;
                }

                string user = Value(result, "username");
                if (!string.IsNullOrEmpty(user))
                    sOutUserName = user;
                string userFolder = appPath + IBCOMMON + "\\" + sOutUserName.Trim() + "\\";

                objUtil.WriteUserProfile(appPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AccErr", Value(result, "accstatus"));
                objUtil.WriteUserProfile(userFolder, IBWINSERVERINI, ELMERAIDRIVE, "ACCBLOCKED", Value(result, "blocked") == "1" ? "y" : "n");

                if (!answered || !string.Equals(Value(result, "status"), "SUCCESS", StringComparison.OrdinalIgnoreCase))
                {
                    sMessage = Value(result, "message");
                    objUtil.Write_Trace("Cont_login(" + sCalledFrom + ") refused: " + sMessage);
                    return false;
                }

                objUtil.WriteUserProfile(userFolder, IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", Value(result, "acctype"));
                objUtil.WriteUserProfile(userFolder, IBWINSERVERINI, ELMERAIDRIVE, "PLAN", Value(result, "plan"));
                objUtil.WriteUserProfile(userFolder, IBWINSERVERINI, ELMERAIDRIVE, "WEBDAVSERVER", Value(result, "webdavserver"));
                objUtil.WriteUserProfile(userFolder, IBWINSERVERINI, ELMERAIDRIVE, "IsDedupServer", Value(result, "dedup") == "1" ? "1" : "0");
                objUtil.WriteUserProfile(userFolder, IBWINSERVERINI, ELMERAIDRIVE, "KEYTYPE", Value(result, "keytype"));
                objUtil.WriteUserProfile(userFolder, IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", Value(result, "configstatus"));
                objUtil.WriteUserProfile(userFolder, IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVER", Value(result, "quotaserver"));

                if (loginOutData == null)
                    loginOutData = new SyncLoginOutData();
                loginOutData.strMappedSyncUser = Value(result, "syncuser");
                loginOutData.strMappedSyncUserPwd = Value(result, "syncpwd");
                loginOutData.strSyncPNS = Value(result, "syncpns");
                sMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                sMessage = "sendfailure";
                bRetryRequired = true;
                objUtil.Write_Trace("Cont_login(" + sCalledFrom + ") error: " + ex.Message);
                return false;
            }
        }

        private static string Value(JObject result, string name)
        {
            JToken token = result[name];
            return token == null ? string.Empty : token.ToString();
        }
    }
}
