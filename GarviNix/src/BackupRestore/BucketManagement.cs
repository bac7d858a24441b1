using System;
using System.Web;
using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;

namespace GarviNix.BackupRestore
{
    /// <summary>
    /// One backup location (bucket) of the account, as the cloud knows it.
    /// </summary>
    public class BucketInfo
    {
        public string DeviceId { get; set; }
        public string NickName { get; set; }
        public string ServerRoot { get; set; }
        public string OS { get; set; }
        public string Location { get; set; }
        public string UID { get; set; }
        public string CreationTime { get; set; }
        public string IPAddress { get; set; }
    }

    /// <summary>
    /// The account's backup locations at the cloud (ServerName): a new one for this computer, the
    /// adoption of an existing one by this computer, and its name. The account signs each request
    /// with its stored password and key; the location this computer uses is kept in the account's
    /// settings (DeviceId, ServerRoot), where Util.GetDeviceInfo reads it. The error is set only
    /// when a request fails: on success the caller's own starting value stays (the adopt forms
    /// read that value as success).
    /// </summary>
    public class BucketManagement
    {
        public const string CreateBucketPage = "/evs/createBucket";
        public const string AdoptBucketPage = "/evs/adoptBucket";
        public const string RenameBucketPage = "/evs/updateBucketName";

        private readonly Util objUtil;
        private readonly string osUser;

        public BucketManagement(string osUserName)
        {
            osUser = osUserName;
            objUtil = new Util();
        }

        public bool CreateNewBucket_API(string userName, string nickName, string os, string profileName, ref BucketInfo bucketInfo, ref BucketCreationError error)
        {
            string parameters = "&nick_name=" + HttpUtility.UrlEncode(nickName ?? string.Empty) +
                                "&os=" + HttpUtility.UrlEncode(os ?? string.Empty) +
                                "&profile=" + HttpUtility.UrlEncode(profileName ?? osUser ?? string.Empty);
            return Request(CreateBucketPage, userName, parameters, ref bucketInfo, ref error);
        }

        public bool AdoptPC(string userName, string deviceId, string serverRoot, string nickName, string os, string profileName, ref BucketInfo bucketInfo, ref BucketCreationError error)
        {
            string parameters = "&device_id=" + HttpUtility.UrlEncode(objUtil.TruncateDeviceId(deviceId)) +
                                "&server_root=" + HttpUtility.UrlEncode(serverRoot ?? string.Empty) +
                                "&nick_name=" + HttpUtility.UrlEncode(nickName ?? string.Empty) +
                                "&os=" + HttpUtility.UrlEncode(os ?? string.Empty) +
                                "&profile=" + HttpUtility.UrlEncode(profileName ?? osUser ?? string.Empty);
            return Request(AdoptBucketPage, userName, parameters, ref bucketInfo, ref error);
        }

        /// <summary>
        /// Renames this computer's location.
        /// </summary>
        public bool UpdateMPCName(string userName, string nickName, out BucketCreationError error)
        {
            error = BucketCreationError.None;
            BucketInfo bucketInfo = null;
            string parameters = "&device_id=" + HttpUtility.UrlEncode(objUtil.TruncateDeviceId(objUtil.GetDeviceInfo(userName).DeviceID)) +
                                "&nick_name=" + HttpUtility.UrlEncode(nickName ?? string.Empty);
            return Request(RenameBucketPage, userName, parameters, ref bucketInfo, ref error);
        }

        private bool Request(string page, string userName, string parameters, ref BucketInfo bucketInfo, ref BucketCreationError error)
        {
            try
            {
                string userFolder = objUtil.APPDATA_PATH + objUtil.IBCOMMON + "\\" + userName.Trim() + "\\";
                string storedPassword = string.Empty, pvtKey = string.Empty;
                objUtil.Read_File(userFolder, userName.Trim() + ".txt", ref storedPassword);
                objUtil.GetPvtKey(userName, ref pvtKey);
                string body = "uname=" + HttpUtility.UrlEncode(userName) +
                              "&pwd=" + HttpUtility.UrlEncode(Util.DecryptPwd(storedPassword)) +
                              (string.IsNullOrEmpty(pvtKey) ? string.Empty : "&pvt_key=" + HttpUtility.UrlEncode(pvtKey)) + parameters;

                string response;
                HttpConnect connect = new HttpConnect(objUtil.APPDATA_PATH, objUtil.EXEPATH);
                connect.ExecutePost(ResourceDictionary.Resources.GetResource("ServerName"), page, body, false, "POST", out response, "application/x-www-form-urlencoded");
                JObject result = null;
                try { result = string.IsNullOrEmpty(response) ? null : JObject.Parse(response); }
                catch (Exception) { result = null; }
                if (result == null)
                {
                    error = BucketCreationError.UnreachableNetwork;
                    return false;
                }
                if (!string.Equals((string)result["status"], "SUCCESS", StringComparison.OrdinalIgnoreCase))
                {
                    error = ToError((string)result["message"]);
                    objUtil.Write_Trace("BucketManagement " + page + " refused: " + (string)result["message"]);
                    return false;
                }

                bucketInfo = new BucketInfo
                {
                    DeviceId = (string)result["device_id"] ?? string.Empty,
                    NickName = (string)result["nick_name"] ?? string.Empty,
                    ServerRoot = (string)result["server_root"] ?? string.Empty,
                    OS = (string)result["os"] ?? string.Empty,
                    Location = (string)result["loc"] ?? string.Empty,
                    UID = (string)result["uid"] ?? string.Empty
                };
                objUtil.WriteUserServerProfile("DeviceId", objUtil.AppendDeviceId(bucketInfo.DeviceId), userName);
                objUtil.WriteUserServerProfile("ServerRoot", bucketInfo.ServerRoot, userName);
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("BucketManagement " + page + ": " + ex.Message);
                error = BucketCreationError.UnkownError;
                return false;
            }
        }

        private static BucketCreationError ToError(string message)
        {
            switch ((message ?? string.Empty).ToUpperInvariant())
            {
                case "NAME_EXISTS": return BucketCreationError.NickNameAlreadyExist;
                case "ENC_VERIFICATION_FAILED": return BucketCreationError.EncVerificationFailed;
                case "COMPUTER_LIMIT": return BucketCreationError.COMPUTER_LIMIT_EXCEED;
                case "MAINTENANCE": return BucketCreationError.SERVER_MAINTENANCE;
                default: return BucketCreationError.UnkownError;
            }
        }
    }
}
