/*
 * Sets up the login user control as one of several screens, chosen by a window-type string: login
 * with a stored user name, plain login, encryption-key entry, disconnected, two Wi-Fi screens and
 * SSO. InitialPanelSettings reads user-profile values, shows one panel and hides the others, and
 * moves shared controls (the message label, the remember-me checkbox and NewAccountPanel) onto the
 * visible panel. It then sets AcceptButton and asks MainParent_HandleWindowResize to lay out the
 * result. ChangeForPrivateEnc switches the key screen between choosing a key type and entering an
 * existing private key, and the paste helpers refuse clipboard text longer than 255 characters.
 * OkClick checks the chosen key against the stored KEYSTATUS value before the flow may continue.
 * The fields g_strWindowType, currentLoginSource and IsItSSO carry state between these calls.
 */
using System;
using System.Drawing;
using System.Net.NetworkInformation;
using System.Windows.Forms;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Microsoft.Win32;

using Backup;
using Client;
using Client.Forms;
using Client.Utility;

using UserControls;
using UserControls.Utility;

using GarviNix.Utility;
using System.Timers;
using System.Web;

namespace Backup.Controls
{
    public partial class LoginControl : UserControl
    {
        #region initialization of login screen
        /// <summary>
        /// Picks a screen by trimming strWinType and comparing it to each known name without regard
        /// to case. encSet is used only on the key screens, where "private" selects the
        /// enter-existing-key layout. An unknown type changes no panels, but the control is still
        /// resized at the end. Any exception is logged and swallowed, so a failure partway through
        /// leaves the screen partly set up.
        /// </summary>
        public void InitialPanelSettings(string strWinType, string encSet)
        {
            try
            {
                // userName is read first because the next two reads build the per-user profile
                // folder path from it.
                string userName = string.Empty;
                Client.Utility.GlobalOperation globalOperation = new GlobalOperation();
                objUtil.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref userName);
                // IsItSSO and IsItGoogleAccount are fields filled by ref. Later branches, and the
                // AcceptButton choice in the "Login" branch, compare IsItSSO to "1".
                objUtil.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISSSOACCOUNT", ref IsItSSO);
                objUtil.ReadUserProfile(globalOperation.sAppPath + IBCOMMON + "\\" + userName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ISGOOGLEACCOUNT", ref IsItGoogleAccount);

                // In this branch the layout depends on whether the profile held a user name and,
                // if so, whether it is an SSO account.
                if (strWinType.Trim().ToLowerInvariant() == "loginusername")
                {
                    g_strWindowType = "Login";

                    panel_PrivateKey.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    if (!String.IsNullOrEmpty(userName))
                    {
                        // For a stored SSO account, the SSO panel is shown with the user name
                        // filled in and locked. The remember-me box is moved into ssoPanel, 25 px
                        // below panel3. currentLoginSource becomes FROM_SSO_LOGIN; the "Login"
                        // branch only acts on FROM_GOOGLE_LOGIN.
                        if (IsItSSO == "1")
                        {
                            ssoPanel.Visible = true;
                            ssoPanel.Location = new Point(80, 126);
                            this.sso_UserName.Text = userName;
                            sso_UserName.Enabled = false;
                            panel3.BackColor = Color.FromArgb(240, 240, 240);
                            this.checkBox_RememberMe_Lgn.Parent = ssoPanel;
                            this.checkBox_RememberMe_Lgn.Location = new System.Drawing.Point(panel3.Left, panel3.Bottom + 25);
                            currentLoginSource = LoginSource.FROM_SSO_LOGIN;
                            this.label1.Visible = false;
                            this.ssoLoginBtn.Enabled = true;
                            this.NewAccountPanel.Visible = true;
                            // NewAccountPanel spans dynamicPanel's width and is 100 px high, with
                            // its top 100 px above dynamicPanel's bottom. For example, a Bottom of
                            // 600 puts its top at 500.
                            this.NewAccountPanel.Location = new System.Drawing.Point(Location.X, mainParent.dynamicPanel.Bottom - 100);
                            this.NewAccountPanel.Size = new Size(mainParent.dynamicPanel.Width, 100);
                            NewAccountPanel.BringToFront();
                            // Adding the panel to this control's Controls moves it out of any
                            // previous parent, because a WinForms control has only one parent.
                            Controls.Add(this.NewAccountPanel);
                            AcceptButton = ssoLoginBtn;
                            ssoSignup.Text = "New to BriveDor? Create an account";
                            // The resize helper takes a string naming the layout to apply. It is
                            // called after visibility is set, so it works on the panels just
                            // shown.
                            MainParent_HandleWindowResize("SS0");
                            MainParent_HandleWindowResize("NewAccountPanel");
                        }
                        else
                        {

                            // Centres the login panel in dynamicPanel's client area, then lifts it
                            // 100 px. For example, a client area of 800x600 and a panel of 400x300
                            // give X = (800-400)/2 = 200 and Y = (600-300)/2 - 100 = 50.
                            panel_Login_Lgn.Location = new Point((this.mainParent.dynamicPanel.ClientSize.Width - (panel_Login_Lgn.Width)) / 2, (this.mainParent.dynamicPanel.ClientSize.Height - (panel_Login_Lgn.Height)) / 2 - 100);
                            panel_Login_Lgn.Visible = true;
                            // sso_Panel, which is separate from ssoPanel, is shown only when
                            // APP_ID is "1".
                            this.sso_Panel.Visible = APP_ID == "1" ? true : false;
                            // lblMessage_Loginfrm is one label that moves between screens, so each
                            // branch sets its Parent before placing it and messages appear on the
                            // visible panel.
                            this.lblMessage_Loginfrm.Parent = panel_Login_Lgn;
                            this.textBox_Username.Text = userName;
                            this.checkBox_RememberMe_Lgn.Parent = panel_Login_Lgn;
                            // Puts the remember-me box 21 px below the password panel, lined up
                            // with its left edge.
                            this.checkBox_RememberMe_Lgn.Location = new System.Drawing.Point(panel_pwd.Left, panel_pwd.Bottom + 21);
                            this.checkBox_RememberMe_Lgn.Visible = true;
                            AcceptButton = btnLogin_Lgn;
                            // With AcceptButton set to the login button, Enter submits the form,
                            // and TabIndex 0 puts the button first in the tab order.
                            btnLogin_Lgn.TabIndex = 0;
                            flowLoginConnecting.Visible = false;
                            buttonCloseConnecting_Lgn.Visible = false;
                            lblConnecting_Lgn.Visible = false;
                            NewAccountPanel.Visible = true;
                            this.NewAccountPanel.Location = new System.Drawing.Point(Location.X, mainParent.dynamicPanel.Bottom - 100);
                            this.NewAccountPanel.Size = new Size(mainParent.dynamicPanel.Width, 100);
                            Controls.Add(this.NewAccountPanel);
                            this.MainParent_HandleWindowResize("NormalLogin");
                            this.MainParent_HandleWindowResize("NewAccountPanel");
                        }
                    }
                    else
                    {
                        // With no stored user name, the login panel is shown where it already is,
                        // without the centring done in the branch above, and the common header is
                        // made visible.
                        panel_Login_Lgn.Visible = true;
                        this.lblCommonHeader.Visible = true;
                        AcceptButton = this.btnLogin_Lgn;
                        this.checkBox_RememberMe_Lgn.Visible = true;
                        this.sso_Panel.Visible = APP_ID == "1" ? true : false;
                        panel_Login_Lgn.BringToFront();
                        this.btnLogin_Lgn.TabIndex = 0;
                        this.flowLoginConnecting.Visible = false;
                        this.buttonCloseConnecting_Lgn.Visible = false;
                        this.lblConnecting_Lgn.Visible = false;
                        NewAccountPanel.Visible = true;
                        this.NewAccountPanel.Location = new System.Drawing.Point(Location.X, mainParent.dynamicPanel.Bottom - 100);
                        this.NewAccountPanel.Size = new Size(mainParent.dynamicPanel.Width, 100);
                        Controls.Add(this.NewAccountPanel);
                        this.MainParent_HandleWindowResize("NormalLogin");
                        this.MainParent_HandleWindowResize("NewAccountPanel");
                    }

                }
                else if (strWinType.Trim().ToLowerInvariant() == "Login".ToLowerInvariant())
                {
                    // This branch shows the standard login screen again and re-enables its
                    // password, forgot-password and SSO controls.
                    g_strWindowType = "Login";

                    panel_Login_Lgn.Visible = true;
                    panel_Login_Lgn.BringToFront();
                    // After a Google login, the user name and password boxes are re-enabled and
                    // the switch-user picture is hidden.
                    if (currentLoginSource == LoginSource.FROM_GOOGLE_LOGIN)
                    {
                        textBox_Username.Enabled = true;
                        textBox_Password.Enabled = true;
                        panel1.Enabled = true;
                        panel1.BackColor = Color.White;
                        picSwitchUser.Visible = false;
                    }
                    this.sso_Panel.Visible = this.picSwitchUser.Visible ? false : APP_ID == "1" ? true : false;
                    this.sso_Panel.Enabled = true;
                    this.flowPnlForgotPassword.Enabled = true;
                    this.lblForgotPassword_Lgn.Enabled = true;
                    this.panel_pwd.Enabled = true;
                    this.panel_pwd.BackColor = Color.White;
                    this.textBox_Password.Enabled = true;
                    panel_PrivateKey.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;

                    lblMessage_Loginfrm.Parent = panel_Login_Lgn;
                    // Lines the message label up with sso_Panel's left edge and places it 10 px
                    // below panel2.
                    lblMessage_Loginfrm.Left = sso_Panel.Left;
                    lblMessage_Loginfrm.Top = panel2.Bottom + 10;
                    this.btnLogin_Lgn.Enabled = this.btnLogin_Lgn.Visible = true;

                    // For a profile marked as SSO, Enter goes to the SSO button, even though this
                    // branch shows panel_Login_Lgn.
                    AcceptButton = IsItSSO == "1" ? ssoLoginBtn : btnLogin_Lgn;
                    btnLogin_Lgn.TabIndex = 0;
                    // Places the separator 100 px below sso_Panel.
                    lblSeperator3.Top = sso_Panel.Bottom + 100;
                    this.checkBox_RememberMe_Lgn.Visible = true;
                    this.checkBox_RememberMe_Lgn.Parent = panel_Login_Lgn;
                    this.checkBox_RememberMe_Lgn.Location = new System.Drawing.Point(panel_pwd.Left, panel_pwd.Bottom + 21);
                    NewAccountPanel.Visible = true;
                    this.NewAccountPanel.Location = new System.Drawing.Point(Location.X, mainParent.dynamicPanel.Bottom - 100);
                    this.NewAccountPanel.Size = new Size(mainParent.dynamicPanel.Width, 100);
                    this.MainParent_HandleWindowResize("NormalLogin");
                    this.MainParent_HandleWindowResize("NewAccountPanel");
                }

                //Private Key Window
                else if (strWinType.Trim().ToLowerInvariant() == "PrivateKey".ToLowerInvariant() || strWinType.Trim().ToLowerInvariant() == "ForcePrivateKey".ToLowerInvariant())
                {
                    // Both key screens start from the choose-key-type layout. The key boxes are
                    // cleared, the user's stored encryption file is deleted and sPvtKey is set to
                    // empty. As a result no key is held until one is entered here.
                    ChangeForPrivateEnc(false);
                    g_strWindowType = "PrivateKey";
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    privateKeyBottomPanel.Visible = true;
                    NewAccountPanel.Visible = false;
                    // The bottom panel is 130 px high, with its top 120 px above dynamicPanel's
                    // bottom. ChangeForPrivateEnc repeats this placement.
                    this.privateKeyBottomPanel.Location = new System.Drawing.Point(Location.X, mainParent.dynamicPanel.Bottom - 120);
                    this.privateKeyBottomPanel.Size = new Size(mainParent.dynamicPanel.Width, 130);
                    panel_PrivateKey.Visible = true;
                    panel_DisConnect.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    // Centres the key panel in dynamicPanel's client area with no vertical offset.
                    panel_PrivateKey.Location = new Point((this.mainParent.dynamicPanel.ClientSize.Width - (panel_PrivateKey.Width)) / 2, (this.mainParent.dynamicPanel.ClientSize.Height - (panel_PrivateKey.Height)) / 2);
                    AcceptButton = btnContinue_Lgn;
                    panel_PvtKey.BringToFront();
                    textBox_PvtKey.Text = "";
                    textBox_PvtKeyCnf.Text = "";
                    objUtil.DeleteEncFile(userName);
                    UserDetails.GetUserDetailsObj().sPvtKey = string.Empty;

                    // When encSet is "private" (any case), the confirm box is hidden, the
                    // default-key option is disabled and the private option is checked.
                    // ChangeForPrivateEnc(true) then switches to the enter-existing-key layout.
                    // This test comes first, so "ForcePrivateKey" with a "private" encSet also
                    // lands here.
                    if (encSet.ToLowerInvariant() == "private")
                    {
                        panel_PvtKeyCnf.Visible = false;
                        rbPrivateKey_Lgn.Enabled = true;
                        rbDefaultKey_Lgn.Enabled = false;
                        rbPrivateKey_Lgn.Checked = true;
                        panel_Login_Lgn.Visible = false;
                        panel_PrivateKey.Visible = true;
                        panel_DisConnect.Visible = false;
                        panel_DisConnect.Visible = false;
                        ChangeForPrivateEnc(true);
                        textBox_PvtKey.Focus();
                    }
                    else if (strWinType.Trim().ToLowerInvariant() == "ForcePrivateKey".ToLowerInvariant())
                    {
                        panel_PvtKeyCnf.Visible = true;
                        textBox_PvtKeyCnf.Enabled = true;
                        panel_PvtKeyCnf.BackColor = Color.FromArgb(240, 240, 240);
                        rbPrivateKey_Lgn.Enabled = true;
                        rbDefaultKey_Lgn.Enabled = false;
                        rbPrivateKey_Lgn.Checked = true;
                        panel_Login_Lgn.Visible = false;
                        ssoPanel.Visible = false;
                        panel_PrivateKey.Visible = true;
                        panel_DisConnect.Visible = false;
                        textBox_PvtKey.Focus();
                        panel_DisConnect.Visible = false;
                    }
                    lblMessage_Loginfrm.Parent = panel_PrivateKey;
                    this.lblMessage_Loginfrm.Left = this.rbPrivateKey_Lgn.Left;
                    // The message label goes 15 px below the confirm panel, whether or not that
                    // panel is visible.
                    this.lblMessage_Loginfrm.Top = this.panel_PvtKeyCnf.Bottom + 15;

                    panel_PvtKey.BringToFront();
                    this.MainParent_HandleWindowResize("panel_PrivateKey");
                    this.MainParent_HandleWindowResize("privateKeyBottomPanel");
                }
                else if (strWinType.Trim().ToLowerInvariant() == "DisConnect".ToLowerInvariant())
                {
                    // The disconnected screen is placed at the fixed point (0,10). Three pictures
                    // sit 5 px to the right of flowLayoutPanel1, and the bandwidth-test progress
                    // label starts hidden. This branch neither changes AcceptButton nor calls the
                    // resize helper.
                    g_strWindowType = "DisConnect";
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    NewAccountPanel.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_DisConnect.Visible = true;
                    this.pic_Help.Hide();
                    panel_WifiLogin1_Lgn.Visible = panel_WifiLogin2_Lgn.Visible = false;
                    panel_DisConnect.Location = new Point(0, 10);
                    pic_ShowBW.Left = flowLayoutPanel1.Right + 5;
                    pictureBox2.Left = flowLayoutPanel1.Right + 5;
                    pictureBox3.Left = flowLayoutPanel1.Right + 5;
                    lblBWTestProgress_Lgn.Visible = false;
                }
                else if (strWinType.Trim().ToLowerInvariant() == "WifiScreen1".ToLowerInvariant())
                {
                    g_strWindowType = "WifiScreen1";
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = true;
                    panel_WifiLogin2_Lgn.Visible = false;
                    lblMessage_Loginfrm.Parent = panel_WifiLogin1_Lgn;
                    // Both Wi-Fi screens place the message label 25 px below their password box
                    // and 4 px left of it, then centre their panel in dynamicPanel.
                    lblMessage_Loginfrm.Location = new Point(txtWifiPassword.Left - 4, txtWifiPassword.Bottom + 25);
                    panel_WifiLogin1_Lgn.Location = new Point((this.mainParent.dynamicPanel.ClientSize.Width - (panel_WifiLogin1_Lgn.Width)) / 2, (this.mainParent.dynamicPanel.ClientSize.Height - (panel_WifiLogin1_Lgn.Height)) / 2);
                    AcceptButton = btnWifiConnect1_Lgn;
                    MainParent_HandleWindowResize("WifiScreen1");
                }
                else if (strWinType.Trim().ToLowerInvariant() == "WifiScreen2".ToLowerInvariant())
                {
                    g_strWindowType = "WifiScreen2";
                    panel_Login_Lgn.Visible = false;
                    ssoPanel.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = false;
                    panel_WifiLogin2_Lgn.Visible = true;
                    lblMessage_Loginfrm.Parent = panel_WifiLogin2_Lgn;
                    lblMessage_Loginfrm.Location = new Point(txtWifiNetworkPassword.Left - 4, txtWifiNetworkPassword.Bottom + 25);
                    panel_WifiLogin2_Lgn.Location = new Point((this.mainParent.dynamicPanel.ClientSize.Width - (panel_WifiLogin2_Lgn.Width)) / 2, (this.mainParent.dynamicPanel.ClientSize.Height - (panel_WifiLogin2_Lgn.Height)) / 2);
                    AcceptButton = btnWifiConnect2_Lgn;
                    MainParent_HandleWindowResize("WifiScreen2");

                }
                else if (strWinType.Trim().ToLowerInvariant() == "SSO".ToLowerInvariant())
                {
                    // The SSO panel takes the login panel's position, and its parent is made
                    // visible first so the panel can show.
                    this.ssoPanel.Parent.Visible = true;
                    this.ssoPanel.Visible = true;
                    this.ssoPanel.Location = this.panel_Login_Lgn.Location;
                    g_strWindowType = "SSO";
                    this.ssoPanel.BringToFront();

                    // The stored name is copied into the SSO box only during auto-login. Otherwise
                    // the box keeps its current text.
                    if (bAutoLogin)
                    {
                        sso_UserName.Text = userName;
                    }
                    this.normalLoginPanel.Enabled = true;
                    this.ssoSignup.Enabled = true;
                    this.ssoLoginBtn.Visible = true;
                    this.ssoLoginBtn.Enabled = true;
                    // The edit button is enabled and visible exactly when the SSO user-name box is
                    // disabled. For example, when the "loginusername" branch has locked the name,
                    // the user gets an edit button.
                    this.edit_SSOUser.Enabled = this.edit_SSOUser.Visible = sso_UserName.Enabled ? false : true;
                    this.label1.Visible = false;
                    this.button_CancelSSOSignIN.Visible = false;
                    panel_Login_Lgn.Visible = false;
                    panel_DisConnect.Visible = false;
                    panel_PrivateKey.Visible = false;
                    panel_WifiLogin1_Lgn.Visible = false;
                    panel_WifiLogin2_Lgn.Visible = false;
                    this.checkBox_RememberMe_Lgn.Parent = ssoPanel;
                    // Moves the remember-me box into ssoPanel, 25 px below panel3, as in the
                    // stored-SSO case.
                    this.checkBox_RememberMe_Lgn.Location = new System.Drawing.Point(panel3.Left, panel3.Bottom + 25);
                    this.checkBox_RememberMe_Lgn.Enabled = true;
                    this.NewAccountPanel.Visible = true;
                    this.NewAccountPanel.Location = new System.Drawing.Point(Location.X, mainParent.dynamicPanel.Bottom - 100);
                    this.NewAccountPanel.Size = new Size(mainParent.dynamicPanel.Width, 100);
                    AcceptButton = ssoLoginBtn;
                    MainParent_HandleWindowResize("SS0");
                    MainParent_HandleWindowResize("NewAccountPanel");
                }
                // Every branch ends with the control sized to dynamicPanel. Update then repaints
                // invalidated areas at once instead of waiting for the message loop.
                this.Size = this.mainParent.dynamicPanel.Size;
                this.Update();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.InitialPanelSettings: " + ex.Message);
            }
        }


