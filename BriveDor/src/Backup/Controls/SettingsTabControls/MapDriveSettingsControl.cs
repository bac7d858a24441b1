/*
 * Lists the machine's network-mapped drives and lets the user edit, per drive, the share path, an
 * authentication flag, a username and a password. The entries are stored as one XML `<item/>`
 * element per line in IDMappedDrives.txt, in the IBCOMMON folder under GlobalOp.sLogPath. On Load,
 * LoadMapDriveDetails merges that file with live network drives and registry Network keys. It
 * fills two index-aligned lists: a working copy that the event handlers edit for the selected
 * combo index, and a baseline used by bSettingsChanged. SaveSettings rewrites the file, resets the
 * baseline and records the username for autocomplete. The verify button sends a
 * VerifyMapConnectionCommand through the shared TCPClientWrapper and waits for a
 * VerifyMapConnectionResponse, or for a 180-second timer, before re-enabling itself.
 */
using System;
using System.Collections.Generic;
using GarviNix;
using GarviNix.Utility;
using GarviNix.Utility.UNC;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.Text;
using GarviNix.TCP;
using System.Threading;
using System.Xml;
using System.Linq;
using UserControls;

namespace Backup.Controls.SettingsTabControls
{
    public partial class MapDriveSettingsControl : UserControl
    {
        #region Variables
        
        /// <summary>
        /// Built in the constructor from GlobalOp paths and the stripped profile name. Used for INI
        /// access, file writes and traces; LoadMapDriveDetails shadows it with a local Util for its
        /// file work.
        /// </summary>
        private Util objUtil;
        private Client.Utility.GlobalOperation GlobalOp;
        /// <summary>
        /// Set true when a verify command is sent and false when a VerifyMapConnectionResponse is
        /// handled. While true, btnVerifyConnection_Paint does not re-enable the button.
        /// </summary>
        private bool waitingForResponse;
        
        #endregion

        #region Properties
        
        private bool bsettingschanged = false;
        /// <summary>
        /// The getter recomputes on every read, so the backing field only holds the result of the
        /// last get or set.
        /// </summary>
        public bool bSettingsChanged
        {
            get
            {
                bsettingschanged = IsSettingsChanged();
                return bsettingschanged;
            }

            set
            {
                bsettingschanged = value;
                // True only when the value set is false. Clearing both lists means later reads
                // return false until LoadMapDriveDetails fills them again.
                if (!bsettingschanged == true)
                {
                    arrMapDetails.Clear();
                    arrMapInitDetails.Clear();
                }
            }
        }


        /// <summary>
        /// Any exception from the comparison is swallowed and reported as no change.
        /// </summary>
        private bool IsSettingsChanged()
        {
            try
            {
                if (IsMappedDriveDetailsChanged() == true)
                {
                    return true;
                }

            }
            catch (Exception )
            {
                // fails silently
            }

            return false;
        }

