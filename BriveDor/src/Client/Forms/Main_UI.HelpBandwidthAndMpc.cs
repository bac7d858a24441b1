/*
 * Handles the main form's help icon, visual-help overlays, bandwidth slider, folder creation from
 * a local tree view and editing of the computer name shown beside lbl_MPC. The help click picks a
 * target from the selected tab and visible panels. It either appends a resource link to
 * Util.HelpURL or formats a resource template with strCurLanguageCode, then opens the result with
 * Process.Start. The bandwidth handlers share one INI file, where the AUTOPAUSECHECK value in the
 * ELMERAIDRIVE section decides whether BANDWIDTH is read or written in the AUTOPAUSE or the
 * ELMERAIDRIVE section. Editing the computer name runs from pictEditMPC_Click (show and size the
 * box) through the key filters to textBox_MPC_Leave, which saves the text to IBMPC.txt. Most
 * handlers catch exceptions and either write them to the trace log or drop them.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Backup.Controls;
using CircularProgressBar;
using Client.TreeViews;
using TreeView.Controls.Tree;
using Client.Utility;
using GarviNix.Utility;
using GarviNix.BackupRestore;
using Backup.Forms;
using Newtonsoft.Json;
using System.IO;
using UserControls;
#pragma warning disable

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        #region Control Events
        /// <summary>
        /// Checks the selected tab in a fixed order, and the first match decides the help target.
        /// DiskImageDynamicPanel is tested only when none of the listed tabs is selected. Any
        /// exception, including one from Process.Start or string.Format, ends in the catch block
        /// and is traced.
        /// </summary>
        private void pictHelp_Click(object sender, EventArgs e)
        {
            try
            {
                if (tab_MainTabCntrl.SelectedTab == Backuptabpage)
                {
                    // Local backup help does not use Util.HelpURL. The resource value is a format
                    // template, and any {0} in it is replaced by strCurLanguageCode.
                    if (isLocalBackupSelected)
                    {
                        if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpLocalBackup")))
                        {
                            System.Diagnostics.Process.Start(string.Format(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpLocalBackup"),strCurLanguageCode));
                        }
                    }
                    else
                    {
                        // Both the resource link and Util.HelpURL must be non-empty. The link is
                        // joined to HelpURL by plain concatenation, so any separator between them
                        // has to be part of one of the two strings.
                        if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpBackupLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                        {
                            System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpBackupLink"));
                        }
                    }
                }

                else if (tab_MainTabCntrl.SelectedTab == Restoretabpage)
                {
                    // The search panel wins over the trash panel. When neither is visible, the
                    // general restore link is used.
                    if (pnl_SearchIcons.Visible)
                    {
                        if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpSearchLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                        {
                            System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpSearchLink"));
                        }

                    }

                    else if (pnl_TrashIcons.Visible)
                    {
                        if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpTrashLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                        {
                            System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpTrashLink"));
                        }

                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpRestoreLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                        {
                            System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpRestoreLink"));
                        }

                    }
                }
                else if (tab_MainTabCntrl.SelectedTab == Synctabpage)
                {
                    // Like local backup, the sync link is a template formatted with the language
                    // code and does not need Util.HelpURL.
                    if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpSyncLink")))
                    {
                        System.Diagnostics.Process.Start(string.Format(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpSyncLink"), strCurLanguageCode));
                    }
                }
                else if (tab_MainTabCntrl.SelectedTab == Schtabpage)
                {
                    // When schControl is visible, the header text is compared with the localized
                    // MSG_SCHRESTORE string to choose restore-schedule help over schedule help.
                    // When schControl is hidden, the log help link is opened.
                    if (schControl.Visible)
                    {
                        // This works only while lbl_Header was filled from the same localization
                        // table, because the comparison is an exact string match.
                        if ((lbl_Header.Text == UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHRESTORE")))
                        {
                            if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpSchRestoreLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                            {
                                System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpSchRestoreLink"));
                            }
                        }
                        else
                        {
                            if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpSchLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                            {
                                System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpSchLink"));
                            }
                        }

                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpLogLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                        {
                            System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpLogLink"));
                        }
                    }
                }
                else if (tab_MainTabCntrl.SelectedTab == Servertabpage)
                {
                    //loads online help
                    string URL = string.Format(GetAdvanceHelpLink(advancedBackup1.CurrentScreen),strCurLanguageCode);
                    // GetAdvanceHelpLink returns an empty string for any screen it does not list,
                    // and formatting an empty template gives an empty string, so nothing is opened
                    // in that case.
                    if (!string.IsNullOrEmpty(URL))
                    {
                        System.Diagnostics.Process.Start(URL);
                    }
                }
                else if (tab_MainTabCntrl.SelectedTab == Settingstabpage)
                {
                    // The indexes are tested with separate ifs, but selectedIndex can equal only
                    // one of them, so at most one page opens. Index 0, or any index above 5, opens
                    // nothing.
                    if (settingsControl.selectedIndex == 1)//General Settings
                    {
                        System.Diagnostics.Process.Start("https://www.backuphelp.example/help/Windows/general_settings");//settings help 1
                    }
                    if (settingsControl.selectedIndex == 2)//Exclude File/Folder
                    {
                        System.Diagnostics.Process.Start("https://www.backuphelp.example/help/Windows/view_excluded_files");//settings help 2
                    }
                    if (settingsControl.selectedIndex == 3) //Archive Cleanup
                    {
                        System.Diagnostics.Process.Start("https://www.backuphelp.example/help/Windows/archive_cleanup");//settings help 3
                    }
                    if (settingsControl.selectedIndex == 4)//Bandwidth Throttle
                    {
                        System.Diagnostics.Process.Start("https://www.backuphelp.example/help/Windows/bandwidth_throttle");//settings help 4
                    }
                    if (settingsControl.selectedIndex == 5)//Mapped Drive Setup
                    {
                        System.Diagnostics.Process.Start("https://www.backuphelp.example/help/Windows/mapped_drive_setup");//settings help 5
                    }
                }
                else if(DiskImageDynamicPanel.Visible)
                {
                    // The disk-image form handles its own help, so this handler leaves the choice
                    // of target to it.
                    diskImageForm.DiskImageEMBHelp_Click();
                }
                else
                {
                    //loads default online help
                    if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpDefaultLink").Length > 0)
                    {
                        // The outer length test reads the resource once. This inner test adds the
                        // requirement that Util.HelpURL is set before the two are concatenated.
                        if (!string.IsNullOrEmpty(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpDefaultLink")) && !string.IsNullOrEmpty(GarviNix.Utility.Util.HelpURL))
                        {
                            System.Diagnostics.Process.Start(GarviNix.Utility.Util.HelpURL + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("HelpDefaultLink"));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The logger is built on demand from a new GlobalOperation's log and EXE paths.
                // The method name is put in front of the message so the trace shows where the
                // error came from.
                GlobalOperation obj = new GlobalOperation();
                 GarviNix.Utility.Util obj_ = new GarviNix.Utility.Util(obj.sLogPath,obj.sEXEPath);
                obj_.Write_Trace("Error in Main_UI.pictHelp_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps each AdvanceBackup.AdvanceScreen value to its own resource key. The pictHelp_Click
        /// caller then uses the returned string as a format template with the language code.
        /// </summary>
        private string GetAdvanceHelpLink(AdvanceBackup.AdvanceScreen advScreen)
        {
            string URL = string.Empty;
            switch (advScreen)
            {
                case AdvanceBackup.AdvanceScreen.HomePage://Home
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpHome");
                    break;
                case AdvanceBackup.AdvanceScreen.MsSqlBackup: //sql backup
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpSqlBkp");
                    break;
                case AdvanceBackup.AdvanceScreen.MsSqlRestore: //sql restore
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpSqlRst");
                    break;
                case AdvanceBackup.AdvanceScreen.ExchangeBackup: //Exchange backup
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpExchBkp");
                    break;
                case AdvanceBackup.AdvanceScreen.ExchangeRestore: //Exchange restore
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpExchRst");
                    break;
                case AdvanceBackup.AdvanceScreen.BlackBerryBackup://BlackBerry 
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpBrickBkp");
                    break;
                case AdvanceBackup.AdvanceScreen.BlackBerryRestore: //BlackBerry
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpBrickRst");
                    break;
                case AdvanceBackup.AdvanceScreen.OracleBackup: //oracle
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpOraBkp");
                    break;
                case AdvanceBackup.AdvanceScreen.OracleRestore: //oracle
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpOraRst");
                    break;
                case AdvanceBackup.AdvanceScreen.HyperVBackup: //hyper v
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpHypVBkp");
                    break;
                case AdvanceBackup.AdvanceScreen.HyperVRestore: //hyper v
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpHypVRst");
                    break;
                case AdvanceBackup.AdvanceScreen.SharePointBackup: //share point
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpShpBkp");
                    break;
                case AdvanceBackup.AdvanceScreen.SharePointRestore: //share point
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpShpRst");
                    break;
                case AdvanceBackup.AdvanceScreen.SystemBackup://system backup
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpSysBkp");
                    break;
                case AdvanceBackup.AdvanceScreen.SystemRestore: //system restore
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpSysRst");
                    break;
                case AdvanceBackup.AdvanceScreen.VMwareBackup: //vmware backup
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpVmWBkp");
                    break;
                case AdvanceBackup.AdvanceScreen.VMwareRestore: //vmware restore
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpVmWVRst");
                    break;
                case AdvanceBackup.AdvanceScreen.Office365Backup: //office365 backup
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpOffice365Bkp");
                    break;
                case AdvanceBackup.AdvanceScreen.Office365Restore: //office365 Restore
                    URL = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("AdvHelpOffice365VRst");
                    break;
            }
            // A screen value with no matching case leaves URL as string.Empty.
            return URL;
        }

        /// <summary>
        /// The four pictHelp mouse handlers swap between pressed, normal and hover images. Each
        /// swallows exceptions, so a failure leaves the previous image in place.
        /// </summary>
        private void pictHelp_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                this.pictHelp.Image = Backup.Properties.Resources.ide_ico_help_clk;
            }
            catch { }
        }

        private void pictHelp_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                this.pictHelp.Image = Backup.Properties.Resources.ide_ico_help_nor;
            }

            catch { }
        }

        private void pictHelp_MouseHover(object sender, EventArgs e)
        {
            try
            {
                this.pictHelp.Image = Backup.Properties.Resources.ide_ico_help_ovr;
                // The tooltip text is set again on every hover, so a change of language is picked
                // up the next time the pointer hovers.
                toolTips.SetToolTip(pictHelp, GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_ONLINE_HELP"));
            }
            catch { }
        }

        private void pictHelp_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                this.pictHelp.Image = Backup.Properties.Resources.ide_ico_help_nor;
            }
            catch { }
        }

        /// <summary>
        /// The pressed image is also moved to (197, 14). Help_MouseUp puts the icon back at (190,
        /// 6), so the two positions have to be changed as a pair.
        /// </summary>
        private void Help_MouseDown(object sender, EventArgs e)
        {
            
           HelpIcon.Image= Backup.Properties.Resources.help_hover_icon;
            HelpIcon.Location = new Point(197, 14);

        }

        /// <summary>
        /// Sets the hover image on mouse down. No handler shown here restores the arrow image.
        /// </summary>
        private void pic_UsernameDownArrow_MouseDown(object sender, EventArgs e)
        {
            pic_UsernameDownArrow.Image = Backup.Properties.Resources.more_hover_icon;
        }

        private void Help_MouseUp(object sender, EventArgs e)
        {
            // Restores the image stored for HelpIcon in the form's own designer resources, not one
            // from Backup.Properties.Resources.
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Main_UI));
            HelpIcon.Image = (Image)resources.GetObject("HelpIcon.Image");
            HelpIcon.Location = new Point(190, 6);
        }
        /// <summary>
        /// Offers an account upgrade only when IsShowUpgradeSubAcc() is true and the application
        /// value is 1 or 4. Errors are traced, not shown to the user.
        /// </summary>
        public void DisplayQuaotaUpgradeConfirmation()
        {
            GlobalOperation obj = new GlobalOperation();
            try
            {
                if (IsShowUpgradeSubAcc())
                {
                    if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 1 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 4)
                    {
                        //show it only when user is started edit backup application 
                        //show this recommend , only for the first loading UI form , that is , after login
                        if (UtilDedup.Instance.IsDedupServer)
                        {
                            // On a dedup server no dialog is shown. The showUpgradeMessage flag is
                            // set instead, for other code to act on.
                            showUpgradeMessage = true;
                        }
                        else if (MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UPGRADEACCOUNT"), "", MessageBoxFormButtons.UpgradeLater) == DialogResult.Yes)
                        {
                            // Only a Yes result from the UpgradeLater dialog starts
                            // UpgradeAccount; any other result does nothing.
                            UpgradeAccount();
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("DisplayQuaotaUpgradeConfirmation: " + ex.Message);
            }
        }
        /// <summary>
        /// Runs the authentication call with the "Quota" argument, using the caller's sync flag and
        /// the proxy setting read from GlobalOperation. The proxy exception text and the login
        /// result are held in locals passed by ref. Exceptions are only written to the trace.
        /// </summary>
        public void Execute_Cont_Login(string sUserName, string sPassword, bool bSync)
        {
            string s_WebProxyException = "";
            bool bIsProxyEnabled = false;
            try
            {
                GlobalOperation obj1 = new GlobalOperation();
                GarviNix.Connect.Authentication objauth = new GarviNix.Connect.Authentication(obj1.sLogPath,obj1.sEXEPath);
                objauth.bSync = bSync;
                // The proxy status is read fresh on each call, so a proxy change takes effect on
                // the next login.
                bIsProxyEnabled = obj1.GetProxyStatus();
                GarviNix.Connect.SyncLoginOutData clrslt = new GarviNix.Connect.SyncLoginOutData();
                objauth.Cont_login(sUserName, sPassword, bIsProxyEnabled, ref s_WebProxyException, ref clrslt,"Quota");
            }

            catch (Exception e)
            {
                Write_Trace(ProductName + "Error in main_UI.Execute_Cont_Login: " + e.Message);
            }

        }

        private void lbl_WaterMarkBkpset_Click(object sender, EventArgs e)
        {
            // Prompting for a default backup set makes sense only for a logged-in user. Passing
            // false skips the second prompt that would start a backup.
            if (Client.Utility.UserDetails.GetUserDetailsObj().bLogedin == true)
            {
                SetDefaultBackupSet(false);
            }

        }

        /// <summary>
        /// This fucntion calls the defaultbackupset function
        /// </summary>
        /// <param name="IsBackupStarted"></param>
        private void SetDefaultBackupSet(bool IsBackupStarted)
        {
            // The first prompt asks whether to create the default backup set, and No leaves
            // everything unchanged. After a Yes, the set is created. When IsBackupStarted is true,
            // a second Yes also runs pictBackup_Now, so a backup starts only after both prompts
            // are accepted.
            try
            {
                if (MessageBoxForm.Show(Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NOFILESSELECTEDFORBKP"), Util.ProductName), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                {
                    CreateDefaultBackupset();
                    if (IsBackupStarted == true)
                    {
                        if (MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_CONTINUEBKP"), "", MessageBoxFormButtons.YesNo) == DialogResult.Yes)
                        {
                            {
                                pictBackup_Now();
                            }
                        }
                    }
                }               
            }
            catch (Exception ex)
            {
                Write_Trace("Error in lbl_WaterMarkBkpset_Click: " + ex.Message);
            }
        }

        private void lbl_VisualHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // Works as a toggle. If any of the first visual-help images is already visible,
                // the click closes the overlay through CloseDisconnectForm instead of opening
                // another one.
                if (pict_VisualBkp1.Visible || pict_VisualRest1.Visible || pic_VisHlpSch1.Visible)
                {
                    CloseDisconnectForm();
                }
                else if (tab_MainTabCntrl.SelectedTab == Backuptabpage)
                {
                    ShowHideVisualImg(true, "Backup", true);
                }
                else if (tab_MainTabCntrl.SelectedTab == Restoretabpage && _treeView_Remote.Visible)
                {
                    ShowHideVisualImg(true, "Restore", true);
                }
                else if (tab_MainTabCntrl.SelectedTab == Schtabpage)
                {
                    if (lbl_Header.Text == UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SCHRESTORE"))
                    {
                        // The schedule images are loaded from localization resources before the
                        // overlay is shown. A null result keeps whatever image the picture box
                        // already had.
                        Image VisImage = (Image)UserControls.Utility.LocalizationUtility.GetLocalizationObject("ide_schRst_vh01");
                        if (VisImage != null)
                            pic_VisHlpSch1.Image = VisImage;
                        VisImage = (Image)UserControls.Utility.LocalizationUtility.GetLocalizationObject("ide_schRst_vh02");
                        if (VisImage != null)
                            pic_VisHlpSch2.Image = VisImage;
                    }
                    else
                    {
                        Image VisImage = (Image)UserControls.Utility.LocalizationUtility.GetLocalizationObject("ide_sched_vh01");
                        if (VisImage != null)
                            pic_VisHlpSch1.Image = VisImage;
                        VisImage = (Image)UserControls.Utility.LocalizationUtility.GetLocalizationObject("ide_sched_vh02");
                        if (VisImage != null)
                            pic_VisHlpSch2.Image = VisImage;
                    }
                    ShowHideVisualImg(true, "schedule", true);
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in lbl_VisualHelp_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Saves the slider value to the INI file on every scroll event, not only when the drag
        /// ends, and updates the percentage label first.
        /// </summary>
        private void sliderBandwidth_Scroll(object sender, EventArgs e)
        {
            GlobalOperation obj = new GlobalOperation();
            GarviNix.Utility.Util obj_s = new GarviNix.Utility.Util(obj.sAppPath,obj.sEXEPath);
            string sAutoPauseStatus = "";
            try
            {
                // For example, a slider value of 75 shows "75%" and writes "75" to BANDWIDTH.
                lbl_BWPercentage.Text = sliderBandwidth.Value.ToString() + "%";
                // AUTOPAUSECHECK decides which section gets the value. When it is "1" the slider
                // edits the AUTOPAUSE section, otherwise the ELMERAIDRIVE section, always under
                // the BANDWIDTH key.
                obj_s.ReadUserProfile(obj.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref sAutoPauseStatus);
                // Trim lets a stored value with surrounding spaces, such as " 1", still select the
                // AUTOPAUSE section.
                if (sAutoPauseStatus.Trim() == "1")
                {
                    obj_s.WriteUserProfile(obj.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTH", sliderBandwidth.Value.ToString());
                }
                else
                {
                    obj_s.WriteUserProfile(obj.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", sliderBandwidth.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in Mani_UI sliderBandwidth_Scroll: " + ex.Message);
            }
        }

        /// <summary>
        /// Loads the stored bandwidth back into the slider, choosing the section by AUTOPAUSECHECK
        /// exactly as sliderBandwidth_Scroll does when it writes. This handler runs whenever the
        /// panel's visibility changes, whether it is shown or hidden.
        /// </summary>
        private void panelBackupProg_VisibleChanged(object sender, EventArgs e)
        {
            string sBandWidth = "";
            string sAutoPauseStatus = "";
            GlobalOperation obj = new GlobalOperation();
            GarviNix.Utility.Util obj_s = new GarviNix.Utility.Util(obj.sAppPath,obj.sEXEPath);
            try
            {


                obj_s.ReadUserProfile(obj.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref sAutoPauseStatus);
                if (sAutoPauseStatus.Trim() == "1")
                {
                    obj_s.ReadUserProfile(obj.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTH", ref sBandWidth);
                }
                else
                {
                    obj_s.ReadUserProfile(obj.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", ref sBandWidth);
                }
                // An empty stored value means full bandwidth, so the label shows "100%" and the
                // slider is set to 100. For example, a stored "60" gives "60%" and 60.
                if (sBandWidth != "")
                {
                    lbl_BWPercentage.Text = sBandWidth + "%";
                    // The label is set before the value is parsed. If parsing or setting the
                    // slider throws, the error is traced and the label keeps the text it was just
                    // given.
                    sliderBandwidth.Value = (int)(Int16.Parse(Util.ConvertToType("int16", sBandWidth)));
                }
                else
                {
                    lbl_BWPercentage.Text = "100%";
                    sliderBandwidth.Value = 100;
                }

            }
            catch (Exception ex)
            {
                Write_Trace("Error in Mani_UI panelBackupProg_VisibleChanged: " + ex.Message);
            }
        }

        private void lblBkpTimeElapsed_VisibleChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Runs on each key press in the context-menu folder-name box, using the name passed in by
        /// the caller. Forbidden characters are swallowed, other keys return false, and only Enter
        /// with a non-blank name tries to create the folder under the selected node. Returns true
        /// only when the directory was created, and any exception is traced and returns false.
        /// </summary>
        public bool CreateLocalDirectory(KeyPressEventArgs e, TreeViewAdv _treeView, string sFolderName, ContextMenuStrip mnu)
        {
            string sPath = "";
            string sFolderPath = string.Empty;
            try
            {
                // Setting Handled stops these characters from reaching the text box. The list
                // includes '.', so a dot can never be typed into the name.
                if (e.KeyChar == (char)15 || e.KeyChar == '/' || e.KeyChar == '\\' || e.KeyChar == '<' || e.KeyChar == '>'
                  || e.KeyChar == '/' || e.KeyChar == '\\' || e.KeyChar == ':' || e.KeyChar == '*' || e.KeyChar == '?' || e.KeyChar == '<'
                  || e.KeyChar == '>' || e.KeyChar == '|' || e.KeyChar == '"' || e.KeyChar == '.')
                {
                    e.Handled = true;
                    return false;
                }

                if (e.KeyChar == (char)13 && sFolderName.Trim() != "")
                {
                    if (_treeView.SelectedNode == null)
                    {
                        return false;
                    }
                    // The node's Tag must be a BaseItem. Without a selected node or a tag there is
                    // nothing to create under, so the method returns false.
                    BaseItem SelItem = (BaseItem)_treeView.SelectedNode.Tag;
                    if (SelItem == null)
                    {
                        return false;
                    }
                    // The menu is closed before any validation, so it stays closed even when
                    // creation fails further on.
                    mnu.Hide();
                    // A one-character item is taken as a drive letter. For example, "C" becomes
                    // "C:" and the name "New" then gives "C:\New", while a longer item such as
                    // "C:\Data" gives "C:\Data\New".
                    if ((SelItem.ToString().Length == 1))
                    {
                        sPath = SelItem.ToString() + ":";
                    }
                    else
                    {
                        sPath = SelItem.ToString();
                    }

                    sFolderPath = sPath + "\\";

                    sPath = sPath + "\\" + sFolderName.Trim();
                    // The key filter only sees the character being typed, so the whole trimmed
                    // name is checked once more before use.
                    char[] invalidFileNameChars = "\\/:*?\"<>|".ToCharArray();

                    if (sFolderName.Trim().IndexOfAny(invalidFileNameChars) >= 0)
                    {
                        MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FOLDERNAMECHAR"), "", MessageBoxFormButtons.OK);
                        return false;
                    }

                    // Folders can be created only under a non-file item. A selected file returns
                    // false without a message.
                    if (!(SelItem.IsFile))
                    {
                        if (Directory.Exists(sPath))
                        {
                            MessageBoxForm.Show(Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_FOLDERCANTCREATE"), sPath), "", MessageBoxFormButtons.OK);
                            return false;
                        }
                        else
                        {
                            GlobalOperation obj = new GlobalOperation();
                            GarviNix.Utility.Util obj_s = new GarviNix.Utility.Util(obj.sAppPath,obj.sEXEPath);
                            // The write check runs on the new path. On failure the message shows
                            // the parent folder, sFolderPath, with its trailing backslash.
                            if (!obj_s.ChkforWriteAccess_Folder(sPath))
                            {
                                MessageBoxForm.Show(Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), sFolderPath), "", MessageBoxFormButtons.OK);
                                return false;
                            }
                            DirectoryInfo dirInfo;
                            dirInfo = Directory.CreateDirectory(sPath);
                            return true;
                        }
                    }                    
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            catch (Exception e1)
            {
                Write_Trace("Error in CreateDirectory: " + e1.Message);
                return false;
            }
        }

        private void mnu_CreateDir_MouseHover(object sender, EventArgs e)
        {
            try
            {
                // Every hover over the menu item clears the folder-name box, including any text
                // typed earlier.
                mnu_txtBoxCreateDir.Text = "";
            }
            catch
            {
            }
        }

        private void pic_BWHelp_Click(object sender, EventArgs e)
        {
            // The tooltip is assigned on click, so it appears on the next hover over pic_BWHelp.
            toolTips.SetToolTip(pic_BWHelp, GarviNix.AppResource.ToolTips.GetLocalizationString("TT_REGULATEBANDWIDTH"));
        }

        /// <summary>
        /// Shows the auto-pause help icon only when auto-pause is on and at least one of the stored
        /// backup or pause bandwidths is 90 or lower. The values are read from the INI file under
        /// obj.sLogPath, not from sliderBandwidth.Value.
        /// </summary>
        private void sliderBandwidth_ValueChanged(object sender, EventArgs e)
        {
            GlobalOperation obj = new GlobalOperation();
            GarviNix.Utility.Util obj_s = new GarviNix.Utility.Util(obj.sAppPath,obj.sEXEPath);
            string sAutoPauseStatus = "";
            string sBW_Backup = ""; ;
            string sBW_Pause = "";
            try
            {
                obj_s.ReadUserProfile(obj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", ref sAutoPauseStatus);
                // This comparison does not trim, so only the exact string "1" turns auto-pause on
                // here.
                if (sAutoPauseStatus == "1")
                {
                    obj_s.ReadUserProfile(obj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTH", ref sBW_Backup);
                    obj_s.ReadUserProfile(obj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref sBW_Pause);
                    Int16 isliderBackupValue = Int16.Parse(Util.ConvertToType("int16", sBW_Backup));
                    int isliderPauseValue = Int16.Parse(Util.ConvertToType("int16", sBW_Pause));
                    // Both values must exceed 90 to hide the icon. For example, 95 and 91 hide it,
                    // but 95 and 90 show it. If parsing throws, the icon keeps its current state
                    // and the error is traced.
                    if (isliderBackupValue > 90 && isliderPauseValue > 90)
                    {
                        pic_AutoPauseHelp.Hide();
                    }
                    else
                    {
                        pic_AutoPauseHelp.Show();
                    }
                }
                else
                {
                    pic_AutoPauseHelp.Hide();
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in Mani_UI sliderBandwidth_ValueChanged: " + ex.Message);
            }
        }

        private void pic_AutoPauseHelp_Click(object sender, EventArgs e)
        {
            toolTips.SetToolTip(pic_AutoPauseHelp, GarviNix.AppResource.ToolTips.GetLocalizationString("TT_AUTOPAUSE"));
        }

        /// <summary>
        /// Toggles the inline editor for the computer name. It does nothing when no one is logged
        /// in or a manual backup is running. When this user's scheduled backup is running
        /// (CheckSchBkpStatus() == 1), it shows a balloon message instead. Exceptions are dropped.
        /// </summary>
        private void pictEditMPC_Click(object sender, EventArgs e)
        {
            GlobalOperation obj = new GlobalOperation();
            GarviNix.Utility.Util obj_G = new GarviNix.Utility.Util(obj.sAppPath,obj.sEXEPath);
            string macName = string.Empty;
            try
            {
                bool isSchBkpRunning = false;
                if (!Client.Utility.UserDetails.GetUserDetailsObj().bLogedin)
                    return;
                if (bBackupIsRunning == true)
                    return;
                if (CheckSchBkpStatus() == 1 && schControl.IsSchForCurrentUser(obj.sUsername))
                {
                    isSchBkpRunning = true;
                }
                if (isSchBkpRunning)
                {
                    string sMsg = "You cannot edit the backup \nlocation as the backup \noperation is in progress. \nTry later.";
                    toolTipBalloon.RemoveAll();
                    toolTipBalloon.Show(sMsg, pictEditMPC, (pictEditMPC.Width / 2) - 20, -pictEditMPC.Height - 50);
                       
                    return;
                }
                // A second click while the box is visible hides it and clears the balloon. Nothing
                // is written here, because saving happens in textBox_MPC_Leave.
                if (textBox_MPC.Visible == true)
                {
                    textBox_MPC.Hide();
                    toolTipBalloon.RemoveAll();
                    return;
                }
                macName = obj_G.GetCompName(obj.sUsername);
                // The box is placed after the width of the MSG_APPCONFIGURED prefix at 12 px, so
                // it lies over the name part of lbl_MPC. For example, a prefix measuring 150 px
                // puts it at lbl_MPC.Left + 145.
                Size sz = TextRenderer.MeasureText(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_APPCONFIGURED"), new Font(Client.Program.strFontName, 12, FontStyle.Regular, GraphicsUnit.Pixel));
                textBox_MPC.Top = lbl_MPC.Top - 2;
                textBox_MPC.Left = lbl_MPC.Left + sz.Width - 5;

                sz = TextRenderer.MeasureText(macName, new Font(Client.Program.strFontName, 12, FontStyle.Regular, GraphicsUnit.Pixel));
                // The box width is fitted to the current name at the same font, 2 px narrower than
                // the measured text.
                textBox_MPC.Width = sz.Width - 2;
                pictEditMPC.Left = lbl_MPC.Right + 1;
                textBox_MPC.Text = macName;
                textBox_MPC.Show();
                textBox_MPC.Focus();
                toolTipBalloon.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("TT_CHANGEFOLDERNAME"), textBox_MPC, textBox_MPC.Width / 2, -textBox_MPC.Height - 10);
            }
            catch { }
        }

        private void pictEditMPC_MouseDown(object sender, MouseEventArgs e)
        {
            pictEditMPC.Image = Backup.Properties.Resources.ide_mpc_edit_clk;
        }

        private void pictEditMPC_MouseHover(object sender, EventArgs e)
        {
            pictEditMPC.Image = Backup.Properties.Resources.ide_mpc_edit_ovr;
        }

        private void pictEditMPC_MouseLeave(object sender, EventArgs e)
        {
            pictEditMPC.Image = Backup.Properties.Resources.ide_mpc_edit_nor;
        }

        private void pictEditMPC_MouseUp(object sender, MouseEventArgs e)
        {
            pictEditMPC.Image = Backup.Properties.Resources.ide_mpc_edit_nor;
        }

        private void textBox_MPC_KeyDown(object sender, KeyEventArgs e)
        {
            // Once the text reaches 40 characters, only Delete, Back, Home, End and Shift get
            // through. Every other key, including letters and arrows, is suppressed.
            if (textBox_MPC.Text.Length >= 40)
            {
                if (e.KeyCode != Keys.Delete && e.KeyCode != Keys.Back && e.KeyCode != Keys.Home && e.KeyCode != Keys.End && e.KeyCode != Keys.Shift)
                {
                    e.Handled = true;
                    e.SuppressKeyPress = true;
                }
            }
        }

        private void textBox_MPC_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only letters, digits, control characters such as Backspace, '_' and '-' are
            // accepted. Each key press also removes the balloon tip.
            e.Handled = !(Char.IsLetterOrDigit(e.KeyChar) || Char.IsControl(e.KeyChar) || e.KeyChar == '_' || e.KeyChar == '-');
            toolTipBalloon.RemoveAll();
        }

        private void textBox_MPC_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter ends editing through HideMPCTextBox, and the value is saved when the box loses
            // focus.
            if (e.KeyCode == Keys.Return)
            {
                HideMPCTextBox();
            }
        }

        private void textBox_MPC_Click(object sender, EventArgs e)
        {
            toolTipBalloon.RemoveAll();
        }

        /// <summary>
        /// Saves the edited name when focus leaves the box. The text is trimmed and upper-cased, so
        /// " office-pc " becomes "OFFICE-PC", and an empty result falls back to the upper-cased
        /// machine name.
        /// </summary>
        private void textBox_MPC_Leave(object sender, EventArgs e)
        {
            try
            {
                GlobalOperation obj = new GlobalOperation();
                GarviNix.Utility.Util obj_G = new GarviNix.Utility.Util(obj.sAppPath,obj.sEXEPath);
                string sMPC = textBox_MPC.Text.Trim().ToUpper();
                if (sMPC == "")
                    sMPC = Environment.MachineName.ToUpper();
                // The name goes into IBMPC.txt in the per-user folder under sAppPath and IBCOMMON,
                // written with UTF-16 (Encoding.Unicode). A write failure is swallowed, and the
                // balloon then stays visible.
                obj_G.WriteFile(obj.sAppPath + IBCOMMON + "\\" + obj.sUsername + "\\", "IBMPC.txt", sMPC, System.Text.Encoding.Unicode);
                toolTipBalloon.Hide(textBox_MPC);
            }
            catch { }
        }
        #endregion
    }
}
