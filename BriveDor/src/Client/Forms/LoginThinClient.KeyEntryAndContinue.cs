/*
 * Validates the encryption-key fields of the login form, then on Continue either stores an
 * already-set key locally or registers a new key choice with the server. OkClick reads the user's
 * KEYSTATUS from the profile and checks the key text boxes against the selected radio button and
 * that status. btnContinue_Click calls OkClick first and stops on false. For "NOT SET" it builds
 * form-encoded arguments, resolves the server host, posts them, and parses the reply through
 * ConfigInfoParsing. On success it records KEYSTATUS and KEYTYPE, updates the user details and
 * login state, and hides the form; textBox_PvtKeyClick screens key presses in the key box.
 */
using Microsoft.Win32;
using System;
using System.Windows.Forms;
using System.Drawing;
using Client.Utility;
using System.Web;
using GarviNix.Connect;
using UserControls;

namespace Client.Forms
{
    public partial class LoginThinClient
    {
		/// <summary>
		/// Checking the response of Authentication server while login.
		/// </summary>
		/// <returns>true/false</returns>
		private bool OkClick()
		{
            // Each method builds its own GlobalOperation and Util; goptions.sLogPath is the root
            // under which each user's profile folder sits below IBCOMMON.
            GlobalOperation goptions = new GlobalOperation();
            GarviNix.Utility.Util oUtil = new GarviNix.Utility.Util(goptions.sLogPath, goptions.sEXEPath);
			String keystatus = "";
			try
			{
                // KEYSTATUS is read fresh on every call; if it comes back empty, none of the
                // status-dependent checks match, so only the empty-key and over-255 checks can
                // reject input.
                oUtil.ReadUserProfile(goptions.sLogPath + IBCOMMON + @"\" + strPvtUserName.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref keystatus);
				// The default key needs no typed key, so it passes at once; if neither radio
				// button is checked, control falls through to the final return true.
				if (rbDefaultKey_Lgn.Checked == true)
				{
					return true;
				}
				else if (rbPrivateKey_Lgn.Checked == true)
				{
					// Checks run in order and the first failing one wins: it shows its message,
					// moves focus and returns false.
					if (textBox_PvtKey.Text == "")
					{
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENTERENCRYPTIONKEY"), "", MessageBoxFormButtons.OK);
						textBox_PvtKey.Focus();
						return false;
					}
					else if (textBox_PvtKey.Text.Length < 6 && keystatus.Trim().ToLowerInvariant() == "not set" && UserDetails.IDRIVEAPPLICATION == (int)CommonUtilities.Constants.APPLICATIONS.BriveDor)
					{
                        // Minimum of 6 characters for a first-time key on BriveDor; status is
                        // trimmed and lowercased, so "NOT SET" or " Not Set " both match, and
                        // "abcde" (5) is rejected here.
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN6ORMORE"), "", MessageBoxFormButtons.OK);
						textBox_PvtKey.Focus();
						return false;
					}
					else if (textBox_PvtKey.Text.Length < 4 && keystatus.Trim().ToLowerInvariant() == "not set" && UserDetails.IDRIVEAPPLICATION == (int)CommonUtilities.Constants.APPLICATIONS.ElmeRaforBusiness)
					{
                        // Same first-time rule for ElmeRaforBusiness with a minimum of 4; for any
                        // other application value no minimum applies while the status is "not
                        // set".
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN4ORMORE"), "", MessageBoxFormButtons.OK);
						textBox_PvtKey.Focus();
						return false;
					}
					else if (textBox_PvtKey.Text.Length < 4 && keystatus.Trim().ToLowerInvariant() == "set")
					{
                        // Once the key is set, any application needs at least 4 characters, so a
                        // 3-character entry stops here.
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN4ORMORE"), "", MessageBoxFormButtons.OK);
						textBox_PvtKey.Focus();
						return false;
					}
					else if (textBox_PvtKey.Text.Length > 255)
					{
                        // The 255 upper bound applies whatever the status; focus goes to the
                        // confirmation box only when that box is enabled.
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAINUPTO255"), "", MessageBoxFormButtons.OK);
						if(textBox_PvtKeyCnf.Enabled)
                            textBox_PvtKeyCnf.Focus();
						return false;
					}
					else if (textBox_PvtKey.Text.Contains(" ") && keystatus.Trim().ToLowerInvariant() == "not set")
					{
                        // Spaces are refused only when a new key is being set, and both boxes are
                        // cleared so the key is typed again.
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAINSPACE"), "", MessageBoxFormButtons.OK);
						textBox_PvtKey.Text = "";
						textBox_PvtKeyCnf.Text = "";
						textBox_PvtKey.Focus();
						return false;
					}
                    else if (GarviNix.Utility.Util.StripNull(keystatus, false) == "NOT SET" && textBox_PvtKey.Text.Trim() != textBox_PvtKeyCnf.Text.Trim())
					{
                        // Unlike the earlier checks, this one compares StripNull's result with
                        // exact uppercase "NOT SET". Both boxes are trimmed first, so "key " and
                        // "key" count as equal.
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTKEYSAME"), "", MessageBoxFormButtons.OK);
						if(textBox_PvtKeyCnf.Enabled)
                            textBox_PvtKeyCnf.Focus();
						return false;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
                // Any exception is only logged and returns false, so btnContinue_Click stops
                // without showing a message.
                oUtil.Write_Trace("Error in Login.OkClick: " + ex.Message);
				return false;
			}
		}
		/// <summary>
		/// Reads a from an xml response.
		/// </summary>
		/// <param name="sXMLResponse">contains the xml response</param>
		/// <param name="sMessage">SUCCESS or FAILURE</param>
		/// /// <param name="sDesc">Description</param>
		/// <returns> true/false</returns>
		private bool ConfigInfoParsing(string sXMLResponse, out string sMessage, out string sDesc, out string sConfigstatus, out string sConfigtype, out string sWebserver, out string sAppserver, bool bConfig)
		{
            GlobalOperation goptions = new GlobalOperation();
            GarviNix.Utility.Util oUtil = new GarviNix.Utility.Util(goptions.sLogPath, goptions.sEXEPath);
			try
			{
				// Every out value is set up front, as the language requires before any return, so
				// each early false leaves them all defined.
				sMessage = "";
				sDesc = "";
				sConfigstatus = "";
				sConfigtype = "";
				sWebserver = "";
				sAppserver = "";
                // The attribute name plus its opening quote is passed as the marker to find; an
                // empty result counts as a failed parse.
                sMessage = GarviNix.Utility.Util.GetAttributeValue("message=\"", sXMLResponse);
				if (sMessage == "")
				{
					return false;
				}

                sDesc = GarviNix.Utility.Util.GetAttributeValue("desc=\"", sXMLResponse);
				if (sDesc == "")
				{
					return false;
				}

				// When bConfig is true, as btnContinue_Click passes it, only message and desc are
				// required and the other outputs stay "". When false, configstatus is required
				// only for SUCCESS, but configtype, webserver and appserver are required for any
				// message.
				if (sMessage == "SUCCESS" && !bConfig)
				{
                    sConfigstatus = GarviNix.Utility.Util.GetAttributeValue("configstatus=\"", sXMLResponse);
					if (sConfigstatus == "")
					{
						return false;
					}
				}
				if (!bConfig)
				{

                    sConfigtype = GarviNix.Utility.Util.GetAttributeValue("configtype=\"", sXMLResponse);
					if (sConfigtype == "")
					{
						return false;
					}

                    sWebserver = GarviNix.Utility.Util.GetAttributeValue("webserver=\"", sXMLResponse);
					if (sWebserver == "")
					{
						return false;
					}

                    sAppserver = GarviNix.Utility.Util.GetAttributeValue("appserver=\"", sXMLResponse);
					if (sAppserver == "")
					{
						return false;
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				// The outputs are reset so a caller never sees values half-filled before the
				// failure.
				sMessage = "";
				sDesc = "";
				sConfigstatus = "";
				sConfigtype = "";
				sWebserver = "";
				sAppserver = "";
                oUtil.Write_Trace("Error in Login.ConfigInfoParsing: " + ex.Message);
				return false;
			}
		}
		/// <summary>
		/// Contian operation on continue button click event.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void btnContinue_Click(object sender, System.EventArgs e)
		{
			String strKeystatus = "";
			String strArguments = "";
			String strWebserver = "";
			String strResponse = "";
			string sMessage;
			string sDesc;
			string sConfigstatus;
			string sConfigtype;
			string sWebserver;
			string sAppserver;
			// Relative path for the POST; with APP_ID "1" it becomes "/sc/evs/configureAccount?".
			string sIsConfig = "/evs/configureAccount?";
			bool bProxyStatus;
			String strpassword = "";
            GlobalOperation goptions = new GlobalOperation();
            HttpConnect objHttpConnect = new HttpConnect(goptions.sLogPath, goptions.sEXEPath);
            GarviNix.Utility.Util oUtil = new GarviNix.Utility.Util(goptions.sLogPath, goptions.sEXEPath);
            string strPort = string.Empty;
            string strDataCenter = string.Empty;
            try
            {
                Main_UI objMain = (Main_UI)Application.OpenForms["Main_UI"];
                
				// This status is compared below with exact case; any other value skips both
				// branches, and the POST then goes out with empty arguments.
				oUtil.ReadUserProfile(goptions.sLogPath+IBCOMMON + @"\" + strPvtUserName.Trim()+ @"\", IBWINSERVERINI,ELMERAIDRIVE , "KEYSTATUS", ref strKeystatus);
                // Validation runs before any write; false means OkClick already showed a message
                // or logged an error.
                if (!OkClick())
				{
					return;
				}

				bProxyStatus = goptions.GetProxyStatus();
				if (strKeystatus == "SET")
				{

                    // With the key already set, the encrypted key is written to the login user's
                    // folder and the sync user's folder, and to HKCU and HKLM values named
                    // username plus "encw". Login then completes locally without a server call.
                    oUtil.WriteFile(goptions.sLogPath + IBCOMMON + @"\" + strPvtUserName.Trim(), PVT_KEY, GarviNix.Utility.Util.EncryptPwd(textBox_PvtKey.Text.Trim()), System.Text.Encoding.Unicode);
                    oUtil.WriteFile(goptions.sLogPath + IBCOMMON + @"\" + UserDetails.GetUserDetailsObj().sSyncUsername.Trim(), PVT_KEY, GarviNix.Utility.Util.EncryptPwd(textBox_PvtKey.Text.Trim()), System.Text.Encoding.Unicode);
                    GarviNix.Utility.Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, strPvtUserName.Trim() + "encw", GarviNix.Utility.Util.EncryptPwd(textBox_PvtKey.Text.Trim()), "String");
                    GarviNix.Utility.Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, strPvtUserName.Trim() + "encw", GarviNix.Utility.Util.EncryptPwd(textBox_PvtKey.Text.Trim()), "String");
                    string strEncPass = "";
                    // The saved password comes from "<user>.txt" in the user's folder and is
                    // decrypted; it is used only when the user is already logged in.
                    oUtil.Read_File(goptions.sLogPath + IBCOMMON + @"\" + strPvtUserName.Trim() + @"\", strPvtUserName.Trim() + ".txt", ref strEncPass);
                    strEncPass = GarviNix.Utility.Util.DecryptPwd(strEncPass);
					objMain.ShowHideVisualImg(false, "backup", false);
					objMain.IsShowUpgrade();//Check Product Is Upgraded Or Not

					this.Hide();
					// A user who is not yet logged in supplies the typed password; otherwise the
					// stored one is used.
					if (UserDetails.GetUserDetailsObj().bLogedin == false)
					{
						strpassword = textBox_Password.Text.Trim();
					}
					else
					{
						strpassword = strEncPass.Trim();
					}
					SetUserDetails(strPvtUserName.Trim(), strpassword, textBox_PvtKey.Text.Trim(), true, true);
					SetLogin(true);
					// The early return skips the server configuration below.
					return;
				}
				else if (strKeystatus == "NOT SET")
				{
					if (rbDefaultKey_Lgn.Checked == true)
					{
                        // Values are URL-encoded so an "&" or "=" in the password can't split the
                        // form body; for example, user "a b" is sent as "a+b".
                        strArguments = "uid=" + HttpUtility.UrlEncode(strPvtUserName.Trim()) + "&pwd=" + HttpUtility.UrlEncode(textBox_Password.Text.Trim()) + "&enctype=default";
					}
					else
					{
                        // The private key is taken from the confirmation box, which OkClick has
                        // already checked against the key box after trimming.
                        strArguments = "uid=" + HttpUtility.UrlEncode(strPvtUserName.Trim()) + "&pwd=" + HttpUtility.UrlEncode(textBox_Password.Text.Trim()) + "&enctype=private&pvtkey=" + HttpUtility.UrlEncode(textBox_PvtKeyCnf.Text.Trim());
					}

				}
                // QUOTASERVER from the server profile is the default host.
                oUtil.ReadServerProfile(goptions.sLogPath + IBCOMMON + @"\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVER", strPvtUserName.Trim(), textBox_Password.Text.Trim(), ref strWebserver);
              
                oUtil.ReadUserProfile(goptions.sLogPath + @"\" + IBCOMMON + @"\" + strPvtUserName.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref strDataCenter);
                // For private cloud accounts, LOCALPRIVATECLOUD switches the host to
                // QUOTASERVERIP, and a non-empty WEBPORT is appended. For example, "host" and
                // "8080" give "host:8080".
                if (!string.IsNullOrEmpty(strDataCenter) && strDataCenter.ToUpper() == "PRIVATECLOUD")
                {
                    string strDataCenterType = string.Empty;
                    oUtil.ReadUserProfile(goptions.sLogPath + IBCOMMON + @"\" + strPvtUserName.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTERTYPE", ref strDataCenterType);
                    if ((!string.IsNullOrEmpty(strDataCenterType)) && (strDataCenterType.ToUpper() == "LOCALPRIVATECLOUD"))
                    {
                        oUtil.ReadServerProfile(goptions.sLogPath + IBCOMMON + @"\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVERIP", strPvtUserName.Trim(), textBox_Password.Text.Trim(), ref strWebserver);
                    }
                    oUtil.ReadServerProfile(goptions.sLogPath + IBCOMMON + @"\", IBWINSERVERINI, ELMERAIDRIVE, "WEBPORT", strPvtUserName.Trim(), textBox_Password.Text.Trim(), ref strPort);
                    if (!string.IsNullOrEmpty(strPort)) strWebserver = strWebserver + ":" + strPort;
                }
				// APP_ID "1" reads QUOTASERVER again, which replaces any private-cloud host and
				// port chosen above.
				if (APP_ID == "1")
				{
                    oUtil.ReadServerProfile(goptions.sLogPath + IBCOMMON + @"\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVER", strPvtUserName.Trim(), textBox_Password.Text.Trim(), ref strWebserver);
                    sIsConfig = "/sc" + sIsConfig;
                }
                // The reply is parsed with bConfig true, so only its message and desc attributes
                // must be present.
                objHttpConnect.ExecutePost(strWebserver, sIsConfig, strArguments, bProxyStatus, "POST", out strResponse, "application/x-www-form-urlencoded");
				if (ConfigInfoParsing(strResponse, out sMessage, out sDesc, out sConfigstatus, out sConfigtype, out sWebserver, out sAppserver, true))
				{
					// Any message other than "SUCCESS", or a reply that fails to parse, shows the
					// same failure message, returns, and leaves this form visible.
					if (sMessage == "SUCCESS")
					{
						if (rbDefaultKey_Lgn.Checked == true)
						{
                            // With the default key, the profile records KEYSTATUS SET and KEYTYPE
                            // DEFAULT, and "DEFAULTACCOUNT" is passed in the key position to
                            // SetUserDetails.
                            oUtil.WriteUserServerProfile("KEYSTATUS", "SET", strPvtUserName.Trim());
                            oUtil.WriteUserServerProfile("KEYTYPE", "DEFAULT", strPvtUserName.Trim());
							SetUserDetails(strPvtUserName.Trim(), textBox_Password.Text.Trim(), "DEFAULTACCOUNT", true, true);
							SetLogin(true);
						}
						else
						{
                            // With a private key, the encrypted key goes to the user's folder and
                            // to both registry hives, as on the SET path, but not to the sync
                            // user's folder.
                            oUtil.WriteFile(goptions.sLogPath + IBCOMMON + @"\" + strPvtUserName.Trim(), PVT_KEY, GarviNix.Utility.Util.EncryptPwd(textBox_PvtKeyCnf.Text.Trim()), System.Text.Encoding.Unicode);
                            GarviNix.Utility.Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, strPvtUserName.Trim() + "encw", GarviNix.Utility.Util.EncryptPwd(textBox_PvtKeyCnf.Text.Trim()), "String");
                            GarviNix.Utility.Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, strPvtUserName.Trim() + "encw", GarviNix.Utility.Util.EncryptPwd(textBox_PvtKeyCnf.Text.Trim()), "String");
                            oUtil.WriteUserServerProfile("KEYSTATUS", "SET", strPvtUserName.Trim());
                            oUtil.WriteUserServerProfile("KEYTYPE", "PRIVATE", strPvtUserName.Trim());
							SetUserDetails(strPvtUserName.Trim(), textBox_Password.Text.Trim(), textBox_PvtKeyCnf.Text.Trim(), true, true);
							SetLogin(true);
						}

                        string strIsPrivateUsed = string.Empty;
                        oUtil.ReadUserProfile(goptions.sLogPath + @"\" + IBCOMMON + @"\" + strPvtUserName.Trim() + @"\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref strIsPrivateUsed);
                        // Private cloud accounts, judged by the DATACENTER value read before the
                        // POST, also run Cont_login with the typed password and "AppLogin".
                        if (!string.IsNullOrEmpty(strDataCenter) && strDataCenter.ToUpper() == "PRIVATECLOUD")
                        {
                            Authentication objAuthen = new Authentication(goptions.sLogPath, goptions.sEXEPath);
                            GlobalOperation objGlobOper = new GlobalOperation();
                            string sMessageId = string.Empty;
                            SyncLoginOutData objSyncLoginOutData = new SyncLoginOutData();
                            objAuthen.Cont_login(strPvtUserName.Trim(), textBox_Password.Text.Trim(), bProxyStatus, ref sMessageId, ref objSyncLoginOutData,"AppLogin");
                           
                        }
					}
					else
					{
                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLESETPVTKEY"), "", MessageBoxFormButtons.OK);
						return;
					}
				}
				else
				{
                    UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLESETPVTKEY"), "", MessageBoxFormButtons.OK);
					return;
				}
				// This point is reached only after a successful configuration.
				objMain.ShowHideVisualImg(false, "backup", false);
				// After a successful configuration, the main form refreshes its state and this
				// form hides, as on the SET path.
				objMain.IsShowUpgrade();//Check Product Is Upgraded Or Not
                this.Hide();

            }
            catch (Exception ex)
            {
                // An exception here is only traced; no message appears and the form stays open.
                oUtil.Write_Trace("Error in Login.btnContinue_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Handles a key event in the private key box: it clears placeholder text and refuses
        /// oversized Ctrl+V pastes.
        /// </summary>
        private void textBox_PvtKeyClick(object sender, KeyEventArgs e)
        {
            try
            {
                // The first key press turns the text black and clears the "Encryption Key"
                // placeholder, so typed characters don't join it.
                textBox_PvtKey.ForeColor = Color.Black;
                Application.DoEvents();
                if (textBox_PvtKey.Text == "Encryption Key")
                {
                    textBox_PvtKey.Text = "";
                }
                // A Ctrl+V whose clipboard text is over 255 characters is suppressed before it
                // reaches the box, matching OkClick's upper bound, and the box is emptied.
                if (e.Control && e.KeyCode == Keys.V && Clipboard.ContainsText() && Clipboard.GetText().Length > 255)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                    UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYCANTEXCEED255"), "", UserControls.MessageBoxFormButtons.OK);
                    textBox_PvtKey.Text = "";
                }
                Application.DoEvents();
            }
            catch (Exception Ex)
            {
                // Logs through the form-level objUtil rather than a local Util.
                objUtil.Write_Trace("Error in Login.textBox_PvtKeyClick: " + Ex.Message);
            }
        }
	}
}
