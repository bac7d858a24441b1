using System;
using System.Windows.Forms;
using System.Drawing;

namespace Client.Forms
{
    public partial class Login : Form
    {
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
            ShowWiFiPasswordtextbox();
        }

        /// <summary>
        /// Method to show / hide wifi password text box
        /// </summary>
        private void ShowWiFiPasswordtextbox()
        {
            try
            {
                if (((GarviNix.Wifi.WifiSSIDDetails)this.listBox_WifiList.SelectedValue).IsSecurityEnabled)
                {
                    lblWifiPassword2_Lgn.Visible = txtWifiNetworkPassword.Visible = true;
                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top = txtWifiNetworkPassword.Bottom + 20;
                    txtWifiNetworkPassword.Focus();
                }
                else
                {
                    lblWifiPassword2_Lgn.Visible = txtWifiNetworkPassword.Visible = false;
                    btnWifiRefresh_Lgn.Top = btnWifiConnect2_Lgn.Top = listBox_WifiList.Bottom + 25;
                }
                lblMessage_Loginfrm.Hide();
                panel_WifiLogin2_Lgn.Height = btnWifiConnect2_Lgn.Bottom + 30;
                Height = panel_WifiLogin2_Lgn.Bottom + 10;
            }
            catch
            {
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        public bool IsOSismorethanVista()
        {
            try
            {
                if (Environment.OSVersion.Version.Major > 6 || (Environment.OSVersion.Version.Major == 6 && Environment.OSVersion.Version.Minor != 0)) //win 7
                {
                    return true;
                }
                else
                    return false;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("IsOSismorethanVista: " + ex.Message);
                return false;
            }
        }

        private void btn_downloadnet45_Click(object sender, EventArgs e)
        {
            try
            {
                if (btn_downloadnet45.Tag.ToString() == "1")
                {
                    System.Diagnostics.Process.Start(@"https://www.microsoft.com/en-in/download/details.aspx?id=30653");
                }
                else
                {
                    bool is_custom_build = GarviNix.Utility.Util.IsCustomBuildSetup;
                    string AppName = "";
                    if(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("SAppName").Length > 0)
                    {
                        AppName = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("SAppName");
                    }

                    if(GarviNix.Utility.Util.IsCoBrandProduct)
                    {
                        AppName = GarviNix.Utility.Util.ProductName.Replace(" ", "");
                    }

                    if (AppName.ToLowerInvariant() == "idriveforwinevs")
                    {
                        System.Diagnostics.Process.Start(string.Format(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "BriveDorWin"));
                    }
                    else if (AppName.ToLowerInvariant() == "ibwin")
                    {
                        if (is_custom_build)
                        {
                            System.Diagnostics.Process.Start(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCustom"));
                        }
                        else
                        {
                            System.Diagnostics.Process.Start(string.Format(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), "ElmeRa"));
                        }
                    }
                    else if(GarviNix.Utility.Util.IsCoBrandProduct)
                    {
                        string CoBrandSetupName = GarviNix.Utility.Util.GetCoBrandSetupName(AppName);
                        if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCoBrand").Length > 0)
                        {
                            System.Diagnostics.Process.Start(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CheckForUpdateLinkCoBrand") + CoBrandSetupName);
                        }
                    }
                    else
                    {
                        System.Diagnostics.Process.Start(string.Format(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("CheckForUpdateLink"), AppName));
                    }
                }             
            }

            catch (Exception ex)
            {
                objUtil.Write_Trace("IsOSismorethanVista: " + ex.Message);
            }
        }
        private void pict_close_Click(object sender, EventArgs e)
        {
        }

        void DefaultLoginSettings()
        {
            this.AcceptButton = btnLogin_Lgn;
            this.IsDisconnected = false;

            this.textBox_Username.Enabled = true;
            this.textBox_Username.Visible = true;
            this.textBox_Username.Text = "";
            this.textBox_Password.Text = "";
            this.cmbUserNames.Items.Clear();
            this.cmbUserNames.Visible = false;

            currentLoginSource = LoginSource.FROM_LOGIN_BUTTON;

            lblMessage_Loginfrm.Text = "";
            this.checkBox_RememberMe_Lgn.Parent = this.panel_Login_Lgn;
            this.checkBox_RememberMe_Lgn.Location = new System.Drawing.Point(this.textBox_Password.Left, this.textBox_Password.Bottom + 10);

            panel_Login_Lgn.Location = ssoPanel.Location;
            ssoPanel.Hide();
            panel_Login_Lgn.Show();

            g_strWindowType = "Login".ToLowerInvariant();
            lbl_SSO.Visible = APP_ID == "1";
            lblSwitchAcc.Visible = false;
            this.Size = new Size(375,255);
            pictureBox3.Top = lbl_SSO.Bottom + 19;
            pnlSignInOptions.Top = pictureBox3.Bottom + 10;
            btnLogin_Lgn.Enabled = true;
        }

        private void lbl_SSO_MouseUp(object sender, MouseEventArgs e)
        {
            currentLoginSource = LoginSource.FROM_SSO_LOGIN;
            SSOLoginSettings();
        }

        private void normalLogin_MouseUp(object sender, MouseEventArgs e)
        {
            if (sso_UserName.Enabled)
            {
                DefaultLoginSettings();
            }
            else
            {
                UserControls.MessageBoxForm btn = new UserControls.MessageBoxForm();
                btn.SetMessage(String.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                if (btn.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    DefaultLoginSettings();
                }
            }
        }

        private void sso_UsernameKeyDown(object sender, KeyEventArgs e)
        {
            try
            {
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
            edit_SSOUser.Image = global::Backup.Properties.Resources.edit_hvr;
            toolTips.SetToolTip(edit_SSOUser, "Login to a different SSO account");
        }

        private void edit_SSOUser_MouseLeave(object sender, EventArgs e)
        {
            edit_SSOUser.Image = global::Backup.Properties.Resources.edit_default;
        }

        private void edit_SSOUser_MouseUp(object sender, MouseEventArgs e)
        {
            edit_SSOUser.Image = global::Backup.Properties.Resources.edit_hvr;
            if (!sso_UserName.Enabled)
            {
                UserControls.MessageBoxForm btn = new UserControls.MessageBoxForm();
                btn.SetMessage(String.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                if (btn.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    sso_UserName.Enabled = true;
                    sso_UserName.Text = "";
                    sso_UserName.Focus();
                    edit_SSOUser.Visible = false;
                }
            }
       
        }

        private void edit_SSOUser_MouseDown(object sender, MouseEventArgs e)
        {
            edit_SSOUser.Image = global::Backup.Properties.Resources.edit_click;
            if (!sso_UserName.Enabled)
            {
                UserControls.MessageBoxForm btn = new UserControls.MessageBoxForm();
                btn.SetMessage(String.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_USER_SWITCH_WARNING"), GarviNix.Utility.Util.ProductName), "YesNo");
                if (btn.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                {
                    sso_UserName.Enabled = true;
                    sso_UserName.Text = "";
                    sso_UserName.Focus();
                    edit_SSOUser.Visible = false;
                }
            }
        }
    }
}
