/*
 * Manages the mapped network drive, exclusion, help tooltip, language, bandwidth and power
 * settings of the Settings control. LoadMapDriveDetails merges IDMappedDrives.txt with the live
 * network drives and the registry Network keys, parses each line as an XML item element, fills
 * arrMapDetails, arrMapInitDetails and cmbMapDriveList, then rewrites the file. After loading, an
 * entry's list index matches its combo item index, and the selection, checkbox and textbox
 * handlers edit the entry at cmbMapDriveList.SelectedIndex until SaveMapDriveDetails writes the
 * list back. Connection checks go out over TCP and are answered in Instance_MessageReceived.
 * Language handlers use isChangeLanguageLoading to ignore combo changes made by code, and the
 * bandwidth and power handlers record values through the INI dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using BackupLicenseMgnt;
using GarviNix;
using GarviNix.Localization;
using GarviNix.TCP;
using IC = GarviNix;
using GarviNix.Utility.UNC;
using Sync;
using UserControls.Utility;
using System.Globalization;

namespace UserControls
{
    public partial class Settings : UserControl
    {
          /// <summary>
          /// Builds the drive list in four stages: read IDMappedDrives.txt, append an item line for
          /// each current network drive not yet mentioned, append lines from the registry Network
          /// subkeys, then parse every line and keep only drives that are currently mapped. The
          /// surviving entries are written back, so the file ends up holding only live mappings,
          /// with passwords passed through EncryptPwd.
          /// </summary>
          private void LoadMapDriveDetails()
        {
            string sInputFile = string.Empty;
            string sAllMapDetails = string.Empty;
            string delPC = string.Empty;
            string strTempPC = string.Empty;
            MapDetails mapDetail = new MapDetails();
            UncUtil UncUtil = new UncUtil(GlobalOp.sLogPath, FILEPATHNAME);
           // Stays empty while new lines are generated, so every line added from DriveInfo or the
           // registry carries password="".
           string Password=string.Empty;
            try
            {
                    cmbMapDriveList.Items.Clear();
                    IC.Utility.Util util = new IC.Utility.Util(GlobalOp.sLogPath, FILEPATHNAME);
                    sInputFile = GlobalOp.sLogPath + IBCOMMON + "\\IDMappedDrives.txt";
                    if (File.Exists(sInputFile))
                    {
                        // Read_File fills sAllMapDetails through ref. When the file is absent the
                        // text stays empty and only live drives and registry entries are added.
                        objUtil.Read_File(GlobalOp.sLogPath + IBCOMMON + "\\", "IDMappedDrives.txt", ref sAllMapDetails);
                    }
                    DriveInfo[] dInfo = DriveInfo.GetDrives();
                    string strDrives = string.Empty;
                    List<string> driveLetter = new List<string>();
                    foreach (DriveInfo info in dInfo)
                    {
                        // Only network drives are collected. driveLetter keeps names in the
                        // DriveInfo form, for example "Z:\", and is used later to filter the
                        // parsed lines.
                        if (info.DriveType == DriveType.Network)
                        {
                            strDrives = strDrives + info.ToString() + "\n";
                            driveLetter.Add(info.Name);
                            // Substring(0, 2) turns "Z:\" into "Z:". The check is a plain
                            // substring search over the whole text, so any occurrence of "Z:"
                            // anywhere counts as already present.
                            if (sAllMapDetails == null || !sAllMapDetails.Contains(info.Name.Substring(0, 2)))
                            {
                                // New lines start with "\n" and set authunticate to 1. Both
                                // machine and username are taken from GetCurrentProfilename, and
                                // the UNC path comes from UncUtil for the two-character drive.
                                sAllMapDetails = sAllMapDetails + "\n" + "<item drive=\"" + info.Name.Substring(0, 2) + "\" unc=\"" + UncUtil.GetUNCPath(info.Name.Substring(0, 2)) + "\" authunticate=\"1\" machine=\"" + GarviNix.Utility.Util.GetCurrentProfilename() + "\" username=\"" + IC.Utility.Util.GetCurrentProfilename() + "\" password=\"" + Password + "\"/>";
                            }
                        }
                    }
                    List<string> subKeys = new List<string> { };
                    // Subkeys are read from HKEY_CURRENT_USER first. HKEY_LOCAL_MACHINE is read
                    // only when the user hive returns none.
                    IC.Utility.Util.ReadSubKeysFromRegistry("HKEY_CURRENT_USER", "Network", ref subKeys);
                    if (subKeys.Count <= 0)
                    {
                        IC.Utility.Util.ReadSubKeysFromRegistry("HKEY_LOCAL_MACHINE", "Network", ref subKeys);
                    }
                    string stre = "";

                    foreach (string key in subKeys)
                    {
                        // key[0] is the first character of the subkey name, for example 'Z' for
                        // key "Z". A key is skipped when that single character already appears
                        // anywhere in the collected text.
                        if (sAllMapDetails != null && sAllMapDetails.Contains(key[0].ToString()))
                            continue;
                        // RemotePath is looked up under HKEY_CURRENT_USER first and under
                        // HKEY_LOCAL_MACHINE only when the first lookup returns null.
                        object unc = IC.Utility.Util.ReadFromRegistry("HKEY_CURRENT_USER", "Network\\" + key[0], "RemotePath");
                        if (unc != null)
                        {
                            stre = unc.ToString();
                        }
                        else
                        {
                            unc = IC.Utility.Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Network\\" + key[0], "RemotePath");
                            if (unc != null)
                            {
                                 stre = unc.ToString();
                            }
                        }
                        if (!String.IsNullOrEmpty(stre))
                        {
                            // The drive attribute is built as the key's first character plus ":",
                            // so key "Z" yields drive="Z:", the same form used for DriveInfo
                            // lines.
                            sAllMapDetails = sAllMapDetails + "\n" + "<item drive=\"" + key[0] + ":" + "\" unc=\"" + stre + "\" authunticate=\"1\" machine=\"" +GarviNix.Utility.Util.GetCurrentProfilename()  + "\" username=\"" + IC.Utility.Util.GetCurrentProfilename() + "\" password=\"" + Password + "\"/>";
                        }
                    }

                    //Replace ampersand character
                    sAllMapDetails = sAllMapDetails.Replace("&", "&amp;");
                    // XmlReader rejects a bare "&" in attribute text, so the characters are
                    // escaped before the lines are parsed one by one below.
                    sAllMapDetails = sAllMapDetails.Replace("'", "&apos;");
                    char[] delim = { '\r', '\n' };

                    // Splitting on both '\r' and '\n' with empty entries removed handles the
                    // file's Environment.NewLine endings and the "\n" separators added above
                    // alike, giving one item element per array entry.
                    String[] arrPCDetails = sAllMapDetails.Split(delim, StringSplitOptions.RemoveEmptyEntries);
                    arrMapDetails.Clear();
                    // Both lists are cleared before being refilled with the same entries, so right
                    // after loading the working list and the initial snapshot match.
                    arrMapInitDetails.Clear();

                    foreach (String strPCs in arrPCDetails)
                    {
                        // Lines that do not contain "drive" are ignored.
                        if (strPCs.Contains("drive"))
                        {
                            XmlReader reader = XmlReader.Create(new StringReader(strPCs));
                            // Read moves onto the item element. The attributes are then taken by
                            // position: 0 drive, 1 unc, 2 authunticate, 4 username, 5 password,
                            // with 3 (machine) skipped. This depends on the attribute order
                            // produced by the writers in this file.
                            reader.Read();
                            mapDetail.driveletter = reader.GetAttribute(0);
                            // Appending "\\" turns "Z:" into "Z:\", the DriveInfo.Name form, so
                            // entries for drives that are not currently mapped network drives are
                            // dropped.
                            if (driveLetter.Contains(mapDetail.driveletter + "\\"))
                            {
                                mapDetail.sharepath = reader.GetAttribute(1);
                                // Convert.ToUInt16 throws on a non-numeric value. The outer catch
                                // then logs the error and the load stops, leaving the lists and
                                // combo partly filled.
                                mapDetail.authenticate = Convert.ToUInt16(reader.GetAttribute(2));
                                mapDetail.username = reader.GetAttribute(4);
                                Password = reader.GetAttribute(5);
                                 // The file holds passwords in EncryptPwd form, and the in-memory
                                 // entry holds the result of DecryptPwd.
                                 Password = GarviNix.Utility.Util.DecryptPwd(Password);
                                 mapDetail.Password = Password;
                                arrMapDetails.Add(mapDetail);
                                arrMapInitDetails.Add(mapDetail);
                                // The combo item is added in the same step as the list entry,
                                // which keeps combo index and list index aligned for all the
                                // handlers below.
                                cmbMapDriveList.Items.Add(mapDetail.driveletter);
                                reader.Close();
                                reader = null;
                                
                            }
                        }
                    }
                    // The combo, share name box and authentication checkbox are enabled only when
                    // at least one live mapping was found.
                    if (arrMapDetails.Count > 0)
                    {
                        cmbMapDriveList.Enabled = true;
                        txtShareName.Enabled = true;
                        chkAuthentication.Enabled = true;
                       
                        cmbMapDriveList.Text = arrMapDetails[0].driveletter;
                        string sMap = string.Empty;
                        foreach (MapDetails macdetails in arrMapDetails)
                        {
                            // Each line is rebuilt from the parsed entry. driveletter[0] + ":"
                            // turns "Z:" back into "Z:", the password is encrypted again, and
                            // machine is set to the current profile name.
                            sMap = sMap + "\n" + "<item drive=\"" + macdetails.driveletter[0] + ":" + "\" unc=\"" + macdetails.sharepath + "\" authunticate=\"" + macdetails.authenticate + "\" machine=\"" + IC.Utility.Util.GetCurrentProfilename() + "\" username=\"" +  macdetails.username  + "\" password=\"" + GarviNix.Utility.Util.EncryptPwd( macdetails.Password) + "\"/>";
                        }
                        if (!String.IsNullOrEmpty(sMap))
                        {
                            sInputFile = GlobalOp.sLogPath + IBCOMMON + "\\IDMappedDrives.txt";
                            // The old file is deleted first and the full text is written in one
                            // append. TrimStart drops the leading "\n" of the first line.
                            IC.Utility.Util.Delete(false, sInputFile);
                            objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "IDMappedDrives.txt", sMap.TrimStart(new char[] { '\n' }), Encoding.Unicode);
                        }

                    }                
            }
            catch (Exception ex)
            {
                // Any failure during the load is only traced, so the control keeps whatever state
                // it reached.
                objUtil.Write_Trace("Error in Settings.LoadMapDriveDetails: " + ex.Message);
            }
        }
          /// <summary>
          /// Shows the selected entry in the share, authentication and credential controls. The
          /// stored share path is first compared with the live UNC path. If the drive now points
          /// elsewhere, authentication is set to 1 and the path, username and password are reset
          /// before the controls are filled.
          /// </summary>
          private void cmbMapDriveList_SelectedIndexChanged(object sender, EventArgs e)
          {
              UncUtil UncUtil = new UncUtil(GlobalOp.sLogPath, GlobalOp.sEXEPath);
              
              string unc=string.Empty;
              try
              {
                    // A SelectedIndex of -1 makes the list indexer throw. The exception is traced
                    // by the catch below and the controls are left unchanged.
                    MapDetails mapInfo = arrMapDetails[cmbMapDriveList.SelectedIndex];
                    string strTempShareName = arrMapDetails[cmbMapDriveList.SelectedIndex].sharepath;
                    unc = UncUtil.GetUNCPath(arrMapDetails[cmbMapDriveList.SelectedIndex].driveletter);
                    // The stored path still carries the &amp; and &apos; escapes, so they are
                    // undone before comparing. A live result that contains ":" is treated as not
                    // being a UNC path, and the entry is left untouched.
                    if (strTempShareName.Replace("&amp;", "&").Replace("&apos;","'") != unc && !unc.Contains(":"))
                    {
                        // Authentication is switched on whenever the live path differs from the
                        // stored one, even if the share path itself is not replaced below.
                        mapInfo.authenticate = 1;
                        string UncPath = UncUtil.GetUNCPath(arrMapDetails[cmbMapDriveList.SelectedIndex].driveletter);
                        // The path is replaced only when the live value is non-empty and differs
                        // after trimming, ignoring case. For example, stored "\\SRV\Data" and live
                        // "\\srv\data" leave the entry's path and credentials as they are.
                        if (!String.IsNullOrEmpty(UncPath) && !UncPath.Trim().Equals(mapInfo.sharepath.Trim(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            mapInfo.sharepath = UncPath;
                            mapInfo.username = GarviNix.Utility.Util.GetCurrentProfilename();
                            // A newly detected share starts with the profile name as username and
                            // no password, so credentials from the old share are not kept.
                            mapInfo.Password = "";
                        }
                        // mapInfo is stored back at the same index so the combo and the list stay
                        // in step.
                        arrMapDetails[cmbMapDriveList.SelectedIndex] = mapInfo;
                    }
                    txtShareName.Text = arrMapDetails[cmbMapDriveList.SelectedIndex].sharepath;
                    if (arrMapDetails[cmbMapDriveList.SelectedIndex].authenticate == 1)
                    {
                        // Setting Checked in code does not raise the checkbox's Click event, so
                        // chkAuthentication_Click does not run here and the entry's credentials
                        // are not cleared.
                        chkAuthentication.Checked = true;
                    }
                    else
                    {
                        chkAuthentication.Checked = false;
                    }
                    txtMapUsername.Enabled = chkAuthentication.Checked;
                    txtMapPassword.Enabled = chkAuthentication.Checked;
                    // Setting these Text properties raises the TextChanged handlers, which write
                    // the same values back into the selected entry.
                    txtMapUsername.Text = arrMapDetails[cmbMapDriveList.SelectedIndex].username;
                    txtMapPassword.Text = arrMapDetails[cmbMapDriveList.SelectedIndex].Password;      
              }
              catch (Exception ex)
              {
                  objUtil.Write_Trace("Error in Settings.cmbMapDriveList_SelectedIndexChanged: " + ex.Message);
              }
          }
          /// <summary>
        /// Used to save Map details to IDMappedDrives.txt
        /// </summary>
        ///
        private void SaveMapDriveDetails()
        {
            // Rewrites IDMappedDrives.txt from arrMapDetails, one item line per entry, and
            // rebuilds arrMapInitDetails so it matches what was written. The file is deleted first
            // and lines are appended one at a time, so a failure partway through leaves only the
            // lines written so far.
            string Data, FileName;

            string Password = "";
            try
            {
                FileName = GlobalOp.sLogPath + IBCOMMON + "\\IDMappedDrives.txt";

                IC.Utility.Util.Delete(false, FileName);

                arrMapInitDetails.Clear();
                //Store mapping details in IDMappedDrives.txt
                foreach (MapDetails macdetails in arrMapDetails)
                {
                    string strComp = macdetails.sharepath;
                    if (!String.IsNullOrEmpty(strComp))
                    {
                        if (strComp.Length >= 2)
                        {
                            // The search starts at index 2 to skip the leading "\\" of a UNC path.
                            // For "\\srv\share" the next backslash is at index 5, and Substring(2,
                            // 4) yields "srv\". If there is no later backslash, IndexOf returns -1
                            // and strComp stays the full path.
                            int slashIndex = strComp.IndexOf('\\', 2);
                            if (slashIndex > 1)
                            {
                                strComp = strComp.Substring(2, slashIndex - 1);
                            }
                        }
                    }
                    else
                    {
                        // An empty or null share path gives an empty machine attribute.
                        strComp = "";
                    }

                    Password = macdetails.Password;

                    // Encryption happens only at write time, so the in-memory entry always holds
                    // the password that the user typed or that was decrypted on load.
                    Password = GarviNix.Utility.Util.EncryptPwd(Password);

                    // The attribute order matches what LoadMapDriveDetails reads by position.
                    // Changing the order or inserting an attribute would shift every value it
                    // reads.
                    Data = "<item drive=\"" + macdetails.driveletter + "\" unc=\"" + macdetails.sharepath + "\" authunticate=\"" + string.Format("{0}", macdetails.authenticate) + "\" machine=\"" + strComp + "\" username=\"" + macdetails.username + "\" password=\"" + Password + "\"/>" + Environment.NewLine;
                    // The &amp; and &apos; escapes added while loading are undone before writing,
                    // so the file keeps raw characters. LoadMapDriveDetails escapes them again
                    // when it reads the file.
                    Data = Data.Replace("&amp;", "&");
                    Data = Data.Replace("&apos;", "'");

                    // Each line is appended in Unicode, the same encoding LoadMapDriveDetails uses
                    // when it rewrites the file.
                    objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "IDMappedDrives.txt", Data, Encoding.Unicode);
                    // Entries are added to the snapshot only after their line is written, so after
                    // a failure the snapshot lists just the saved entries.
                    arrMapInitDetails.Add(macdetails);
                }
            }
            catch (Exception ex)
            {
                // Errors are traced, and the part of the file written so far is left in place.
                objUtil.Write_Trace("Error in Settings.SaveMapDriveDetails: " + ex.Message);
            }
        }

             /// <summary>
          /// For handling Mapping related events
          /// </summary>
          /// <param name="sender"></param>
          /// <param name="message"></param>
          private void Instance_MessageReceived(object sender, TCPMessage message)
          {
             
              // Only VerifyMapConnectionResponse messages are handled. Any other message type
              // falls through with no effect.
              try
                  {
                  if (message is VerifyMapConnectionResponse)
                  {
                       if (this.InvokeRequired)
                    {
                        // When the message arrives off the UI thread, the handler calls itself
                        // through Invoke with the same arguments. That call runs the else branch
                        // on the UI thread, and Invoke blocks until it finishes.
                        this.Invoke(new MessageReceivedEventHandler(Instance_MessageReceived), sender, message);
                    }
                       else
                       {
                                  VerifyMapConnectionResponse response = message as VerifyMapConnectionResponse;
                                  if (response != null)
                                  {
                                      if (response.IsSuccess)
                                      {
                                          MessageBoxForm.Show("Connected to mapped drive.", MessageBoxFormButtons.OK);
                                      }
                                      else
                                      {
                                          // An error text that is blank after trimming is replaced
                                          // by a hint to check the logs. Otherwise the error is
                                          // shown on a new line after "Reason:".
                                          string sMsg = response.Error.Trim();
                                          if (!String.IsNullOrEmpty(sMsg))
                                          {
                                              sMsg = Environment.NewLine + "Reason: " + sMsg;
                                          }
                                          else
                                          {
                                              sMsg = " Check the logs for more details.";
                                          }
                                          MessageBoxForm.Show("Connection could not be established to mapped drive." + sMsg, MessageBoxFormButtons.OK);
                                      }
                                      // The reply re-enables the verify button. The 5-second timer
                                      // in BtnVerifyConnection_Click also does this, whichever
                                      // comes first.
                                      this.btnVerifyConnection.Enabled = true;
                                  }
                       }
                  }
              }
              catch(Exception ex)
              {
                  // Failures here go to the TCP server log instead of objUtil's trace.
                  TCPServer.WriteLog("Settings_UI message recieved exception :" + ex.ToString() + Environment.NewLine);
              }

          }
          /// <summary>
          /// To veirfy new added mapped drive
          /// </summary>
          /// <param name="sender"></param>
          /// <param name="e"></param>
          private void BtnVerifyConnection_Click(object sender, EventArgs e)
          {
              // Sends the selected entry's drive, path, credentials and authentication flag as a
              // VerifyMapConnectionCommand, then keeps the button disabled until a reply arrives
              // or five seconds pass.
              try
              {
                  //no Drive letter selected
                  if (cmbMapDriveList.SelectedIndex == -1)
                  {
                      // The button is disabled only while the warning dialog is open and is
                      // re-enabled right after it closes.
                      this.btnVerifyConnection.Enabled = false;
                      MessageBoxForm.Show("Drive cannot be empty.", MessageBoxFormButtons.OK);
                      this.btnVerifyConnection.Enabled = true;
                      return;
                  }

                  MapDetails mapInfo = arrMapDetails[cmbMapDriveList.SelectedIndex];
                  // The result comes back asynchronously as a VerifyMapConnectionResponse and is
                  // handled by Instance_MessageReceived. The last argument is always an empty
                  // string here.
                  TCPClientWrapper.Instance.SendMessage(new VerifyMapConnectionCommand(mapInfo.driveletter, mapInfo.sharepath, mapInfo.username, mapInfo.Password, mapInfo.authenticate, ""));
                  this.btnVerifyConnection.Enabled = false;
                  // A separate thread waits 5000 ms and then restores the button, so it comes back
                  // even if no response ever arrives.
                  new Thread((ThreadStart)(() =>
                  {
                      Thread.Sleep(5000);
                      EnableVerifyConnBtn();
                  })).Start();
              }
              catch(Exception ex)
              {
                  objUtil.Write_Trace("Error in Settings.BtnVerifyConnection_Click: " + ex.Message);
              }

          }

          private void EnableVerifyConnBtn()
          {
              try
              {
                  // Called from the timer thread, so the body is rerun on the UI thread through
                  // Invoke. The return stops the background call from touching the button itself.
                  if (this.InvokeRequired)
                  {
                      this.Invoke(new Action(EnableVerifyConnBtn));
                      return;
                  }
                  this.btnVerifyConnection.Enabled = true;
              }
              catch (Exception ex)
              {
                  objUtil.Write_Trace("Error in Settings.EnableVerifyConnBtn: " + ex.Message);
              }

          }

          /// <summary>
          /// Turns authentication on or off for the selected entry and enables the credential boxes
          /// to match. Turning it off sets authenticate to 0 and clears the stored username and
          /// password.
          /// </summary>
          private void chkAuthentication_Click(object sender, EventArgs e)
          {
              try
              {
                  if (cmbMapDriveList.Text == null)
                  {
                      this.chkAuthentication.Checked = false;
                      
                  }
                  // Returns without changes when nothing is selected.
                  if (cmbMapDriveList.SelectedIndex < 0 || cmbMapDriveList.SelectedIndex > arrMapDetails.Count)
                  {
                      return;
                  }

                  MapDetails mapInfo = arrMapDetails[cmbMapDriveList.SelectedIndex];
                  if (chkAuthentication.Checked)
                  {
                      txtMapUsername.Enabled = true;
                      txtMapPassword.Enabled = true;
                      mapInfo.authenticate = 1;
                  }
                  else
                  {
                      txtMapUsername.Enabled = false;
                      txtMapPassword.Enabled = false;
                      // Clearing the boxes also raises their TextChanged handlers, which store
                      // empty values in the same entry before the assignments below.
                      txtMapPassword.Text = "";
                      txtMapUsername.Text = "";
                      mapInfo.authenticate = 0;
                      mapInfo.username = string.Empty;
                      mapInfo.Password = string.Empty;
                  }

                  // Stores mapInfo back at the selected index so the change reaches the list that
                  // SaveMapDriveDetails writes.
                  arrMapDetails[cmbMapDriveList.SelectedIndex] = mapInfo;
              }
              catch (Exception ex)
              {
                  objUtil.Write_Trace("Error in Settings.chkAuthentication_CheckedChanged: " + ex.Message);
              }
          }

          /// <summary>
          /// Copies the username box into the selected entry on every text change, including
          /// changes made by code. When nothing is selected the text is not stored.
          /// </summary>
          private void txtMapUsername_TextChanged(object sender, EventArgs e)
          {
              try
              {
                  if (cmbMapDriveList.SelectedIndex < 0)
                  {
                      return;
                  }

                  MapDetails mapInfo = arrMapDetails[cmbMapDriveList.SelectedIndex];

                  mapInfo.username = txtMapUsername.Text;

                  arrMapDetails[cmbMapDriveList.SelectedIndex] = mapInfo;
              }
              catch (Exception ex)
              {
                  objUtil.Write_Trace("Error in Settings.txtMapUsername_TextChanged: " + ex.Message);
              }
          }

          /// <summary>
          /// Copies the password box into the selected entry on every change. The value stays plain
          /// text in memory and is encrypted only when the file is written.
          /// </summary>
          private void txtMapPassword_TextChanged(object sender, EventArgs e)
          {

              try
              {
                  if (cmbMapDriveList.SelectedIndex < 0)
                  {
                      return;
                  }

                  MapDetails mapInfo = arrMapDetails[cmbMapDriveList.SelectedIndex];
                  mapInfo.Password = txtMapPassword.Text;

                  arrMapDetails[cmbMapDriveList.SelectedIndex] = mapInfo;
              }
              catch (Exception ex)
              {
                  objUtil.Write_Trace("Error in Settings.txtMapPassword_TextChanged: " + ex.Message);
              }
          }
         

          private void mnuExclDeleteFullPath_Click(object sender, EventArgs e)
          {
              try
              {
                  foreach (ListViewItem item in lvwExclFullPath.SelectedItems)
                  {
                      // The first nDefaultCount rows are protected. With nDefaultCount = 3, only
                      // selected rows at index 3 or higher are removed.
                      if (item.Index > nDefaultCount - 1)
                      {
                          lvwExclFullPath.Items.Remove(item);
                      }
                  }
              }
              catch (Exception ex)
              {
                  objUtil.Write_Trace("Error in Settings.mnuExclDeleteFullPath_Click: " + ex.Message);
              }
          }
    
        private void mnuExclDeletePartPath_Click(object sender, EventArgs e)
                {
                    try
                    {
                        foreach (ListViewItem item in lvwExclPartPath.SelectedItems)
                        {
                            // For AppID "1" or "4" every selected row is removed. For "2" or "3" a
                            // row is kept when its text equals strPortable with its spaces
                            // removed, so "A B" would protect a row reading "AB". Any other AppID
                            // removes nothing.
                            if (((AppID == "2" || AppID == "3") && item.Text != strPortable.Replace(" ", string.Empty))
                                || (AppID == "1" || AppID == "4"))
                            {
                                lvwExclPartPath.Items.Remove(item);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        objUtil.Write_Trace("Error in Settings.mnuExclDeletePartPath_Click: " + ex.Message);
                    }
                }

          private void HelpIcon_MouseHover(object sender, EventArgs e)
        {
            // The cursor is set on the whole control, and HelpIcon_MouseLeave sets it back to the
            // arrow.
            this.Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Used to update the cursor style when icon hover ends
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HelpIcon_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void pictCDPHelp_Click(object sender, EventArgs e)
        {
            try
            {
                // Hides pnlKnowMore before setting the tooltip. Any exception is discarded without
                // being traced.
                this.pnlKnowMore.Visible = false;
                toolTip1.SetToolTip(pictCDPHelp, TextMessages.ToolTipMessage("Preferences.chkCDP"));
            }
            catch
            {

            }
        }

        /// <summary>
        /// Each help icon handler sets its tooltip text on click, looked up by key through
        /// TextMessages.ToolTipMessage, so the text is shown when the pointer next hovers the icon.
        /// </summary>
        private void pictAlert7days_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictAlert7days, TextMessages.ToolTipMessage("Preferences.chk7DaysAlert"));
        }

        private void pictSleepModeHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictSleepModeHelp, TextMessages.ToolTipMessage("Preferences.pictSleepModeHelp"));
        }

        private void pictRestoreHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictRestoreHelp, TextMessages.ToolTipMessage("Preferences.pictRestoreHelp"));
        }

        private void pictEnableAutoUpdate_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictEnableAutoUpdate, TextMessages.ToolTipMessage("Preferences.pictEnableAutoUpdate"));
        }

        private void pictMultiProfileHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictMultiProfileHelp, TextMessages.ToolTipMessage("Preferences.pictMultiProfileHelp"));
        }

        private void pictExclHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictExclHelp, TextMessages.ToolTipMessage("Preferences.pictExclHelp"));
        }

        private void pictOpenFile_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictOpenFile, TextMessages.ToolTipMessage("Preferences.chkVSSforOPenfiles"));
        }

        private void pictOpenFileBrowse_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictOpenFileBrowse, TextMessages.ToolTipMessage("Preferences.pictVSStemppath"));
        }

        private void pictMapDriveHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictMapDriveHelp, TextMessages.ToolTipMessage("Preferences.pictMapDriveHelp"));
        }

        private void pictMapSetupHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictMapSetupHelp, TextMessages.ToolTipMessage("Preferences.chkAuthentication"));
        }

        private void pictBW_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictBW, TextMessages.ToolTipMessage("Preferences.chkbandwidth"));
        }

        /// <summary>
        /// Uses the same tooltip key as pictBW, so both icons show the same text.
        /// </summary>
        private void pictAutoPause_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictAutoPause, TextMessages.ToolTipMessage("Preferences.chkbandwidth"));
        }

        /// <summary>
        /// Added for Multi-Language support feature
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbChooseLanguages_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Handles a language pick from the combo. The method returns early while
                // isChangeLanguageLoading is set or when the chosen culture is already active,
                // which stops the combo changes made by code from prompting.
                if (cmbChooseLanguages.SelectedValue != null)
                {
                    // The combo is bound to a key/value dictionary, so the selected item unboxes
                    // to a KeyValuePair. Its Value is the display name placed into the prompt.
                    var selectedOption = (KeyValuePair<string, string>)cmbChooseLanguages.SelectedItem;
                    if (isChangeLanguageLoading || LocalizationResourceManager.Instance.UserChosenLanguage == cmbChooseLanguages.SelectedValue.ToString())
                        return;

                    // The UI culture is switched to en-US only while the restart prompt text is
                    // looked up and shown, and is then restored to the current language.
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo("en-US");
                    DialogResult result = MessageBoxForm.Show(string.Format(LocalizationUtility.GetLocalizationString("MSG_RESTART_APP"), selectedOption.Value, IC.Utility.Util.ProductName), string.Empty, MessageBoxFormButtons.YesNo);
                    Thread.CurrentThread.CurrentUICulture = new CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
                    if (result == DialogResult.Yes)
                    {
                        // On Yes, the new language is saved and sent to the server with
                        // isFromMainUI false, then the app is restarted and LanguageChanged is
                        // raised.
                        ChangeApplicationLanguage(cmbChooseLanguages.SelectedValue.ToString(), false);
                        IC.Utility.Util.RestartApp();
                        if (LanguageChanged != null)
                            LanguageChanged(this, e);
                    }
                    else
                    {
                        // On No, the combo is set back to the current language with the guard flag
                        // set, so the selection change this causes returns early instead of
                        // prompting again.
                        isChangeLanguageLoading = true;
                        cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;
                        isChangeLanguageLoading = false;
                    }
                }
            }
            catch (Exception ex) { objUtil.Write_Trace("Exception in : cmbChooseLanguages_SelectedIndexChanged " + ex.ToString()); }
        }

        /// <summary>
        /// Does nothing when the language is unchanged. Otherwise it records the previous and new
        /// language, writes CurrentLanguage to the INI under the ELMERAIDRIVE section, and switches
        /// the thread's UI culture.
        /// </summary>
        private void ChangeApplicationLanguage(string selectedLanguage,bool isFromMainUI)
        {
            if (LocalizationResourceManager.Instance.UserChosenLanguage != selectedLanguage)
            {
                string sChosenLanguage = selectedLanguage.ToString();
                LocalizationResourceManager.Instance.UserChosenPrevLanguage = LocalizationResourceManager.Instance.UserChosenLanguage;
                LocalizationResourceManager.Instance.UserChosenLanguage = sChosenLanguage;
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CurrentLanguage", sChosenLanguage);
                Thread.CurrentThread.CurrentUICulture = new CultureInfo(LocalizationResourceManager.Instance.UserChosenLanguage);
                // The combo is synced under the guard flag so
                // cmbChooseLanguages_SelectedIndexChanged ignores the change.
                isChangeLanguageLoading = true;
                cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;
                isChangeLanguageLoading = false;
                // The UPDATE_USER_LANGUAGE command is sent only when the change did not come from
                // the main UI.
                if(!isFromMainUI)
                TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.UPDATE_USER_LANGUAGE, sChosenLanguage));
            }
        }

        /// <summary>
        /// Binds the combo to LocalizationLanguages.dictLanguages, with keys as values and values
        /// as display text. Binding and selecting raise SelectedIndexChanged, so the guard flag
        /// stays set throughout and no restart prompt appears.
        /// </summary>
        private void BindLanguages()
        {
            isChangeLanguageLoading = true;
            cmbChooseLanguages.DataSource =
                new BindingSource(LocalizationLanguages.dictLanguages, null);

            cmbChooseLanguages.DisplayMember = "Value";
            cmbChooseLanguages.ValueMember = "Key";

            // en-US is selected when no language has been chosen yet.
            if (string.IsNullOrEmpty(LocalizationResourceManager.Instance.UserChosenLanguage))
                cmbChooseLanguages.SelectedValue = "en-US";
            else
                cmbChooseLanguages.SelectedValue = LocalizationResourceManager.Instance.UserChosenLanguage;

            isChangeLanguageLoading = false;
        }

           /// <summary>
        /// Used to store Bandwidth throttling limit and pause parameters in sync file.
        /// </summary>
        private void WriteSyncBandwidth()
        {
            try
            {
                // The sleep-mode checkbox state is saved under SLEEP_MODE_ATBACKUP. PAUSE_TO is
                // written only while auto-pause is on, so it keeps its old value when auto-pause
                // is off.
                UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.SLEEP_MODE_ATBACKUP, this.checkBoxdntslp.Checked.ToString());              
              
                // The meaning of sliderBandwidth depends on chkbandwidth: it holds the throttle
                // value when auto-pause is off and the in-use value when it is on. Its current
                // value is saved either way.
                UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.BANDWIDTH_LIMIT, sliderBandwidth.Value.ToString());
                if (this.chkbandwidth.Checked)
                {
                    UserSettingsReaderWriter.SetConfigurationValue(strSyncConfigFile, ConfigurationKey.PAUSE_TO, Sliderpause.Value.ToString());
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in WriteSyncBandwidth : " + ex.ToString());
            }
        }

        /// <summary>
        /// Used to store to status for backup and restore
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void sliderBandwidth_Scroll(object sender, EventArgs e)
        {

            try
            {
                // When auto-pause is off the slider value is stored under BANDWIDTH, and when it
                // is on under BANDWIDTHPAUSE. chkbandwidth_CheckedChanged reloads the slider from
                // the matching key when the mode changes.
                if (this.chkbandwidth.Checked == false)
                {
                    this.lablBandWidth.Text = string.Format("{0}", this.sliderBandwidth.Value) + "%";
                    AddToBriveDorServerIniDict("BANDWIDTH", sliderBandwidth.Value.ToString());
                    this.lblPause.Text = string.Format("{0}", this.Sliderpause.Value) + "%";
                }
                else
                {
                    AddToBriveDorServerIniDict("BANDWIDTHPAUSE", sliderBandwidth.Value.ToString());
                    this.lblPause.Text = string.Format("{0}", this.Sliderpause.Value) + "%";
                    this.lablBandWidth.Text = string.Format("{0}", this.sliderBandwidth.Value) + "%";
                }
            }
             catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.sliderBandwidth_Scroll: " + ex.Message);
            }
        }

          /// <summary>
        /// Used to store to status of pause for backup and restore
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Sliderpause_Scroll(object sender, EventArgs e)
        {
            try
            {
                this.lblPause.Text = string.Format("{0}", this.Sliderpause.Value) + "%";
                // The pause slider value always goes to PCNOTINUSE, and AUTOPAUSECHECK is
                // refreshed to match the checkbox on each scroll.
                AddToBriveDorServerIniDict("PCNOTINUSE", Sliderpause.Value.ToString());
                if (this.chkbandwidth.Checked)
                {
                    AddToBriveDorIniDict("AUTOPAUSECHECK", "1");
                } else
                { AddToBriveDorIniDict("AUTOPAUSECHECK", "0"); }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.Sliderpause_Scroll: " + ex.Message);
            }
        }

        /// <summary>
        /// Used to store to status of pause for backup and restore
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkbandwidth_CheckedChanged(object sender, EventArgs e)
        {
            string result = string.Empty;
            try
            {                               
                // The pause slider and its labels are shown only while auto-pause is on.
                this.Sliderpause.Visible = chkbandwidth.Checked;
                this.lblPause.Visible = chkbandwidth.Checked;
                this.lblBW2.Visible = chkbandwidth.Checked;
                if (this.chkbandwidth.Checked)
                {
                    lblBW1.Text = LocalizationUtility.GetLocalizedMessage("PC_IN_USE");
                    result = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\",  IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref result);
                    // With auto-pause on, sliderBandwidth is loaded from AUTOPAUSE/BANDWIDTHPAUSE,
                    // defaulting to 25, and Sliderpause from PCNOTINUSE, defaulting to 100.
                    // Setting Value in code does not raise Scroll, so these loads are not written
                    // back through the scroll handlers.
                    if (result == "") { this.sliderBandwidth.Value = 25; }
                    else
                        this.sliderBandwidth.Value = (int)(Convert.ToUInt16(result));
                    AddToBriveDorIniDict("AUTOPAUSECHECK", "1");
                    result = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref result);
                    if (result == "") { this.Sliderpause.Value = 100; }
                    else
                        this.Sliderpause.Value = (int)(Convert.ToUInt16(result));
                    pnlBWThrottle.Show();
                    picBox_Expander_BandwidthThrottle.Image = Backup.Properties.Resources.collapse_icon;
                }
                else
                {
                    lblBW1.Text = LocalizationUtility.GetLocalizedMessage("THROTTLEVALUE");
                    result = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "BANDWIDTH", ref result);
                    // With auto-pause off, sliderBandwidth comes from the ELMERAIDRIVE BANDWIDTH
                    // key. When that key is empty, both sliders are set to 100.
                    if (result != "") 
                    { this.sliderBandwidth.Value = (int)(Convert.ToUInt16(result));}
                    else
                    {
                        this.sliderBandwidth.Value = 100; this.Sliderpause.Value = 100;
                    }
                    result = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "BANDWIDTHPAUSE", ref result);
                    if (result == "") { this.Sliderpause.Value = 25; }
                    else
                        this.Sliderpause.Value = (int)(Convert.ToUInt16(result));
                    result = string.Empty;
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, "AUTOPAUSE", "PCNOTINUSE", ref result);
                    // Sliderpause is assigned the BANDWIDTHPAUSE value first, but this later
                    // PCNOTINUSE read decides its final value, or 100 when the key is empty.
                    if (result == "") { this.Sliderpause.Value = 100; }
                    else
                        this.Sliderpause.Value = (int)(Convert.ToUInt16(result));
                    AddToBriveDorIniDict("AUTOPAUSECHECK", "0");
                }
                // The labels are refreshed from whatever the sliders finally hold.
                this.lablBandWidth.Text = this.sliderBandwidth.Value + "%";
                this.lblPause.Text = this.Sliderpause.Value + "%";
            }
             catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.chkbandwidth_CheckedChanged: " + ex.Message);
            }
        }

         private void numericUpDownPower_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // While battery checking is on, the new value is clamped and stored through
                // UpdatePowerLevel. Otherwise Power is stored as "0".
                if (checkBoxpowerstat.CheckState == CheckState.Checked)
                {
                    UpdatePowerLevel();
                }
                else
                {
                    AddToBriveDorIniDict("Power", "0");
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.UpDnNotify_ValueChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Used to write number to brivedorInI
        /// </summary>
          private void UpdatePowerLevel()
        {
            // Clamps the spinner to 20..50 before storing it. For example 35 gives "35", 65 gives
            // "50" and 10 gives "20".
            if (this.numericUpDownPower.Value >= 20 && this.numericUpDownPower.Value <= 50)
            {
                AddToBriveDorIniDict("Power", string.Format("{0}", this.numericUpDownPower.Value));
            }
            else if (this.numericUpDownPower.Value > 50)
            {
                AddToBriveDorIniDict("Power", "50");
            }
            else
            {
                AddToBriveDorIniDict("Power", "20");
            }
        }

        /// <summary>
        /// Created Dec 5 2016 for consider battery level 
        /// </summary>
        /// 
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxpowerstat_CheckedChanged(object sender, EventArgs e)
        {
            // Turning the option on stores the clamped level and ConsiderBatteryLevel "1". Turning
            // it off stores Power "0" and ConsiderBatteryLevel "0".
            if (checkBoxpowerstat.CheckState == CheckState.Checked)
            { UpdatePowerLevel(); AddToBriveDorIniDict("ConsiderBatteryLevel", "1"); }
            else
            {
                AddToBriveDorIniDict("Power", "0");
                AddToBriveDorIniDict("ConsiderBatteryLevel", "0");
            }
        }

         /// <summary>
        /// Created July 24 2017 for sleep mode at backup setting
        /// </summary>        
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void checkBoxdntslp_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox state is stored as SLEEPMODEATBACKUP "1" or "0" in the INI dictionary.
            // WriteSyncBandwidth saves the same checkbox separately to the sync configuration.
            if (checkBoxdntslp.CheckState == CheckState.Checked)
            {  AddToBriveDorIniDict("SLEEPMODEATBACKUP", "1"); }            
            else
            {  AddToBriveDorIniDict("SLEEPMODEATBACKUP", "0");}
        }
    }
}
