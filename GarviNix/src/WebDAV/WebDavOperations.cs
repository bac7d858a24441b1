using System;
using System.IO;
using System.Net;
using System.Text;
using GarviNix.Utility;
using GarviNix.AppResource;

namespace GarviNix.WebDAV
{
    /// <summary>
    /// Asks the account's web storage (WEBDAVSERVER in the user's server profile) about items:
    /// whether one exists (PROPFIND) or deletes a list of them (DELETE). A server name may carry
    /// its own scheme ("http://host:port"); a bare name is reached over https.
    /// </summary>
    public class WebDavOperations
    {
        private string APPDATA_PATH = string.Empty;
        private string EXEPATH = string.Empty;
        private string IBCOMMON = string.Empty;
        private string IBWINSERVERINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;

        public WebDavOperations(string sAppPath, string sExePath)
        {
            APPDATA_PATH = sAppPath;
            EXEPATH = sExePath;
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        }

        /// <summary>
        /// exists: true when sSourcePath is on the server. delete: true when every item of
        /// deletelist is gone. The server's last answer is left in sResponse.
        /// </summary>
        public bool WebDav_GetData(ref RSyncParameters pParameter, ref string sResponse)
        {
            Util objUtil = new Util(APPDATA_PATH, EXEPATH);
            try
            {
                string sServer = string.Empty;
                objUtil.ReadUserProfile(APPDATA_PATH + IBCOMMON + "\\" + pParameter.sUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "WEBDAVSERVER", ref sServer);
                if (string.IsNullOrEmpty(sServer))
                {
                    objUtil.Write_Trace("WebDav_GetData: no web storage server for " + pParameter.sUsername);
                    return false;
                }
                string sBaseUrl = GetBaseUrl(sServer.Trim(), pParameter.sPORT) + "/" + Uri.EscapeDataString(pParameter.sUsername.Trim());

                if (pParameter.OpType.exists)
                {
                    int status = SendRequest(sBaseUrl + EscapePath(pParameter.sSourcePath), "PROPFIND", pParameter, ref sResponse);
                    return status >= 200 && status < 300;
                }
                if (pParameter.OpType.delete)
                {
                    bool bResult = true;
                    if (pParameter.deletelist != null)
                    {
                        foreach (string sItem in pParameter.deletelist)
                        {
                            int status = SendRequest(sBaseUrl + EscapePath(sItem), "DELETE", pParameter, ref sResponse);
                            // An item already missing counts as deleted.
                            if (!((status >= 200 && status < 300) || status == 404))
                                bResult = false;
                        }
                    }
                    return bResult;
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in WebDav_GetData - " + ex.Message);
                return false;
            }
        }

        private static string GetBaseUrl(string sServer, string sPort)
        {
            if (sServer.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || sServer.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                return sServer.TrimEnd('/');
            if (string.IsNullOrEmpty(sPort) || sPort == "443")
                return "https://" + sServer;
            return "https://" + sServer + ":" + sPort;
        }

        private static string EscapePath(string sPath)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string part in Util.ConvertToUnixPath(sPath).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries))
                sb.Append("/").Append(Uri.EscapeDataString(part));
            return sb.ToString();
        }

        /// <summary>
        /// Returns the HTTP status, or 0 when the server could not be reached.
        /// </summary>
        private int SendRequest(string sUrl, string sMethod, RSyncParameters pParameter, ref string sResponse)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(sUrl);
            request.Method = sMethod;
            request.Credentials = new NetworkCredential(pParameter.sUsername.Trim(), pParameter.sPassword);
            request.PreAuthenticate = true;
            request.Timeout = 120000;
            if (!pParameter.proxy)
                request.Proxy = null;
            if (sMethod == "PROPFIND")
                request.Headers.Add("Depth", "0");
            try
            {
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    sResponse = reader.ReadToEnd();
                    return (int)response.StatusCode;
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse response = ex.Response as HttpWebResponse;
                sResponse = ex.Message;
                return response == null ? 0 : (int)response.StatusCode;
            }
        }
    }
}