        /// <summary>
        /// Walks the working entries and looks up the baseline entry with the same driveletter. The
        /// first difference in sharepath, username, Password or authenticate returns true. For
        /// example, baseline authenticate 1 and working 0 after the switch is turned off gives
        /// true. If no baseline entry shares the letter, FirstOrDefault yields a default MapDetails
        /// (null strings, 0), so the entry differs unless its own fields are also null and 0.
        /// Entries present only in the baseline are not examined.
        /// </summary>
        private bool IsMappedDriveDetailsChanged()
        {
            foreach (MapDetails mapdetail in arrMapDetails)
            {
                MapDetails mapDetail = arrMapInitDetails.Cast<MapDetails>().Where(detail => mapdetail.driveletter == detail.driveletter).FirstOrDefault();

                if ((mapDetail.sharepath != mapdetail.sharepath) ||
                        (mapDetail.username != mapdetail.username) ||
                    (mapDetail.Password != mapdetail.Password) ||
                    (mapDetail.authenticate != mapdetail.authenticate))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Declaration

        /// <summary>
        /// Clears both lists the same way as setting bSettingsChanged to false. The combo box items
        /// are left as they are.
        /// </summary>
        internal void ResetValues()
        {
            arrMapDetails.Clear();
            arrMapInitDetails.Clear();
        }

        /// <summary>
        /// A value type, so reading an element from a list gives a copy. Every handler copies the
        /// entry for the selected index, changes it and assigns it back. authenticate is 1 for on
        /// and 0 for off as the handlers use it.
        /// </summary>
        public struct MapDetails
        {
            public string driveletter;
            public string sharepath;
            public string username;
            public string Password;
            public int authenticate;
        }

        /// <summary>
        /// arrMapDetails is the working copy and arrMapInitDetails the baseline as loaded or last
        /// saved. Both are filled in the same loop as cmbMapDriveList.Items, so list index equals
        /// combo index.
        /// </summary>
        List<MapDetails> arrMapDetails = new List<MapDetails>();
        List<MapDetails> arrMapInitDetails = new List<MapDetails>();
     
        #endregion

        string FILEPATHNAME = string.Empty;
        string IBCOMMON = string.Empty;
        string IBWINSERVERINI = string.Empty;
        string IBWINIDRIVEINI = string.Empty;
        string ELMERAIDRIVE = string.Empty;


        public MapDriveSettingsControl()
        {
            InitializeComponent();

            // IBCOMMON is the subfolder name appended to sLogPath and sAppPath for
            // IDMappedDrives.txt and AutoComp.ini.
            IBWINSERVERINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("IBCOMMON");

            GlobalOp = new Client.Utility.GlobalOperation();
            // Needs GlobalOp, which is created on the line before, for its log and exe paths.
            objUtil = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            //adding localized texts
            lblAuthentication.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("CHKAUTHENTICATION");
            label3.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("LBLMAPDRIVESETUP");

            //loading autocomplete list
            try
            {
                string sAutComp = string.Empty;
                // MapUserName in AutoComp.ini holds comma-separated usernames. Empty entries are
                // dropped, so "u1,,u2" gives two suggestions.
                objUtil.ReadFromIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MapUserName", ref sAutComp);
                if (!string.IsNullOrEmpty(sAutComp))
                {

                    string[] arrAutoComp = sAutComp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                    AutoCompleteStringCollection autoCompMapUsername = new AutoCompleteStringCollection();
                    autoCompMapUsername.AddRange(arrAutoComp);
                    txtMapUsername.AutoCompleteCustomSource = autoCompMapUsername;

                }
            }
            catch
            {
                //fails silently if it cannot load autocomplete data,
                //and this is not the place to show application popups
            }

            // toolTip1 is declared with the designer fields but created here. It must exist before
            // either help icon click handler calls SetToolTip.
            this.toolTip1 = new System.Windows.Forms.ToolTip();
            this.toolTip1.AutomaticDelay = 3000;
            this.toolTip1.AutoPopDelay = 30000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.IsBalloon = true;
            this.toolTip1.ReshowDelay = 200;
            this.toolTip1.ShowAlways = true;
            // Removing first ensures this delegate is never attached twice to the shared
            // TCPClientWrapper instance.
            TCPClientWrapper.Instance.MessageReceived -= Instance_MessageReceived;
            TCPClientWrapper.Instance.MessageReceived += Instance_MessageReceived;
        }

        #region Events
        private void MapDriveSettingsControl_Resize(object sender, EventArgs e)
        {
            // Keeps the inner panel 30 px narrower than the outer flow panel; at the designer
            // width of 753 this gives 723.
            pnlMapped.Width = fpnl_OuterPanel.Width - 30;

        }

        private void MapDriveSettingsControl_Load(object sender, EventArgs e)
        {
            //set position of label and control for authentication
            chkAuthentication.Left = lblAuthentication.Right + 5;
            // Each element sits 5 px to the right of the previous one. Data is loaded only after
            // this layout step.
            Lbl_OnOff_Auth.Left = chkAuthentication.Right + 5;
            pictMapSetupHelp.Left = Lbl_OnOff_Auth.Right + 5;
            LoadMapDriveDetails();
        }

        /// <summary>
        /// Builds newline-separated `&lt;item/&gt;` text from three sources: the saved file,
        /// DriveInfo network drives missing from it, and registry Network subkeys missing from it.
        /// It parses each line and keeps only drives that are currently network drives. It fills
        /// both lists and the combo box, then rewrites the file with the kept entries. It ends by
        /// updating the verify button's state and position.
        /// </summary>
        public void LoadMapDriveDetails()
        {
            string szIDMappedPath = string.Empty;
            string szIDMappedDrive = string.Empty;
            string szUsername = string.Empty;
            string szPassword = string.Empty;
            string szAuthenticate = string.Empty;
            // One struct is reused for every parsed line; each Add stores a copy, so later
            // assignments do not alter entries already added.
            MapDetails mapdetails = new MapDetails();
            UncUtil objUncUtil = new UncUtil(GlobalOp.sLogPath, FILEPATHNAME);
            string decryptedpwd=string.Empty;

            try
            {
                // Cleared so that repeated calls do not duplicate drive letters in the combo box.
                cmbMapDriveList.Items.Clear();
                Util objUtil = new Util(GlobalOp.sLogPath, FILEPATHNAME);
                szIDMappedPath = GlobalOp.sLogPath + IBCOMMON + "\\IDMappedDrives.txt";
                // Without the file, szIDMappedDrive stays empty and entries come only from live
                // drives and the registry.
                if (File.Exists(szIDMappedPath))
                {
                    objUtil.Read_File(GlobalOp.sLogPath + IBCOMMON + "\\", "IDMappedDrives.txt", ref szIDMappedDrive);
                }

                DriveInfo[] allDrives = DriveInfo.GetDrives();
                string driveInfo = string.Empty;
                List<string> networkedDrives = new List<string>();

                foreach (DriveInfo d in allDrives)
                {
                    // d.Name has the form "Z:\", so Substring(0, 2) gives "Z:". The check that
                    // follows is a substring test over the whole accumulated text.
                    if (d.DriveType is DriveType.Network)
                    {
                        driveInfo += d.ToString() + "\n";
                        // Names keep the trailing backslash, which is why the parse loop matches
                        // them against driveletter + "\\".
                        networkedDrives.Add(d.Name);

                        if (szIDMappedDrive == null || (!szIDMappedDrive.Contains(d.Name.Substring(0, 2))))
                        {
                            // New entries take the UNC path from UncUtil, authunticate "1", the
                            // current profile name as username and an empty password.
                            szIDMappedDrive += "\n<item drive=\"" + d.Name.Substring(0, 2) + "\" " + "unc=\"" + objUncUtil.GetUNCPath(d.Name.Substring(0, 2)) + "\" " + "authunticate=\"" + "1" + "\" " + "machine=\"";   
                            // The machine attribute is the workstation Domain value when the
                            // registry has one, otherwise the machine name.
                            object objValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"SYSTEM\CurrentControlSet\Services\Lanmanworkstation\Parameters", "Domain");
                            if (objValue != null)
                            {
                                szIDMappedDrive += ((string)objValue).Trim();
                            }
                            else
                            {
                                szIDMappedDrive += System.Environment.MachineName.Trim();
                            }
                            szIDMappedDrive += "\" " + "username=\"" + Util.GetCurrentProfilename() + "\" " + "password=\"" + "" + "\"" + "/>";
                        }
                    }
                }
                
                //Check for remote Disk 
                List<string> lstRegistryRemote = new List<string>();
                // HKEY_LOCAL_MACHINE is read only when HKEY_CURRENT_USER yields no Network
                // subkeys. The first character of each subkey name is used as the drive letter.
                Util.ReadSubKeysFromRegistry("HKEY_CURRENT_USER", @"Network", ref lstRegistryRemote);
                if (lstRegistryRemote.Count <= 0)
                    Util.ReadSubKeysFromRegistry("HKEY_LOCAL_MACHINE", @"Network", ref lstRegistryRemote);
                string strPathtoRemoteDrive = "";

                foreach (string sKeyVal in lstRegistryRemote)
                {
                    // A key is skipped when its first character already appears anywhere in the
                    // accumulated text.
                    if (szIDMappedDrive != null && szIDMappedDrive.Contains(sKeyVal[0].ToString()))
                        continue;
                    // RemotePath is looked up under HKEY_CURRENT_USER first, then under
                    // HKEY_LOCAL_MACHINE.
                    object objValue = Util.ReadFromRegistry("HKEY_CURRENT_USER", @"Network\" + sKeyVal[0], "RemotePath");
                    if (objValue != null)
                    {
                        strPathtoRemoteDrive = (string)objValue;
                    }
                    else
                    {
                        objValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Network\" + sKeyVal[0], "RemotePath");
                        if (objValue != null)
                        {
                            strPathtoRemoteDrive = (string)objValue;
                        }
                    }

                    if (!string.IsNullOrEmpty(strPathtoRemoteDrive))
                    {
                        // The drive attribute is the key's first character plus ":", with the same
                        // defaults as entries added for live drives.
                        szIDMappedDrive += "\n<item drive=\"" + sKeyVal[0] + ":" + "\" " + "unc=\"" + strPathtoRemoteDrive + "\" " + "authunticate=\"" + "1" + "\" " + "machine=\"";                        
                        object objDomianValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"SYSTEM\CurrentControlSet\Services\Lanmanworkstation\Parameters", "Domain");
                        if (objDomianValue != null)
                        {
                            szIDMappedDrive += ((string)objDomianValue).Trim();
                        }
                        else
                        {
                            szIDMappedDrive += System.Environment.MachineName.Trim();
                        }
                        szIDMappedDrive += "\" " + "username=\"" + Util.GetCurrentProfilename() + "\" " + "password=\"" + "" + "\"" + "/>";
                    }
                }// End of Checking for remote disk

                // Escapes ampersands and apostrophes so that XmlReader can parse each line as an
                // element. SaveMapDriveDetails turns these back into raw characters before
                // writing.
                szIDMappedDrive = szIDMappedDrive.Replace("&", "&amp;");
                szIDMappedDrive = szIDMappedDrive.Replace("'", "&apos;");

                char[] cSeparator ={ '\r', '\n' };
                // Splitting on both CR and LF, with empties removed, turns both file lines ending
                // in Environment.NewLine and entries added with "\n" into one element each.
                string[] szMapDriveDetails = szIDMappedDrive.Split(cSeparator, StringSplitOptions.RemoveEmptyEntries);
                arrMapDetails.Clear();
                arrMapInitDetails.Clear();
                foreach (string szMapDriveDetail in szMapDriveDetails)
                {
                    if (szMapDriveDetail.Contains("drive"))
                    {
                        // Each line is a standalone element. One Read moves onto it, and
                        // GetAttribute then reads its attributes.
                        XmlReader reader = XmlReader.Create(new StringReader(szMapDriveDetail));

                        reader.Read();

                        mapdetails.driveletter = reader.GetAttribute("drive");
                        // Saved entries for drives that are no longer network-mapped are dropped
                        // here. For example, a "Y:" line with no Y: network drive never reaches
                        // the lists or the rewritten file.
                        if (networkedDrives.Contains(mapdetails.driveletter + "\\"))
                        {
                            
                            mapdetails.sharepath = reader.GetAttribute("unc");
                            // "1" converts to 1 and is stored in the int field.
                            mapdetails.authenticate = Convert.ToUInt16(reader.GetAttribute("authunticate"));
                            mapdetails.username = reader.GetAttribute("username");
                            
                            // The stored password attribute is passed through Util.DecryptPwd. The
                            // in-memory entry holds the returned value, and EncryptPwd is applied
                            // again whenever the file is written.
                            decryptedpwd = reader.GetAttribute("password");
                            decryptedpwd=Util.DecryptPwd(decryptedpwd);
                            mapdetails.Password = decryptedpwd;

                            // The same value goes to both lists, so no change is reported right
                            // after loading. The combo item is added in the same order, which
                            // keeps indexes aligned.
                            arrMapDetails.Add(mapdetails);
                            arrMapInitDetails.Add(mapdetails);
                            cmbMapDriveList.Items.Add(mapdetails.driveletter);

                            reader.Close();
                            reader = null;
                        }

                    }
                }

                if (arrMapDetails.Count > 0)
                {
                    cmbMapDriveList.Enabled = true;
                    txtShareName.Enabled = true;
                    chkAuthentication.Enabled = true;
                    // With a DropDownList combo, setting Text selects the matching item. That
                    // raises SelectedIndexChanged, which fills the share, switch and credential
                    // fields for the first drive.
                    cmbMapDriveList.Text = arrMapDetails[0].driveletter;
                    string szMapDriveDetails1 = string.Empty;
                    // Create File with new Map Drives
                    foreach (MapDetails arrMapdet in arrMapDetails)
                    {
                        // The rewrite uses Environment.MachineName for machine, with no domain
                        // lookup. The drive letter is rebuilt from its first character plus ":",
                        // and the password goes through EncryptPwd.
                        szMapDriveDetails1 = szMapDriveDetails1 + "\n<item drive=\"" + arrMapdet.driveletter[0] + ":" + "\" " + "unc=\"" + arrMapdet.sharepath
                                            + "\" " + "authunticate=\"" + arrMapdet.authenticate + "\" " + "machine=\"" + System.Environment.MachineName + "\" " +
                                            "username=\"" + arrMapdet.username + "\" " + "password=\"" + GarviNix.Utility.Util.EncryptPwd(arrMapdet.Password) + "\"" + "/>";
                    }

                    if (!string.IsNullOrEmpty(szMapDriveDetails1))
                    {
                        szIDMappedPath = GlobalOp.sLogPath + IBCOMMON + "\\IDMappedDrives.txt";
                        // Deleting before appending leaves the file holding exactly the kept
                        // entries. TrimStart removes the leading "\n" of the first element, and
                        // the text is written as Unicode.
                        Util.Delete(false, szIDMappedPath);
                        objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "IDMappedDrives.txt", szMapDriveDetails1.TrimStart(new char[] { '\n' }), Encoding.Unicode);
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Settings.LoadMapDriveDetails: " + e.Message);
            }

            // Called directly with null arguments; the handler reads neither argument and only
            // sets the button's enabled state and position.
            btnVerifyConnection_Paint(null, null);

        }

        /// <summary>
        /// Each time a drive is selected, its UNC path is resolved again and compared with the
        /// stored share path after ampersand and apostrophe entities are turned back into raw
        /// characters. The entry is written back whenever the two differ, even if no field changed.
        /// The share, switch, credential and button controls are then filled from the selected
        /// entry.
        /// </summary>
        private void cmbMapDriveList_SelectedIndexChanged(object sender, EventArgs e)
        {
            string Path = null;
            UncUtil objUncUtil = new UncUtil(GlobalOp.sLogPath, GlobalOp.sEXEPath);
            try
            {
                MapDetails mapdetails = arrMapDetails[cmbMapDriveList.SelectedIndex];
                string szUnc = (arrMapDetails[cmbMapDriveList.SelectedIndex]).sharepath;
                Path = objUncUtil.GetUNCPath(arrMapDetails[cmbMapDriveList.SelectedIndex].driveletter);
                if (szUnc.Replace("&amp;", "&").Replace("&apos;", "'") != Path)
                {
                    // Only when the resolved path has no colon is authentication forced on. If
                    // that path is non-empty and differs from the stored one, ignoring case and
                    // surrounding spaces, the share path is replaced, the username is reset to the
                    // current profile and the password is cleared.
                    if (!Path.Contains(":"))
                    {
                        mapdetails.authenticate = 1;
                        string sharePath = objUncUtil.GetUNCPath(arrMapDetails[cmbMapDriveList.SelectedIndex].driveletter);
                        if (!string.IsNullOrEmpty(sharePath) &&
                        !sharePath.Trim().Equals(mapdetails.sharepath.Trim(), StringComparison.InvariantCultureIgnoreCase))
                        {
                            mapdetails.sharepath = sharePath;
                            mapdetails.username = Util.GetCurrentProfilename();
                            mapdetails.Password = "";
                        }
                    }
                    arrMapDetails[cmbMapDriveList.SelectedIndex] = mapdetails;
                }
                txtShareName.Text = arrMapDetails[cmbMapDriveList.SelectedIndex].sharepath;
                // Only the value 1 turns the switch ON and enables verification; any other value
                // shows OFF.
                if (arrMapDetails[cmbMapDriveList.SelectedIndex].authenticate == 1)
                {
                    chkAuthentication.Checked = true;
                    Lbl_OnOff_Auth.Text = "ON";
                    btnVerifyConnection.Enabled = true;
                }
                else
                {
                    chkAuthentication.Checked = false;
                    Lbl_OnOff_Auth.Text = "OFF";
                    btnVerifyConnection.Enabled = false;
                }
                // The credential boxes are editable only while authentication is on. Setting their
                // Text raises the TextChanged handlers, which write the same values back into the
                // selected entry.
                txtMapUsername.Enabled = chkAuthentication.Checked;
                txtMapPassword.Enabled = chkAuthentication.Checked;
                txtMapUsername.Text = arrMapDetails[cmbMapDriveList.SelectedIndex].username;
                txtMapPassword.Text = arrMapDetails[cmbMapDriveList.SelectedIndex].Password;

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.cmbMapDriveList_SelectedIndexChanged: " + ex.Message);
            }


         }

        private void chkAuthentication_Click(object sender, EventArgs e)
        {
            try
            {
                // The current switch state is read from chkAuthentication.Checked.
                if (cmbMapDriveList.Text == null)
                {
                    chkAuthentication.Checked = false;
                    Lbl_OnOff_Auth.Text = "OFF";
                    btnVerifyConnection.Enabled = false;
                }
                // With no valid selection, only the ON/OFF label and the button follow the switch;
                // no entry is changed.
                if (cmbMapDriveList.SelectedIndex < 0 || (cmbMapDriveList.SelectedIndex > arrMapDetails.Count))
                {
                    if (chkAuthentication.Checked)
                    {
                        Lbl_OnOff_Auth.Text = "ON";
                        btnVerifyConnection.Enabled = true;
                    }
                    else
                    {
                        Lbl_OnOff_Auth.Text = "OFF";
                        btnVerifyConnection.Enabled = false;
                    }
                    return;

                }
                // The copy is taken before the text boxes are cleared. Clearing them fires
                // TextChanged, which writes empty strings into the list, and the write-back below
                // stores the same empty credentials.
                MapDetails mapDetails = arrMapDetails[cmbMapDriveList.SelectedIndex];
                if (chkAuthentication.Checked == true)
                {
                    txtMapUsername.Enabled = true;
                    txtMapPassword.Enabled = true;
                    mapDetails.authenticate = 1;
                    Lbl_OnOff_Auth.Text = "ON";
                    btnVerifyConnection.Enabled = true;
                }
                else
                {
                    txtMapUsername.Enabled = false;
                    txtMapPassword.Enabled = false;
                    txtMapPassword.Text = "";
                    txtMapUsername.Text = "";
                    mapDetails.authenticate = 0;
                    mapDetails.username = string.Empty;
                    mapDetails.Password = string.Empty;
                    Lbl_OnOff_Auth.Text = "OFF";
                    btnVerifyConnection.Enabled = false;
                }

                // Needed because mapDetails is a copy of the struct; without it the switch change
                // would not reach the list.
                arrMapDetails[cmbMapDriveList.SelectedIndex] = mapDetails;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.chkAuthentication_CheckedChanged: " + ex.Message);
            }
        }

       /// <summary>
       /// Copies the selected entry, sets username and writes it back. Edits made while nothing is
       /// selected are ignored.
       /// </summary>
       private void txtMapUsername_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (cmbMapDriveList.SelectedIndex < 0)
                    return;
                MapDetails mapDetails = arrMapDetails[cmbMapDriveList.SelectedIndex];
                mapDetails.username = txtMapUsername.Text;
                arrMapDetails[cmbMapDriveList.SelectedIndex] = mapDetails;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.txtMapUsername_TextChanged: " + ex.Message);
            }
        }

