using System;
using System.IO;
using System.Text;
using GarviNix.AppResource;
using GarviNix.BackupRestore;

namespace GarviNix.Utility
{
    /// <summary>
    /// Has the engine encode one of the account's strings (--string-encode) and keeps the result
    /// in the user's folder, where its presence tells that the encoding is done:
    /// stringencodepswd (the password) in "ibwtemptxt", stringencodekey and stringencodersynckey
    /// (the private key) in "ibwtempenctxt", stringencodeUname (the user name) in "idwtemp".
    /// </summary>
    public class EVSEncode
    {
        private const string OUTPUT_FILE = "EncodeOutput.txt";
        private const string ERROR_FILE = "EncodeError.txt";
        private const string ARGS_FILE = "EncodeArgs.txt";

        private readonly string userName;
        private readonly string sOptType;
        private readonly Util objUtil;
        private readonly int appId;
        private readonly bool isRsync;

        public EVSEncode(string userName, string sOptType, Util objUtil, int appId, bool isRsync)
        {
            this.userName = (userName ?? string.Empty).Trim();
            this.sOptType = (sOptType ?? string.Empty).Trim();
            this.objUtil = objUtil;
            this.appId = appId;
            this.isRsync = isRsync;
        }

        /// <summary>
        /// True when the engine gave the encoded string and it was stored.
        /// </summary>
        public bool cont_EVSEncode()
        {
            try
            {
                string password = string.Empty;
                string pvtKey = string.Empty;
                objUtil.ReadEvsEncPswdPvtKey(userName, false, ref password, ref pvtKey);

                GlobalType.OperationTypes opType = new GlobalType.OperationTypes();
                string target;
                switch (sOptType.ToLowerInvariant())
                {
                    case "stringencodepswd":
                        opType.stringencodepswd = true;
                        target = "ibwtemptxt";
                        break;
                    case "stringencodeuname":
                        // The user name goes through the same string encoding as the password.
                        opType.stringencodepswd = true;
                        password = userName;
                        target = "idwtemp";
                        break;
                    case "stringencodekey":
                        opType.stringencodekey = true;
                        target = "ibwtempenctxt";
                        break;
                    case "stringencodersynckey":
                        opType.stringencodersynckey = true;
                        target = "ibwtempenctxt";
                        break;
                    default:
                        objUtil.Write_Trace("EVSEncode: unknown encode type " + sOptType);
                        return false;
                }

                string tempFolder = Util.CurrentUser(objUtil.APPDATA_PATH) + "\\IDTEMP";
                Util.CreateDirStructure(objUtil.APPDATA_PATH + tempFolder + "\\");
                Util.Delete(false, objUtil.APPDATA_PATH + tempFolder + "\\" + OUTPUT_FILE);

                EVSGlobals objGlobal = new EVSGlobals();
                objGlobal.IDRIVEAPPLICATION = appId;
                EVSAPIParameters APIParameters = new EVSAPIParameters();
                APIParameters.IntialiseEVSAPIParameters(objGlobal, opType, new GlobalType.SearchMethods(), new GlobalType.RenameDetail(), userName, password,
                    string.Empty, string.Empty, string.Empty, OUTPUT_FILE, ERROR_FILE, string.Empty, ARGS_FILE, string.Empty, tempFolder, string.Empty,
                    string.Empty, pvtKey, 1, objUtil.GetProxyStatus(), 0, true, string.Empty, string.Empty, sOptType, isRsync, "443", string.Empty, false,
                    "0", string.Empty, 0, false, Util.CurrentUser(objUtil.APPDATA_PATH), false, UtilDedup.Instance.IsDedupServerUser(userName),
                    UtilDedup.Instance.IsDedupServerEnabledUser(userName), false);

                EVSOperations objExecute = new EVSOperations(objUtil.APPDATA_PATH, objUtil.EXEPATH, isRsync);
                if (!objExecute.EVS_API_EXECUTE(APIParameters, string.Empty, string.Empty, string.Empty, null))
                {
                    objUtil.Write_Trace("EVSEncode: " + sOptType + " failed for " + userName + " - " + APIParameters.sErrors);
                    return false;
                }

                string encoded = string.Empty;
                objUtil.ReadUTF8file(objUtil.APPDATA_PATH + tempFolder + "\\", OUTPUT_FILE, ref encoded, -1);
                encoded = encoded.Trim();
                if (encoded == string.Empty)
                    return false;
                return objUtil.WriteFile(objUtil.APPDATA_PATH + ResourceDictionary.Resources.GetResource("IBCOMMON") + "\\" + userName + "\\", target, encoded, Encoding.Unicode);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in EVSEncode.cont_EVSEncode - " + ex.Message);
                return false;
            }
        }
    }
}
