using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace GarviNix.Connect
{
    /// <summary>
    /// HTTP(S) calls to the product's servers. A server is a host name, optionally with port and
    /// path ("www.example.com", "host:8443/base"); it is reached over https unless it starts with
    /// its own scheme, so a setting can name "http://127.0.0.1:8085" instead.
    /// </summary>
    public class HttpConnect
    {
        private const int TIMEOUT_MS = 120000;

        private readonly string appPath;
        private readonly Util objUtil;

        public bool IsAutoLogin { get; set; }

        /// <summary>
        /// "1" when the proxy check is to be skipped.
        /// </summary>
        public string AvoidProxy { get; set; }

        /// <summary>
        /// The server a proxy check contacts.
        /// </summary>
        public string ProxyCheckUrl
        {
            get { return ResourceDictionary.Resources.GetResource("ServerName"); }
        }

        public HttpConnect(string appPath, string exePath)
        {
            this.appPath = appPath;
            objUtil = new Util(appPath, exePath);
            AvoidProxy = "0";
        }

        /// <summary>
        /// Sends parameters to page on server: in the body for POST, after the page for GET. The
        /// response body comes back in response, also for an HTTP error status; the result is
        /// true only for a 2xx answer.
        /// </summary>
        public bool ExecutePost(string server, string page, string parameters, bool proxy, string method, out string response)
        {
            return ExecutePost(server, page, parameters, proxy, method, out response, "application/x-www-form-urlencoded");
        }

        public bool ExecutePost(string server, string page, string parameters, bool proxy, string method, out string response, string contentType)
        {
            return HttpPost(server, page, parameters, proxy, "https://", method, out response, contentType, false);
        }

        /// <summary>
        /// As ExecutePost, with the scheme used when server carries none. With traceFailure a
        /// failed call is written to the trace.
        /// </summary>
        public bool HttpPost(string server, string page, string parameters, bool proxy, string scheme, string method, out string response, string contentType, bool traceFailure)
        {
            response = string.Empty;
            string url = BuildUrl(server, page, scheme);
            string host = new Uri(url).Host;
            bool isGet = string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase);
            if (isGet && !string.IsNullOrEmpty(parameters))
                url += (url.Contains("?") ? (url.EndsWith("?") || url.EndsWith("&") ? "" : "&") : "?") + parameters;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = isGet ? "GET" : (string.IsNullOrEmpty(method) ? "POST" : method.ToUpperInvariant());
                request.Timeout = TIMEOUT_MS;
                request.Proxy = (proxy && AvoidProxy != "1") ? WebRequest.GetSystemWebProxy() : null;
                request.ServerCertificateValidationCallback = delegate (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors errors)
                {
                    return ValidateServerCertificate(host, cert, chain, errors, traceFailure);
                };

                if (!isGet)
                {
                    byte[] body = Encoding.UTF8.GetBytes(parameters ?? string.Empty);
                    request.ContentType = string.IsNullOrEmpty(contentType) ? "application/x-www-form-urlencoded" : contentType;
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }

                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    response = ReadBody(webResponse);
                    return (int)webResponse.StatusCode >= 200 && (int)webResponse.StatusCode < 300;
                }
            }
            catch (WebException ex)
            {
                HttpWebResponse errorResponse = ex.Response as HttpWebResponse;
                if (errorResponse != null)
                {
                    using (errorResponse)
                    {
                        response = ReadBody(errorResponse);
                    }
                }
                if (traceFailure || errorResponse == null)
                    objUtil.Write_Trace("HttpConnect: " + RequestDescription(method, host, page) + " failed: " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("HttpConnect: " + RequestDescription(method, host, page) + " failed: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// The remote-management server's calls: as ExecutePost, with the answer in a ref string.
        /// </summary>
        public bool HttpWebManagePost(string server, string page, string parameters, bool proxy, string method, ref string response)
        {
            string answer;
            bool result = ExecutePost(server, page, parameters, proxy, method, out answer);
            response = answer;
            return result;
        }

        /// <summary>
        /// Accepts a certificate that passes the platform's checks and, when pins for the host are
        /// known (ApiTrustCache), whose public key is one of them.
        /// </summary>
        public bool ValidateServerCertificate(string host, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors, bool logDiagnostics)
        {
            if (sslPolicyErrors != SslPolicyErrors.None)
            {
                if (logDiagnostics)
                    SpkiDiagnosticTrace.Log(appPath, "Certificate for " + host + " rejected: " + sslPolicyErrors);
                return false;
            }

            HashSet<string> pins;
            if (!ApiTrustCache.TryGetCached(host, out pins) || pins == null || pins.Count == 0)
                return true;

            try
            {
                string hash = SpkiHash.ComputeBase64(new X509Certificate2(certificate), objUtil);
                bool pinned = pins.Contains(hash);
                if (!pinned && logDiagnostics)
                    SpkiDiagnosticTrace.Log(appPath, "Certificate for " + host + " does not match a pin: " + hash);
                return pinned;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string BuildUrl(string server, string page, string scheme)
        {
            string url = server ?? string.Empty;
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                url = (string.IsNullOrEmpty(scheme) ? "https://" : scheme) + url;
            if (!string.IsNullOrEmpty(page))
            {
                if (url.EndsWith("/") && page.StartsWith("/"))
                    url += page.Substring(1);
                else if (!url.EndsWith("/") && !page.StartsWith("/") && !page.StartsWith("?"))
                    url += "/" + page;
                else
                    url += page;
            }
            return url;
        }

        private static string ReadBody(HttpWebResponse webResponse)
        {
            using (StreamReader reader = new StreamReader(webResponse.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static string RequestDescription(string method, string host, string page)
        {
            return method + " " + host + page;
        }

        public delegate void AuthListOutputHandler(Dictionary<string, string> authlist, bool bNeedDateTimeConversiontoLocal = false);

        /// <summary>
        /// Each entry of a REST listing, as its attributes (ExecuteRESTAPI).
        /// </summary>
        public event AuthListOutputHandler AuthListOutputReceived;

        /// <summary>
        /// As ExecutePost; the server is reached by its address when one is given.
        /// </summary>
        public bool ExecutePostWithIP(string server, string serverIP, string page, string parameters, bool proxy, string method, ref string response, string contentType)
        {
            string answer;
            bool result = ExecutePost(string.IsNullOrEmpty(serverIP) ? server : serverIP, page, parameters, proxy, method, out answer, contentType);
            response = answer;
            return result;
        }

        /// <summary>
        /// Posts a listing request (json=yes) and hands on every entry of the JSON answer (the
        /// objects of its first array) to AuthListOutputReceived; false when the call failed.
        /// </summary>
        public bool ExecuteRESTAPI(string server, string serverIP, string page, string parameters, bool proxy, string profileName, bool bNeedDateTimeConversiontoLocal)
        {
            string response = string.Empty;
            if (!ExecutePostWithIP(server, serverIP, page, parameters, proxy, "POST", ref response, "application/x-www-form-urlencoded"))
                return false;
            try
            {
                Newtonsoft.Json.Linq.JToken root = Newtonsoft.Json.Linq.JToken.Parse(response);
                Newtonsoft.Json.Linq.JArray items = root as Newtonsoft.Json.Linq.JArray
                    ?? root.Children<Newtonsoft.Json.Linq.JProperty>().Select(p => p.Value).OfType<Newtonsoft.Json.Linq.JArray>().FirstOrDefault();
                foreach (Newtonsoft.Json.Linq.JObject item in items == null ? Enumerable.Empty<Newtonsoft.Json.Linq.JObject>() : items.OfType<Newtonsoft.Json.Linq.JObject>())
                {
                    Dictionary<string, string> attributes = item.Properties().ToDictionary(p => p.Name, p => p.Value.ToString());
                    AuthListOutputReceived?.Invoke(attributes, bNeedDateTimeConversiontoLocal);
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("HttpConnect.ExecuteRESTAPI (" + profileName + "): " + ex.Message);
                return false;
            }
        }
    }
}