        /// <summary>
        /// Same copy, change and write-back as the username handler, for the password.
        /// </summary>
        private void txtMapPassword_TextChanged(object sender, EventArgs e)
        {
            try
            {
                if (cmbMapDriveList.SelectedIndex < 0)
                    return;
                MapDetails mapDetails = arrMapDetails[cmbMapDriveList.SelectedIndex];
                mapDetails.Password = txtMapPassword.Text;
                arrMapDetails[cmbMapDriveList.SelectedIndex] = mapDetails;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.txtMapPassword_TextChanged: " + ex.Message);
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Writes every entry to the file, then adds the username currently in the text box to the
        /// AutoComp.ini list if it is absent and rebuilds the autocomplete source. Exceptions are
        /// swallowed and true is always returned. Only the username of the drive shown at save time
        /// is recorded.
        /// </summary>
        public bool SaveSettings()
        {
            try
            {
                SaveMapDriveDetails();
              
                    List<string> lstAutoComp = new List<string>();
                    string sAutComp = string.Empty;
                    objUtil.ReadFromIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MapUserName", ref sAutComp);
                    lstAutoComp = new List<string>(sAutComp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries));

                    // An empty username is never in the split list, so "," is appended and then
                    // removed by Trim. For example "u1" becomes "u1," and is stored as "u1".
                    if(!lstAutoComp.Contains(txtMapUsername.Text))
                    {
                        // For example "u1,u2" plus "u3" is stored as "u1,u2,u3". When the list was
                        // empty, ",u3" is trimmed to "u3".
                        sAutComp += "," + txtMapUsername.Text;
                        objUtil.WriteIntoIni(GlobalOp.sAppPath + IBCOMMON + "\\", "AutoComp.ini", "Settings", "MapUserName", sAutComp.Trim(new char[] { ',' })); 
                    }
                    txtMapUsername.Invalidate();   /* Refreshing for autocomplete (reloading source not working) */

                    //Adding newly added to autocomplete list
                    if (!string.IsNullOrEmpty(sAutComp.Trim(new char[] { ',' })))
                    {

                        string[] arrAutoComp = sAutComp.Split(new string[] { "," }, StringSplitOptions.RemoveEmptyEntries);

                        AutoCompleteStringCollection autoCompMapUsername = new AutoCompleteStringCollection();
                        autoCompMapUsername.AddRange(arrAutoComp);
                        txtMapUsername.AutoCompleteCustomSource = autoCompMapUsername;
                    }
                    lstAutoComp.Clear();
            }
            catch (Exception)
            {
                     //fail silently
            }

            return true;


        }

        /// <summary>
        /// Deletes the file, clears the baseline, then writes one line per working entry and adds
        /// that entry to the baseline, so bSettingsChanged reads false afterwards. If an exception
        /// stops the loop, the baseline holds only the entries written before it and the error is
        /// traced.
        /// </summary>
        private void SaveMapDriveDetails()
        {
            string szWriteTxt, sPath, szMapDriveDetails;
            string decryptpwd="";
            try
            {
                sPath = GlobalOp.sLogPath + IBCOMMON + "\\IDMappedDrives.txt";
                Util.Delete(false, sPath);
                arrMapInitDetails.Clear();

                foreach (MapDetails arrMapdet in arrMapDetails)
                {
                    // Write to configuration file
                    szMapDriveDetails = arrMapdet.sharepath;
                    if (!string.IsNullOrEmpty(szMapDriveDetails))
                    {
                        // When the share path has a backslash at index 2 or later, machine is the
                        // substring starting at index 2 with length iIndex − 1. Otherwise the
                        // whole share path is used, and an empty share path gives an empty
                        // machine.
                        if (szMapDriveDetails.Length >= 2)
                        {
                            int iIndex = szMapDriveDetails.IndexOf('\\', 2);
                            if (iIndex > 1)
                                szMapDriveDetails = szMapDriveDetails.Substring(2, iIndex - 1);
                        }
                    }
                    else
                        szMapDriveDetails = "";

                    // Only the written text carries the EncryptPwd result; the list keeps the
                    // password as entered.
                    decryptpwd = arrMapdet.Password;
                    decryptpwd = Util.EncryptPwd(decryptpwd);
                    szWriteTxt = "<item drive=\"" + arrMapdet.driveletter + "\" unc=\"" + arrMapdet.sharepath + "\" authunticate=\"" +
                                 String.Format("{0}", arrMapdet.authenticate) + "\" machine=\"" + szMapDriveDetails + "\" username=\"" +
                                                                                                                                       arrMapdet.username + "\" password=\"" + decryptpwd + "\"/>" +
                                                                                                                               Environment.NewLine;

                    // The file holds raw ampersands and apostrophes; LoadMapDriveDetails escapes
                    // them again when it reads the file.
                    szWriteTxt = szWriteTxt.Replace("&amp;", "&");
                    szWriteTxt = szWriteTxt.Replace("&apos;", "'");

                    // Each append ends with Environment.NewLine, giving one element per line as
                    // the loader's CR/LF split expects.
                    objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "IDMappedDrives.txt", szWriteTxt, Encoding.Unicode);
                    arrMapInitDetails.Add(arrMapdet);

                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.SaveMapDriveDetails: " + ex.Message);
            }
        }

        #endregion

        private void pictMapSetupHelp_Click(object sender, EventArgs e)
        {
            // Associates the help text with the icon; toolTip1 then shows it as a balloon while
            // the pointer rests on the icon.
            toolTip1.SetToolTip(this.pictMapSetupHelp, TextMessages.ToolTipMessage("Preferences.chkAuthentication"));
        }

        private void pictMapSetupHelp_Paint(object sender, PaintEventArgs e)
        {
            // On every repaint the icon is moved to 5 px right of the ON/OFF label at y 110, so it
            // follows the label's width as its text switches between ON and OFF.
            pictMapSetupHelp.Location = new Point(Lbl_OnOff_Auth.Location.X + Lbl_OnOff_Auth.Width + 5, 110);
        }

        private void HelpIcon_MouseLeave(object sender, EventArgs e)
        {
            // The cursor is set on the whole control, not just the help icon.
            this.Cursor = Cursors.Arrow;
        }

        private void HelpIcon_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }

