/*
 * Saves the pending values of the settings control panel and the exclude lists. SaveSettings runs
 * the whole sequence: it writes the staged INI dictionaries and control values to INI and text
 * files, pushes the machine nickname locally and over TCP, and updates the auto-complete lists. It
 * then saves the exclude lists only when they differ from the snapshot dictionaries, and notifies
 * the main window and background services. SaveExcludes, IsExcludeListChanged and
 * PrepareVerifySelectionValue serve that sequence, and UpdateMPCinServer runs on a worker thread.
 * The value-changed handlers clamp their inputs and stage them through AddToBriveDorServerIniDict,
 * while the browse handlers fill the temp-path box and the full-path exclude list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.IO;
using UserControls.Utility;
using UserControls.Controls;
using GarviNix.Utility;
using GarviNix.Processes;
using Client.Forms;
using Client.Utility;
using Client;
using AdvanceBackup;
using AdvanceBackup.BackupConfiguration;
using System.Linq;
using GarviNix;
using UserControls.Custom;
using System.Threading;
using Brivedor.Utility;
using GarviNix.TCP;
using UserControls.Tab;

namespace UserControls
{
    public partial class Settings : UserControl
    {
        #region SaveSettings()

        /// <summary>
        /// Saves all the settings in the control panel 
        /// </summary>
        /// <remarks>In this function we have used mainly three dictionaries..</remarks>
        /// <returns>True or False based on Save settings status</returns>        
        public bool SaveSettings()
        {
            // One try covers the whole save, so any exception is traced and false is returned.
            // Files and INI keys written before the failure stay written.
            try
            {
                // Captured before the save loops overwrite BriveDorSettingsInitValues, so it still
                // holds the nickname from before this save. It is compared later to decide on the
                // dedup server update and the isNickupdated flag.
                string oldMpcname = BriveDorSettingsInitValues["MPCNAME"];

                // Decides at the end whether a ThrottleCPUUsageCommand is sent.
                bool bIsCPUChanged = false;
                // This must run before the loops below. They copy pending values into
                // BriveDorSettingsInitValues, and after that the two would always match.
                if (BriveDorIniValues.ContainsKey("CPUTHROTTLE") && BriveDorIniValues["CPUTHROTTLE"] != BriveDorSettingsInitValues["CPUTHROTTLE"])
                {
                    bIsCPUChanged = true;
                }
                /****Writing to other settings values****/
                foreach (KeyValuePair<string, string> pair in BriveDorIniValues)
                {
                    // Each staged pair goes to the ELMERAIDRIVE section of the common INI. The
                    // init-values snapshot is updated only for keys it already holds, so a staged
                    // key it does not track is written to disk but never added to it.
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, pair.Key, pair.Value);

                    if (BriveDorSettingsInitValues.ContainsKey(pair.Key))
                        BriveDorSettingsInitValues[pair.Key] = pair.Value;
                }

                /*Writing remaining values from the Server ini file*/
                foreach (KeyValuePair<string, string> pair in BriveDorServerIniValues)
                {
                    // Same pattern as the loop above, but the target is the server INI in the
                    // per-user folder named by g_strUserName.
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, pair.Key, pair.Value);

                    if (BriveDorSettingsInitValues.ContainsKey(pair.Key))
                        BriveDorSettingsInitValues[pair.Key] = pair.Value;
                }

                string strUserName = string.Empty;
                // This user name comes from the INI, not from g_strUserName. It names the folder
                // for the temp-path file and is passed to the dedup, backup-running and
                // remote-settings calls further down.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);

                /* Temporary work directory */
                objUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + "\\" + strUserName + "\\", OPENFILEPATH, Util.StripNull(txtVSStemppath.Text, false), Encoding.Unicode);
                // The snapshot keeps the raw text, while the file gets the StripNull result.
                BriveDorSettingsInitValues["OPENFILEPATH"] = txtVSStemppath.Text;

                /*Multiple Machine names*/
                string sCompName = this.txtMPCName.Text.Trim(new char[]
                {
                    '/'
                }).Trim().ToUpper();

                // Example: "/pc1/" trims to "pc1" and becomes "PC1". A blank box falls back to the
                // upper-cased machine name.
                if (string.IsNullOrWhiteSpace(sCompName))
                {
                    sCompName = Environment.MachineName.ToUpper();
                }

                // When editable, the name is pushed to the system and to the service over TCP.
                // Otherwise the text is only written to the BACKUP_LOCATION file.
                if (this.IsMPCEditable)
                {
                  // Compares the last saved text with the trimmed text, not with the upper-cased
                  // sCompName. A change in letter case alone, such as "PC1" to "pc1", therefore
                  // counts as a rename and resets the counts.
                  if (!this.BriveDorSettingsInitValues["MPCNAME"].Equals(this.txtMPCName.Text.Trim()))
                    {
                        objUtil.Write_SystemBkpRestrTrace("SaveSettings: Reset the Registry flags for EMB Incremental backup:" + g_strUserName, Util.Operation.Undefined);
                        {
                            // Both counts are set to 0, once with the second argument true and
                            // once with it false. The trace above names them as incremental backup
                            // flags.
                            GarviNix.BackupRestore.EntireMachineBackup.Instance.SetBackupCount(g_strUserName, true, 0, false);
                            GarviNix.BackupRestore.EntireMachineBackup.Instance.SetBackupCount(g_strUserName, false, 0, false);
                        }
                    }
                    // The system and the server get the slash-trimmed, upper-cased name, but the
                    // snapshot stores the trimmed text. Later comparisons therefore run against
                    // the text form.
                    objUtil.SetCompName(g_strUserName, sCompName, false);
                    TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.UpdateNickName(g_strUserName, sCompName, string.Empty));
                    BriveDorSettingsInitValues["MPCNAME"] = txtMPCName.Text.Trim();                    
                }
                else
                {
                    /*Just update the temp file to reflect the effect*/
                    objUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", BACKUP_LOCATION, this.txtMPCName.Text, Encoding.Unicode);
                    // This branch writes the untrimmed text to the file and stores the trimmed
                    // text in the snapshot.
                    BriveDorSettingsInitValues["MPCNAME"] = txtMPCName.Text.Trim();
                }

                /* Multi Profile Switch Checkbox */
                this.BriveDorSettingsInitValues["MultiProfile"] = (this.chkMultiProfile.Checked ? "1" : "0");

                // A checked box passes false as the last argument and an unchecked box passes
                // true.
                if (this.chkMultiProfile.Checked)
                {
                    objUtil.SetRestLdbIniUploadListing("SingleProfile", Util.StripSpecialChars(Util.GetCurrentProfilename()), false);
                }
                else
                {
                    objUtil.SetRestLdbIniUploadListing("SingleProfile", Util.StripSpecialChars(Util.GetCurrentProfilename()), true);
                }

                //Saves the Map Drive details
                SaveMapDriveDetails();

                /* Sync Bandwidth settings for backup version */
                if (IDRIVEAPPLICATION == 1 && !bLockSyncWrite)
                {
                    // The flag is raised before WriteSyncBandwidth and lowered after it, so a
                    // nested save does not enter this block again.
                    bLockSyncWrite = true;

                    /* Calling the function to save sync bandwidth setting */
                    WriteSyncBandwidth();

                    /* To avoid resaving of sync bandwidth setting*/
                    bLockSyncWrite = false;
                }

                strUserName = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);

                /*Autopause usages to BRIVEDOR.INI File*/
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOPAUSECHECK", (chkbandwidth.Checked ? "1" : "0"));

                // The same bandwidth slider lands under different keys depending on the checkbox.
                // When checked, it is written as BANDWIDTHPAUSE in the AUTOPAUSE section together
                // with PCNOTINUSE. When unchecked, only BANDWIDTH is written in the main section.
                if (chkbandwidth.Checked)
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", string.Format("{0}", Sliderpause.Value));
                    BriveDorSettingsInitValues["PCNOTINUSE"] = Sliderpause.Value.ToString();

                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", string.Format("{0}", sliderBandwidth.Value));
                    BriveDorSettingsInitValues["BANDWIDTHPAUSE"] = sliderBandwidth.Value.ToString();
                }
                else
                {
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", string.Format("{0}", sliderBandwidth.Value));
                    BriveDorSettingsInitValues["BANDWIDTH"] = sliderBandwidth.Value.ToString();
                }

                #region Saving of MPC Names to autocomplete ini

                // This block has its own empty catch, so a failure in the auto-complete lists does
                // not stop the rest of the save.
                try
                {
                    string MPCNames = string.Empty;
                    objUtil.ReadFromIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MPCNames",ref MPCNames);
                    // Example: the INI holds "A,B" and the box holds "C", so "A,B,C" is written.
                    // If the INI is empty, ",C" is trimmed to "C". The Contains check is
                    // case-sensitive and uses the untrimmed box text.
                    List<string> lstMPCNames = new List<string>(MPCNames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));

                    if (!lstMPCNames.Contains(txtMPCName.Text))
                    {
                        MPCNames += "," + txtMPCName.Text;
                        objUtil.WriteIntoIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MPCNames", MPCNames.Trim(new char[] { ',' }));
                    }
                    txtMPCName.Invalidate();

                    // The suggestion list is rebuilt from the in-memory string, which already
                    // includes any name appended above.
                    if (!string.IsNullOrEmpty(MPCNames.Trim(new char[] { ',' })))
                    {
                        string[] strArr = MPCNames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                        AutoCompleteStringCollection MPCCollection = new AutoCompleteStringCollection();
                        MPCCollection.AddRange(strArr);
                        txtMPCName.AutoCompleteCustomSource = MPCCollection;
                    }

                    lstMPCNames.Clear();

                    MPCNames = string.Empty;
                    objUtil.ReadFromIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MapUserName",ref MPCNames);
                    lstMPCNames = new List<string>(MPCNames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));

                    // Same steps for the map user name, reusing the MPCNames variable and the
                    // list.
                    if (!lstMPCNames.Contains(txtMapUsername.Text))
                    {
                        MPCNames += "," + txtMapUsername.Text;
                        objUtil.WriteIntoIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MapUserName", MPCNames.Trim(new char[] { ',' }));
                    }
                    txtMapUsername.Invalidate();

                    if (!string.IsNullOrEmpty(MPCNames.Trim(new char[] { ',' })))
                    {
                        string[] strArr = MPCNames.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                        AutoCompleteStringCollection MPCCollection = new AutoCompleteStringCollection();
                        MPCCollection.AddRange(strArr);
                        txtMapUsername.AutoCompleteCustomSource = MPCCollection;
                    }

                    lstMPCNames.Clear();
                }
                catch (Exception)
                {
                }

                #endregion

                //resetting the bool to say no changes made now
                bsettingschanged = false;

                // Runs only on a dedup server when the nickname really changed against the
                // snapshot taken at entry. The local DB XML is updated here, and the server update
                // runs on its own thread.
                if (UtilDedup.Instance.IsDedupServer && oldMpcname != BriveDorSettingsInitValues["MPCNAME"])
                {
                    string sServerRootPath = objUtil.GetPortablePath(objUtil.APPDATA_PATH) + strUserName + "\\"; ;                    
                    objUtil.UpdateMPCNameInLocalDBXML(objUtil.GetDeviceInfo(strUserName).ServerRoot, sServerRootPath, strUserName, BriveDorSettingsInitValues["MPCNAME"]);

                    // The lambda captures strUserName only. UpdateMPCinServer reads MPCNAME from
                    // the snapshot at the moment it runs.
                    Thread tUpdateMpcInServer = new Thread(() => {
                        UpdateMPCinServer(strUserName);
                    });
                    tUpdateMpcInServer.Start();
                }

                // Computed before SaveExcludes runs, because saving changes the comparison.
                // SaveExcludes checks the lists again itself.
                bool excludeChanged = IsExcludeListChanged();
                bool proceedWithSettings = true;
                bool isBackupRunning = GarviNix.Utility.Util.IsBackupRunning(strUserName);
                bool isDedupServer = UtilDedup.Instance.IsDedupServerUser(strUserName);
                GlobalOperation objGlobalOp = new GlobalOperation();
                string sBackupType = string.Empty;

                if (excludeChanged && isDedupServer)
                {
                    // The prompt appears only when the running backup is this profile's default
                    // set, named "Default BackupSet_" plus the stripped profile name, and its
                    // BACKUPTYPE is ONLINE_INT or ONLINE_SCH.
                    if (isBackupRunning && (Main_UI.CurrentProgressForBkpsetName == ("Default BackupSet_" + GarviNix.Utility.Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename))))
                    {
                        // Reads through a new GlobalOperation instance's path and user name, not
                        // through GlobalOp.
                        objUtil.ReadUserProfile(objGlobalOp.sAppPath + IBCOMMON + "\\" + objGlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "BACKUPTYPE", ref sBackupType);

                        if (sBackupType == "ONLINE_INT" || sBackupType == "ONLINE_SCH")
                        {
                            //The settings were updated and notified to the user as backup is in progress
                            if (DialogResult.No == MessageBoxForm.Show("Backup is in Progress. Click on 'Yes' if you wish to restart the ongoing backup and Save Settings. Click 'No' otherwise.", MessageBoxFormButtons.YesNo))
                            {
                                // Declining skips only the exclude save and its notifications.
                                // Everything written above stays saved, and the remote-settings
                                // and CPU messages below are still sent.
                                proceedWithSettings = false;
                                //Restore the exclude list values back in case user decides not to restart the backup
                                LoadExcludeData();
                            }
                        }
                    }
                }

                if (proceedWithSettings)
                {
                    SaveExcludes();
                    // The main window is found by name among the open forms.
                    Main_UI oMainui = (Main_UI)Application.OpenForms["Main_UI"];
                    oMainui.DisplaySaveChangesPopup(true);
                    oMainui.ShowHideRestoreLoc();
                    // After the exclude files are written, the service is told to restore excludes
                    // and the in-memory excluded-item lists are refreshed.
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.TCPCommand(GarviNix.TCP.Commands.RestoreExcludes, string.Empty));
                    GarviNix.MFTEnumeration.ExcludedItems.Instance.RefreshExcludedItemsLists();

                    if (excludeChanged && isDedupServer)
                    {
                        objUtil.Write_Trace("[ExcludeListChange:1 - Raising ExcludeListChanged event");
                        // The event gets the backup-running state as it was measured before the
                        // prompt.
                        ExcludeListChanged.Invoke(isBackupRunning);
                    }
                }

                // True only if the saved nickname differs from the value captured at entry.
                bool isNickupdated = (oldMpcname != BriveDorSettingsInitValues["MPCNAME"]);                
                // Sent on every pass that reaches this point, including when the user declined the
                // restart.
                TCPClientWrapper.Instance.SendMessage(new RemoteManageSettingsCommand(strUserName, Util.GetCurrentProfilename(), string.Empty, string.Empty, PrepareVerifySelectionValue(), isNickupdated));
                
                if (bIsCPUChanged)
                {
                    // Sends the current trackbar position, not the value staged in the INI
                    // dictionary.
                    TCPClientWrapper.Instance.SendMessage(new ThrottleCPUUsageCommand(trackBarCPUThrottle.Value));
                    objUtil.Write_Trace("Started Throttling CPU...");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace(objUtil.FormatExceptionData(ex));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Runs on a worker thread. NickNameUpdated is raised only when UpdateMPCName returns true,
        /// with null sender and args and on that thread, so handlers that touch controls must
        /// marshal to the UI thread.
        /// </summary>
        private void UpdateMPCinServer(string strUserName)
        {
            GarviNix.BackupRestore.BucketCreationError error;
            // Environment.UserName is the operating-system account, which is not the same as the
            // strUserName argument.
            GarviNix.BackupRestore.BucketManagement oBucket = new GarviNix.BackupRestore.BucketManagement(Environment.UserName);
            bool bRet = oBucket.UpdateMPCName(strUserName, BriveDorSettingsInitValues["MPCNAME"], out error);

            if (bRet && NickNameUpdated != null)
            {
                NickNameUpdated(null, null);
            }
        }

        #endregion

        #region SaveExcludes()

        /// <summary>
        /// Saves the excludes( full path, Partial path, Explore)
        /// </summary>
        /// <returns>True or False based on save status</returns>
        private bool SaveExcludes()
        {
            // When nothing changed, nothing is written and true is returned.
            if (IsExcludeListChanged())
            {
                try
                {
                    // Both files are deleted and then rebuilt from scratch by appending one line
                    // per item.
                    Util.Delete(false, GlobalOp.sLogPath + IBCOMMON + "\\" + "ExcludeFileFullpath.txt");
                    Util.Delete(false, GlobalOp.sLogPath + IBCOMMON + "\\" + "ExcludeOption.txt");

                    foreach (ListViewItem item in lvwExclFullPath.Items)
                    {
                        // Image index 0 goes to the file list and index 1 to the option list. When
                        // IDRIVEAPPLICATION is 4, any non-zero index goes to the option list. The
                        // check state is appended with no separator, so a checked "C:\a.txt" is
                        // written as "C:\a.txt1".
                        if (item.ImageIndex == 0)
                        {
                            if (item.Checked)
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeFileFullpath.txt", item.Text + "1" + Environment.NewLine, Encoding.Unicode);
                            else
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeFileFullpath.txt", item.Text + "0" + Environment.NewLine, Encoding.Unicode);
                        }
                        else if (item.ImageIndex == 1 || IDRIVEAPPLICATION == 4)
                        {
                            if (item.Checked)
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeOption.txt", item.Text + "1" + Environment.NewLine, Encoding.Unicode);
                            else
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeOption.txt", item.Text + "0" + Environment.NewLine, Encoding.Unicode);
                        }
                    }

                    Util.Delete(false, GlobalOp.sLogPath + IBCOMMON + "\\" + "ExcludeWldFile.txt");
                    Util.Delete(false, GlobalOp.sLogPath + IBCOMMON + "\\" + "ExcludeWldFld.txt");

                    // Partial-path lines end with "\r" only, unlike the Environment.NewLine used
                    // for full paths.
                    foreach (ListViewItem item in lvwExclPartPath.Items)
                    {
                        if (item.ImageIndex == 0)
                        {
                            if (item.Checked)
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeWldFile.txt", item.Text + "1" + "\r", Encoding.Unicode);
                            else
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeWldFile.txt", item.Text + "0" + "\r", Encoding.Unicode);
                        }
                        else if (item.ImageIndex == 1 || IDRIVEAPPLICATION == 4)
                        {
                            if (item.Checked)
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeWldFld.txt", item.Text + "1" + "\r", Encoding.Unicode);
                            else
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeWldFld.txt", item.Text + "0" + "\r", Encoding.Unicode);
                        }
                    }

                    // After writing, the lists are reloaded and the service is sent a settings
                    // command with an empty verify value and false.
                    ReloadExcludeItems();
                    GarviNix.TCP.TCPClientWrapper.Instance.SendMessage(new GarviNix.TCP.RemoteManageSettingsCommand(GlobalOp.sUsername, GarviNix.Utility.Util.GetCurrentProfilename(), string.Empty, string.Empty, string.Empty, false));
                }
                catch (Exception exp)
                {
                    objUtil.Write_Trace("Error in Settings.SaveExcludes: " + exp.Message);
                    return false;
                }
            }
            return true;
        }

        #endregion SaveExcludes()

        /// <summary>
        /// Builds the verify interval string. Days: 3 days at 14:05 gives "03:14:05". Hours: 6
        /// gives "00:6:00", with no padding. Minutes: 30 gives "00:00:30". Any other item gives an
        /// empty string, and an exception, such as no selected item, gives "1:00:00".
        /// </summary>
        private string PrepareVerifySelectionValue()
        {
            StringBuilder verifyString = new StringBuilder();

            try
            {
                if (ComboVerifySelection.SelectedItem.ToString().Equals("Days"))
                {
                    verifyString.Append(Convert.ToString(UpDownVerifySelection.Value).PadLeft(2, '0'));
                    verifyString.Append(":");
                    verifyString.Append(DTPickerVerifySelection.Value.Hour.ToString().PadLeft(2, '0'));
                    verifyString.Append(":");
                    verifyString.Append(DTPickerVerifySelection.Value.Minute.ToString().PadLeft(2, '0'));
                }
                else if (ComboVerifySelection.SelectedItem.ToString().Equals("Hours"))
                {
                    verifyString.Append("00:");
                    verifyString.Append(Convert.ToString(UpDownVerifySelection.Value));
                    verifyString.Append(":");
                    verifyString.Append("00");
                }
                else if (ComboVerifySelection.SelectedItem.ToString().Equals("Minutes"))
                {
                    verifyString.Append("00:");
                    verifyString.Append("00:");
                    verifyString.Append(Convert.ToString(UpDownVerifySelection.Value));
                }
            }
            catch (Exception)
            {
                verifyString.Clear();
                verifyString.Append("1:00:00");
            }

            return verifyString.ToString();
        }

        #region SaveRSyncEncKey()

        /// <summary>
        /// Saves the Rsync encryption key
        /// </summary>
        /// <returns>True or False based on save status</returns>
        private bool SaveRSyncEncKey()
        {
            // The user name from the INI picks the per-user folder that holds the key file.
            try
            {
                string strUserName = "";
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref strUserName);

                if (ValidateEncKey())
                {
                    // The trimmed key is encrypted with Util.EncryptPwd and written to
                    // "ibwtemptxt". Both key boxes are then disabled.
                    objUtil.WriteFile(GlobalOp.sAppPath + IBCOMMON + "\\" + strUserName + "\\", "ibwtemptxt", Util.EncryptPwd(txtEncKey.Text.Trim()), Encoding.Unicode);
                    /* Disabling Control so that the password is not changed later*/
                    txtEncKey.Enabled = false;
                    txtChfEncKey.Enabled = false;
                    return true;
                }
                else
                    return false;
            }
            catch (Exception)
            {
                // Any exception returns false without showing a message.
                return false;
            }
        }

        #endregion

        #region ValidateEncKey()

        /// <summary>
        /// Checks whether the Encryption key is valid or not
        /// </summary>
        /// <returns>True or False based on whether Encryption key is valid or not</returns>
        private bool ValidateEncKey()
        {
            // The checks run in order and stop at the first failure, which shows a localized
            // message and focuses the key box. The key must be 4 to 255 characters, must match the
            // confirm box exactly (case-sensitive) and must contain no space. For example, "abc"
            // fails the length check.
            try
            {
                if (txtEncKey.Text == "")
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENTERENCRYPTIONKEY"), "", MessageBoxFormButtons.Ok);
                    txtEncKey.Focus();
                    return false;
                }
                if (txtEncKey.Text.Length < 4)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAIN4ORMORE"), "", MessageBoxFormButtons.Ok);
                    txtEncKey.Focus();
                    return false;
                }
                if (txtEncKey.Text.Length > 255)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAINUPTO255"), "", MessageBoxFormButtons.Ok);
                    txtEncKey.Focus();
                    return false;
                }
                if (txtEncKey.Text != txtChfEncKey.Text)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTKEYSAME"), "", MessageBoxFormButtons.Ok);
                    txtEncKey.Focus();
                    return false;
                }
                if (txtEncKey.Text.Contains(" "))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCRYPTIONKEYCONTAINSPACE"), "", MessageBoxFormButtons.Ok);
                    txtEncKey.Focus();
                    return false;
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion

        #region ShowTempFolderBrowser()

        /// <summary>
        /// Shows a Browse dialog for the temporary folder
        /// </summary>
        private void ShowTempFolderBrowser()
        {
            // A chosen folder must be on a fixed drive and be writable. If it is not, a message is
            // shown and the dialog reopens. Cancel ends without any change, and only an accepted
            // folder reaches the text box.
            try
            {
                LocalFolderBrowseDialog FolderDailog = new LocalFolderBrowseDialog();
                FolderDailog.Caption = LocalizationUtility.GetLocalizedMessage("MSG_SEL_OPENFLBKP");
                string strErrorMsg = string.Empty;
                if (FolderDailog.ShowDialog() == DialogResult.OK)
                {
                    string strRoot = Path.GetPathRoot(FolderDailog.SelectedFolder);

                    if (!string.IsNullOrEmpty(strRoot))
                    {

                        strErrorMsg = string.Empty;

                        var oDriveInfo = new DriveInfo(strRoot);
                        // For root "D:\", the message shows "D:".
                        if (oDriveInfo.DriveType != DriveType.Fixed)
                            strErrorMsg = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_OPENFILE_TEMPPATH"), strRoot.TrimEnd(new char[] { '\\' }));
                        else if (!objUtil.ChkforWriteAccess_FolderPath(FolderDailog.SelectedFolder))
                            strErrorMsg = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_PERMISSONDENIED"), FolderDailog.SelectedFolder);

                        if (!string.IsNullOrEmpty(strErrorMsg))
                        {
                            MessageBoxForm.Show(strErrorMsg);
                            // Each rejected choice nests a new call. This dialog is closed only
                            // after the inner call returns.
                            ShowTempFolderBrowser();
                        }
                        else
                        {
                            txtVSStemppath.Text = FolderDailog.SelectedFolder;
                        }
                    }
                }
                FolderDailog.Close();
            }
            catch
            {
            }
        }

        #endregion

        #region btnVSStemppath_Click

        /// <summary>
        /// Processes the click event on the button
        /// </summary>
        /// <param name="sender">Defines the sender</param>
        /// <param name="e">Defines the event data</param>
        private void btnVSStemppath_Click(object sender, EventArgs e)
        {
            try
            {
                ShowTempFolderBrowser();
            }
            catch
            {
            }
        }

        #endregion

        #region IsExcludeListChanged()

        /// <summary>
        /// Whether full path, partial path and explored items are changed or not
        /// </summary>
        /// <returns>True or False depending on if the excludes are changed</returns>
        private bool IsExcludeListChanged()
        {
            try
            {
                // Items are keyed by their text, so two items with the same text throw. The catch
                // then returns false, and the lists count as unchanged.
                Dictionary<string, bool> dictExpFile = lvwExclFullPath.Items.Cast<ListViewItem>().ToDictionary(item => item.Text, item => item.Checked);

                Dictionary<string, bool> dictPartialExcludeFile = lvwExclPartPath.Items.Cast<ListViewItem>().Where(item => item.ImageIndex == 0).ToDictionary(item => item.Text, item => item.Checked);
                Dictionary<string, bool> dictPartialExcludeFolder = lvwExclPartPath.Items.Cast<ListViewItem>().Where(item => item.ImageIndex == 1).ToDictionary(item => item.Text, item => item.Checked);

                // Except compares key and check state in both directions, so an added item, a
                // removed item or a toggled checkbox all count. Example: snapshot {A:true} against
                // current {A:false} is a change. Partial items with an image index other than 0 or
                // 1 are ignored.
                return (dictExpFile.Except(dictExcludeItems).Count() > 0 || dictExcludeItems.Except(dictExpFile).Count() > 0 ||
                       dictPartialExcludeFile.Except(dictPartialExcludeFileItems).Count() > 0 || dictPartialExcludeFileItems.Except(dictPartialExcludeFile).Count() > 0 ||
                       dictPartialExcludeFolder.Except(dictPartialExcludeFolderItems).Count() > 0 || dictPartialExcludeFolderItems.Except(dictPartialExcludeFolder).Count() > 0);
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region mnuExclInsertFullPathFile_Click()

        /// <summary>
        /// Inserts a fullpath file
        /// </summary>
        /// <param name="sender">const</param>
        /// <param name="e">const</param>
        private void mnuExclInsertFullPathFile_Click(object sender, EventArgs e)
        {
            try
            {
                bool isAlreadyExist;

                LocalFileBrowseDialog objfiledailog = new LocalFileBrowseDialog();
                objfiledailog.Caption = LocalizationUtility.GetLocalizedMessage("MSG_SELECT_EXCLUDE_FILES");
                // Several files can be picked, and network drives are offered in the browser.
                objfiledailog.IsMultiSelect = true;
                objfiledailog.IncludeNetworkDrive = true;  //because wind7 does not have option[default]
                if (objfiledailog.ShowDialog() == DialogResult.OK)
                {
                    foreach (string strFilePath in objfiledailog.FileNames)
                    {
                        // Paths of 3 characters or fewer, such as "C:\", are skipped.
                        if (strFilePath.Length > 3)
                        {
                            //My Computer should not be excluded for following
                            //- Path ending with Folder Path
                            //- User selected Local Disk or Network Drive or a folder in root
                            if (strFilePath.ToLowerInvariant().Trim() != "My Computer".ToLowerInvariant()  //Case 1
                                || strFilePath.Contains(":\\"))                                                  //Case 2 & 3
                            {
                                isAlreadyExist = false;
                                // A path already in the list is only re-checked, not added again.
                                foreach (ListViewItem objItem in lvwExclFullPath.Items)
                                {
                                    if (strFilePath == objItem.Text)
                                    {
                                        objItem.Checked = true;
                                        isAlreadyExist = true;
                                    }
                                }

                                lvwExclFullPath.SmallImageList = imageListFilesDir;
                                // New items are keyed by path. The image is 0 when the path is an
                                // existing file and 1 otherwise. The item just added is the last
                                // one, so that is the one checked.
                                if (!isAlreadyExist && !lvwExclFullPath.Items.ContainsKey(strFilePath))
                                {
                                    if (!lvwExclFullPath.Items.ContainsKey(strFilePath))
                                        lvwExclFullPath.Items.Add(strFilePath, strFilePath, File.Exists(strFilePath) ? 0 : 1);

                                    lvwExclFullPath.Items[lvwExclFullPath.Items.Count - 1].Checked = true;
                                }
                            }
                        }
                    }
                    lvwExclFullPath.EnsureVisible(lvwExclFullPath.Items.Count - 1);
                }
            }
            catch (Exception Ex)
            {
                objUtil.Write_Trace("Error in Settings.mnuExclInsertFullPathFile_Click: " + Ex.Message);
            }
        }

        #endregion

        #region UpDnFailPerc_ValueChanged

        /// <summary>
        /// Sets the Failure Percentage count value if the Value has been changed
        /// </summary>
        /// <param name="sender">Defines the sender</param>
        /// <param name="e">Defines the event data</param>
        private void UpDnFailPerc_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Values 1 to 10 are staged as they are. Above 10 the value is clamped to 10, and
                // 0 or below resets to 5. For example, 12 becomes 10 and 0 becomes 5.
                if (UpDnFailPerc.Value > 0 && UpDnFailPerc.Value <= 10)
                    AddToBriveDorServerIniDict("FailPercentValue", string.Format("{0}", UpDnFailPerc.Value));
                else
                {
                    if (UpDnFailPerc.Value > 10)
                    {
                        UpDnFailPerc.Value = 10;
                        AddToBriveDorServerIniDict("FailPercentValue", "10");
                    }
                    else
                    {
                        UpDnFailPerc.Value = 5;
                        AddToBriveDorServerIniDict("FailPercentValue", "5");
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        #region UpDnNotify_ValueChanged

        /// <summary>
        /// Sets the no of days in the BriveDor.ini to show notifcation if the value is changed
        /// </summary>
        /// <param name="sender">Defines the sender</param>
        /// <param name="e">Defines the event data</param>
        private void UpDnNotify_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Values 1 to 30 are staged as they are. Above 30 the value is clamped to 30, and
                // 0 or below resets to 2.
                if (this.UpDnNotify.Value > 0 && this.UpDnNotify.Value <= 30)
                    AddToBriveDorServerIniDict("NoofDays", string.Format("{0}", this.UpDnNotify.Value));
                else
                {
                    if (this.UpDnNotify.Value > 30)
                    {
                        this.UpDnNotify.Value = 30;
                        AddToBriveDorServerIniDict("NoofDays", "30");
                    }
                    else
                    {
                        this.UpDnNotify.Value = 2;
                        AddToBriveDorServerIniDict("NoofDays", "2");
                    }
                }
            }
            catch (Exception eMsg)
            {
                objUtil.Write_Trace("Error in Settings.UpDnNotify_ValueChanged: " + eMsg.Message);
            }
        }

        #endregion
    }
}
