/*
 * Talks to the two-factor authentication web service for the current user. Check2FAEnable asks the
 * server to send a one-time code and reads back whether 2FA is on and where the code went.
 * Validate2FAEnable submits the code the user typed. Each public method clears the shared
 * strOutVal field, runs a private POST method on a worker thread with a two-minute limit, and
 * parses the comma-separated reply into a small dictionary. It returns a bool, stores the reason
 * in errorMessage, and raises one of two events. The masked destination ends up in MailId and the
 * delivery channel in OTPType.
 */
using BriveDor.ViewModels.ViewModelServices;
using GarviNix;
using GarviNix.Connect;
using GarviNix.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using System.Web;

namespace BriveDor.ViewModels.Utility
{
    public class TwoFAServerCallHelper
    {
        #region"Declaration Section"
        /// <summary>
        /// Raw server reply. The worker-thread methods fill it through ExecutePost's out parameter,
        /// and the public methods read it after the join. It is reset to empty before each call, so
        /// a timed-out or failed request leaves nothing from an earlier call.
        /// </summary>
        string strOutVal;
        /// <summary>
        /// Set by the caller before Check2FAEnable. It makes the send request ask for the email
        /// channel and skips the alternate-option visibility update.
        /// </summary>
        public bool isResendMail = false;
        /// <summary>
        /// Like isResendMail but for the backup number. It also makes RegisteredMobileId mask
        /// alt_backup_no instead of phono. When both flags are set, the mail flag wins in the send
        /// request.
        /// </summary>
        public bool isResendMobile = false;
        private Util objUtil;
        /// <summary>
        /// Last failure reason. Only the constructor sets it to None, and later calls overwrite it
        /// on failure paths only, so it is meaningful after a false return.
        /// </summary>
        public ErrorMessage errorMessage;
        /// <summary>
        /// Reasons mapped from the server reply. Error "1" maps to TwoFAdisabled, "2" to
        /// TwoFAdetailsfailed and "3" to RateLimiter. Status "0" maps to TwoFAstatusZero.
        /// NameResolutionFailure covers both the NameResolutionFailure and ConnectFailure raw
        /// replies.
        /// </summary>
        public enum ErrorMessage
        {
            TwoFAdisabled,
            TwoFAdetailsfailed,
            TwoFAstatusZero,
            TwoFAEmailnull,
            NameResolutionFailure,
            TwoFAnullResponse,
            RateLimiter,
            InvalidCode,
            Other,
            None
        }
        #endregion

        #region "Events"
        public delegate void TwoFAErrorToLoginControlWindowHandler(ErrorMessage errorMessage);
        /// <summary>
        /// Raised only by Check2FAEnable, through the null-conditional operator, so having no
        /// subscriber is fine there.
        /// </summary>
        public event TwoFAErrorToLoginControlWindowHandler TwoFAErrorToLoginControlWindow;