        #endregion

        /// <summary>
        /// true gives the enter-existing-key layout: the radio buttons and their messages are
        /// hidden, the texts are centred and the controls move relative to label6. false restores
        /// the choose-key layout at fixed coordinates. InitialPanelSettings calls false before it
        /// may call true, so each key screen starts from the fixed layout. Errors are logged and
        /// swallowed.
        /// </summary>
        private void ChangeForPrivateEnc(bool isPrivate)
        {
            try
            {
                if (isPrivate)
                {
                    this.rbDefaultKey_Lgn.Visible = false;
                    this.lblDefaultKeyMsg_Lgn.Visible = false;
                    this.label6.Text = "Enter the same Encryption Key set by you during your first login to BriveDor";
                    this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    this.label9.Visible = false;
                    this.label7.Visible = false;
                    this.label8.Text = "Do not share the Encryption key with anybody to ensure your data security";
                    this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
                    this.rbPrivateKey_Lgn.Visible = false;
                    this.lblPrivateKeyMsg_Lgn.Visible = false;
                    // The key panel sits 55 px right of label6's left edge and 20 px below it, and
                    // both buttons sit 20 px below the panel. For example, label6 at Left 40 and
                    // Bottom 100 puts the panel at (95,120).
                    panel_PvtKey.Location = new System.Drawing.Point(label6.Left + 55, label6.Bottom + 20);
                    btnCancelPvtKey.Location = new System.Drawing.Point(350, panel_PvtKey.Bottom + 20);
                    btnContinue_Lgn.Location = new System.Drawing.Point(190, panel_PvtKey.Bottom + 20);
                    pic_Help2.Visible = false;
                    label5.Location = new Point(200, 4);
                }
                else
                {
                    this.rbDefaultKey_Lgn.Visible = true;
                    this.lblDefaultKeyMsg_Lgn.Visible = true;
                    label6.Text = "Authenticate your data by choosing default encryption or your own private encryption key";
                    label5.Location = new Point(180, 4);
                    label6.TextAlign = System.Drawing.ContentAlignment.TopLeft;
                    label9.Visible = true;
                    label7.Visible = true;
                    label8.Text = "We highly recommend you to safely archive your private encryption key.";
                    rbPrivateKey_Lgn.Visible = true;
                    lblPrivateKeyMsg_Lgn.Visible = true;
                    // These fixed coordinates undo the positions set by the true branch.
                    panel_PvtKey.Location = new System.Drawing.Point(108, 197);
                    btnContinue_Lgn.Location = new System.Drawing.Point(164, 318);
                    btnCancelPvtKey.Location = new System.Drawing.Point(334, 318);
                    pic_Help2.Visible = true;
                }
                // Places the bottom panel the same way as the key-screen setup: 130 px high, with
                // its top 120 px above dynamicPanel's bottom.
                this.privateKeyBottomPanel.Location = new System.Drawing.Point(Location.X, mainParent.dynamicPanel.Bottom - 120);
                this.privateKeyBottomPanel.Size = new Size(mainParent.dynamicPanel.Width, 130);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.ChangeForPrivateEnc: " + ex.Message);
            }

        }

