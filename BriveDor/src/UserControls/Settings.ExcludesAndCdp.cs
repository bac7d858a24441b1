/*
 * Fills the Settings control's two exclusion lists and drives its CDP, alert, update and layout
 * controls. LoadDefaultExcludes resolves well-known folders through ReadAndLoadDefExData into
 * lvwExclFullPath and counts them. LoadNonDefaultExcludes then replays saved lines, each a path
 * followed by a one-character checked flag, through ReadAndLoadNonDefExData into lvwExclFullPath
 * and lvwExclPartPath. The checkbox and combo handlers write no files; they stage string values in
 * BriveDorIniValues or BriveDorServerIniValues through upsert helpers, while
 * BriveDorSettingsInitValues records the CDP state shown at load. EnableDisableCDP derives the CDP
 * controls from account type, lock settings and the CDPCHECKED INI key, and the CDP handlers look
 * up dictCDPFrequencyItems, which LoadCDPFrequencyComboItems builds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Data;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Linq;
using Newtonsoft.Json;
using Microsoft.Win32;
using System.Management; 

using GarviNix.Utility;

using Client.Common;
using Client.GUI.TreeView;
using Client.Controls;
using Client.Utility;
using Client;
namespace UserControls
{
    public partial class Settings : UserControl
    {
        /// <summary>
        /// Resolves one folder chosen by sIniKey and, when the result is non-empty and no item in
        /// lvwExclFullPath already has that text, adds it as a checked folder entry (image 1) whose
        /// key and text are both the path. A key with no matching case leaves strTempString empty,
        /// so nothing is added. Any exception, such as an unset environment variable making
        /// ToString fail, is traced and the entry is skipped.
        /// </summary>
        private void ReadAndLoadDefExData(string sFileName, ref ListView lstExclude, string sIniKey, bool bFolder)
        {
            var strTempString = "";
            string sAppdataFolder = "";
            object key = null;

            try
            {
                switch (sIniKey)
                {
                    case "WinDir":
                        // Environment variable names are case-insensitive on Windows, so "WinDir"
                        // lowered to "windir" still finds the Windows folder.
                        strTempString = System.Environment.GetEnvironmentVariable(sIniKey.ToLowerInvariant()).ToString();
                        break;
                    case "Temp":
                        strTempString = Path.GetTempPath().ToString();
                        break;
                    case "IBFLD":
                        // IBFLD resolves to the folder holding the running executable.
                        strTempString = Path.GetDirectoryName(Application.ExecutablePath).ToString();
                        break;
                    case "TempIntDir":
                        strTempString = System.Environment.GetFolderPath(System.Environment.SpecialFolder.InternetCache).ToString();
                        break;
                    case "appdata":
                        // Takes the parent of the roaming application-data folder, e.g.
                        // C:\Users\Name\AppData\Roaming becomes C:\Users\Name\AppData, so the
                        // whole AppData tree is covered, not just Roaming.
                        strTempString = Path.GetDirectoryName(Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData)).ToString();
                        break;
                    case "Cookies":
                        strTempString = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Cookies).ToString();
                        break;
                    case "IBFLD_APP":
                        strTempString = GlobalOp.sAppPath;
                        break;
                    case "IBFLD_ALLUSERS":
                        var strProfilePath = Environment.GetEnvironmentVariable("UserProfile");
                        // Replaces the last segment of the profile path: C:\Users\Name becomes
                        // C:\Users\All Users. A profile path with no backslash makes LastIndexOf
                        // return -1 and Substring throw, which the catch below traces.
                        strProfilePath = strProfilePath.Substring(0, (strProfilePath.LastIndexOf("\\"))) + "\\All Users";
                        strTempString = strProfilePath;
                        break;
                    case "VistaMusic":
                        // The media cases read the Personal shell folder from the current user's
                        // hive first and fall back to the machine hive, then append a fixed
                        // subfolder name.
                        key = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                        if (key != null)
                        {
                            sAppdataFolder = key.ToString();
                        }
                        else
                        {
                            key = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                            if (key != null)
                            {
                                sAppdataFolder = key.ToString();
                            }
                        }
                        // Trimming a trailing backslash keeps the appended name from doubling the
                        // separator: "D:\Docs\" becomes "D:\Docs\My Music".
                        if (!string.IsNullOrEmpty(sAppdataFolder) && sAppdataFolder.EndsWith("\\"))
                        {
                            sAppdataFolder = sAppdataFolder.TrimEnd('\\');
                        }
                        strTempString = sAppdataFolder + "\\My Music";
                        break;
                    case "VistaVideos":
                        // Same lookup and trimming as VistaMusic, ending in "\My Videos".
                        key = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                        if (key != null)
                        {
                            sAppdataFolder = key.ToString();
                        }
                        else
                        {
                            key = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                            if (key != null)
                            {
                                sAppdataFolder = key.ToString();
                            }
                        }
                        if (!string.IsNullOrEmpty(sAppdataFolder) && sAppdataFolder.EndsWith("\\"))
                        {
                            sAppdataFolder = sAppdataFolder.TrimEnd('\\');
                        }
                        strTempString = sAppdataFolder + "\\My Videos";
                        break;
                    case "VistaPictures":
                        // Same lookup and trimming as VistaMusic, ending in "\My Pictures".
                        key = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                        if (key != null)
                        {
                            sAppdataFolder = key.ToString();
                        }
                        else
                        {
                            key = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                            if (key != null)
                            {
                                sAppdataFolder = key.ToString();
                            }
                        }
                        if (!string.IsNullOrEmpty(sAppdataFolder) && sAppdataFolder.EndsWith("\\"))
                        {
                            sAppdataFolder = sAppdataFolder.TrimEnd('\\');
                        }
                        strTempString = sAppdataFolder + "\\My Pictures";
                        break;
                    case "VistaApplicationData":
                        // Uses the Local AppData shell folder instead of Personal, with the same
                        // fallback and trimming, then appends "\Application Data".
                        key = Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Local AppData");
                        if (key != null)
                        {
                            sAppdataFolder = key.ToString();
                        }
                        else
                        {
                            key = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Local AppData");
                            if (key != null)
                            {
                                sAppdataFolder = key.ToString();
                            }
                        }
                        if (!string.IsNullOrEmpty(sAppdataFolder) && sAppdataFolder.EndsWith("\\"))
                        {
                            sAppdataFolder = sAppdataFolder.TrimEnd('\\');
                        }
                        strTempString = sAppdataFolder + "\\Application Data";
                        break;
                }

                // The path is used as both key and text so later Items[path] and ContainsKey
                // lookups can find the entry by key.
                if (!string.IsNullOrEmpty(strTempString) && !lvwExclFullPath.Items.Cast<ListViewItem>().Any(item => item.Text == strTempString))
                {

                    // E.g. a temp path of "C:\Temp\" is stored as "C:\Temp".
                    if (strTempString.EndsWith("\\"))
                        strTempString = strTempString.TrimEnd('\\');
                    ListViewItem list = lvwExclFullPath.Items.Add(strTempString, strTempString, 1);
                    list.Checked = true;
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Settings.ReadAndLoadDefExData: " + e.Message);
            }
        }

        /// <summary>
        /// Adds the default folder exclusions in a fixed order: Windows folder, executable folder
        /// and AppData parent, then, on newer systems, the app path, All Users and three media
        /// folders. Each call catches its own errors, so one unresolved folder does not stop the
        /// rest.
        /// </summary>
        private void LoadDefaultExcludes()
        {
            try
            {
                ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "WinDir", true);
                ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "IBFLD", true);
                ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "appdata", true);
                // Windows Vista and later report major version 6 or above; on version 5.x only the
                // first three entries are added.
                if (Environment.OSVersion.Version.Major > 5)
                {
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "IBFLD_APP", true);
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "IBFLD_ALLUSERS", true);
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "VistaMusic", true);
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "VistaVideos", true);
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "VistaPictures", true);
                }
                // The list is not cleared here, so nDefaultCount counts every item present after
                // the defaults, including any that were in the list before this call.
                nDefaultCount = lvwExclFullPath.Items.Count;
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Settings.LoadDefaultExcludes: " + e.Message);
            }
        }

        /// <summary>
        /// Restores saved exclusion state from files in the GlobalOp.sAppPath + IBCOMMON folder.
        /// Entries already in lvwExclFullPath get their checked state from ExcludeOption.txt when
        /// that file exists; otherwise every item currently in the list is checked.
        /// </summary>
        private void LoadNonDefaultExcludes()
        {
            try
            {
                // Both lists share one image list; ReadAndLoadNonDefExData uses index 1 for
                // folders and 0 for files.
                lvwExclFullPath.SmallImageList = imageListFilesDir;
                lvwExclPartPath.SmallImageList = imageListFilesDir;

                if (File.Exists(GlobalOp.sAppPath + IBCOMMON + "\\ExcludeOption.txt"))
                    ReadAndLoadNonDefExData("ExcludeOption.txt", ref lvwExclFullPath, true); //load and check items from previous use
                else
                {
                    for (int index = 0; index < lvwExclFullPath.Items.Count; index++)
                    {
                        lvwExclFullPath.Items[index].Checked = true;
                    }
                }

                // ExcludeFileFullpath.txt entries join lvwExclFullPath as files beside the
                // folders, while ExcludeWldFld.txt and ExcludeWldFile.txt entries go into
                // lvwExclPartPath as folders and files.
                ReadAndLoadNonDefExData("ExcludeFileFullpath.txt", ref lvwExclFullPath, false); //load and check items from previous use
                ReadAndLoadNonDefExData("ExcludeWldFld.txt", ref lvwExclPartPath, true); //load and check items from previous use
                ReadAndLoadNonDefExData("ExcludeWldFile.txt", ref lvwExclPartPath, false); //load and check items from previous use
                // Makes sure strPortablePath, with every space removed (e.g. "A B" becomes "AB"),
                // is in the partial list. When missing, it is appended to the
                // EXLUDE_PARTIALFOLDERPATH file with a trailing "1", the path-plus-flag format
                // ReadAndLoadNonDefExData parses, and added to the list as checked.
                if (!lvwExclPartPath.Items.ContainsKey(strPortablePath.Replace(" ", string.Empty)))
                {
                    string data = string.Empty;
                    // The newline prefix keeps the new entry off the end of an existing line; the
                    // test uses the list's item count, not the file's contents.
                    if (lvwExclPartPath.Items.Count > 0)
                        data = Environment.NewLine + strPortablePath.Replace(" ", string.Empty) + "1";
                    else
                        data = strPortablePath.Replace(" ", string.Empty) + "1";

                    objUtil.File_WriteAppend(GlobalOp.sAppPath + IBCOMMON + "\\", EXLUDE_PARTIALFOLDERPATH, data, true, true, 0, Encoding.Unicode);
                    lvwExclPartPath.Items.Add(strPortablePath.Replace(" ", string.Empty), 1).Checked = true;
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Settings.LoadNonDefaultExcludes: " + e.Message);
            }
        }

        /// <summary>
        /// Merges the lines of sFileName, read from the common folder, into lstExclude. Each line
        /// is a path plus a one-character flag: "C:\Logs1" gives path "C:\Logs", checked, and any
        /// flag other than "1" gives unchecked. If Read_File returns false the list is left as it
        /// was.
        /// </summary>
        private void ReadAndLoadNonDefExData(string sFileName, ref ListView lstExclude, bool bFolder)
        {
            char[] delimiter = { '\r', '\n' };
            string[] arr;
            string strTempString = string.Empty, sContent = string.Empty;

            try
            {
                if (objUtil.Read_File(GlobalOp.sAppPath + IBCOMMON + "\\", sFileName, ref sContent))
                {
                    // Splitting on both CR and LF with RemoveEmptyEntries handles CRLF and LF
                    // files alike and drops blank lines.
                    arr = sContent.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string data in arr)
                    {
                        if (!string.IsNullOrEmpty(data) && data.Length > 0)
                        {
                            strTempString = data.Substring(0, data.Length - 1);
                            // A new item is added when no item has this text, or when the item
                            // keyed by this path is of the other kind, so one path can appear as
                            // both a file and a folder. Otherwise only the checked state changes,
                            // which is how ExcludeOption.txt re-applies saved states to the
                            // default folders. The string indexer looks items up by key.
                            if (!lstExclude.Items.Cast<ListViewItem>().Any(item => item.Text == strTempString) ||
                                ((lstExclude.Items[strTempString].ImageIndex == 1 && bFolder == false) ||
                                 (lstExclude.Items[strTempString].ImageIndex == 0 && bFolder != false)))
                            {
                                // bFolder selects image index 1 for folders and 0 for files; key
                                // and text are both the path.
                                lstExclude.Items.Add(strTempString, strTempString, (bFolder == true ? 1 : 0)).Checked = data.Substring(data.Length - 1, 1) == "1" ? true : false;
                            }
                            else
                            {
                                lstExclude.Items[strTempString].Checked = data.Substring(data.Length - 1, 1) == "1" ? true : false;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                objUtil.Write_Trace("Error in Settings.ReadAndLoadNonDefExData: " + e.Message);
            }
        }

        /// <summary>
        /// Function is used to write default values to IDriveforWindows.ini and IDriveforWindowsServer.ini where they are missing
        /// </summary>
        private void SetDefaultINIKeys()
        {
            string sKeyVal = string.Empty;
            // An exception stops the remaining keys silently; keys written before it stay written.
            try
            {
                // Each read is preceded by clearing sKeyVal, so a key left unread is not taken as
                // set from the previous key's value. COMP, INC, UNCOMP and SHUTDOWN default to
                // "0", AUTOCON and desktopnotify to "1", each written only when it reads empty.
                sKeyVal = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", ref sKeyVal);
                if (string.IsNullOrEmpty(sKeyVal))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "COMP", "0");
                sKeyVal = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", ref sKeyVal);
                if (string.IsNullOrEmpty(sKeyVal))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "INC", "0");
                sKeyVal = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", ref sKeyVal);
                if (string.IsNullOrEmpty(sKeyVal))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UNCOMP", "0");
                sKeyVal = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", ref sKeyVal);
                if (string.IsNullOrEmpty(sKeyVal))
                { objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "AUTOCON", "1"); }
                // TempFolder, ENCON, FILEVER and DECRYPT are written without a read first, so each
                // run overwrites any stored value. ENCON goes to the server INI in the per-user
                // subfolder.
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "TempFolder", FILEPATHNAME + "\\IBWINTEMP");
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", "0");
                sKeyVal = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", ref sKeyVal);
                if (string.IsNullOrEmpty(sKeyVal))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SHUTDOWN", "0");
                sKeyVal = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", ref sKeyVal);
                if (string.IsNullOrEmpty(sKeyVal))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "desktopnotify", "1");
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "FILEVER", "0");
                objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "DECRYPT", "0");
                sKeyVal = string.Empty;
                // MIRROR is read from and defaulted to "1" in the per-user server INI, not the
                // main one.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", ref sKeyVal);
                if (string.IsNullOrEmpty(sKeyVal))
                    objUtil.WriteUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\" + g_strUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "MIRROR", "1");
            }
            catch { }
        }

        /// <summary>
        /// Inserts or overwrites the key in BriveDorSettingsInitValues, so repeated calls keep only
        /// the latest value.
        /// </summary>
        private void AddToBriveDorInitialSettings(string key, string value)
        {
            if (!BriveDorSettingsInitValues.ContainsKey(key))
                BriveDorSettingsInitValues.Add(key, value);
            else
                BriveDorSettingsInitValues[key] = value;
        }

        /// <summary>
        /// Function to enable / Disable the CDP  checkbox
        /// </summary>
        private void EnableDisableCDP(bool bIsRelativePath, string sUserName)
        {
            try
            {
                // An rsync user, a relative path or a mobile-only account each disables CDP
                // outright: box unchecked and greyed with its label and combo, and "0" recorded as
                // the initial state.
                bool bMobileOnlyAcc = objUtil.CheckforMobileOnlyAcc(sUserName);
                if (UserDetails.GetUserDetailsObj().bIsRsyncUser || bIsRelativePath || bMobileOnlyAcc)//Relative Paths-for private mapping
                {
                    chkCDP.Checked = false;
                    chkCDP.Enabled = false;
                    lblCDPFreq.Enabled = false;
                    cmbCDPFreq.Enabled = false;
                    AddToBriveDorInitialSettings("CDPCHECKED", "0");
                }
                else if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    string sCDPVal = string.Empty;
                    // Any stored value other than "1" after trimming, including an empty one,
                    // leaves CDP off.
                    objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CDPCHECKED", ref sCDPVal);

                    // When locked, AutoCheck off means clicks no longer toggle the box while it
                    // stays enabled, and the frequency combo is greyed.
                    if (!prefLockSettings_Instance.IsCDPLocked)
                    {
                        chkCDP.AutoCheck = true;
                        cmbCDPFreq.Enabled = true;
                    }
                    else
                    {
                        chkCDP.AutoCheck = false;
                        cmbCDPFreq.Enabled = false;
                    }

                    // Setting Checked in code does not raise Click, so chkCDP_Click stages nothing
                    // here; the loaded state goes into the initial-settings dictionary instead.
                    if (sCDPVal.Trim() == "1" && !UserDetails.GetUserDetailsObj().bIsRsyncUser)//CDP will be turned on only if we have a value in ini or it's not a relative path
                    {
                        chkCDP.Checked = true;
                        cmbCDPFreq.Enabled = !prefLockSettings_Instance.IsCDPLocked;
                        AddToBriveDorInitialSettings("CDPCHECKED", "1");
                    }
                    else
                    {
                        AddToBriveDorInitialSettings("CDPCHECKED", "0");
                        cmbCDPFreq.Enabled = false;
                        chkCDP.Checked = false;
                    }
                    // The label is enabled in this branch whether or not the combo is.
                    lblCDPFreq.Enabled = true;
                }
            }
            catch { }
        }

        /// <summary>
        /// Returns the staged value for Key. A missing key is inserted with an empty value, so
        /// afterwards BriveDorIniValues holds an entry for it. Any exception, such as a null key,
        /// yields an empty string.
        /// </summary>
        private string GetValue(string Key)
        {
            try
            {
                if (BriveDorIniValues.ContainsKey(Key))
                {
                    return BriveDorIniValues[Key];
                }
                else
                {
                    var Value = string.Empty;
                    AddToBriveDorIniDict(Key, Value);
                    return Value;
                }
            }
            catch
            {
                return string.Empty;

            }
        }

        private void LoadCDPFrequencyComboItems()
        {
            /*
                dictionary object contains 2 values - Key and Value
                Key- string to be shown in UI based on supported localized strings
                Value- is a string to be stored in the v3.ini file as the CDP setting, this string will be in english
             */
            try
            {
                // Each call builds a new dictionary that replaces the previous one. Keys are the
                // localized display texts and values the English strings stored in the INI; with a
                // template such as "{0} min", the 10-minute entry maps "10 min" to "10 Minutes".
                // Two equal display texts make Add throw, and the catch leaves the combo unbound.
                dictCDPFrequencyItems = new Dictionary<string, string>();
                string strTemplate = UserControls.Utility.LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_MINS");
                dictCDPFrequencyItems.Add(UserControls.Utility.LocalizationUtility.GetLocalizationString("CMB_FREQ_ITEM_REALTIME"), "Real-time");
                dictCDPFrequencyItems.Add(string.Format(strTemplate, 10), string.Format("{0} Minutes", 10));
                dictCDPFrequencyItems.Add(string.Format(strTemplate, 30), string.Format("{0} Minutes", 30));
                dictCDPFrequencyItems.Add(string.Format(strTemplate, 60), string.Format("{0} Minutes", 60));

                // A BindingSource over a dictionary exposes KeyValuePair items, which is why
                // DisplayMember and ValueMember name their Key and Value properties.
                cmbCDPFreq.DataSource = new BindingSource(dictCDPFrequencyItems, null);
                cmbCDPFreq.DisplayMember = "Key";
                cmbCDPFreq.ValueMember = "Value";
            }
            catch { }
        }

        /// <summary>
        /// Method called when Settings user control is resized 
        /// </summary>
        private void Settings_Resize(object sender, EventArgs e)
        {
            try
            {
                // E.g. an outer panel 800 pixels wide gives 770 for every listed panel. The
                // minimum width stops pnlOptions from shrinking below that, and height 0 leaves
                // its height free.
                int controlwidth = fpnl_OuterPanel.Width - 30;
                pnlOptions.MinimumSize = new System.Drawing.Size(controlwidth, 0);
                fpnl_VerifySelection.Width = pnlCDP.Width = pnlOptions.Width = pnlHeader_GeneralSettings.Width = controlwidth;
                pnlExclude.Width = pnlOpenFile.Width = pnlMapped.Width = pnlBWThrottle.Width = pnlEncryption.Width = pnlMirrRel.Width
                    = flowPnlEncKey.Width = pnlHeader_ExcludeFromBackup.Width = pnlHeader_BandWidthThrottle.Width
                    = pnlHeader_CPUThrottle.Width = pnlHeader_MappedDriveSetup.Width = controlwidth;

                #region Keep controls after checkbox
                // Each control is placed 5 pixels right of the previous one's Right edge, keeping
                // its Y. Order matters because each line reads the Right of the control moved just
                // before: label Right 200 and a 50-pixel up-down give the up-down X 205 and Right
                // 255, so lblAt goes to 260.
                UpDownVerifySelection.Location = new Point(lblVerifyBkpSet.Right + 5, UpDownVerifySelection.Location.Y);
                lblAt.Location = new Point(UpDownVerifySelection.Right + 5, lblAt.Location.Y);
                DTPickerVerifySelection.Location = new Point(lblAt.Right + 5, DTPickerVerifySelection.Location.Y);
                lblOR.Location = new Point(DTPickerVerifySelection.Right + 5, lblOR.Location.Y);
                btn_VerifySelectionNow.Location = new Point(lblOR.Right + 5, btn_VerifySelectionNow.Location.Y);
                pictVerifyBkpSet.Location = new Point(btn_VerifySelectionNow.Right + 5, pictVerifyBkpSet.Location.Y);
                pictVerifyLock.Location = new Point(pictVerifyBkpSet.Right + 5, pictVerifyLock.Location.Y);

                // Each chain starts from a checkbox's Right edge, so the icons after it follow the
                // checkbox's actual width.
                UpDnFailPerc.Location = new Point(chkFailPerc.Right + 5, UpDnFailPerc.Location.Y);
                lblFailPerc.Location = new Point(UpDnFailPerc.Right + 5, lblFailPerc.Location.Y);
                pictFailPerc.Location = new Point(lblFailPerc.Right + 5, pictFailPerc.Location.Y);
                pictFailPercLock.Location = new Point(pictFailPerc.Right + 5, pictFailPercLock.Location.Y);

                UpDownFailPercentMissing.Location = new Point(chkFailForMissing.Right + 5, UpDownFailPercentMissing.Location.Y);
                label1.Location = new Point(UpDownFailPercentMissing.Right + 5, label1.Location.Y);
                pictFailPercentForMissing.Location = new Point(label1.Right + 5, pictFailPercentForMissing.Location.Y);
                picLockMissing.Location = new Point(pictFailPercentForMissing.Right + 5, picLockMissing.Location.Y);

                UpDnNotify.Location = new Point(chk7DaysAlert.Right + 5, UpDnNotify.Location.Y);
                lblAlertMsg.Location = new Point(UpDnNotify.Right + 5, lblAlertMsg.Location.Y);
                pictAlert7days.Location = new Point(lblAlertMsg.Right + 5, pictAlert7days.Location.Y);
                pictAlertDis.Location = new Point(pictAlert7days.Right + 5, pictAlertDis.Location.Y);


                pictEnableAutoUpdate.Location = new Point(chkEnableAutoUpdate.Right + 5, pictEnableAutoUpdate.Location.Y);
                pictUpdateDis.Location = new Point(pictEnableAutoUpdate.Right + 5, pictUpdateDis.Location.Y);

                //Ignore Errors Tooltip
                pictIgnoreErrorsHelp.Location = new Point(chkIgnoreErrors.Right + 5, pictIgnoreErrorsHelp.Location.Y);
                pictIgnoreErrorsDis.Location = new Point(pictIgnoreErrorsHelp.Right + 5, pictIgnoreErrorsDis.Location.Y);

                //Restore Destination Help
                pictRestoreHelp.Location = new Point(chkRestoreDest.Right + 5, pictRestoreHelp.Location.Y);
                pictRestoreDis.Location = new Point(pictRestoreHelp.Right + 5, pictRestoreDis.Location.Y);

                //ShutDown help
                pictShutDownDis.Location = new Point(chkshutdown.Right + 5, pictShutDownDis.Location.Y);

                //Sleep Mode help
                pictSleepModeHelp.Location = new Point(chkSleepMode.Right + 5, pictSleepModeHelp.Location.Y);
                pictSleepModDis.Location = new Point(pictSleepModeHelp.Right + 5, pictSleepModDis.Location.Y);

                //Multi Engine help
                pictMultiEngineHelp.Location = new Point(chkMultiEngine.Right + 5, pictMultiEngineHelp.Location.Y);
                picMutliChunksLock.Location = new Point(pictMultiEngineHelp.Right + 5, picMutliChunksLock.Location.Y);

                //Multi Profile help
                pictMultiProfileHelp.Location = new Point(chkMultiProfile.Right + 5, pictMultiProfileHelp.Location.Y);
                allowCurrentProfLock.Location = new Point(pictMultiProfileHelp.Right + 5,allowCurrentProfLock.Location.Y);

                #endregion
            }
            catch { }
        }

        /// <summary>
        /// chk fail to enable failed percent settings
        /// </summary>
        private void chkFailPerc_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                #region write to BriveDorForWindowsServer.ini
                try
                {
                    // Only the in-memory server dictionary changes; the inner try means a failure
                    // there is swallowed without affecting anything else.
                    AddToBriveDorServerIniDict("FailPercent", chkFailPerc.Checked ? "1" : "0");
                }
                catch { }
                #endregion
            }
            catch { }
        }

        private void chk7DaysAlert_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Both branches come to the inverse of the lock flag, so UpDnNotify's enabled
                // state follows the lock only, not whether the checkbox is checked.
                if (!prefLockSettings_Instance.IsSchBkpFailureAlertLocked)
                {
                    UpDnNotify.Enabled = !prefLockSettings_Instance.IsSchBkpFailureAlertLocked;
                }
                else
                {
                    UpDnNotify.Enabled = false;
                }
                #region write to BriveDorForWindowsServer.ini
                try
                {
                    // Stages SchAlert as "1" or "0" in the server dictionary.
                    AddToBriveDorServerIniDict("SchAlert", chk7DaysAlert.Checked ? "1" : "0");
                }
                catch { }
                #endregion

            }
            catch { }


        }

        private void chkMultiProfile_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Enable Auto update
        /// </summary>
        private void chkEnableAutoUpdate_Click(object sender, EventArgs e)
        {
            try
            {
                // AutoUpdateDate is cleared to an empty string on every click, whether the box
                // ends up checked or not.
                AddToBriveDorIniDict("AutoUpdateStatus", chkEnableAutoUpdate.Checked ? "1" : "0");
                AddToBriveDorIniDict("AutoUpdateDate", string.Empty);
            }
            catch { }
        }

        private void chkCDP_Click(object sender, EventArgs e)
        {
            try
            {
                // Click is raised after AutoCheck has toggled Checked, so Checked already holds
                // the new state. With AutoCheck off while locked, Checked is unchanged and the
                // current state is simply staged again.
                if (chkCDP.Checked)
                {
                    // Turning CDP on also stages the frequency currently shown, since
                    // cmbCDPFreq_SelectedIndexChanged ignores selections made while the box was
                    // unchecked.
                    AddToBriveDorIniDict("CDPCHECKED", "1");
                    cmbCDPFreq.Enabled = true;
                    lblCDPFreq.Enabled = true;
                    // Stores the mapped English value for the displayed text, as the
                    // SelectedIndexChanged handler does.
                    AddToBriveDorIniDict("CDPFREQ", dictCDPFrequencyItems.FirstOrDefault(item => string.Compare(item.Key, cmbCDPFreq.Text.Trim(), true) == 0).Value);
                }
                else
                {
                    // Turning CDP off leaves any previously staged CDPFREQ as it was.
                    AddToBriveDorIniDict("CDPCHECKED", "0");
                    cmbCDPFreq.Enabled = false;
                    lblCDPFreq.Enabled = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// save the cdp frequency
        /// </summary>
        private void cmbCDPFreq_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Frequency changes while CDP is off, including those raised by data binding, are
                // not staged.
                if (chkCDP.Checked)
                {
                    // The trimmed combo text is matched case-insensitively against the localized
                    // keys, e.g. "10 min" gives "10 Minutes". With no match, FirstOrDefault
                    // returns a default pair whose Value is null, and that null is staged.
                    var Value = dictCDPFrequencyItems.FirstOrDefault(item => string.Compare(item.Key, cmbCDPFreq.Text.Trim(), true) == 0).Value;
                    AddToBriveDorIniDict("CDPFREQ", Value);
                }
            }
            catch { }
        }
        /// <summary>
        /// enable/disable the vss for open files
        /// </summary>
        private void chkVSSforOPenfiles_Click(object sender, EventArgs e)
        {
            try
            {
                // USEVSS is staged as "1" or "0", and the temp path box and its browse button are
                // enabled to match.
                if (chkVSSforOPenfiles.Checked)
                {
                    AddToBriveDorIniDict("USEVSS", "1");
                    txtVSStemppath.Enabled = btnVSStemppath.Enabled = true;
                }
                else
                {
                    AddToBriveDorIniDict("USEVSS", "0");
                    txtVSStemppath.Enabled = btnVSStemppath.Enabled = false;
                }
            }
            catch { }
        }

        /// <summary>
        /// Inserts or overwrites Key in BriveDorIniValues; any exception, such as a null key, is
        /// swallowed and nothing is staged.
        /// </summary>
        private void AddToBriveDorIniDict(string Key, string Value)
        {
            try
            {
                if (BriveDorIniValues.ContainsKey(Key))
                    BriveDorIniValues[Key] = Value;
                else
                    BriveDorIniValues.Add(Key, Value);
            }
            catch { }
        }

        /// <summary>
        /// Same insert-or-overwrite for BriveDorServerIniValues, used for server INI keys such as
        /// FailPercent and SchAlert.
        /// </summary>
        private void AddToBriveDorServerIniDict(string Key, string Value)
        {
            try
            {
                if (BriveDorServerIniValues.ContainsKey(Key))
                    BriveDorServerIniValues[Key] = Value;
                else
                    BriveDorServerIniValues.Add(Key, Value);
            }
            catch { }
        }


        /// <summary>
        /// Subscribers get false before the save and true only if SaveSettings returns true, so a
        /// failed save leaves them with false alone. The null checks cover the case where nobody is
        /// subscribed.
        /// </summary>
        private void btnSaveSettings_Click(object sender, EventArgs e)
        {
            if (UpdateSaveStatus != null)
                UpdateSaveStatus(sender, new Util.UpdateStatusEventArgs(false));
            if (SaveSettings()) // call to save all settings
            {
                if (UpdateSaveStatus!=null)
                    UpdateSaveStatus(sender, new Util.UpdateStatusEventArgs(true));
            }
        }

        /// <summary>
        /// CDP settings will be saved on toggling the check box
        /// </summary>
        public void SaveCDPSettings()
        {
            // Reads UserName and re-runs EnableDisableCDP, which resets the checkbox, combo and
            // initial-settings entry from the stored CDPCHECKED value; with bIsRelativePath false,
            // only an rsync or mobile-only account disables CDP.
            string sUserName = "";
            objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
            EnableDisableCDP(false, sUserName);
        }
    }
}