        public delegate void TwoFAErrorToOTPVerifyWindowHandler(ErrorMessage errorMessage, string scriptResponse);
        /// <summary>
        /// Carries the server's message text for a rate limit, or an empty string for an invalid
        /// code. Validate2FAEnable invokes it directly, so subscribe before calling that method;
        /// otherwise the invocation throws into its catch and the method returns false.
        /// </summary>
        public event TwoFAErrorToOTPVerifyWindowHandler TwoFAErrorToOTPVerifyWindow;
        #endregion
        public TwoFAServerCallHelper()
        {
            // Used here only for trace logging.
            objUtil = new Util(CurrentUserData.AppPath, CurrentUserData.ExePath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            errorMessage = ErrorMessage.None;
        }

        /// <summary>
        /// _verficationCode and twofaType pass Validate2FAEnable's arguments to the worker-thread
        /// method, because a ThreadStart delegate takes no parameters.
        /// </summary>
        string _verficationCode = string.Empty;
        private string twofaType = string.Empty;
        /// <summary>
        /// Masked email or phone number for display, rebuilt by Check2FAEnable.
        /// </summary>
        public string MailId = string.Empty;
        /// <summary>
        /// Channel chosen by Check2FAEnable: "1" is email, "3" is mobile, and "2" is kept as the
        /// server sent it.
        /// </summary>
        public string OTPType = string.Empty;
        #region "Code Section"
        /// <summary>
        /// Runs on the worker thread. It posts the encrypted credentials with the stored type and
        /// code to the verify endpoint. Exceptions are logged and swallowed, leaving strOutVal
        /// empty so the caller returns false.
        /// </summary>
        private void GetServerinfoForValidationCode()
        {
            try
            {
                HttpConnect ashttpcon = new HttpConnect(CurrentUserData.AppPath, CurrentUserData.ExePath);

                string ttServerAdd = "www.cloudbackup.example";                         // Server address.
                string key = Util.GetAESKey();
                string ttPage = "/service/twofa/v1/verifyOTP?";       // File Name & Variables to be passed.

                //Enceripting the Username and Password
                string encodedUsername;
                byte[] IV;
                encodedUsername = HttpUtility.UrlEncode(Util.AESEncrypt(Encoding.UTF8.GetBytes(CurrentUserData.Username), Encoding.UTF8.GetBytes(key), out IV));
                string encodedPassword = HttpUtility.UrlEncode(Util.AESEncrypt(Encoding.UTF8.GetBytes(CurrentUserData.Password), Encoding.UTF8.GetBytes(key), out IV));
                

                string postData = string.Format("username={0}&password={1}&twofatype={2}&otp={3}", encodedUsername, encodedPassword, twofaType, _verficationCode);
                ashttpcon.ExecutePost(ttServerAdd, ttPage, postData, false, "POST", out strOutVal, "application/x-www-form-urlencoded");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Exception in TwoFAServerCallHelper.GetServerinfoForValidationCode " + ex.Message.ToString());
            }
        }

        /// <summary>
        /// Returns true only when the reply's error field is "0". A reply like
        /// {"error":"3","message":"..."} raises the verify-window event with that message and
        /// returns false. A missing error field, or a null parse result, throws in the indexer and
        /// is caught, returning false.
        /// </summary>
        public bool Validate2FAEnable(string verificationCode, string current2FAType)
        {
            _verficationCode = verificationCode;
            twofaType = current2FAType;
            try
            {
                Dictionary<string, string> responseParameters = new Dictionary<string, string>();
                strOutVal = string.Empty;
                
                // On timeout the reply is never read.
                if (!RunWithTimeout(GetServerinfoForValidationCode, TimeSpan.FromMinutes(2.00)))
                {
                    objUtil.Write_UITrace("Time out error from script OTP ");
                    return false;
                }
                
                if (!string.IsNullOrEmpty(strOutVal))
                {
                    objUtil.Write_UITrace("Successfully got script call OTP ");

                    // The reply is logged only in encrypted form.
                    objUtil.Write_UITrace(Util.EncryptString(strOutVal));
                    responseParameters = ParseParameters(strOutVal);
                    if(responseParameters["error"] == "3")
                    {
                        errorMessage = ErrorMessage.RateLimiter;
                        TwoFAErrorToOTPVerifyWindow.Invoke(errorMessage,responseParameters["message"]);
                        return false;
                    }
                    // The invalid-code text is matched case-insensitively and does not return.
                    // Control still falls through to the error "0" check below.
                    if (strOutVal.ToLowerInvariant().Contains("entered verification code is invalid."))
                    {
                        errorMessage = ErrorMessage.InvalidCode;
                        TwoFAErrorToOTPVerifyWindow.Invoke(errorMessage,"");
                    }
                    if (responseParameters["error"] == "0")
                    {
                        return true;
                    }
                    return false;
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Exception in TwoFAServerCallHelper.Validate2FAEnable " + ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Join returns true when the thread finished within the timeout, and that value is the
        /// result. On timeout the thread is aborted and false is returned. Any exception here is
        /// logged and also yields false.
        /// </summary>
        private bool RunWithTimeout(ThreadStart threadStart, TimeSpan timeout)
        {
            try
            {
                Thread thread = new Thread(threadStart);
                thread.Start();
                bool result = thread.Join(timeout);
                if (!result)
                {
                    thread.Abort();
                }
                return result;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Exception in TwoFAServerCallHelper.RunWithTimeout " + ex.Message.ToString());
                return false;
            }
        }

        /// <summary>
        /// Worker-thread body for the send request. It always posts first=true, and adds twofatype
        /// "email" or "backup_no" only for a resend. Without either flag it omits the type and
        /// leaves the choice to the server.
        /// </summary>
        private void GetVerificationCodeServerinfo()
        {
            try
            {
                HttpConnect ashttpcon = new HttpConnect(CurrentUserData.AppPath, CurrentUserData.ExePath);

                string ttServerAdd = "www.cloudbackup.example";                         // Server address.
                string key = Util.GetAESKey();
                string ttPage = "/service/twofa/v1/sendOTP?";       // File Name & Variables to be passed.

                //Enceripting the Username and Password
                string encodedUsername;
                byte[] IV;
                encodedUsername = HttpUtility.UrlEncode(Util.AESEncrypt(Encoding.UTF8.GetBytes(CurrentUserData.Username), Encoding.UTF8.GetBytes(key), out IV));
                string encodedPassword = HttpUtility.UrlEncode(Util.AESEncrypt(Encoding.UTF8.GetBytes(CurrentUserData.Password), Encoding.UTF8.GetBytes(key), out IV));
                String postData = "";
                if (isResendMail)
                {
                    postData = string.Format("username={0}&password={1}&first=true&twofatype={2}", encodedUsername, encodedPassword, "email");
                }
                else if (isResendMobile)
                {
                    postData = string.Format("username={0}&password={1}&first=true&twofatype={2}", encodedUsername, encodedPassword, "backup_no");
                }
                else
                {
                    // Default first request with no channel named.
                    postData = string.Format("username={0}&password={1}&first=true", encodedUsername, encodedPassword);
                }
                ashttpcon.ExecutePost(ttServerAdd, ttPage, postData, false, "POST", out strOutVal, "application/x-www-form-urlencoded");
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Exception in TwoFAServerCallHelper.GetVerificationCodeServerinfo "+ex.Message.ToString());
            }
        }

        /// <summary>
        /// Splits a flat JSON-like reply on commas, then each piece on colons, trimming braces and
        /// quotes. For example, {"error":"0","enabled":"true","status":"1"} gives error=0,
        /// enabled=true and status=1. A value containing a comma is cut at it, and text after a
        /// second colon is dropped. A piece with no colon, or a repeated key, throws and the method
        /// returns null. Plain-text replies such as "NameResolutionFailure" therefore come back as
        /// null.
        /// </summary>
        private Dictionary<string, string> ParseParameters(string strOutVal)
        { 
            try
            {
                Dictionary<string, string> keyValuePairs = new Dictionary<string, string>();
                string[] stringParameters = strOutVal.Split(new char[] { ',' });
                foreach (string parameter in stringParameters)
                {
                    string[] parameters = parameter.TrimStart('{').TrimEnd('}').Split(new char[] { ':' });
                    // Indexing [1] throws here for any piece without a colon.
                    if (!string.IsNullOrEmpty(parameters[1]))
                    {
                        parameters[1] = parameters[1].TrimStart('"').TrimEnd('"');
                    }
                    // Keys are matched by substring and in order. alt_backup_no_opt must be tested
                    // before alt_backup_no, which it contains. Pieces whose key matches none of
                    // these are ignored.
                    if (parameters[0].Contains("error"))
                    {
                        keyValuePairs.Add("error", parameters[1]);
                    }
                    else if (parameters[0].Contains("email"))
                    {
                        keyValuePairs.Add("email", parameters[1]);
                    }
                    else if (parameters[0].Contains("alt_mail"))
                    {
                        keyValuePairs.Add("alt_mail", parameters[1]);
                    }
                    else if (parameters[0].Contains("alt_backup_no_opt"))
                    {
                        keyValuePairs.Add("alt_backup_no_opt", parameters[1]);
                    }
                    else if (parameters[0].Contains("alt_backup_no"))
                    {
                        keyValuePairs.Add("alt_backup_no", parameters[1]);
                    }
                    else if (parameters[0].Contains("status"))
                    {
                        keyValuePairs.Add("status", parameters[1]);
                    }
                    else if (parameters[0].Contains("enabled"))
                    {
                        keyValuePairs.Add("enabled", parameters[1]);
                    }
                    else if (parameters[0].Contains("phono"))
                    {
                        keyValuePairs.Add("phono", parameters[1]);
                    }
                    else if (parameters[0].Contains("message"))
                    {
                        keyValuePairs.Add("message", parameters[1]);
                    }
                }
                return keyValuePairs;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Exception in TwoFAServerCallHelper.ParseParameters " + ex.Message.ToString());
                return null;
            }
        }
        /// <summary>
        /// Returns true only when enabled is "true" and the status is "1", "2", "3" or absent.
        /// Along the way it sets OTPType, MailId and the alternate-option visibility. Every false
        /// return after a parsed reply except one raises the login-window event: the exception is
        /// when enabled is not "true", which returns false with no event. Any exception reports
        /// Other.
        /// </summary>
        public bool Check2FAEnable()
        {
            Dictionary<string, string> responseParameters = new Dictionary<string, string>();
            try
            {
                strOutVal = string.Empty;
                // A timeout returns false without raising an event.
                if (!RunWithTimeout(GetVerificationCodeServerinfo, TimeSpan.FromMinutes(2.00)))
                {
                    objUtil.Write_UITrace("Error in ScriptCall otp ");
                    return false;
                }
                
                if (!string.IsNullOrEmpty(strOutVal))
                {
                    objUtil.Write_UITrace("Successfully got script call otp ");

                    objUtil.Write_UITrace(Util.EncryptString(strOutVal));
                    responseParameters = ParseParameters(strOutVal);
                    // Cleared first because RegisteredMobileId appends to it.
                    MailId = string.Empty;
                    // A null dictionary means the reply could not be parsed. Only the two
                    // connection-failure texts raise an event; any other unparsable reply just
                    // returns false with TwoFAnullResponse.
                    if (responseParameters == null)
                    {
                        errorMessage = ErrorMessage.TwoFAnullResponse;
                        if (strOutVal == "NameResolutionFailure" || strOutVal == "ConnectFailure")
                        {
                            errorMessage = ErrorMessage.NameResolutionFailure;
                            TwoFAErrorToLoginControlWindow?.Invoke(errorMessage);
                        }
                        return false;
                    }
                    // These indexers throw if the reply has no error key, landing in the catch as
                    // Other.
                    if (responseParameters["error"] == "1")
                    {
                        errorMessage = ErrorMessage.TwoFAdisabled;
                        TwoFAErrorToLoginControlWindow?.Invoke(errorMessage);
                        return false;
                    }
                    else if (responseParameters["error"] == "2")
                    {
                        objUtil.Write_UITrace("There is some problem getting 2fa details");
                        errorMessage = ErrorMessage.TwoFAdetailsfailed;
                        TwoFAErrorToLoginControlWindow?.Invoke(errorMessage);
                        return false;
                    }
                    else if (responseParameters["error"] == "3")
                    {
                        objUtil.Write_Trace("2FA :" + responseParameters["message"]);
                        errorMessage = ErrorMessage.RateLimiter;
                        // A rate limit is reported to both windows.
                        TwoFAErrorToOTPVerifyWindow?.Invoke(errorMessage, responseParameters["message"]);
                        TwoFAErrorToLoginControlWindow?.Invoke(errorMessage);
                        return false;
                    }
                    // A reply without an enabled key throws here and is reported as Other.
                    if (responseParameters["enabled"] == "true")
                    {
                        string status;
                        if (responseParameters.TryGetValue("status", out status))
                        {
                            if (status == "0")
                            {
                                objUtil.Write_UITrace("Rev : Status 0");
                                errorMessage = ErrorMessage.TwoFAstatusZero;
                                TwoFAErrorToLoginControlWindow?.Invoke(errorMessage);
                                return false;
                            }
                            // For email delivery, an empty address is an error. If there is no
                            // email key at all, OTPType is still set and MailId stays empty.
                            if (status == "1")
                            {
                                OTPType = status;
                                if (responseParameters.Keys.Contains("email"))
                                {
                                    if (string.IsNullOrEmpty(responseParameters["email"]))
                                    {
                                        errorMessage = ErrorMessage.TwoFAEmailnull;
                                        TwoFAErrorToLoginControlWindow?.Invoke(errorMessage);
                                        return false;
                                    }
                                    RegisteredMailId(responseParameters);
                                }

                            }
                            else if (status == "3")
                            {
                                OTPType = status;
                                RegisteredMobileId(responseParameters);
                            }
                            else if (status == "2")
                            {
                                OTPType = status;
                            }
                            else
                            {
                                errorMessage = ErrorMessage.Other;
                                TwoFAErrorToLoginControlWindow?.Invoke(errorMessage);
                                return false;
                            }
                        }
                        else
                        {
                            // With no status, the code falls back to the backup number when one is
                            // given, treating it as mobile delivery. Otherwise it returns true
                            // with OTPType unchanged.
                            string mobileNumber;
                            if (responseParameters.TryGetValue("alt_backup_no", out mobileNumber))
                            {
                                OTPType = "3";
                                RegisteredMobileId(responseParameters);
                            }
                        }
                         
                        // The alternate options are reset and reapplied only on a first request. A
                        // resend keeps whatever the first request showed.
                        if (!isResendMail && !isResendMobile)
                        {
                            ViewModelService.Instance.AltEmailVisible = false;
                            ViewModelService.Instance.AltMobileVisible = false;
                            if (responseParameters.ContainsKey("alt_mail") && responseParameters["alt_mail"] == "true")
                            {
                                ViewModelService.Instance.AltEmailVisible = true;
                            }
                            if (responseParameters.ContainsKey("alt_backup_no_opt") && responseParameters["alt_backup_no_opt"] == "true")
                            {
                                ViewModelService.Instance.AltMobileVisible = true;
                            }
                        }
                       
                        return true;
                    }
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Exception in TwoFAServerCallHelper.Check2FAEnable " + ex.Message.ToString());
                objUtil.Write_UITrace(strOutVal);
                errorMessage = ErrorMessage.Other;
                TwoFAErrorToLoginControlWindow?.Invoke(errorMessage);
                return false;
            }
        }

        /// <summary>
        /// Keeps the first three and last four characters and stars the middle. For example,
        /// "5551234567" has length 10, so positions 3 to 5 become stars, giving "555***4567". A
        /// number shorter than three characters throws, and the exception is logged.
        /// </summary>
        private void RegisteredMobileId(Dictionary<string, string> response)
        {
            try
            {
                // On a mobile resend the alternate number is masked instead of the primary one.
                String noToConvert = isResendMobile ? response["alt_backup_no"] : response["phono"];

                for (int i = 0; i < 3; i++)
                {
                    MailId += noToConvert[i].ToString();
                }
                for (int i = 3; i < (noToConvert.Length - 4); i++)
                {
                    MailId += "*";
                }
                for (int i = noToConvert.Length - 4; i < noToConvert.Length; i++)
                {
                    MailId += noToConvert[i].ToString();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Exception in TwoFAServerCallHelper.RegisteredMobileId " + ex.Message.ToString());
            }
        }

        private void RegisteredMailId(Dictionary<string, string> response)
        {
            try 
            {
                string mailIdToConvert = response["email"].Trim();

                // The full trimmed address stays unmasked when the '@' is missing or the local
                // part is under two characters.
                MailId = mailIdToConvert;
                int index = mailIdToConvert.LastIndexOf('@');
                if (index >= 2)
                {
                    int maskedCharacterCount = 0;
                    if (index <= 4)
                    {
                        maskedCharacterCount = 1;
                    }
                    else if (index <= 8)
                    {
                        maskedCharacterCount = 2;
                    }
                    else
                    {
                        maskedCharacterCount = 3;
                    }
                    MailId = mailIdToConvert.Substring(0, maskedCharacterCount) + (new string('*', (index - maskedCharacterCount))) + mailIdToConvert.Substring(index);
                    
                }

            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Exception in TwoFAServerCallHelper.RegisteredMailId " + ex.Message.ToString());
            }
        }
        
        #endregion
    }
}
