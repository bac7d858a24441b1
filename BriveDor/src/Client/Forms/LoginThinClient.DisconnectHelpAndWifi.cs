/*
 * Handles the thin-client login form's disconnect, login-button, help, account-switch and Wi-Fi
 * pass-through actions, all sharing the form's fields, panels and the flags bAutoLogin,
 * IsDisconnected, IsItSSO and bWifiPassthroughSuccess. A disconnect runs through
 * pictDisconnect_MouseUp, which first settles running reindex, backup and restore work through
 * Main_UI, then calls Disconnect to reset the form from the saved user profile. Login attempts
 * lock the visible panel's controls, call Login_Click and unlock them afterwards. The Wi-Fi path
 * authenticates the device, then the chosen network, and on success replays a disconnect and a
 * login with the credentials captured beforehand. Most handlers catch every exception and either
 * log it through Write_Trace or drop it.
 */
using System;
using System.Linq;

namespace Client.Forms
{
    public partial class LoginThinClient : ParentLogin
    {
        /// <summary>
        /// Left-button release on the disconnect picture. IsDisconnected is set before the button
        /// check, so a release with any button marks the form disconnected, but only the left
        /// button goes on to tear the session down. btnWifiConnect2_Lgn_Click also calls this with
        /// a null sender and synthesized left-button arguments.
        /// </summary>
        private void pictDisconnect_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            Client.Utility.GlobalOperation globalOperation = new Client.Utility.GlobalOperation();
            // The Util helper is built locally with the log and executable paths so the catch
            // block below can trace through it.
            var objUtil = new GarviNix.Utility.Util(globalOperation.sLogPath, globalOperation.sEXEPath);
            this.IsDisconnected = true;
            try
            {
                this.bAutoLogin = false;
                if (e.Button != System.Windows.Forms.MouseButtons.Left)
                {
                    return;
                }
                // Looked up by name among open forms. If no form named Main_UI is open, main_UI is
                // null, the later calls on it throw, and the catch logs the error.
                var main_UI = (Main_UI)System.Windows.Forms.Application.OpenForms["Main_UI"];
                // While a reindex is still running, the user must confirm stopping it. Yes writes
                // "2" into terminate_reindex.txt in the current user's IDTEMP folder under the app
                // path. No abandons the disconnect without touching anything else.
                if (!Main_UI.m_OperComplete.IsReindexingComplete)
                {
                    if (UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_STOPREINDEXING"), "", UserControls.MessageBoxFormButtons.YesNo) == System.Windows.Forms.DialogResult.Yes)
                        objUtil.WriteFile(globalOperation.sAppPath + GarviNix.Utility.Util.CurrentUser(globalOperation.sAppPath) + "\\IDTEMP\\", "terminate_reindex.txt", "2", System.Text.Encoding.Unicode);
                    else
                        return;
                }

                // A running restore or backup, or an unfinished local backup, must be ended first.
                // The login form is hidden while Main_UI terminates the operations. If that
                // returns false the form stays hidden and nothing is disconnected. Otherwise it is
                // shown again.
                if (Main_UI.bRestoreIsRunning || Main_UI.bBackupIsRunning || !Main_UI.m_OperComplete.IsLocalBackupComplete)
                {
                    this.Hide();
                    if (!main_UI.TerminateAllOperations())
                        return;
                    this.Show();
                }

                // A final completion check. When it fails the form is hidden and the disconnect is
                // skipped.
                if (!main_UI.CheckforOperationComplete())
                {
                    this.Hide();
                    return;
                }
                // Disconnect also zeroes restoreCount in its finally block, so the count is reset
                // here only after a normal return from Disconnect.
                this.Disconnect(main_UI);
                main_UI.restoreCount = 0;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.pictDisconnect_MouseUp: " + ex.Message);
            }
        }
        /// <summary>
        /// Shows msg as plain text in the login message label. LinkArea(0, 0) removes any link span
        /// left by an earlier message. The window is then resized to fit, and the password box is
        /// cleared and focused so the user can retype it.
        /// </summary>
        public override void SetAdoptionErrorMsg(string msg)
        {
            this.lblMessage_Loginfrm.Text = msg;
            lblMessage_Loginfrm.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
            lblMessage_Loginfrm.Visible = true;
            SetWinSizeProper();
            this.textBox_Password.Clear();
            this.textBox_Password.Focus();
        }
        /// <summary>
        /// Resets the form to a signed-out state and rebuilds either the SSO panel or the
        /// username/password panel from values stored in the user profile INI files. The login
        /// state is cleared before anything is read, so the form is signed out even if a later read
        /// throws.
        /// </summary>
        public override void Disconnect(Main_UI m_mainUI)
        {
            string strLdap = string.Empty;
            string strUserName = string.Empty;
            string saveStatus = string.Empty;
            string UserPass = string.Empty;
            string RemoteLogout = string.Empty;
            Client.Utility.GlobalOperation globalOperation = new Client.Utility.GlobalOperation();
            GarviNix.Utility.Util util = new GarviNix.Utility.Util(globalOperation.sLogPath, globalOperation.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));
            try
            {
                SetUserDetails("", "", "", false, false);
                Client.Utility.UserDetails userDetailsObj = Client.Utility.UserDetails.GetUserDetailsObj();
                userDetailsObj.bDeviceList = false;
                SetLogin(false);
                m_mainUI.SetUserName(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_LOGIN_URACCT"));
                panel_DisConnect.Visible = false;
                panel_PrivateKey.Visible = false;
                flowLoginConnecting.Visible = false;
                sso_Progress.Visible = false;
                strLdap = "";
                // EmailUserName is preferred as the shown account name. When it is blank after
                // trimming, the stored UserName is used in its place (the check just below).
                util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "EmailUserName", ref strLdap);
                strUserName = "";
                util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                if (strLdap.Trim() == "")
                    strLdap = strUserName;
                // StatusKey, ISSSOACCOUNT and RemoteLogout decide the branch and the password
                // prefill. ISSSOACCOUNT is read straight into the IsItSSO field, so other handlers
                // see the value left here. Both per-user INI paths are built from the untrimmed
                // UserName.
                util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "StatusKey", ref saveStatus);
                util.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
                util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\" + strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "RemoteLogout", ref RemoteLogout);
                // Both branches use the same 630 x 470 window size. btnLogin_Click and the
                // account-switch handler set the same size.
                Size = new System.Drawing.Size(630, 470);
                // Only the exact string "1" selects the SSO panel. Any other value, including
                // empty, builds the password form.
                if (IsItSSO == "1")
                {
                    #region SSO_FORM_SETTINGS
                    ssoPanel.Parent.Visible = true;
                    ssoPanel.Visible = true;
                    lblCommonHeader.Text = "Single Sign-On (SSO)";
                    // The SSO panel is placed at (80, 126), and the password panel below copies
                    // this location. Changing it moves both layouts.
                    ssoPanel.Location = new System.Drawing.Point(80, 126);
                    // The account name is shown locked. edit_SSOUser stays enabled as the way to
                    // change the account.
                    sso_UserName.Text = strLdap;
                    sso_UserName.Enabled = false;
                    panel3.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    edit_SSOUser.Visible = true;
                    edit_SSOUser.Enabled = true;
                    edit_SSOUser.BackColor = System.Drawing.Color.White;
                    #endregion
                    InitialPanelSettings("SSO", "");
                }
                else
                {
                    #region LOGIN_FORM_SETTINGS
                    panel_Login_Lgn.Parent.Visible = true;
                    panel_Login_Lgn.Location = ssoPanel.Location;
                    panel_Login_Lgn.Size = new System.Drawing.Size(375, 255);
                    panel_Login_Lgn.Visible = true;
                    lblCommonHeader.Text = "Sign in to BriveDor";
                    lblSwitchAcc.Visible = false;

                    // The saved password is read from <UserName>.txt in that user's folder under
                    // the log path, using the trimmed name for both folder and file, and then
                    // decrypted.
                    util.Read_File(globalOperation.sLogPath + IBCOMMON + "\\" + strUserName.Trim() + "\\", strUserName.Trim() + ".txt", ref UserPass);
                    UserPass = GarviNix.Utility.Util.DecryptPwd(UserPass);
                    textBox_Username.Text = strLdap;
                    textBox_Username.Enabled = false;
                    picSwitchUser.Visible = true;
                    picSwitchUser.Enabled = true;
                    picSwitchUser.BackColor = System.Drawing.Color.White;
                    panel1.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    textBox_Username.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    // Prefill rule: StatusKey "1" or missing, and RemoteLogout not "1". For
                    // example, StatusKey "" with RemoteLogout "0" fills the box. StatusKey "1"
                    // with RemoteLogout "1" leaves it empty.
                    if ((saveStatus == "1" || string.IsNullOrEmpty(saveStatus)) && RemoteLogout != "1")
                        this.textBox_Password.Text = UserPass;
                    else
                        this.textBox_Password.Text = "";
                    // An email-style name keeps the associated-user combo list and selects the
                    // name in it if any entries exist. A plain username empties the combo, since
                    // there are no associated accounts to pick from.
                    if (this.textBox_Username.Text.Contains('@'))
                    {
                        this.bAutoLogin = false;
                        if (cmbUserNames.Items.Count > 0)
                            cmbUserNames.Text = this.textBox_Username.Text;
                    }
                    else
                    {
                        this.cmbUserNames.Items.Clear();
                        cmbUserNames.Text = "";
                    }
                    InitialPanelSettings("Login", "");
                    #endregion
                }
                // Main_UI positions the form before OnSaveStatusUpdated runs. After a remote
                // logout the form is explicitly shown; otherwise its visibility is left as it was.
                m_mainUI.LoginLocation(this);
                OnSaveStatusUpdated();
                util.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);
                if (RemoteLogout == "1")
                    this.Show();
            }
            catch (Exception ex)
            {
                util.Write_Trace("Disconnect: " + ex.Message);
            }
            finally
            {
                // Runs even when the rebuild throws, so restoreCount is always zero after a
                // disconnect attempt.
                m_mainUI.restoreCount = 0;
            }
        }
        /// <summary>
        /// Left-button release only. The work is in pic_ShowBWClick, and failures are traced rather
        /// than shown.
        /// </summary>
        private void pic_ShowBW_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left)
                    pic_ShowBWClick();
            }
            catch (Exception ex)
            {
                this.objUtil.Write_Trace("Error in Login.pic_ShowBW_MouseUp: " + ex.Message);
            }
        }
        /// <summary>
        /// Locks the controls of whichever panel is visible, runs Login_Click with the chosen
        /// source, then unlocks them. Controls are re-enabled as soon as Login_Click returns.
        /// </summary>
        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                // Any OTP note from a previous attempt is hidden first. It is repositioned at the
                // end only if Login_Click made it visible again.
                OtpWindowNote.Visible = false;
                if (ssoPanel.Visible)
                {
                    this.sso_UserName.Enabled = false;
                    this.panel3.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.normalLogin.Enabled = false;
                    ssoLoginBtn.Visible = false;
                    this.ssoSignup.Enabled = false;
                    // In the SSO layout the separator and sign-up link are stacked below the
                    // message label, 15 pixels apart, so a message shown during login does not
                    // overlap them.
                    this.lblSeperator4.Top = this.lblMessage_Loginfrm.Bottom + 15;
                    this.ssoSignup.Top = this.lblSeperator4.Bottom + 15;
                    if (this.edit_SSOUser.Visible)
                    {
                        this.edit_SSOUser.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                        this.edit_SSOUser.Enabled = false;
                    }
                    // Every manual login clears bAutoLogin in both branches, so the attempt is not
                    // treated as automatic.
                    this.bAutoLogin = false;
                    this.Size = new System.Drawing.Size(630, 470);
                }
                else
                {
                    this.btnLogin_Lgn.Visible = false;
                    this.lbl_SSO.Enabled = false;
                    lblForgotPassword_Lgn.Enabled = false;
                    lblNewSignup_Lgn.Enabled = false;
                    lblSwitchAcc.Enabled = false;
                    this.bAutoLogin = false;
                    this.lgnMultiAccCancel.Visible = false;
                    this.textBox_Username.Enabled = false;
                    this.panel1.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.textBox_Username.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.textBox_Password.Enabled = false;
                    this.panel_pwd.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.textBox_Password.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                    this.googleSignButton.Enabled = false;
                    if (this.picSwitchUser.Visible)
                    {
                        this.picSwitchUser.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                        this.picSwitchUser.Enabled = false;
                    }
                    this.Size = new System.Drawing.Size(630, 470);
                }
                this.checkBox_RememberMe_Lgn.Enabled = false;
                // Source selection: a Google login always wins. Otherwise an SSO panel stays SSO,
                // and anything else becomes FROM_LOGIN_BUTTON. For example, currentLoginSource
                // FROM_LOGIN_BUTTON with currentPanel FROM_SSO_LOGIN keeps FROM_SSO_LOGIN.
                currentPanel = currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN ? LoginSource.FROM_GOOGLE_LOGIN : (currentPanel == LoginSource.FROM_SSO_LOGIN ? LoginSource.FROM_SSO_LOGIN : LoginSource.FROM_LOGIN_BUTTON);
                // A Google login does not use the typed credentials, so the combo and both text
                // boxes are emptied and locked before the call.
                if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                {
                    cmbUserNames.Items.Clear();
                    textBox_Username.Clear();
                    textBox_Password.Clear();
                    textBox_Username.Enabled = false;
                    textBox_Password.Enabled = false;
                }
                Login_Click(currentPanel);
                // Unlocking mirrors the locking above, with two differences. In the password
                // layout the username box is not re-enabled, so it stays locked. The SSO link is
                // enabled only when APP_ID is "1".
                this.checkBox_RememberMe_Lgn.Enabled = true;
                if (ssoPanel.Visible)
                {
                    this.sso_UserName.Enabled = true;
                    this.panel3.BackColor = System.Drawing.Color.White;
                    this.normalLogin.Enabled = true;
                    ssoLoginBtn.Visible = true;
                    this.ssoSignup.Enabled = true;
                }
                else
                {
                    this.textBox_Password.Enabled = true;
                    this.panel_pwd.BackColor = System.Drawing.Color.White;
                    this.textBox_Password.BackColor = System.Drawing.Color.White;
                    this.googleSignButton.Enabled = true;
                    this.btnLogin_Lgn.Visible = true;
                    this.btnLogin_Lgn.Enabled = true;
                    lblForgotPassword_Lgn.Enabled = true;
                    lblNewSignup_Lgn.Enabled = true;
                    lblSwitchAcc.Enabled = true;
                    this.lbl_SSO.Enabled = (APP_ID == "1") ? true : false;
                    // Clearing ActiveControl leaves no control focused after the attempt.
                    ActiveControl = null;
                }
                if (OtpWindowNote.Visible)
                    SetOtpNotelocation();
            }
            catch (Exception ex)
            {
                this.objUtil.Write_Trace("Error in Login.btnLogin_Click: " + ex.Message);
            }
        }
        /// <summary>
        /// Both paste menu items route through PasswordPaste, differing only in the target box: the
        /// password here, the private key below.
        /// </summary>
        private void mnu_Paste_Click(object sender, EventArgs e)
        {
            PasswordPaste(this.textBox_Password);
        }
        private void mnu_pvtPaste_Click(object sender, EventArgs e)
        {

            PasswordPaste(this.textBox_PvtKey);
        }

        /// <summary>
        /// On the password panel the help page is opened only when both the help base URL and the
        /// LoginLink resource are non-empty, and it is their concatenation. On the SSO panel
        /// HelpURL + "sso_login.htm" is passed to Process.Start without those checks.
        /// </summary>
        private void pictHelp_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ssoPanel.Visible)
                {
                    if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("LoginLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                        System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("LoginLink"));
                }
                else
                    System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + "sso_login.htm");
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.pictHelp_Click: " + ex.Message);
            }
        }
        /// <summary>
        /// The help picture has three images: clk while pressed, ovr while hovered, and nor
        /// otherwise. These small handlers only swap them and ignore any failure.
        /// </summary>
        private void pictHelp_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                pictHelp_thin.Image = Backup.Properties.Resources.ide_ico_helpsm_clk;
            }
            catch { }
        }
        private void pictHelp_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                pictHelp_thin.Image = Backup.Properties.Resources.ide_ico_helpsm_nor;
            }
            catch { }
        }
        /// <summary>
        /// The ssoHelp hover also changes pictHelp_thin's image. The tooltip is attached to ssoHelp
        /// and only while the SSO panel is visible.
        /// </summary>
        private void ssoHelp_MouseHover(object sender, System.EventArgs e)
        {
            try
            {
                pictHelp_thin.Image = Backup.Properties.Resources.ide_ico_helpsm_ovr;
                if (ssoPanel.Visible)
                    toolTips.SetToolTip(ssoHelp, GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));

            }
            catch { }
        }
        private void ssoHelp_MouseLeave(object sender, System.EventArgs e)
        {
            try
            {
                pictHelp_thin.Image = Backup.Properties.Resources.ide_ico_helpsm_nor;
            }
            catch { }
        }
        private void ssoHelp_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                pictHelp_thin.Image = Backup.Properties.Resources.ide_ico_helpsm_clk;
            }
            catch { }
        }
        /// <summary>
        /// The opened page is chosen by the sender, not the visible panel: the picture named
        /// "ssoHelp" opens the SSO page, and any other PictureBox opens the login link under the
        /// same non-empty checks as pictHelp_Click. A sender that is not a PictureBox makes the
        /// cast null, the name access throws, and the inner catch traces it.
        /// </summary>
        private void ssoHelp_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                pictHelp_thin.Image = Backup.Properties.Resources.ide_ico_helpsm_nor;
                try
                {
                    if ((sender as System.Windows.Forms.PictureBox).Name != "ssoHelp")
                    {
                        if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("LoginLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                            System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("LoginLink"));
                    }
                    else
                        System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + "sso_login.htm");
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("Error in Login.pictHelp_Click: " + ex.Message);
                }
            }
            catch { }
        }
        private void pictHelp_MouseHover(System.Object sender, System.EventArgs e)
        {
            try
            {
                pictHelp_thin.Image = Backup.Properties.Resources.ide_ico_helpsm_ovr;
                if (ssoPanel.Visible)
                    toolTips.SetToolTip(ssoHelp, GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));
            }
            catch { }
        }
        private void pictHelp_MouseLeave(System.Object sender, System.EventArgs e)
        {
            try
            {
                pictHelp_thin.Image = Backup.Properties.Resources.ide_ico_helpsm_nor;
            }
            catch { }
        }
        /// <summary>
        /// Looks up the accounts associated with an email-style login name. Returns false when the
        /// address fails validation, the lookup gives nothing, or the reply reports an error.
        /// Returns true otherwise, including for names without '@', which skip the lookup entirely.
        /// When several accounts come back they are loaded into cmbUserNames for the user to
        /// choose.
        /// </summary>
        private bool GetAssociatedUsername(string sUserName, bool bIsAutoLogin)
        {
            string sReadString = string.Empty;

            try
            {
                if (sUserName.Contains('@'))
                {
                    if (!ValidateMailId(sUserName))
                        return false;

                    sReadString = "";

                    #region Thin client
                    // ExecutePost runs on a worker thread while this UI thread sleeps 2 ms and
                    // pumps messages until the thread ends, so the form keeps repainting during
                    // the request. The reply is then taken from m_EmailUserName.
                    System.Threading.Thread t = new System.Threading.Thread(() => ExecutePost(sUserName.Trim(), bIsAutoLogin));
                    t.Start();
                    do
                    {
                        System.Threading.Thread.Sleep(2);
                        System.Windows.Forms.Application.DoEvents();
                    } while (t.IsAlive);
                    sReadString = m_EmailUserName;
                    #endregion
                    if (string.IsNullOrEmpty(sReadString))
                        return false;
                    // Error replies are matched case-insensitively. An empty reply, "invalid
                    // characters in email", a reply starting with "error: ", "not found" and "too
                    // many rows" all end in false.
                    if (sReadString.ToLowerInvariant().Contains("invalid characters in email"))
                        return false;

                    sReadString = sReadString.Replace("\n", "").Trim();
                    sReadString = sReadString.Replace("\r", "").Trim();

                    if (sReadString.ToLowerInvariant().StartsWith("error: ") || sReadString.Trim().ToLowerInvariant().Contains("not found") || sReadString.Trim().ToLowerInvariant().Contains("too many rows"))
                    {

                        if (sReadString.Trim().ToLowerInvariant().Contains("not found"))
                        {
                            sReadString = string.Empty;
                            return false;
                        }
                        else if (sReadString.Trim().ToLowerInvariant().Contains("too many rows"))
                        {
                            sReadString = string.Empty;
                        }
                        return false;
                    }

                    // Acceptance depends on IDRIVEAPPLICATION. For TalviVel and EBWin the reply
                    // must start with "success:" in any case. For All and BriveDor any non-empty
                    // reply is accepted.
                    if ((!string.IsNullOrEmpty(sReadString) && sReadString.ToLowerInvariant().StartsWith("success:") && (Client.Utility.UserDetails.IDRIVEAPPLICATION == (int)Client.Utility.AppValues.AppTypes.TalviVel || Client.Utility.UserDetails.IDRIVEAPPLICATION == (int)Client.Utility.AppValues.AppTypes.EBWin)) || !string.IsNullOrEmpty(sReadString) && (Client.Utility.UserDetails.IDRIVEAPPLICATION == (int)Client.Utility.AppValues.AppTypes.All || Client.Utility.UserDetails.IDRIVEAPPLICATION == (int)Client.Utility.AppValues.AppTypes.BriveDor))
                    {
                        // The prefix is removed only in the exact casing "Success:". The remainder
                        // is split on CR, LF and spaces with empty entries dropped. For example,
                        // "Success: alpha beta" gives ["alpha", "beta"].
                        sReadString = sReadString.Replace("Success:", "");
                        sReadString = sReadString.Trim();
                        string[] usrParams = new string[3] { "\r", "\n", " " };
                        string[] sUserNames = sReadString.Split(usrParams, StringSplitOptions.RemoveEmptyEntries);
                        // With two or more names, the combo is filled and the first name selected.
                        // The combo is laid over the username panel at a 1-pixel inset with a
                        // 22-pixel height, and the cancel link for multi-account choice is shown.
                        // A single name falls through to the plain true result.
                        if (sUserNames.Length > 1 && !sReadString.ToLowerInvariant().Contains("invalid characters in email"))
                        {
                            cmbUserNames.Items.Clear();
                            cmbUserNames.Text = "";
                            foreach (string s in sUserNames)
                                cmbUserNames.Items.Add(s);
                            cmbUserNames.Text = cmbUserNames.Items[0].ToString();
                            cmbUserNames.Top = textBox_Username.Top;
                            cmbUserNames.Visible = true;
                            cmbUserNames.Location = new System.Drawing.Point(panel1.Location.X + 1, panel1.Location.Y + 1);
                            SetComboBoxHeight(this.cmbUserNames.Handle, 22);
                            cmbUserNames.Refresh();
                            this.lgnMultiAccCancel.Visible = true;
                            return true;
                        }
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Returns the minutes elapsed since the stored failed-login stamp for this user. The key
        /// is LTRYTIME_ for password logins and PTRYTIME_ for private-key logins. When there is no
        /// stamp, a new one is written for now.
        /// </summary>
        public override double GetLoginFailedBlockTime(string sUsername, bool bIsPvtKey)
        {
            Client.Utility.GlobalOperation globalOperation = new Client.Utility.GlobalOperation();
            var objUtil = new GarviNix.Utility.Util(globalOperation.sAppPath, globalOperation.sEXEPath);
            try
            {
                string sTime = string.Empty;
                if (!bIsPvtKey)
                    objUtil.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "LTRYTIME_" + sUsername, ref sTime);
                else
                    objUtil.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRYTIME_" + sUsername, ref sTime);

                if (!string.IsNullOrEmpty(sTime))
                {
                    // The stamp is split on '/' as month/day/year/hour/minute/second, and each
                    // field is converted and parsed as an integer. A parse failure or an
                    // impossible date throws, and the catch returns 0.
                    string[] sTimeParams = sTime.Split("/".ToCharArray());
                    if (sTimeParams.Length >= 5)
                    {
                        var fromTime = new DateTime(int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sTimeParams[2])),//year
                            int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sTimeParams[0])),                     //month
                            int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sTimeParams[1])),                     //day
                            int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sTimeParams[3])),                     //hour
                            int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sTimeParams[4])),                     //min
                            int.Parse(GarviNix.Utility.Util.ConvertToType("Int32", sTimeParams[5])));                    //sec
                        // The current time is rebuilt without milliseconds to match the
                        // whole-second stamp. For example, a stamp at 10:05:00 read at 10:20:30
                        // the same day returns 15.5. A clock set behind the stamp gives a negative
                        // value.
                        var toTime = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, DateTime.Now.Hour, DateTime.Now.Minute, DateTime.Now.Second);
                        var diffInMins = toTime - fromTime;
                        return diffInMins.TotalMinutes;
                    }
                }

                // With no usable stamp, the current time is saved as the start of the window, under
                // the same key that was read, and 0 is returned. Hour, minute and second
                // are written without padding. The reader parses each field as a number, so that
                // is fine.
                objUtil.WriteUserProfile(globalOperation.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, (bIsPvtKey ? "PTRYTIME_" : "LTRYTIME_") + sUsername, DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" + DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);

                return 0;
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("GetTimeForLastSupportMail: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Has no body. Account switching is handled in lblSwitchAcc_MouseUp, and disconnecting in
        /// pictDisconnect_MouseUp.
        /// </summary>
        private void lblSwitchAcc_Click(object sender, EventArgs e)
        {
        }
        private void pictDisconnect_Click(object sender, EventArgs e)
        {
        }
        /// <summary>
        /// Has no button check, so releasing any mouse button over the label opens the
        /// confirmation. The prompt is owned by and centered on this form, and the message includes
        /// the product name.
        /// </summary>
        private void lblSwitchAcc_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                UserControls.MessageBoxForm msgBox = new UserControls.MessageBoxForm();
                msgBox.SetMessage(string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                msgBox.Owner = this;
                msgBox.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                if (msgBox.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    // On Yes, the form returns to an empty, editable username/password entry with
                    // the switch link hidden.
                    this.lblMessage_Loginfrm.Text = "";
                    this.textBox_Username.Text = "";
                    this.textBox_Username.Focus();
                    this.textBox_Username.Enabled = true;
                    this.panel1.BackColor = System.Drawing.Color.White;
                    this.textBox_Username.BackColor = System.Drawing.Color.White;
                    this.textBox_Password.Text = "";
                    this.textBox_Password.Enabled = true;
                    this.lblSwitchAcc.Visible = false;

                    Client.Utility.GlobalOperation globalOperation = new Client.Utility.GlobalOperation();
                    // "3" is written to SCH_TERM_FILE under the app path as part of the switch.
                    objUtil.WriteintoUTF8file(globalOperation.sAppPath, SCH_TERM_FILE, "3", true);
                    // The SSO link is shown only when APP_ID is "1", but it is enabled in either
                    // case.
                    this.lbl_SSO.Visible = (APP_ID == "1") ? true : false;
                    this.lbl_SSO.Enabled = true;
                    // A visible OTP note belongs to the previous account. It is hidden and the
                    // window returns to the standard 630 x 470 size.
                    if (OtpWindowNote.Visible)
                    {
                        OtpWindowNote.Visible = false;
                        Size = new System.Drawing.Size(630, 470);
                    }
                }
            }
            catch (Exception ex)
            {
                this.objUtil.Write_Trace("GetTimeForLastSupportMail: " + ex.Message);

            }
        }
        /// <summary>
        /// Hides both connecting indicators, the password-login one and the SSO one, and marks the
        /// form disconnected.
        /// </summary>
        public override void Disconnect_Cancel()
        {
            try
            {
                flowLoginConnecting.Visible = false;
                sso_Progress.Visible = false;
                this.IsDisconnected = true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Disconnect_Cancel: " + ex.Message);
            }
        }
        /// <summary>
        /// SuppressKeyPress keeps Alt+F4 from reaching the control or the default close, so the
        /// form is closed through CloseForm instead.
        /// </summary>
        private void Login_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {//SCH FORM shortcut ALT+F4
            try
            {
                if (e.KeyCode == System.Windows.Forms.Keys.F4 && e.Alt == true)
                {
                    e.SuppressKeyPress = true;
                    CloseForm();
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Switches the form to the named Wi-Fi panel. Sizes are reset both before and after
        /// InitialPanelSettings, and only then does Main_UI place the form, so positioning uses the
        /// final size.
        /// </summary>
        private void ShowWifiScreen(string sScreenType)
        {
            ResetSetWinSizes();

            this.InitialPanelSettings(sScreenType, "");
            this.ResetSetWinSizes();
            // choose position

            Main_UI mainForm = (Main_UI)System.Windows.Forms.Application.OpenForms["Main_UI"];
            // The Main_UI form is looked up by name. If it is not open this throws, and the
            // calling handlers swallow the exception.
            mainForm.LoginLocation(this);
        }
        private void lblWifiLabel_Click(object sender, EventArgs e)
        {
            try
            {
                ShowWifiScreen("WifiScreen1");
            }
            catch
            {
            }
        }
        /// <summary>
        /// Opens the network list screen. The wait cursor covers the list refresh, and sizes are
        /// reset again after the list is filled.
        /// </summary>
        private void lblWifiLabel22_Click(object sender, EventArgs e)
        {
            try
            {
                ShowWifiScreen("WifiScreen2");
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                RefreshWifiList();
                this.Cursor = System.Windows.Forms.Cursors.Default;

                ResetSetWinSizes();
            }
            catch { }
        }
        /// <summary>
        /// First Wi-Fi step: authenticates the device with the trimmed username and password. On
        /// success it moves to the network list; on failure it shows "Authentication failed.".
        /// </summary>
        private void btnWifiConnect1_Lgn_Click(object sender, EventArgs e)
        {
            try
            {
                ResetSetWinSizes();
                this.lblWifiConnecting1_Lgn.Show();
                this.pictWifiConnecting1_Lgn.Show();

                // The connecting label and picture are hidden again after either outcome.
                if (this.objWifiPass.AuthenticateWifiDevice(txtWifiUsername.Text.Trim(), txtWifiPassword.Text.Trim()))
                {
                    ShowWifiScreen("WifiScreen2");

                    RefreshWifiList();
                }
                else
                {
                    lblMessage_Loginfrm.Text = "Authentication failed.";
                    lblMessage_Loginfrm.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
                    lblMessage_Loginfrm.Show();
                    SetWinSizeProper();
                }
                this.lblWifiConnecting1_Lgn.Hide();
                this.pictWifiConnecting1_Lgn.Hide();

                // Maintains the username history for autocomplete as a comma list in AutoComp.ini,
                // section AppLoginWifi, key UserName. The history is updated whether
                // authentication succeeded or not. Its own catch keeps a history failure from
                // affecting the login step.
                try
                {
                    string sRetValue = string.Empty;
                    Client.Utility.GlobalOperation globalOperation = new Client.Utility.GlobalOperation();
                    objUtil.ReadFromIni(globalOperation.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLoginWifi", "UserName", ref sRetValue);
                    var prevValues = new System.Collections.Generic.List<string>(sRetValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));
                    // New names are appended and the list is stored with outer commas trimmed. For
                    // example, stored "a,b" plus "c" stores "a,b,c", and an empty store plus "c"
                    // gives ",c", which is saved as "c".
                    if (!prevValues.Contains(txtWifiUsername.Text))
                    {
                        sRetValue = sRetValue + "," + txtWifiUsername.Text;
                        objUtil.WriteIntoIni(globalOperation.sLogPath + IBCOMMON + "\\", "AutoComp.ini", "AppLoginWifi", "UserName", sRetValue.Trim(','));
                    }
                    this.txtWifiUsername.Invalidate();
                    // The autocomplete source is rebuilt from the same comma list. When the list
                    // is empty, the old source is left as it is.
                    if (!string.IsNullOrEmpty(sRetValue.Trim(',')))
                    {
                        string[] strAutoComp = sRetValue.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);
                        System.Windows.Forms.AutoCompleteStringCollection col = new System.Windows.Forms.AutoCompleteStringCollection();
                        col.AddRange(strAutoComp);
                        this.txtWifiUsername.AutoCompleteCustomSource = col;
                    }
                    prevValues.Clear();
                }
                catch { }

            }
            catch { }
        }
        /// <summary>
        /// Second Wi-Fi step: connects the selected network, then replays a disconnect and a fresh
        /// login as either SSO or password, depending on the stored ISSSOACCOUNT value.
        /// </summary>
        private void btnWifiConnect2_Lgn_Click(object sender, EventArgs e)
        {
            string strMachineName = string.Empty;
            Client.Utility.GlobalOperation globalOperation = new Client.Utility.GlobalOperation();
            // These reads use the app path, not the log path. They also refresh the shared IsItSSO
            // field before it picks the login branch below.
            objUtil.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strMachineName);
            objUtil.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\" + strMachineName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);

            // The credentials are captured before the disconnect replay, because Disconnect
            // rewrites both boxes. An empty username box falls back to the stored UserName.
            string prevUserName = textBox_Username.Text == "" ? strMachineName : textBox_Username.Text;
            string prevPassword = textBox_Password.Text;

            try
            {
                ResetSetWinSizes();
                this.lblWifiConnecting2_Lgn.Show();
                this.pictWifiConnecting2_Lgn.Show();

                // The device is authenticated again here only while bWifiPassthroughSuccess is
                // false, that is, before a pass-through succeeded in this form.
                if (!bWifiPassthroughSuccess)
                {
                    objWifiPass.AuthenticateWifiDevice(txtWifiUsername.Text, txtWifiPassword.Text);
                }
                // SelectedValue is expected to be a WifiSSIDDetails. If no network is selected,
                // the member access throws and the outer catch swallows it.
                GarviNix.Wifi.WifiSSIDDetails selectedItem = (GarviNix.Wifi.WifiSSIDDetails)this.listBox_WifiList.SelectedValue;
                string localIP = objWifiPass.AuthenticateWifiNetwork(selectedItem.SSID, selectedItem.MACID, txtWifiNetworkPassword.Text.Trim());
                // A non-empty local IP from the network authentication is treated as success. An
                // empty one shows "Authentication failed." and clears bWifiPassthroughSuccess.
                if (!string.IsNullOrEmpty(localIP))
                {
                    objUtil.Write_Trace("Device is mapped to local IP: " + localIP);
                    System.Windows.Forms.MouseEventArgs eventArgs = new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0);
                    // Runs the full disconnect path as if the disconnect picture were
                    // left-clicked. This includes any prompts about reindexing or running backups,
                    // and it restores the form's signed-out layout.
                    pictDisconnect_MouseUp(null, eventArgs);
                    textBox_Username.Text = prevUserName;
                    textBox_Password.Text = prevPassword;
                    LoginSource loginSource = LoginSource.FROM_LOGIN_BUTTON;
                    // Locking follows btnLogin_Click for each layout, but the separators are
                    // placed relative to normalLogin (+162) or lbl_SSO (+15 when visible, +18 when
                    // hidden).
                    if (IsItSSO == "1")
                    {
                        loginSource = LoginSource.FROM_SSO_LOGIN;
                        this.sso_UserName.Enabled = false;
                        this.panel3.BackColor = System.Drawing.Color.FromArgb(240, 240, 240);
                        this.normalLogin.Enabled = false;
                        ssoLoginBtn.Visible = false;
                        this.ssoSignup.Enabled = false;
                        this.lblSeperator4.Top = this.normalLogin.Bottom + 162;
                        this.ssoSignup.Top = this.lblSeperator4.Bottom + 15;
                        this.edit_SSOUser.Enabled = false;
                        this.bAutoLogin = false;
                    }
                    else
                    {
                        this.btnLogin_Lgn.Visible = false;
                        this.lbl_SSO.Enabled = false;
                        lblForgotPassword_Lgn.Enabled = false;
                        lblNewSignup_Lgn.Enabled = false;
                        lblSwitchAcc.Enabled = false;
                        this.lblSeperator3.Top = (this.lbl_SSO.Visible) ? this.lbl_SSO.Bottom + 15 : this.lbl_SSO.Bottom + 18;
                        this.lblNewSignup_Lgn.Top = this.lblSeperator3.Bottom + 15;
                        this.bAutoLogin = false;
                    }
                    this.checkBox_RememberMe_Lgn.Enabled = false;
                    // Remember-me is disabled only for the duration of the login call, and the
                    // same controls are re-enabled once it returns.
                    Login_Click(loginSource);
                    this.checkBox_RememberMe_Lgn.Enabled = true;
                    if (IsItSSO == "1")
                    {
                        this.sso_UserName.Enabled = true;
                        this.panel3.BackColor = System.Drawing.Color.White;
                        this.normalLogin.Enabled = true;
                        ssoLoginBtn.Visible = true;
                        this.ssoSignup.Enabled = true;
                    }
                    else
                    {
                        this.btnLogin_Lgn.Visible = true;
                        this.btnLogin_Lgn.Enabled = true;
                        lblForgotPassword_Lgn.Enabled = true;
                        lblNewSignup_Lgn.Enabled = true;
                        lblSwitchAcc.Enabled = true;
                        this.lbl_SSO.Enabled = (APP_ID == "1") ? true : false;
                    }
                    // The flag is set and the network is actually joined only after the login
                    // attempt has returned.
                    bWifiPassthroughSuccess = true;
                    objWifiPass.ConnectToSelectedWifiNetwork(selectedItem.SSID, txtWifiNetworkPassword.Text.Trim());
                }
                else
                {
                    lblMessage_Loginfrm.Text = "Authentication failed.";
                    lblMessage_Loginfrm.LinkArea = new System.Windows.Forms.LinkArea(0, 0);
                    lblMessage_Loginfrm.Show();
                    SetWinSizeProper();
                    bWifiPassthroughSuccess = false;
                }
                lblWifiConnecting2_Lgn.Hide();
                pictWifiConnecting2_Lgn.Hide();
            }
            catch { }
        }
    }
}