        private void pictMapDriveHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(this.pictMapDriveHelp, TextMessages.ToolTipMessage("Preferences.pictMapDriveHelp"));
        }

        #region Verify Map Drive

        /// <summary>
        /// Each time the user clicks the verify button, asks the service to verify the connection to the selected drive.
        /// </summary>
        private void BtnVerifyConnection_Click(object sender, EventArgs e)
        {
            try
            {
                // The button is disabled while the modal message is shown, then re-enabled.
                if (cmbMapDriveList.SelectedIndex == -1)
                {
                    this.btnVerifyConnection.Enabled = false;
                    UserControls.MessageBoxForm.Show("Drive cannot be empty.", MessageBoxFormButtons.OK);
                    this.btnVerifyConnection.Enabled = true;
                    return;
                }
                else
                {
                    MapDetails mapDetails = arrMapDetails[cmbMapDriveList.SelectedIndex];
                    // Sends the selected entry's fields, with the password as held in memory, plus
                    // an empty final argument.
                    VerifyMapConnectionCommand objverifyMapconnCmd = new VerifyMapConnectionCommand(mapDetails.driveletter, mapDetails.sharepath, mapDetails.username, mapDetails.Password, mapDetails.authenticate,"");
                    TCPClientWrapper.Instance.SendMessage(objverifyMapconnCmd);
                    this.btnVerifyConnection.Enabled = false;
                    waitingForResponse = true;
                    // Fallback in case no response arrives. After 180000 ms (three minutes) the
                    // button state is recomputed; the thread does not clear waitingForResponse.
                    new Thread(delegate()
                    {
                        Thread.Sleep(180000);
                        EnableVerifyConnBtn();
                    }) { }.Start();
                }
                
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.BtnVerifyConnection_Click: " + ex.Message);
            }
        }