        #region paste in password
        /// <summary>
        /// The password box's context-menu Paste goes through PasswordPaste, which enforces the
        /// 255-character clipboard limit.
        /// </summary>
        private void mnu_Paste_Click(object sender, EventArgs e)
        {
            PasswordPaste(this.textBox_Password);
        }

        /// <summary>
        /// The key box's context-menu Paste uses the same check as the password box.
        /// </summary>
        private void mnu_pvtPaste_Click(object sender, EventArgs e)
        {
            PasswordPaste(this.textBox_PvtKey);
        }

        /// <summary>
        /// Pastes only when the clipboard holds text of at most 255 characters. Longer text shows a
        /// message chosen by the box's Name: "textBox_Password" gets the password message and any
        /// other box gets the key message. If the clipboard has no text, nothing happens.
        /// </summary>
        private void PasswordPaste(TextBox textbox)
        {
            try
            {
                if (Clipboard.ContainsText())
                {
                    if (Clipboard.GetText().Length <= 255)
                    {
                        // The text colour is set to black before the paste inserts at the caret.
                        textbox.ForeColor = System.Drawing.Color.Black;
                        textbox.Paste();
                    }
                    else
                    {
                        if (textbox.Name == "textBox_Password")
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PWDCANTEXCEED255"), "", MessageBoxFormButtons.OK);
                        else
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYCANTEXCEED255"), "", MessageBoxFormButtons.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in PasswordPaste: " + ex.Message);
            }

        }
        #endregion paste in password

        #region KeyPress & Keyclick
        /// <summary>
        /// Runs on key-down for the key box. Any key turns the text black and clears the literal
        /// "Encryption Key" text. Ctrl+V with more than 255 characters on the clipboard is blocked,
        /// shows the key-length message and clears the box. DoEvents before and after processes
        /// pending window messages.
        /// </summary>
        private void textBox_PvtKeyClick(object sender, KeyEventArgs e)
        {
            try
            {
                textBox_PvtKey.ForeColor = System.Drawing.Color.Black;
                System.Windows.Forms.Application.DoEvents();
                if (textBox_PvtKey.Text == "Encryption Key")
                {
                    textBox_PvtKey.Text = "";
                }


                if (e.Control && e.KeyCode == Keys.V)
                {
                    if (Clipboard.ContainsText())
                    {
                        if (Clipboard.GetText().Length > 255)
                        {
                            // Setting both Handled and SuppressKeyPress stops the key from
                            // reaching the box, so the default Ctrl+V paste does not happen.
                            e.Handled = true;
                            e.SuppressKeyPress = true;
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PVTKEYCANTEXCEED255"), "", MessageBoxFormButtons.OK);
                            textBox_PvtKey.Text = "";
                        }
                    }
                }
                System.Windows.Forms.Application.DoEvents();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Login.textBox_PvtKeyClick: " + ex.Message);
            }
        }
        #endregion KeyPress & Keyclick
        #region OK Click
        /// <summary>
        /// Returns true when the user may continue. The default-key choice passes at once, whatever
        /// the box holds. The private-key checks run in order and stop at the first failure: empty
        /// key; under 6 characters when status is "not set" and IDRIVEAPPLICATION is 1; under 4
        /// when "not set" and the application is 4; under 4 when "set"; over 255; a space when "not
        /// set"; confirm text different when status is "NOT SET". If neither option is checked, the
        /// result is true. Any exception is logged and the result is false.
        /// </summary>
        private bool OkClick()
        {
            GlobalOperation globalOperation = new GlobalOperation();
            // A local Util built from the log and exe paths reads the profile and logs errors
            // here, instead of objUtil.
            GarviNix.Utility.Util testUtilLocal = new GarviNix.Utility.Util(globalOperation.sLogPath, globalOperation.sEXEPath);
            string keystatus = "";
            try
            {

                // KEYSTATUS is read from the per-user folder under sLogPath for strPvtUserName. If
                // the read leaves it empty, the "set" and "not set" length and space checks never
                // match.
                testUtilLocal.ReadUserProfile(globalOperation.sLogPath + IBCOMMON + "\\" + strPvtUserName.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "KEYSTATUS", ref keystatus);

                if (rbDefaultKey_Lgn.Checked == true)
                {
                    return true;
                }
                else if (rbPrivateKey_Lgn.Checked == true)
                {
                    if (this.textBox_PvtKey.Text == "")
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENTERENCRYPTIONKEY"), "", MessageBoxFormButtons.OK);
                        this.textBox_PvtKey.Focus();
                        return false;
                    }

                    else
                    {
                        // Status is trimmed and lowercased before comparing. For example, status
                        // "Not Set", application 1 and key "abcd" (4 characters) fail the
                        // 6-character minimum and return false.
                        if ((textBox_PvtKey.Text.Length < 6 && keystatus.Trim().ToLowerInvariant() == "not set" && UserDetails.IDRIVEAPPLICATION == 1))
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN6ORMORE"), "", MessageBoxFormButtons.OK);
                            textBox_PvtKey.Focus();
                            return false;

                        }
                        // This is a separate if, not else-if. Application 1 with a short key has
                        // already returned above, so the chain from here on only continues once
                        // the 6-character check has passed. For example, application 4, status
                        // "not set" and key "abc" stop here.
                        if ((textBox_PvtKey.Text.Length < 4 && keystatus.Trim().ToLowerInvariant() == "not set" && UserDetails.IDRIVEAPPLICATION == 4))
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN4ORMORE"), "", MessageBoxFormButtons.OK);
                            textBox_PvtKey.Focus();
                            return false;

                        }
                        else if (textBox_PvtKey.Text.Length < 4 && keystatus.Trim().ToLowerInvariant() == "set")
                        {

                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN4ORMORE"), "", MessageBoxFormButtons.OK);
                            textBox_PvtKey.Focus();
                            return false;
                        }
                        else if (textBox_PvtKey.Text.Length > 255)
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAINUPTO255"), "", MessageBoxFormButtons.OK);

                            // Focus moves to the confirm box only when it is enabled; otherwise
                            // focus stays where it is.
                            if (textBox_PvtKeyCnf.Enabled)
                            {
                                textBox_PvtKeyCnf.Focus();
                            }

                            return false;
                        }
                        else if (textBox_PvtKey.Text.Contains(" ") && keystatus.Trim().ToLowerInvariant() == "not set")
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAINSPACE"), "", MessageBoxFormButtons.OK);
                            textBox_PvtKey.Text = "";
                            textBox_PvtKeyCnf.Text = "";
                            textBox_PvtKey.Focus();
                            return false;
                        }
                        else if (GarviNix.Utility.Util.StripNull(keystatus, false) == "NOT SET" && this.textBox_PvtKey.Text.Trim() != this.textBox_PvtKeyCnf.Text.Trim())
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTKEYSAME"), "", MessageBoxFormButtons.OK);
                            if (textBox_PvtKeyCnf.Enabled)
                            {
                                textBox_PvtKeyCnf.Focus();
                            }
                            return false;
                        }
                    }



                }
                return true;
            }
            catch (Exception ex)
            {
                // Errors go to the local Util's trace, and false blocks the user from continuing.
                testUtilLocal.Write_Trace("Error in Login.OkClick: " + ex.Message);
                return false;
            }

        }
        #endregion
    }
}
