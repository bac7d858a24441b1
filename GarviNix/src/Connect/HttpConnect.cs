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
            return HttpPost(server, page, parameters, proxy, scheme, method, out response, contentType, traceFailure, null);
        }

        private bool HttpPost(string server, string page, string parameters, bool proxy, string scheme, string method, out string response, string contentType, bool traceFailure, string hostHeader)
        {
            response = string.Empty;
            string url = BuildUrl(server, page, scheme);
            string host = hostHeader == null ? new Uri(url).Host : hostHeader.Split(':')[0];
            bool isGet = string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase);
            if (isGet && !string.IsNullOrEmpty(parameters))
                url += (url.Contains("?") ? (url.EndsWith("?") || url.EndsWith("&") ? "" : "&") : "?") + parameters;

            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = isGet ? "GET" : (string.IsNullOrEmpty(method) ? "POST" : method.ToUpperInvariant());
                if (hostHeader != null)
                    request.Host = hostHeader;
                request.Timeout = TIMEOUT_MS;
                request.Proxy = (proxy && AvoidProxy != "1") ? objUtil.GetProxy() : null;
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
        /// The remote-management server's calls: server + page, with the parameters as the callers
        /// build them after the page for GET and as the body of any other method. 0 when the server
        /// answered, 2 when it answered with an error status, 1 when it could not be reached; the
        /// answer's body comes back in response.
        /// </summary>
        public int HttpWebManagePost(string server, string page, string parameters, bool proxy, string method, ref string response)
        {
            response = string.Empty;
            string url = server ?? string.Empty;
            if (!url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
                url = "https://" + url;
            bool isGet = string.IsNullOrEmpty(method) || string.Equals(method, "GET", StringComparison.OrdinalIgnoreCase);
            url += page + (isGet ? parameters : string.Empty);
            string host = string.Empty;
            try
            {
                host = new Uri(url).Host;
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = string.IsNullOrEmpty(method) ? "GET" : method.ToUpperInvariant();
                request.Timeout = TIMEOUT_MS;
                request.Proxy = (proxy && AvoidProxy != "1") ? objUtil.GetProxy() : null;
                request.ServerCertificateValidationCallback = delegate (object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors errors)
                {
                    return ValidateServerCertificate(host, cert, chain, errors, false);
                };
                if (!isGet)
                {
                    byte[] body = Encoding.UTF8.GetBytes((parameters ?? string.Empty).TrimStart('?', '&'));
                    request.ContentType = "application/x-www-form-urlencoded";
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                using (HttpWebResponse webResponse = (HttpWebResponse)request.GetResponse())
                {
                    response = ReadBody(webResponse);
                    return 0;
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
                    return 2;
                }
                objUtil.Write_Trace("HttpConnect: " + RequestDescription(method, host, page) + " failed: " + ex.Message);
                return 1;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("HttpConnect: " + RequestDescription(method, host, page) + " failed: " + ex.Message);
                return 1;
            }
        }

        /// <summary>
        /// Receives one entry of a listing (ExecuteRESTAPI) as an item line.
        /// </summary>
        public delegate void AuthListOutputHandler(string authlist, bool bNeedDateTimeConversiontoLocal);

        public event AuthListOutputHandler AuthListOutputReceived;

        /// <summary>
        /// A listing (ExecuteRESTAPI) is running in this process.
        /// </summary>
        public static bool InProgress { get; private set; }

        /// <summary>
        /// As ExecutePost, sent to ip (when given) in place of the address server's name has; the
        /// request still names server as its host.
        /// </summary>
        public bool ExecutePostWithIP(string server, string ip, string page, string parameters, bool proxy, string method, ref string response, string contentType)
        {
            if (string.IsNullOrEmpty(ip))
            {
                return ExecutePost(server, page, parameters, proxy, method, out response, contentType);
            }
            Uri named = new Uri(BuildUrl(server, string.Empty, "https://"));
            UriBuilder direct = new UriBuilder(named) { Host = ip };
            string answer;
            bool result = HttpPost(direct.Uri.GetLeftPart(UriPartial.Authority), page, parameters, proxy, named.Scheme + "://", method, out answer, contentType, false, named.Authority);
            response = answer;
            return result;
        }

        /// <summary>
        /// A listing of the server's script (page, POST parameters): at, the port or the address
        /// to reach the server by. Each entry of the JSON answer (the array, or the array it holds)
        /// goes to AuthListOutputReceived as &lt;item name="value" .../&gt;; false when the server
        /// cannot be reached or refuses.
        /// </summary>
        public bool ExecuteRESTAPI(string server, string at, string page, string parameters, bool proxy, string profileName, bool bNeedDateTimeConversiontoLocal)
        {
            InProgress = true;
            try
            {
                string response = string.Empty;
                bool isPort = !string.IsNullOrEmpty(at) && at.All(char.IsDigit);
                bool result = isPort
                    ? ExecutePost(server + ":" + at, page, parameters, proxy, "POST", out response)
                    : ExecutePostWithIP(server, at, page, parameters, proxy, "POST", ref response, "application/x-www-form-urlencoded");
                if (!result)
                {
                    objUtil.Write_Trace("ExecuteRESTAPI " + page + " for " + profileName + " failed: " + response);
                    return false;
                }
                Newtonsoft.Json.Linq.JToken answer = Newtonsoft.Json.Linq.JToken.Parse(response);
                Newtonsoft.Json.Linq.JArray entries = answer as Newtonsoft.Json.Linq.JArray
                    ?? answer.Children<Newtonsoft.Json.Linq.JProperty>().Select(p => p.Value).OfType<Newtonsoft.Json.Linq.JArray>().FirstOrDefault()
                    ?? new Newtonsoft.Json.Linq.JArray();
                foreach (Newtonsoft.Json.Linq.JObject entry in entries.OfType<Newtonsoft.Json.Linq.JObject>())
                {
                    string item = "<item " + string.Join(" ", entry.Properties().Select(p => p.Name + "=\"" + System.Security.SecurityElement.Escape(p.Value.ToString()) + "\"")) + "/>";
                    if (AuthListOutputReceived != null)
                        AuthListOutputReceived(item, bNeedDateTimeConversiontoLocal);
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("ExecuteRESTAPI " + page + ": " + ex.Message);
                return false;
            }
            finally
            {
                InProgress = false;
            }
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
            {
                // A server name the code names itself is reached where the setting of that name
                // points ("www.example.com=http://127.0.0.1:8085" in the resource override file).
                int end = url.IndexOf('/');
                string moved = ResourceDictionary.Resources.GetResource(end < 0 ? url : url.Substring(0, end));
                url = moved.Length > 0 ? moved.TrimEnd('/') + (end < 0 ? string.Empty : url.Substring(end)) : (string.IsNullOrEmpty(scheme) ? "https://" : scheme) + url;
            }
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
    }
}