       /// <summary>
       /// Can be called from the timer thread and the UI thread; a call from another thread is
       /// re-run on the UI thread through a blocking Invoke. With a selection, the button ends up
       /// enabled only when the switch is on. With no selection and the switch on, its state is
       /// left unchanged.
       /// </summary>
       private void EnableVerifyConnBtn()
        {
            try
            {
                 if (this.InvokeRequired)
                 {
                     this.Invoke(new Action(EnableVerifyConnBtn));
                     return;
                 }
                 if (cmbMapDriveList.SelectedIndex != -1)
                    btnVerifyConnection.Enabled = true;
                if (!chkAuthentication.Checked)
                    btnVerifyConnection.Enabled = false;

            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.EnableVerifyConnBtn: " + ex.Message);
            }
        }
        /// <summary>
        /// MessageReceived may be raised off the UI thread, so the handler re-runs itself through
        /// Invoke. Messages other than VerifyMapConnectionResponse are ignored.
        /// </summary>
        private void Instance_MessageReceived(object sender, TCPMessage message)
        {
            try
            {
                if (message is VerifyMapConnectionResponse)
                {
                    if (this.InvokeRequired)
                    {
                        this.Invoke(new MessageReceivedEventHandler(Instance_MessageReceived), new object[] { sender, message });
                    }
                    else
                    {
                        waitingForResponse = false;
                        VerifyMapConnectionResponse conn = message as VerifyMapConnectionResponse;
                        if (conn != null)
                        {
                            if (conn.IsSuccess)
                            {
                                UserControls.MessageBoxForm.Show("Connected to mapped drive.", MessageBoxFormButtons.OK);
                                // A successful verification persists every entry and the
                                // autocomplete list through SaveSettings.
                                SaveSettings();
                            }
                            else
                            {
                                

                                string strErrMsg = conn.Error.Trim();

                                if (!string.IsNullOrEmpty(strErrMsg))
                                {

                                    // A non-empty error adds a "Reason:" line under the failure
                                    // message; otherwise nothing is appended.
                                    strErrMsg = Environment.NewLine + "Reason: " + strErrMsg;
                                }
                                else
                                {
                                    strErrMsg = string.Empty;

                                }
                                UserControls.MessageBoxForm.Show("Connection could not be established to mapped drive." + strErrMsg, MessageBoxFormButtons.OK);
                                // The password cleared belongs to the drive selected when the
                                // response arrives. Clearing the text box also fires
                                // txtMapPassword_TextChanged, which writes the same empty value.
                                MapDetails mapDetails = arrMapDetails[cmbMapDriveList.SelectedIndex];
                                mapDetails.Password = "";
                                txtMapPassword.Text = "";
                                arrMapDetails[cmbMapDriveList.SelectedIndex] = mapDetails;
                            }
                            EnableVerifyConnBtn();
                        }
                    }
                }
            }
            catch (Exception es)
            {
                // Failures here are logged through TCPServer.WriteLog instead of objUtil.
                TCPServer.WriteLog("MapDriveSettingsControl message recieved exception :" + es.ToString() + Environment.NewLine);
            }
        }

        /// <summary>
        /// Disables the button when nothing is selected, and recomputes its state when no response
        /// is pending. It then right-aligns the button 5 px inside flowLayoutPanel20's right edge:
        /// with the designer sizes, 25 + 534 − 110 = 449, minus 5 gives x 444.
        /// </summary>
        private void btnVerifyConnection_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                if (cmbMapDriveList.SelectedIndex == -1)
                {
                    btnVerifyConnection.Enabled = false;
                }
                else if (!waitingForResponse)
                {
                   EnableVerifyConnBtn();
                }
                int iX = flowLayoutPanel20.Location.X + flowLayoutPanel20.Size.Width - btnVerifyConnection.Size.Width;
                btnVerifyConnection.Location = new Point(iX - 5, btnVerifyConnection.Location.Y);
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.btnVerifyConnection_Paint: " + ex.Message);
            }
        }

        #endregion
    }

}
