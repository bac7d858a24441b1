/*
 * Requests a one-time code for trusting this computer. It posts the user's encrypted credentials
 * as JSON on a worker thread limited to two minutes, then reads the JSON reply and keeps the
 * returned email when the message is "SUCCESS".
 */
using Client.Utility;
using GarviNix.Connect;
using GarviNix.Utility;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;

namespace BriveDor.ViewModels.Utility
{
    public class TrustComputerWindowHelper
    {
        #region constructors

        /// <summary>
        /// GlobalOperation supplies the paths and credentials that SendOtp passes to the request.
        /// </summary>
        public TrustComputerWindowHelper()
        {
            m_GobalOp = new GlobalOperation();
            objUtil = new Util(m_GobalOp.sLogPath, m_GobalOp.sEXEPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
        }
        #endregion
        #region member variables

        Util objUtil = null;
        private GlobalOperation m_GobalOp;

        #endregion

        #region  getters and setters
        /// <summary>
        /// Email for verification
        /// </summary>
        public string Email { get; set; }

        #endregion

        #region method

        public bool SendOtp(bool isresend = false)
        {
            // Returns true only for a reply whose message is "SUCCESS". A timeout, an empty reply,
            // any other message, or an exception such as malformed JSON gives false.
            string strOutVal = string.Empty;
            try
            {
                // strOutVal is filled by the worker thread through the captured out parameter and
                // is read only after Join reports that the thread finished.
                bool Original = RunWithTimeout(() => SendOtpApi(m_GobalOp.sAppPath, m_GobalOp.sEXEPath, m_GobalOp.sUsername, m_GobalOp.sPassword, isresend, out strOutVal), TimeSpan.FromMinutes(2));
                if (!Original)
                {
                    objUtil.Write_Trace($"Error in ScriptCall {"otp"} ");
                    return false;
                }
                else
                {
                    if (!string.IsNullOrEmpty(strOutVal))
                    {
                        objUtil.Write_Trace("Successfully called sendOtpApi ");
                        objUtil.Write_Trace(Util.EncryptString(strOutVal));
                        JObject job = JObject.Parse(strOutVal);
                        // A missing "message" key casts to null and takes the failure branch; a
                        // missing "desc" key adds nothing to the trace text.
                        if ((string)job["message"] == "SUCCESS")
                        {
                            Email = (string)job["email"];
                            return true;
                        }
                        else
                        {
                            objUtil.Write_Trace("Error : Otp could not sent for trustdevice Reason : " + (string)job["desc"]);
                            return false;
                        }
                    }
                    else
                    {
                        objUtil.Write_Trace("sendOtpApi response is empty or null");
                        return false;
                    }
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("error in TrustComputerWindowHelper.SendOtp : " + ex?.ToString());
            }
            return false;
        }

        /// <summary>
        /// this method is used to send OTP using api call
        /// </summary>
        /// <param name="LOCALPATH"></param>
        /// <param name="FILEPATHNAME"></param>
        /// <param name="userName"></param>
        /// <param name="password"></param>
        /// <param name="isresend"></param>
        /// <param name="strOutVal"></param>
        private void SendOtpApi(string LOCALPATH, string FILEPATHNAME, string userName, string password, bool isresend, out string strOutVal)
        {
            try
            {
                // Both credentials are encrypted with the key from Util.GetAESKey before being
                // placed in the JSON body.
                HttpConnect httpObj = new HttpConnect(LOCALPATH, FILEPATHNAME);
                var SERVERADDRESS = "www.backupservice.example";
                string KeyValue = Util.GetAESKey();
                byte[] IVValue = null;
                string AdminKey = "/backupservice/login/trusted/send/otp";
                string Username = Util.AESEncrypt(Encoding.UTF8.GetBytes(userName), Encoding.UTF8.GetBytes(KeyValue), out IVValue);
                string Password = Util.AESEncrypt(Encoding.UTF8.GetBytes(password), Encoding.UTF8.GetBytes(KeyValue), out IVValue);

                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("username", Username);
                postData.Add("password", Password);
                // The flag is sent as text, so true becomes "True".
                postData.Add("resend", isresend.ToString());
                httpObj.ExecutePost(SERVERADDRESS, AdminKey, JObject.FromObject(postData).ToString(), false, "POST", out strOutVal, "application/json");
            }
            catch (Exception ex)
            {
                // An empty reply on failure makes SendOtp report the empty-response case.
                strOutVal = "";
                objUtil.Write_Trace("error in TrustComputerWindowHelper.SendOtpApi : " + ex?.ToString());
            }
        }

        /// <summary>
        /// This method runs the http request method in a seperate thread with timeout option
        /// so that to terminate the thread after execution till timeout if the 
        /// thread got BLOCKED due to any configuration/network / security (JRE) settings
        /// </summary>
        /// <param name="threadStart"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        private bool RunWithTimeout(ThreadStart threadStart, TimeSpan timeout)
        {
            try
            {
                // Waits up to the timeout for the thread and returns whether it finished; a thread
                // still running is aborted and the caller gets false.
                Thread thread = new Thread(threadStart);
                thread.Start();

                bool MyResult = thread.Join(timeout);
                if (!MyResult)
                    thread.Abort();
                return MyResult;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("error in TrustComputerWindowHelper.RunWithTimeout : " + ex?.ToString());
                return false;
            }
        }

        #endregion

    }
}
