/*
 * Handles part of the thin-client login window: the Wi-Fi network picker, a button that opens a
 * download or update page, resetting to the default username/password layout, switching between
 * standard and SSO sign-in, the two-step verification note, switching away from a remembered user,
 * and a third sign-in button that reuses the normal login handler. The handlers share form state.
 * currentPanel and currentLoginSource record where a sign-in started. The visibility of
 * picSwitchUser and OtpWindowNote, and whether sso_UserName is enabled, decide whether a
 * user-switch confirmation appears and whether the window size is reset. Much of the layout places
 * controls relative to others set just before, so the order of assignments matters. Closing the
 * window ends the whole process instead of returning to a caller.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Net.Sockets;
using System.Windows.Forms;
using GarviNix;
using GarviNix.AppResource;
using GarviNix.Utility;
using GarviNix.Wifi;
using Microsoft.CSharp;
using UserControls;
using UserControls.Utility;
using Control = System.Windows.Forms.Control;
using DataFormats = System.Windows.Forms.DataFormats;
using Point = System.Drawing.Point;

namespace Client.Forms
{
    #region Login
    /// <summary>
    /// Login window
    /// </summary>
    public partial class LoginThinClient : ParentLogin
    {
        #region Wifi

        /// <summary>
        /// Any exception from RefreshWifiList is swallowed, so a failed scan leaves the list and
        /// layout as they were.
        /// </summary>
        private void btnWifiRefresh_Lgn_Click(object sender, EventArgs e)
        {
            try
            {
                RefreshWifiList();
            }
            catch
            {
            }
        }

        private void listBox_WifiList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Each selection change re-runs the Wi-Fi layout, because the password box appears or
            // hides depending on the chosen network.
            ShowWiFiPasswordtextbox();
        }

        /// <summary>
        /// Lays out the second Wi-Fi panel for the selected network as a chain of positions. The
        /// buttons go 20 px below the password box when the network is secured, or 25 px below the
        /// list when it is open. The panel then ends 30 px below the connect button, and the form
        /// ends 10 px below the panel. For example, a connect button bottom of 200 gives a panel
        /// height of 230. If nothing is selected, reading IsSecurityEnabled throws, and the catch
        /// leaves the layout partly updated.
        /// </summary>
        private void ShowWiFiPasswordtextbox()
        {
            try
            {
                if (((WifiSSIDDetails)listBox_WifiList.SelectedValue).IsSecurityEnabled)
                {
                    lblWifiPassword2_Lgn.Visible = txtWifiNetworkPassword.Visible = true;
                    // Both buttons share one Top, so they always sit on the same row under the
                    // password box.
                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top = txtWifiNetworkPassword.Bottom + 20;
                    txtWifiNetworkPassword.Focus();
                }
                else
                {
                    lblWifiPassword2_Lgn.Visible = txtWifiNetworkPassword.Visible = false;
                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top = listBox_WifiList.Bottom + 25;
                }
                lblMessage_Loginfrm.Hide();

                // The panel height depends on the button position set above, so this must run
                // after the buttons move, or the panel would clip or leave a gap.
                panel_WifiLogin2_Lgn.Height = btnWifiConnect2_Lgn.Bottom + 30;

                // Bottom is Top plus Height, so the form grows or shrinks with the panel height
                // just computed.
                this.Height = panel_WifiLogin2_Lgn.Bottom + 10;
            }
            catch
            {
            }
        }

        #endregion

        #region Download .Net 

        /// <summary>
        /// function to check IsOSismorethanVista
        /// </summary>
        /// <returns></returns>
        public Boolean IsOSismorethanVista()
        {
            try
            {
                // True for a major version above 6, or 6 with a minor version other than 0.
                // For example, 6.1 and 10.0 give true and 6.0 gives false. Any error is logged and treated
                // as false.
                if ((Environment.OSVersion.Version.Major > 6) || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor != 0))
                {
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("IsOSismorethanVista: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// click function to open the .net framework download or the update page
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btn_downloadnet45_Click(Object sender, System.EventArgs e)
        {
            // Tag "1" sends the user to the framework download page, and any other tag opens a
            // product update page. A missing Tag makes ToString throw, which lands in the catch
            // and is only traced.
            try
            {
                if (btn_downloadnet45.Tag.ToString() == "1")
                {
                    Process.Start("https://www.microsoft.com/en-in/download/details.aspx?id=30653");
                }
                else
                {
                    // The app name comes from the SAppName resource, but a co-brand product
                    // overrides it with its product name minus spaces, for example "Acme Backup"
                    // becomes "AcmeBackup". Comparisons below lower-case it first, so they ignore
                    // case.
                    bool IsCustomApp = GarviNix.Utility.Util.IsCustomBuildSetup;
                    string appName = string.Empty;
                    if (ResourceDictionary.Resources.GetResource("SAppName").Length > 0)
                    {
                        appName = ResourceDictionary.Resources.GetResource("SAppName");
                    }
                    if (GarviNix.Utility.Util.IsCoBrandProduct)
                    {
                        appName = GarviNix.Utility.Util.ProductName.Replace(" ", "");
                    }
                    // Each branch fills the matching update-link resource template with a name,
                    // picked in order: first the fixed names, then co-brand, then the app name
                    // itself.
                    if (appName.ToLowerInvariant() == "idriveforwinevsthin")
                    {
                        Process.Start(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkThinClient"), "BriveDorWin"));
                    }
                    else if (appName.ToLowerInvariant() == "ibwin")
                    {
                        // For this app name, a custom build gets its own fixed link, and a
                        // standard build uses the shared template.
                        if (IsCustomApp)
                        {
                            Process.Start(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCustom"));
                        }
                        else
                        {
                            Process.Start(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "ElmeRa"));
                        }
                    }
                    else if (GarviNix.Utility.Util.IsCoBrandProduct)
                    {
                        // A co-brand link is the resource prefix plus the co-brand setup name. If
                        // that resource is empty, nothing is opened and no message is shown.
                        string CoBrandAppName = GarviNix.Utility.Util.GetCoBrandSetupName(appName);
                        if (ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCoBrand").Length > 0)
                        {
                            Process.Start(ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCoBrand") + CoBrandAppName);
                        }
                    }
                    else
                    {
                        // Fallback for any other app name: the shared template is filled with the
                        // resolved name, which may be empty if SAppName was empty and the product
                        // is not co-branded.
                        Process.Start(string.Format(ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), appName));
                    }
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("IsOSismorethanVista: " + Ex.Message);
            }
        }

        #endregion
        
     
        private void pict_close_Click(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Puts the form back into the username/password layout. It clears and re-enables both
        /// fields, empties and hides the multi-account combo, hides the SSO panel, marks
        /// currentPanel as FROM_LOGIN_BUTTON and restores the 630x470 size. The normal-login link
        /// and the private-key cancel both route through here.
        /// </summary>
        private void DefaultLoginSettings()
        {
            AcceptButton = btnLogin_Lgn;
            IsDisconnected = false;

            textBox_Username.Enabled = true;
            panel1.BackColor = Color.White;
            textBox_Username.BackColor = Color.White;
            textBox_Username.Visible = true;
            textBox_Username.Text = "";
            textBox_Password.Enabled = true;
            textBox_Password.Text = "";

            cmbUserNames.Items.Clear();
            cmbUserNames.Visible = false;                 
            lgnMultiAccCancel.Visible = false;
            currentPanel = LoginSource.FROM_LOGIN_BUTTON;
            lblMessage_Loginfrm.Text = "";
            // Re-parenting comes before setting Location, so the checkbox coordinates are taken in
            // the login panel's space, 10 px under the password box.
            checkBox_RememberMe_Lgn.Parent = panel_Login_Lgn;
            checkBox_RememberMe_Lgn.Location = new Point(textBox_Password.Left, textBox_Password.Bottom + 10);
            panel_Login_Lgn.Location = new Point(66, pnl_Title.Height + 15);

            ssoPanel.Hide();
            panel_Login_Lgn.Show();                       

            lblCommonHeader.Text = "Sign in to BriveDor";
            g_strWindowType = "Login".ToLowerInvariant();
            lbl_SSO.Visible = (APP_ID == "1");
            lbl_SSO.Enabled = true;
            lblForgotPassword_Lgn.Enabled = true;
            lblNewSignup_Lgn.Enabled = true;
            lblSeperator3.Enabled = true;
            lblMessage_Loginfrm.Enabled = true;
            btnLogin_Lgn.Width = 170;
            lblSwitchAcc.Visible = false;
            this.Size = new System.Drawing.Size(630, 470);

            // The separator is placed 100 px below the SSO label, then the sign-up link 15 px
            // below the separator, so these two lines must stay in this order.
            lblSeperator3.Top = lbl_SSO.Bottom + (100);
            lblNewSignup_Lgn.Top = lblSeperator3.Bottom + (15);
            this.btnLogin_Lgn.Enabled = true;
            this.picSwitchUser.Visible = false;
            this.lbl_SSO.Visible = true;
            // panel2 is moved into the login panel before positioning, then aligned 2 px right of
            // the SSO label and 20 px under the login button.
            this.panel2.Parent = this.panel_Login_Lgn;
            this.panel2.Left = this.lbl_SSO.Left + 2;
            this.panel2.Top = this.btnLogin_Lgn.Bottom + 20;
            this.panel2.Visible = true;
            this.googleSignButton.Enabled = true;
            this.OtpWindowNote.Visible = false;
          
        }
        
        #region SSO Login

        private void lbl_SSO_MouseUp(object sender, MouseEventArgs e)
        {
            // The SSO source is recorded before the SSO layout is applied.
            currentPanel = LoginSource.FROM_SSO_LOGIN;
            SSOLoginSettings();
        }

        private void normalLogin_MouseUp(object sender, MouseEventArgs e)
        {
            // A disabled SSO username box means an SSO user is filled in, so leaving for normal
            // sign-in asks for confirmation first. Answering No keeps the SSO layout, and an
            // enabled box switches directly.
            if (!sso_UserName.Enabled)
            {
                UserControls.MessageBoxForm confirmationform = new UserControls.MessageBoxForm();
                confirmationform.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                if (confirmationform.ShowDialog() == DialogResult.Yes)
                {
                    DefaultLoginSettings();
                }
            }
            else
            {
                DefaultLoginSettings();
            }
        }

        private void sso_UsernameKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                // Ctrl+A selects all text in the SSO username box.
                if (e.Control && e.KeyCode == Keys.A)
                {
                    sso_UserName.SelectAll();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.textBox_Username_KeyDown: " + ex.Message);
            }
        }

        private void edit_SSOUser_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(edit_SSOUser, "Sign in to a different SSO account");
        }

        private void edit_SSOUser_MouseLeave(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Confirming unlocks and clears the SSO username, hides the edit button and, if the
        /// verification note is showing, hides it and restores the default size. If MouseDown
        /// already got a Yes, the box is enabled by now, so this handler skips the second prompt.
        /// The border is always reset to flat.
        /// </summary>
        private void edit_SSOUser_MouseUp(object sender, MouseEventArgs e)
        {
            if (!sso_UserName.Enabled)
            {
                UserControls.MessageBoxForm confirmationform = new UserControls.MessageBoxForm();
                confirmationform.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                if (confirmationform.ShowDialog() == DialogResult.Yes)
                {
                    sso_UserName.Enabled = true;
                    panel3.BackColor = Color.White;
                    sso_UserName.Text = "";
                    sso_UserName.Focus();
                    edit_SSOUser.Visible = false;

                    if (OtpWindowNote.Visible)
                    {
                        OtpWindowNote.Visible = false;
                        this.Size = new System.Drawing.Size(630, 470);
                    }
                }
            }
            edit_SSOUser.BorderStyle = BorderStyle.FixedSingle;
        }

        private void edit_SSOUser_MouseDown(object sender, MouseEventArgs e)
        {
            // The button looks pressed while the prompt is open and is set back to flat after it.
            // Unlike MouseUp, a Yes here leaves the verification note and window size as they are.
            edit_SSOUser.BorderStyle = BorderStyle.Fixed3D;
            if (!sso_UserName.Enabled)
            {
                UserControls.MessageBoxForm confirmationform = new UserControls.MessageBoxForm();
                confirmationform.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                if (confirmationform.ShowDialog() == DialogResult.Yes)
                {
                    sso_UserName.Enabled = true;
                    panel3.BackColor = Color.White;
                    sso_UserName.Text = "";
                    sso_UserName.Focus();
                    edit_SSOUser.Visible = false;
                }
            }
            edit_SSOUser.BorderStyle = BorderStyle.FixedSingle;
        }

        private void LoginThinClient_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Releases mouse capture and sends a non-client button-down message to the form's
                // own handle, so a press on the form body starts moving the window. Any failure is
                // ignored.
                ReleaseCapture();
                SendMessage(this.Handle, WM_NCLBUTTONDOWN, 2, 0);
            }
            catch
            {
            }
        }

        private void LoginThinClient_Resize(object sender, EventArgs e)
        {
            try
            {
                // The title panel and header follow the form width minus 2 px, for example 628 for
                // a 630 px form.
                pnl_Title.Width = this.Width - 2;
                lblCommonHeader.Width = this.Width - 2;
            }
            catch
            {
            }
        }
        
        private void picClose_Click(object sender, EventArgs e)
        {
            try
            {
                // Closing kills the current process outright, so nothing after this line runs,
                // including the normal form shutdown.
                System.Diagnostics.Process myProcess = System.Diagnostics.Process.GetCurrentProcess();
                myProcess.Kill();
            }
            catch
            {

            }
        }
        
        #endregion
        
        #region SSO OTP Login Part

        private void OtpWindowNote_Paint(object sender, PaintEventArgs e)
        {
            // Lays out the two-step note on every paint. The height is fixed at 60 and the first
            // text row is vertically centred; for example, with otpinfo4 16 px high, Y = (60 - 36)
            // / 2 = 12. The second row sits 18 px lower. The pieces of each row are chained left
            // to right with 1–3 px overlaps so they read as one sentence, and the close icon sits
            // 5 px right of otpinfo3.
            OtpWindowNote.Height = 60;

            this.pictureBox8.Location = new Point((this.otpinfo3.Location.X + this.otpinfo3.Width) + 5, 4);

            this.OtpInfo1.Location = new Point(OtpWindowNote.Left, (OtpWindowNote.Height - (this.otpinfo4.Height + 20)) / 2);

            this.OtpInfo2.Location = new Point((this.OtpInfo1.Location.X + this.OtpInfo1.Width) - 3, this.OtpInfo1.Location.Y);

            this.otpinfo3.Location = new Point((this.OtpInfo2.Location.X + this.OtpInfo2.Width) - 1, this.OtpInfo1.Location.Y);

            this.otpinfo4.Location = new Point(this.OtpInfo1.Location.X, this.OtpInfo1.Location.Y + 18);

            this.OtpInfo5.Location = new Point((this.OtpInfo1.Location.X + this.otpinfo4.Width) - 3, this.OtpInfo1.Location.Y + 18);
        }

        private void OtpInfo2_Click(object sender, EventArgs e)
        {
            // Process.Start hands the address to the shell, which opens it in the default browser.
            string link = "https://www.vendor-portal.example/account/login/loginForm";
            Process.Start(link);
        }

        private void OtpInfo5_Click(object sender, EventArgs e)
        {
            string article = "https://www.vendor-portal.example/help/Windows/two_step_verification";
            Process.Start(article);
        }

        private void PictureBox8_Click(object sender, EventArgs e)
        {
            // Dismissing the note also puts the window back to the default 630x470 size, which the
            // note's extra height had changed.
            OtpWindowNote.Visible = false;
            this.Size = new System.Drawing.Size(630, 470);
        }
        #endregion

        /// <summary>
        /// Cancel first resets the login layout, then hides the connecting, private-key, disconnect
        /// and both Wi-Fi panels. Errors are ignored.
        /// </summary>
        private void btnCancelPvtKey_Click(object sender, EventArgs e)
        {
            try
            {
                this.DefaultLoginSettings();

                flowLoginConnecting.Visible = false;
                panel_PrivateKey.Visible = false;
                panel_DisConnect.Visible = false;
                panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
            }
            catch
            {
            }
        }

        private void pictMinimise_Click(object sender, EventArgs e)
        {
            WindowState = FormWindowState.Minimized;
        }

        private void LoginThinClient_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process myProcess = System.Diagnostics.Process.GetCurrentProcess();
                myProcess.Kill();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Switching users needs confirmation. A Yes writes "3" to the termination file in the app
        /// folder and sets Loggedin to "0" in the shared profile file. It then clears and
        /// re-enables the credential fields, shows the SSO link and resets the size. The border
        /// reset after the dialog pairs with the pressed look from MouseDown.
        /// </summary>
        private void picSwitchUser_Click(object sender, EventArgs e)
        {
            PictureBox obj = sender as PictureBox;
            UserControls.MessageBoxForm confirmationform = new UserControls.MessageBoxForm();
            confirmationform.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
            confirmationform.StartPosition = FormStartPosition.CenterParent;
            if (confirmationform.ShowDialog() == DialogResult.Yes)
            {
                Client.Utility.GlobalOperation _objGlobalOperation = new Client.Utility.GlobalOperation();
                objUtil.WriteintoUTF8file(_objGlobalOperation.sAppPath, SCH_TERM_FILE, "3", true);
                objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");
                textBox_Username.Text = "";
                textBox_Username.Enabled = true;
                panel1.BackColor = Color.White;
                textBox_Username.BackColor = Color.White;
                textBox_Password.Text = "";
                textBox_Password.Enabled = true;
                picSwitchUser.Visible = false;
                lbl_SSO.Visible = true;
                lblMessage_Loginfrm.Text = "";
                textBox_Username.Focus();

                if (OtpWindowNote.Visible)
                {
                    OtpWindowNote.Visible = false;
                }
                this.Size = new System.Drawing.Size(630, 470);
            }
            obj.BorderStyle = BorderStyle.FixedSingle;
        }

        private void picSwitchUser_MouseHover(object sender, EventArgs e)
        {
            try
            {
                toolTips.SetToolTip(picSwitchUser, ToolTips.GetLocalizationString("TT_DIFFERENTUSER"));
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.picSwitchUser_MouseHover: " + ex.Message);
            }
        }

        private void picSwitchUser_MouseDown(object sender, MouseEventArgs e)
        {
            PictureBox obj = sender as PictureBox;
            // Gives the pressed look, which the click handler returns to flat.
            obj.BorderStyle = BorderStyle.Fixed3D;
        }
        private void GoogleSigninButton_MouseHover(object sender, EventArgs e)
        {
            // Swaps to the hover image, and MouseLeave puts the normal image back.
            googleSignButton.Image = Backup.Properties.Resources.google_sign_btn_hover;
        }

        private void GoogleSigninButton_MouseLeave(object sender, EventArgs e)
        {
            googleSignButton.Image = Backup.Properties.Resources.google_sign_btn;
        }

        private void googleSignButton_Click(object sender, EventArgs e)
        {
            // The button is disabled while the sign-in runs, so a second click cannot start
            // another attempt. The finally block re-enables it.
            googleSignButton.Enabled = false;

            // The previous source is saved so that FROM_GOOGLE_LOGIN is set only while
            // btnLogin_Click runs. It is restored in finally, even if the login throws.
            var previousSource = currentLoginSource;

            // change the current login source
            currentLoginSource = LoginSource.FROM_GOOGLE_LOGIN;
            try
            {
                // A visible switch-user icon means a remembered user. Signing in here first needs
                // the switch warning confirmed, and a No skips the login entirely.
                if (picSwitchUser.Visible)
                {
                    UserControls.MessageBoxForm confirmationform = new UserControls.MessageBoxForm();
                    confirmationform.SetMessage(string.Format(LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                    confirmationform.StartPosition = FormStartPosition.CenterParent;
                    if (confirmationform.ShowDialog() == DialogResult.Yes)
                    {
                        // Unlike picSwitchUser_Click, only the Loggedin profile value is reset
                        // here, and the login runs straight after the fields are cleared.
                        objUtil.WriteUserProfile(objUtil.APPDATA_PATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Loggedin", "0");
                        textBox_Username.Text = "";
                        textBox_Username.Enabled = true;
                        panel1.BackColor = Color.White;
                        textBox_Username.BackColor = Color.White;
                        textBox_Password.Text = "";
                        textBox_Password.Enabled = true;
                        picSwitchUser.Visible = false;
                        lbl_SSO.Visible = true;
                        lblMessage_Loginfrm.Text = "";
                        if (OtpWindowNote.Visible)
                        {
                            OtpWindowNote.Visible = false;
                            this.Size = new System.Drawing.Size(630, 470);
                        }
                        textBox_Username.Focus();

                        btnLogin_Click(sender, e);

                    }
                    picSwitchUser.BorderStyle = BorderStyle.FixedSingle;
                }
                else
                {
                    btnLogin_Click(sender, e);
                }
            }
            finally
            {
                currentLoginSource = previousSource;
                googleSignButton.Enabled = true;
            }
        }
        
        #region Dispose

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer components container is released only on an explicit dispose, while the
            // base class is always called.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
    }

    #endregion
}
