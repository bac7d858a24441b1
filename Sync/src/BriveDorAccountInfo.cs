/*
 * Checks a user's account with a remote HTTPS service and returns the service's reply body as a
 * string. GetBriveDorAccountInfo looks up the user's password through EVSAPI, puts both
 * credentials into a GET URL and passes it to ExecuteApi. ExecuteApi attaches a client
 * certificate, sends the request and reads the reply. Both methods catch exceptions and return
 * text starting with "Error" instead of throwing, so callers must test the returned string.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Security.Cryptography.X509Certificates;

namespace Sync
{
    /// <summary>
    /// AccountServer reads the environment on every access, so changing SYNC_ACCOUNT_ADDRESS
    /// affects the next request without a restart.
    /// </summary>
    public class BriveDorAccountInfo
    {
        /// <summary>
        /// The account service; the setting SYNC_ACCOUNT_ADDRESS (an environment variable) points it elsewhere.
        /// </summary>
        internal static string AccountServer => Environment.GetEnvironmentVariable("SYNC_ACCOUNT_ADDRESS") ?? "https://accounts.syncservice.example";

        /// <summary>
        /// On success, returns the raw reply, which json=yes asks the service to send as JSON. A
        /// missing user name, missing password or exception returns an "Error" string instead.
        /// </summary>
        public static string GetBriveDorAccountInfo(string sUserName)
        {
            if (string.IsNullOrEmpty(sUserName))
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Username or password is empty, aborting API call.");
                return "Error : Username or password is missing.";
            }
            try
            {
                // Ensure TLS 1.2 is used
                System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;

              // The password is looked up from the user name on every call. It is checked for null
              // or empty before it goes into the URL.
              string sPassword = EVSAPI.GetBriveDorPassword(sUserName);

            // The user name was already tested above, so only the password can fail here. The
            // message differs from the first check, so the two cases can be told apart.
            if (string.IsNullOrEmpty(sUserName) || string.IsNullOrEmpty(sPassword))
            {
             TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Username or password is empty, aborting API call.");
             return "Error : password is missing.";
            }
                // URL-encode username and password for API safety
                string encodedusername = Uri.EscapeDataString(sUserName);
                string encodedpassword = Uri.EscapeDataString(sPassword);

                // Build API URL
                string url = AccountServer + "/appjsp/AccountCheck.jsp?username=" + encodedusername + "&password=" + encodedpassword + "&json=yes";
                string method = "GET";

                var headers = new Dictionary<string, string>();

                // For GET, ExecuteApi uses neither requestBody nor mediaType, because both are
                // applied only inside its POST/PUT branch.
                string requestBody = null;
                string mediaType = "application/x-www-form-urlencoded";


                // Execute API request
                return ExecuteApi(url, method, headers, requestBody, mediaType);
            }
            catch (Exception ex)
            {
                // The trace gets the full exception with its stack trace; the caller gets only
                // ex.Message after the prefix.
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception in GetBriveDorAccountInfo: " + ex?.ToString());
                return "Error occurred: " + ex.Message;
            }
        }

        /// <summary>
        /// The method name is compared case-sensitively, so only "POST" and "PUT" write a body. The
        /// reply is decoded by StreamReader as UTF-8 unless a byte-order mark says otherwise.
        /// </summary>
        internal static string ExecuteApi(string url, string httpMethod, Dictionary<string, string> headers, string requestBody, string mediaType)
        {
            try
            {
                var request = (HttpWebRequest)WebRequest.Create(url);
                // The certificate bytes are fetched again for each request. Bytes that
                // X509Certificate2 cannot parse throw, and the general catch returns that as an
                // "Error occurred" string.
                byte[] restoreCertBytes = ScriptHandler.GetClientCertificate();
                request.ClientCertificates.Add(new X509Certificate2(restoreCertBytes));
                // Method
                request.Method = httpMethod;

                // Headers
                if (headers != null)
                {
                    foreach (var header in headers)
                    {
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Adding header: " + header.Key + " = " + header.Value);
                        // Indexer assignment replaces a header of the same name instead of adding
                        // a second one. Restricted headers such as Content-Type throw
                        // ArgumentException here.
                        request.Headers[header.Key] = header.Value;
                    }
                }

                // Write request body for POST/PUT
                if ((httpMethod == "POST" || httpMethod == "PUT"))
                {
                    if (!string.IsNullOrEmpty(requestBody))
                    {
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Writing request body.");
                        byte[] requestBytes = Encoding.UTF8.GetBytes(requestBody);
                        request.ContentType = mediaType;
                        // ContentLength is the UTF-8 byte count, not the character count; for
                        // example, "é" is one char but two bytes. It must be set before
                        // GetRequestStream.
                        request.ContentLength = requestBytes.Length;
                        using (var stream = request.GetRequestStream())
                        {
                            stream.Write(requestBytes, 0, requestBytes.Length);
                        }
                    }
                }

                // GetResponse throws WebException for error statuses such as 404 or 500, so those
                // replies reach the WebException catch instead of this block.
                using (var response = (HttpWebResponse)request.GetResponse())
                {
                    TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Received HTTP response. Status code: " + ((int)response.StatusCode).ToString());
                    using (var responseStream = response.GetResponseStream())
                    using (var reader = new StreamReader(responseStream))
                    {
                        string responseData = reader.ReadToEnd();
                        TraceWriter.Write(TraceWriter.TraceType.INFORMATION, "Response length: " + responseData.Length.ToString());
                        return responseData;
                    }
                }
            }
            catch (WebException wex)
            {
                string errorMessage = wex.Message;
                // Response is null when no reply arrived, for example on a timeout. Otherwise the
                // server's error body is appended after " | Server response: ".
                if (wex.Response != null)
                {
                    using (var errorResponse = (HttpWebResponse)wex.Response)
                    using (var errorStream = errorResponse.GetResponseStream())
                    using (var errorReader = new StreamReader(errorStream))
                    {
                        string serverError = errorReader.ReadToEnd();
                        errorMessage += " | Server response: " + serverError;
                    }
                }
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "WebException in ExecuteApi: " + errorMessage);
                return "Error occurred: " + errorMessage;
            }
            catch (Exception ex)
            {
                TraceWriter.Write(TraceWriter.TraceType.FAILURE, "Exception in ExecuteApi: " + ex?.ToString());
                return "Error occurred: " + ex.Message;
            }
        }
    }
}
