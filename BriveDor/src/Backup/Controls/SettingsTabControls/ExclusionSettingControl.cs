/*
 * Runs a settings page where the user chooses paths to leave out of backups. The paths sit in two
 * checkbox lists, one for full paths and one for partial name patterns, and two radio buttons
 * decide which list is visible. Loading fills the full-path list with computed system folders,
 * then merges entries from text files in which each line is a name followed by a one-character
 * flag, '1' meaning checked. It then copies both lists into three dictionaries that act as the
 * baseline for change detection, for the bSettingsChanged property and for saving. Saving rewrites
 * the text files, takes a new baseline and notifies the main form, the TCP service and
 * ExcludeListChanged subscribers.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using Microsoft.Win32;

using GarviNix;
using GarviNix.AppResource;
using GarviNix.TCP;
using GarviNix.Utility;

using UserControls;
using UserControls.Utility;

namespace Backup.Controls.SettingsTabControls
{
    public partial class ExclusionSettingControl : UserControl
    {
        #region Variables
        /// <summary>
        /// Names read from the resource dictionary in the constructor. IBCOMMON is the subfolder
        /// that sits between the application or log path and every exclude file name.
        /// </summary>
        private string IBCOMMON = string.Empty;
	    private string IBWINSERVERINI = string.Empty;
        private string IBWINIDRIVEINI = string.Empty;
        private string ELMERAIDRIVE = string.Empty;
        
        /// <summary>
        /// Utility instance used for file reads and appends, profile reads and trace logging. Every
        /// catch block in this class that logs goes through it.
        /// </summary>
        private GarviNix.Utility.Util objUtil;
        /// <summary>
        /// Supplies sAppPath, the base that loading reads from, and sLogPath, the base that saving
        /// writes to, plus the user name.
        /// </summary>
        private Client.Utility.GlobalOperation GlobalOp;

        /// <summary>
        /// Baseline of the full-path list, keyed by row text, with the checked state as the value.
        /// A row whose check box was toggled counts as changed, because the comparison matches text
        /// and flag as a pair.
        /// </summary>
        private Dictionary<String, bool> dictExcludeItems = new Dictionary<string, bool>();
		/// <summary>
		/// Baseline of partial-list rows with image index 0, the file icon.
		/// </summary>
		private Dictionary<String, bool> dictPartialExcludeFileItems = new Dictionary<string, bool>();
        /// <summary>
        /// Baseline of partial-list rows with image index 1, the folder icon. Rows with any other
        /// image index belong to neither baseline.
        /// </summary>
        private Dictionary<String, bool> dictPartialExcludeFolderItems = new Dictionary<string, bool>();

        /// <summary>
        /// Stays empty unless the StrPortablePath resource is non-empty. LoadNonDefaultExcludes
        /// makes sure a row with this text, minus its spaces, exists in the partial list.
        /// </summary>
        private string strPortablePath = string.Empty;

        /// <summary>
        /// Number of rows in the full-path list right after the computed defaults are added. The
        /// delete handlers keep any row whose index is below this number.
        /// </summary>
        int nDefaultCount;
        private bool bsettingschanged;

        /// <summary>
        /// Holds 1 and is never reassigned in this class, so in SaveExcludes only the image index
        /// decides which file a row is written to.
        /// </summary>
        private int IDRIVEAPPLICATION = 1;

        /// <summary>
        /// Name of the file that LoadNonDefaultExcludes appends the portable-path entry to, taken
        /// from the ExclPartFldPath resource.
        /// </summary>
        private string EXLUDE_PARTIALFOLDERPATH = string.Empty;

        /// <summary>
        /// Reading this property recomputes the change state and stores it. Setting it to false
        /// accepts the current list contents as the new baseline.
        /// </summary>
        public bool bSettingsChanged
        {
            get
            {
                return bsettingschanged = IsSettingsChanged();
            }
            set
            {
                bsettingschanged = value;
                if (!bsettingschanged)
                {
                    // Re-snapshotting makes IsExcludeListChanged report false until the user edits
                    // again.
                    ReloadExcludeItems();
                }
            }
        }
        /// <summary>
        /// Wrapper that reduces any exception to false. IsExcludeListChanged already maps its own
        /// failures to true, so in practice this returns whatever that method returns.
        /// </summary>
        private bool IsSettingsChanged()
        {
            try
            {
                if (IsExcludeListChanged())
                {
                    return true;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
        /// <summary>
        /// Discards unsaved edits by reloading the defaults and the files, which also takes a new
        /// baseline.
        /// </summary>
        internal void ResetLists()
        {
            LoadExcludeData();
        }

        /// <summary>
        /// Builds the same three dictionaries from the live lists and compares each with its
        /// baseline in both directions, so added, removed and re-checked rows all count. For
        /// example, a baseline {"C:\Data": true} against a live {"C:\Data": false} leaves one pair
        /// in the first Except, and the method returns true. Two rows with the same text in one
        /// group make ToDictionary throw, and that case is reported as changed.
        /// </summary>
        private bool IsExcludeListChanged()
        {
            try
            {
                Dictionary<String, bool> currentFullPathExcludeItems = lvwExclFullPath.Items.Cast<ListViewItem>()
                    .ToDictionary(item => item.Text, item => item.Checked);
                Dictionary<String, bool> partialFileExcludeItems = lvwExclPartPath.Items.Cast<ListViewItem>().Where(item => item.ImageIndex == 0)
                    .ToDictionary(item => item.Text, item => item.Checked);
                Dictionary<String, bool> partialFolderExcludeItems = lvwExclPartPath.Items.Cast<ListViewItem>().Where(item => item.ImageIndex == 1)
                    .ToDictionary(item => item.Text, item => item.Checked);

                return (currentFullPathExcludeItems.Except(dictExcludeItems).Count() > 0 ||
                        dictExcludeItems.Except(currentFullPathExcludeItems).Count() > 0 ||
                        partialFileExcludeItems.Except(dictPartialExcludeFileItems).Count() > 0 ||
                        dictPartialExcludeFileItems.Except(partialFileExcludeItems).Count() > 0 ||
                        partialFolderExcludeItems.Except(dictPartialExcludeFolderItems).Count() > 0 ||
                        dictPartialExcludeFolderItems.Except(partialFolderExcludeItems).Count() > 0);
            }
            catch
            {
                return true;
            }
        }
        #endregion

        /// <summary>
        /// Field initializers, including AppID = "1", run before this body, so every value assigned
        /// here replaces its initializer.
        /// </summary>
        public ExclusionSettingControl()
        {
            InitializeComponent();

            // Resource names that ReadUserProfile uses to find the profile files and the section
            // that holds UserName and BACKUPTYPE.
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");

            GlobalOp = new Client.Utility.GlobalOperation();
            // The util instance is tied to the log path, the executable path and the current
            // profile name with special characters stripped.
            objUtil = new GarviNix.Utility.Util(GlobalOp.sLogPath, GlobalOp.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));

            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            EXLUDE_PARTIALFOLDERPATH = ResourceDictionary.Resources.GetResource("ExclPartFldPath");

            // The portable path is replaced only when the resource is non-empty, so an empty
            // resource leaves the field as string.Empty.
            if (ResourceDictionary.Resources.GetResource("StrPortablePath").Length > 0)
            {
                strPortablePath = ResourceDictionary.Resources.GetResource("StrPortablePath");
            }
            if (ResourceDictionary.Resources.GetResource("StrPortablePath").Length > 0)
            {
                strPortablePath = ResourceDictionary.Resources.GetResource("StrPortablePath");
            }
            // AppID always takes the resource value here, even an empty one. The partial-list
            // delete handler uses it to decide whether the fixed patterns are protected.
            AppID = ResourceDictionary.Resources.GetResource("Id");

            // Product name that mnuExclDeletePartPath_Click compares against row text after
            // removing its spaces.
            strPortable = GarviNix.Utility.Util.ProductName;
        }
        string AppID = "1";
        private string strPortable = string.Empty;

        /// <summary>
        /// The lists are filled on Load rather than in the constructor, after InitializeComponent
        /// has built them.
        /// </summary>
        private void ExclusionSettingControl_Load(object sender, EventArgs e)
        {
            LoadExcludeData();
        }

        private void LoadPreferences()
        {
        }

        #region Methods and Functions:

        /// <summary>
        /// Both lists sit at the same location and size in the panel, so showing one and hiding the
        /// other is what switches the visible view. Both radio buttons share one parent, so
        /// checking one unchecks the other and both handlers fire, each arriving at the same
        /// result.
        /// </summary>
        private void rbFullPathExclude_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (PREF_EXCLUDE_LSTVIEW_HEADER1.Checked)
                {
                    lvwExclFullPath.Show();
                    lvwExclPartPath.Hide();
                }
                else
                {
                    lvwExclFullPath.Hide();
                    lvwExclPartPath.Show();
                }
            }
            catch 
            {
            }
        }

        private void rbPartialPathExclude_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (PREF_EXCLUDE_LSTVIEW_HEADER2.Checked)
                {
                    lvwExclPartPath.Show();
                    lvwExclFullPath.Hide();
                }
                else
                {
                    lvwExclPartPath.Hide();
                    lvwExclFullPath.Show();
                }
            }
            catch 
            {
            }
        }
        /// <summary>
        /// Sizes the children from the control's width. With a width of 865, the outer panel gets
        /// 865, the exclusion panel 845 and both lists 805. The height formula, with the designer's
        /// panel height of 427 and radio strip height of 26, gives lists 251 high. Both lists
        /// always get the same size, so switching between them does not shift the layout.
        /// </summary>
        private void ExclusionSettingControl_Resize(object sender, EventArgs e)
        {
            fpnl_OuterPanel.Width = this.Width + 0;
            pnlExclude.Width = fpnl_OuterPanel.Width - 20;
            lvwExclFullPath.Width = pnlExclude.Width - 40;
            lvwExclPartPath.Width = lvwExclFullPath.Width;
            lvwExclFullPath.Height = pnlExclude.Height - flowLyt_RadioButtons.Height - 150;
            lvwExclPartPath.Height = lvwExclFullPath.Height;
            pnlHeader_ExcludeFromBackup.Width = fpnl_OuterPanel.Width - 40;
            // The header is moved to a fixed point on every resize rather than left to the flow
            // layout's margins.
            pnlHeader_ExcludeFromBackup.Location = new Point(10, 10);
        }
        /// <summary>
        /// Replaces the three baselines with the current list contents. Callers run it after
        /// loading and after saving so that only later edits count as changes. If ToDictionary
        /// throws on duplicate texts, the catch leaves the baseline that failed empty, because it
        /// was already cleared.
        /// </summary>
        private void ReloadExcludeItems()
        {
            try
            {
                dictExcludeItems.Clear();
                dictExcludeItems = lvwExclFullPath.Items.Cast<ListViewItem>()
                    .ToDictionary(item => item.Text, item => item.Checked);
                dictPartialExcludeFileItems.Clear();
                dictPartialExcludeFileItems = lvwExclPartPath.Items.Cast<ListViewItem>().Where(item => item.ImageIndex == 0)
                    .ToDictionary(item => item.Text, item => item.Checked);
                dictPartialExcludeFolderItems.Clear();
                dictPartialExcludeFolderItems = lvwExclPartPath.Items.Cast<ListViewItem>().Where(item => item.ImageIndex == 1)
                    .ToDictionary(item => item.Text, item => item.Checked);
            }
            catch
            {
            }
        }
        private void ShouldEdit(object sender, LabelEditEventArgs e)
        {
            try
            {
                bool bIsDefault = false;

                String appData = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile).Trim('\\'));
                appData += "\\*\\AppData";

                String cTmpFile = "~*.tmp";

                foreach (ListViewItem item in lvwExclPartPath.SelectedItems)
                {
                    if (item.Text.Equals("BriveDorLocal") || item.Text.Equals(appData) || item.Text.Equals(cTmpFile))
                    {
                        bIsDefault = true;
                        break; 
                    }
                }
                e.CancelEdit = bIsDefault;
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The order matters here. Defaults must come first so that nDefaultCount covers only them,
        /// the files are then merged over those rows, and the baseline is taken last so that
        /// freshly loaded data does not count as a change.
        /// </summary>
        public void LoadExcludeData()
        {
            lvwExclFullPath.Items.Clear();
            lvwExclPartPath.Items.Clear();
            LoadDefaultExcludes();
            LoadNonDefaultExcludes();
            ReloadExcludeItems();
            // The view is chosen from the radio state again because the lists were rebuilt and
            // their visibility may have been changed before.
            if (PREF_EXCLUDE_LSTVIEW_HEADER2.Checked)
            {
                lvwExclPartPath.Show();
                lvwExclFullPath.Hide();
            }
            else
            {
                lvwExclPartPath.Hide();
                lvwExclFullPath.Show();
            }
        }

        /// <summary>
        /// Turns one key into a path and adds it to the full-path list as a checked folder row
        /// (image index 1) whose key equals its text, so that Items[text] lookups find it later.
        /// Only the key selects the path; an unknown key leaves the string empty and nothing is
        /// added.
        /// </summary>
        void ReadAndLoadDefExData(string sFileName, ref ListView lstExclude, string sIniKey, bool bFolder)
        {
            string strTempString = "";
            string strUserPath = "";
            object objValue = null;

            try
            {
                switch (sIniKey)
                {
                    case "WinDir":
                        // Reads the "windir" environment variable. If it is missing, ToString on
                        // null throws, the catch writes a trace and no row is added.
                        strTempString = Environment.GetEnvironmentVariable(sIniKey.ToLowerInvariant()).ToString();
                        break;
                    case "Temp":
                        strTempString = Path.GetTempPath().ToString();
                        break;
                    case "IBFLD":
                        strTempString = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath).ToString();
                        break;
                    case "TempIntDir":
                        strTempString = Environment.GetFolderPath(Environment.SpecialFolder.InternetCache).ToString();
                        break;
                    case "Cookies":
                        strTempString = Environment.GetFolderPath(Environment.SpecialFolder.Cookies).ToString();
                        break;
                    case "IBFLD_APP":
                        strTempString = GlobalOp.sAppPath;
                        break;
                    case "IBFLD_ALLUSERS":
                        String strAllUsersProfilePath = Environment.GetEnvironmentVariable("UserProfile");
                        strAllUsersProfilePath = strAllUsersProfilePath.Substring(0, strAllUsersProfilePath.LastIndexOf("\\")) + "\\All Users";
                        strTempString = strAllUsersProfilePath;
                        break;
                    case "VistaMusic":
                        // The current-user value is preferred, with the local-machine hive as the
                        // fallback. If neither hive has the value, strUserPath stays empty and the
                        // entry becomes just "\My Music".
                        objValue = GarviNix.Utility.Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                        if (objValue != null)
                        {
                            strUserPath = objValue.ToString();
                        }
                        else
                        {
                            objValue = GarviNix.Utility.Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                            if (objValue != null)
                            {
                                strUserPath = objValue.ToString();
                            }
                        }

                        if (!string.IsNullOrEmpty(strUserPath))
                        {
                            if (strUserPath.EndsWith("\\"))
                            {
                                strUserPath = strUserPath.TrimEnd('\\');
                            }
                        }
                        // The folder name is appended to the "Personal" shell folder after any
                        // trailing backslash is removed, so the result never has a doubled
                        // separator.
                        strTempString = strUserPath + "\\My Music";
                        break;
                    case "VistaVideos":
                        objValue = GarviNix.Utility.Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                        if (objValue != null)
                        {
                            strUserPath = objValue.ToString();
                        }
                        else
                        {
                            objValue = GarviNix.Utility.Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                            if (objValue != null)
                            {
                                strUserPath = objValue.ToString();
                            }
                        }

                        if (!string.IsNullOrEmpty(strUserPath))
                        {
                            if (strUserPath.EndsWith("\\"))
                            {
                                strUserPath = strUserPath.TrimEnd('\\');
                            }
                        }
                        strTempString = strUserPath + "\\My Videos";
                        break;
                    case "VistaPictures":
                        objValue = GarviNix.Utility.Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                        if (objValue != null)
                        {
                            strUserPath = objValue.ToString();
                        }
                        else
                        {
                            objValue = GarviNix.Utility.Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Personal");
                            if (objValue != null)
                            {
                                strUserPath = objValue.ToString();
                            }
                        }

                        if (!string.IsNullOrEmpty(strUserPath))
                        {
                            if (strUserPath.EndsWith("\\"))
                            {
                                strUserPath = strUserPath.TrimEnd('\\');
                            }
                        }
                        strTempString = strUserPath + "\\My Pictures";
                        break;
                    case "VistaApplicationData":
                        // This key reads "Local AppData" rather than "Personal", but it is built
                        // the same way. LoadDefaultExcludes does not pass this key.
                        objValue = GarviNix.Utility.Util.ReadFromRegistry("HKEY_CURRENT_USER", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Local AppData");
                        if (objValue != null)
                        {
                            strUserPath = objValue.ToString();
                        }
                        else
                        {
                            objValue = GarviNix.Utility.Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\Shell Folders", "Local AppData");
                            if (objValue != null)
                            {
                                strUserPath = objValue.ToString();
                            }
                        }

                        if (!string.IsNullOrEmpty(strUserPath))
                        {
                            if (strUserPath.EndsWith("\\"))
                            {
                                strUserPath = strUserPath.TrimEnd('\\');
                            }
                        }
                        strTempString = strUserPath + "\\Application Data";
                        break;
                }

                if (!string.IsNullOrEmpty(strTempString))
                {
                       // The duplicate check compares the text before a trailing backslash is
                       // trimmed. A path that ends in a backslash is checked in its untrimmed form
                       // and then added trimmed.
                       if (!lvwExclFullPath.Items.Cast<ListViewItem>().Any(item => item.Text == strTempString))
                            {
                                if (strTempString.EndsWith("\\"))
                                {
                                    strTempString = strTempString.TrimEnd('\\');
                                }
                                ListViewItem operLIstViewItem = lvwExclFullPath.Items.Add(strTempString, strTempString, 1);
                                operLIstViewItem.Checked = true;
                            }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.ReadAndLoadDefExData: " + ex.Message);
            }
        }

        /// <summary>
        /// Seven keys are resolved when the OS major version is above 5, and two otherwise. For
        /// example, on version 10 with every path found, nDefaultCount becomes 7 and rows 0 to 6
        /// cannot be deleted. The fileName, list and folder arguments passed here do not affect
        /// what ReadAndLoadDefExData does.
        /// </summary>
        private void LoadDefaultExcludes()
        {
            try
            {
                ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "WinDir", true);
                ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "IBFLD", true);               
                if (Environment.OSVersion.Version.Major > 5)
                {
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "IBFLD_APP", true);
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "IBFLD_ALLUSERS", true);
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "VistaMusic", true);
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "VistaVideos", true);
                    ReadAndLoadDefExData("ExcludeOption.txt", ref lvwExclFullPath, "VistaPictures", true);
                }
                // Counted before LoadNonDefaultExcludes runs, so rows added later from files fall
                // at or after this index and can be deleted.
                nDefaultCount = lvwExclFullPath.Items.Count;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.LoadDefaultExcludes: " + ex.Message);
            }
        }

        private void LoadNonDefaultExcludes()
        {
            try
            {
                // The image list must be attached before rows are added, because image index 0
                // (file) and 1 (folder) select the icons and also serve as the file-or-folder
                // marker that every other method tests.
                lvwExclFullPath.SmallImageList = imageListFilesDir;
                lvwExclPartPath.SmallImageList = imageListFilesDir;
                // When the saved option file exists, it sets the check state of the default
                // folders and can add more folder rows. Without the file, every default row starts
                // checked.
                if (System.IO.File.Exists(GlobalOp.sAppPath + IBCOMMON + "\\ExcludeOption.txt"))
                {
                    ReadAndLoadNonDefExData("ExcludeOption.txt", ref lvwExclFullPath, true);
                }
                else
                {
                    for (int i = 0; i < lvwExclFullPath.Items.Count; i++)
                    {
                        lvwExclFullPath.Items[i].Checked = true;
                    }
                }
                // Full-path files are merged as file rows (image index 0) into the same list as
                // the folders.
                ReadAndLoadNonDefExData("ExcludeFileFullpath.txt", ref lvwExclFullPath, false);

                // Partial folder patterns are loaded before partial file patterns. A file pattern
                // with the same text as a folder pattern is added as a separate row because the
                // icons differ.
                ReadAndLoadNonDefExData("ExcludeWldFld.txt", ref lvwExclPartPath, true);
                ReadAndLoadNonDefExData("ExcludeWldFile.txt", ref lvwExclPartPath, false);

                // ContainsKey matches the row key, which ReadAndLoadNonDefExData sets to the text,
                // so a portable entry loaded from the file is found. For example, a
                // StrPortablePath of "My App" is looked for as "MyApp".
                if (!lvwExclPartPath.Items.ContainsKey(strPortablePath.Replace(" ", String.Empty)))
                {
                    string sInsertData = string.Empty;
                    // A newline goes in front of the appended line only when the list already has
                    // rows, so the new entry does not run onto the last line. The trailing "1" is
                    // the checked flag.
                    if (lvwExclPartPath.Items.Count > 0)
                    {
                        sInsertData = Environment.NewLine + strPortablePath.Replace(" ", String.Empty) + "1";
                    }
                    else
                    {
                        sInsertData = strPortablePath.Replace(" ", String.Empty) + "1";
                    }
                    objUtil.File_WriteAppend(GlobalOp.sAppPath + IBCOMMON + "\\", EXLUDE_PARTIALFOLDERPATH, sInsertData, true, true, 0, Encoding.Unicode);
                    // This overload sets no key, so a second ContainsKey call in the same session
                    // would not find this row. The next load reads it back from the file with a
                    // key.
                    lvwExclPartPath.Items.Add(strPortablePath.Replace(" ", String.Empty), 1).Checked = true;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.LoadNonDefaultExcludes: " + ex.Message);
            }
        }

        /// <summary>
        /// Reads one exclude file and merges its lines into the given list. Lines are split on CR
        /// and LF with empty entries dropped, so CRLF, LF and lone CR endings all work. Each line's
        /// last character is the flag and the rest is the name. For example, "C:\Data1" becomes a
        /// checked row "C:\Data", and "~*.bak0" becomes an unchecked row "~*.bak". A one-character
        /// line yields an empty name.
        /// </summary>
        void ReadAndLoadNonDefExData(string sFileName, ref ListView lstExclude, bool bFolder)
        {
            char[] delimiters = new char[] { '\r', '\n' };
            string strTempString = string.Empty;
            string strBufData = string.Empty;
            try
            {
                if (objUtil.Read_File(GlobalOp.sAppPath + IBCOMMON + "\\", sFileName, ref strBufData))
                {
                    foreach (string individualString in strBufData.Split(delimiters,StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (!string.IsNullOrEmpty(individualString) && individualString.Length > 0)
                        {
                            strTempString = individualString.Substring(0, individualString.Length - 1);
                            // A new row is added when no row has this text, or when the row found
                            // by key is of the other kind (folder against file). Otherwise only
                            // the check state of the existing row is updated. Items[strTempString]
                            // is looked up by key, so an existing row without a key makes it
                            // return null and throw, and the catch logs it and stops the rest of
                            // this file.
                            if (!lstExclude.Items.Cast<ListViewItem>().Any(item => item.Text == strTempString) || ((lstExclude.Items[strTempString].ImageIndex == 1 && !bFolder) || (lstExclude.Items[strTempString].ImageIndex == 0 && bFolder != false)))
                            {
                                // New rows get their text as the key as well, and bFolder picks
                                // image index 1 or 0.
                                lstExclude.Items.Add(strTempString, strTempString, bFolder == true ? 1 : 0).Checked = (individualString.Substring(individualString.Length - 1, 1) == "1") ? true : false;
                            }
                            else
                            {
                                lstExclude.Items[strTempString].Checked = (individualString.Substring(individualString.Length - 1, 1) == "1") ? true : false;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.ReadAndLoadNonDefExData: " + ex.Message);
            }
        }
        /// <summary>
        /// Always returns true: the try ends with true and the catch also returns true. A failed
        /// save therefore shows up only in the trace log and not in the return value.
        /// </summary>
        public bool SaveSettings()
        {
            try
            {
                string LocalUserName = string.Empty;
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref LocalUserName);

                // The change state is taken before SaveExcludes runs, because SaveExcludes
                // re-snapshots and a later check would always find no change. The same value
                // decides afterwards whether ExcludeListChanged is raised.
                bool bIsExcludeListChanged = IsExcludeListChanged();

                bool bCanContinue = true;
                bool bIsBackupRunning = GarviNix.Utility.Util.IsBackupRunning(LocalUserName);
                bool bIsUserDedup = GarviNix.Utility.UtilDedup.Instance.IsDedupServerUser(LocalUserName);

                Client.Utility.GlobalOperation currentGlobalOp = new Client.Utility.GlobalOperation();
                string strBackupType = string.Empty;

                // The user is asked to confirm only when all of these hold: the lists changed, the
                // user is a dedup server user, a backup is running, the running set is the
                // profile's default backup set, and the profile's BACKUPTYPE is ONLINE_INT or
                // ONLINE_SCH. In every other case the save goes ahead without a prompt.
                if (bIsExcludeListChanged && bIsUserDedup)
                {
                    if (bIsBackupRunning && Client.Forms.Main_UI.CurrentProgressForBkpsetName == ("Default BackupSet_" + GarviNix.Utility.Util.StripSpecialChars(Client.Utility.UserDetails.GetUserDetailsObj().sProfilename)))
                    {
                        objUtil.ReadUserProfile(currentGlobalOp.sAppPath + IBCOMMON + "\\" + currentGlobalOp.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "BACKUPTYPE", ref strBackupType);
                        if (strBackupType == "ONLINE_INT" || strBackupType == "ONLINE_SCH")
                        {
                            if (System.Windows.Forms.DialogResult.No == UserControls.MessageBoxForm.Show("Backup is in Progress. Click on 'Yes' if you wish to restart the ongoing backup and Save Settings. Click 'No' otherwise.",
                                UserControls.MessageBoxFormButtons.YesNo))
                            {
                                // Answering No discards the edits by reloading from the files,
                                // which also resets the baseline, and skips everything below.
                                bCanContinue = false;
                                LoadExcludeData();
                            }
                        }
                    }
                }
                if (bCanContinue)
                {
                    SaveExcludes();
                    // The main form is looked up by its Name in the open-forms collection. If it
                    // is not open, the cast gives null, the call that follows throws, and the
                    // catch returns true.
                    Client.Forms.Main_UI oMain = (Client.Forms.Main_UI)Application.OpenForms["Main_UI"];
                    oMain.DisplaySaveChangesPopup(true);
                    oMain.ShowHideRestoreLoc();
                    // Asks the TCP service for the user quota and reloads the excluded-items lists
                    // kept elsewhere after every confirmed save, whether or not anything changed.
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.GetUserQuota, string.Empty));
                    GarviNix.MFTEnumeration.ExcludedItems.Instance.RefreshExcludedItemsLists();
                    if (bIsExcludeListChanged && bIsUserDedup)
                    {
                        objUtil.Write_Trace("[ExcludeListChange:1 - Raising ExcludeListChanged event");
                        // Subscribers learn whether a backup was running when the change was
                        // saved.
                        ExcludeListChanged(bIsBackupRunning); 
                    }
                }
            }
            catch (Exception)
            {
                return true;
            }
            return true;
        }
        /// <summary>
        /// Signature of the ExcludeListChanged event; the argument is whether a backup was running
        /// when the change was saved.
        /// </summary>
        public delegate void ExcludeListChangedDelegate(bool isBackupRunning);
        public event ExcludeListChangedDelegate ExcludeListChanged;

        /// <summary>
        /// Does nothing and returns true when the lists match their baseline. Otherwise it deletes
        /// and rewrites all four exclude files under the log path plus IBCOMMON, takes a new
        /// baseline and sends a settings command over TCP. It returns false only if one of these
        /// steps throws.
        /// </summary>
        private bool SaveExcludes()
        {
            if (IsExcludeListChanged())
            {
                try
                {
                    GarviNix.Utility.Util.Delete(false, GlobalOp.sLogPath + IBCOMMON + "\\ExcludeFileFullpath.txt");
                    GarviNix.Utility.Util.Delete(false, GlobalOp.sLogPath + IBCOMMON + "\\ExcludeOption.txt");

                    // Full-path rows are written in list order, file rows to the file list and
                    // folder rows to the option list. Each line is the text, the flag, then a
                    // newline; for example, an unchecked folder "D:\Tmp" is written as "D:\Tmp0".
                    // Rows with any other image index are left out.
                    foreach (ListViewItem li in lvwExclFullPath.Items)
                    {
                        if (li.ImageIndex == 0)
                        {
                            if (li.Checked)
                            {
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeFileFullpath.txt", li.Text + "1" + System.Environment.NewLine, Encoding.Unicode);
                            }
                            else
                            {
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeFileFullpath.txt", li.Text + "0" + System.Environment.NewLine, Encoding.Unicode);
                            }
                        }
                        else if (li.ImageIndex == 1 || IDRIVEAPPLICATION == 4)
                        {
                            if (li.Checked)
                            {
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeOption.txt", li.Text + "1" + System.Environment.NewLine, Encoding.Unicode);
                            }
                            else
                            {
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeOption.txt", li.Text + "0" + System.Environment.NewLine, Encoding.Unicode);
                            }
                        }
                    }

                    GarviNix.Utility.Util.Delete(false, GlobalOp.sLogPath + IBCOMMON + "\\ExcludeWldFile.txt");
                    GarviNix.Utility.Util.Delete(false, GlobalOp.sLogPath + IBCOMMON + "\\ExcludeWldFld.txt");

                    // Partial rows end with a bare CR instead of a newline, which
                    // ReadAndLoadNonDefExData still splits correctly because it splits on either
                    // character.
                    foreach (ListViewItem li in lvwExclPartPath.Items)
                    {
                        if (li.ImageIndex == 0)
                        {
                            if (li.Checked)
                            {
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeWldFile.txt", li.Text + "1" + "\r", Encoding.Unicode);
                            }
                            else
                            {
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeWldFile.txt", li.Text + "0" + "\r", Encoding.Unicode);
                            }
                        }
                        else if (li.ImageIndex == 1 || IDRIVEAPPLICATION == 4)
                        {
                            if (li.Checked)
                            {
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeWldFld.txt", li.Text + "1" + "\r", Encoding.Unicode);
                            }
                            else
                            {
                                objUtil.WriteFile_Append(GlobalOp.sLogPath + IBCOMMON + "\\", "ExcludeWldFld.txt", li.Text + "0" + "\r", Encoding.Unicode);
                            }
                        }
                    }
                    // The baseline is renewed only after every file has been written, so an
                    // exception during writing leaves the lists still reported as changed.
                    ReloadExcludeItems();

                    TCPClientWrapper.Instance.SendMessage(new RemoteManageSettingsCommand(GlobalOp.sUsername, GarviNix.Utility.Util.GetCurrentProfilename(),string.Empty, string.Empty,string.Empty,false));
                }
                catch (Exception ex)
                {
                    objUtil.Write_Trace("Error in Settings.SaveExcludes: " + ex.Message);
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// When the exclude lists are locked, both lists are disabled and the lock icon is shown;
        /// when unlocked, the reverse.
        /// </summary>
        public void UpdatePreferencesLockSettings(PreferencesLockSettings prefLockSettings_Instance)
        {
            lvwExclPartPath.Enabled = lvwExclFullPath.Enabled = !prefLockSettings_Instance.IsExcludeLocked;
            pictExclDis.Visible = prefLockSettings_Instance.IsExcludeLocked;
        }
        #endregion

        #region Menu Control
        #region fullPath
        /// <summary>
        /// Opens a multi-select browse dialog that includes network drives. Each chosen name longer
        /// than three characters is handled, except the literal "My Computer", which is dropped
        /// unless it contains ":\". Names of three characters or fewer, such as "C:\", are skipped.
        /// </summary>
        private void mnuExclInsertFullPathFile_Click(object sender, System.EventArgs e)
        {
            try
            {
                LocalFileBrowseDialog ofdMenu = new LocalFileBrowseDialog();
                ofdMenu.Caption = LocalizationUtility.GetLocalizedMessage("MSG_SELECT_EXCLUDE_FILES");
                ofdMenu.IsMultiSelect = true;
                ofdMenu.IncludeNetworkDrive = true;
                if (ofdMenu.ShowDialog() == DialogResult.OK)
                {
                    foreach (string filename in ofdMenu.FileNames)
                    {
                        if (filename.Length > 3)
                        {
                            if ((filename.ToLowerInvariant().Trim() != "My Computer".ToLowerInvariant()) || filename.Contains(":\\"))
                            {
                                // Adding happens inside the walk over existing rows, so the
                                // default rows loaded first give it rows to walk. A row that
                                // equals the chosen name is checked. For every other row, the name
                                // is added once (tested by key) with image 0 if it is an existing
                                // file and 1 otherwise, and the last row is checked.
                                foreach (ListViewItem li1 in lvwExclFullPath.Items)
                                {
                                    if (filename == li1.Text)
                                    {
                                        li1.Checked = true;
                                    }
                                    else
                                    {
                                        lvwExclFullPath.SmallImageList = imageListFilesDir;
                                        if (!lvwExclFullPath.Items.ContainsKey(filename))
                                        {
                                            lvwExclFullPath.Items.Add(filename, filename, File.Exists(filename) ? 0 : 1);
                                        }
                                        lvwExclFullPath.Items[lvwExclFullPath.Items.Count - 1].Checked = true;
                                    }

                                }
                            }
                        }
                    }
                    // Scrolls to the end so that the newly added rows are in view.
                    lvwExclFullPath.EnsureVisible(lvwExclFullPath.Items.Count - 1);
                }
            }

            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.mnuExclInsertFullPathFile_Click: " + ex.Message);
            }
        }


        /// <summary>
        /// Removes only selected rows whose index is at least nDefaultCount. With nDefaultCount at
        /// 7, rows 0 to 6 stay and rows 7 onward can be deleted.
        /// </summary>
        private void mnuExclDeleteFullPath_Click(object sender, System.EventArgs e)
        {
            try
            {
                foreach (ListViewItem li in lvwExclFullPath.SelectedItems)
                {
                    if (li.Index > nDefaultCount - 1)
                    {
                        lvwExclFullPath.Items.Remove(li);
                    }
                }
            }

            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.mnuExclDeleteFullPath_Click: " + ex.Message);
            }
        }
        #endregion

        #region PartialPath
        /// <summary>
        /// Deletes the selected partial patterns, but stops at the first protected one and keeps
        /// the rest of the selection. Rows removed before that point stay removed.
        /// </summary>
        private void mnuExclDeletePartPath_Click(object sender, System.EventArgs e)
        {
            try
            {
                String appData = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile).Trim('\\'));
                appData += "\\*\\AppData";

                String cTmpFile = "~*.tmp";

                foreach (ListViewItem li in lvwExclPartPath.SelectedItems)
                {
                    // When AppID is "1" or "4", every row is checked against the three fixed
                    // patterns. When it is "2" or "3", a row whose text equals the product name
                    // with its spaces removed skips the check. For any other AppID no row is
                    // protected.
                    if (((AppID == "2" || AppID == "3") && li.Text != strPortable.Replace(" ", String.Empty)) || (AppID == "1" || AppID == "4"))
                    {
                        if (li.Text.Equals("BriveDorLocal") || li.Text.Equals(appData) || li.Text.Equals(cTmpFile))
                        {
                            return;
                        }
                    }
                    lvwExclPartPath.Items.Remove(li);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.mnuExclDeletePartPath_Click: " + ex.Message);
            }
        }


        /// <summary>
        /// Adds a localized placeholder row as a checked file pattern and opens it for renaming at
        /// once. The KeyUp and MouseUp handlers later remove it if its text is left blank or
        /// matches an earlier row of the same kind.
        /// </summary>
        private void mnuExclInserPartPathFile_Click(object sender, System.EventArgs e)
        {
            try
            {
                lvwExclPartPath.Items.Add(LocalizationUtility.GetLocalizedMessage("MSG_NEW_ITEM"), 0);
                lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Checked = true;
                lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].BeginEdit();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in mnuExclInserPartPathFile_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// The same as the file version, but with image index 1, so the new row is a folder
        /// pattern.
        /// </summary>
        private void mnuExclInsertPartPathDir_Click(object sender, System.EventArgs e)
        {
            try
            {
                lvwExclPartPath.Items.Add(LocalizationUtility.GetLocalizedMessage("MSG_NEW_ITEM"), 1);
                lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Checked = true;
                lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].BeginEdit();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in mnuExclInsertPartPathDir_Click: " + ex.Message);
            }
        }
        /// <summary>
        /// Value copy of one row, used while a list is cleared and rebuilt in a new order.
        /// </summary>
        struct ExclItems
        {
            public string strItemName;
            public bool bIsFile;
            public bool bIsChecked;
        };
        #endregion
        #endregion

        #region List-View Events

        /// <summary>
        /// Rebuilds the full-path list with the folder rows first and the file rows after them. Any
        /// row whose image index is neither 0 nor 1 keeps the bIsFile value left in the reused
        /// struct from the row before it, or false for the first row, which makes it a folder.
        /// </summary>
        private void lvwExclFullPath_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            List<ExclItems> lstArrangedItems = new List<ExclItems>();
            try
            {
                ExclItems oItem = new ExclItems();
                foreach (ListViewItem li1 in lvwExclFullPath.Items)
                {
                    oItem.strItemName = li1.Text;
                    oItem.bIsChecked = li1.Checked;

                    if (li1.ImageIndex == 0)
                        oItem.bIsFile = true;
                    else if (li1.ImageIndex == 1)
                        oItem.bIsFile = false;

                    lstArrangedItems.Add(oItem);

                }
                // The list is rebuilt with folders first, then files, each group keeping its
                // original order. The rows are re-added with their text as the key.
                lvwExclFullPath.Items.Clear();
                lvwExclFullPath.SmallImageList = imageListFilesDir;
                foreach (ExclItems eItem in lstArrangedItems)
                {
                    if (!eItem.bIsFile)
                    {
                        lvwExclFullPath.Items.Add(eItem.strItemName, eItem.strItemName, 1);
                        lvwExclFullPath.Items[lvwExclFullPath.Items.Count - 1].Checked = eItem.bIsChecked;
                    }
                }

                foreach (ExclItems eItem in lstArrangedItems)
                {
                    if (eItem.bIsFile)
                    {
                        lvwExclFullPath.Items.Add(eItem.strItemName, eItem.strItemName, 0);
                        lvwExclFullPath.Items[lvwExclFullPath.Items.Count - 1].Checked = eItem.bIsChecked;
                    }
                }
                lstArrangedItems.Clear();
                lstArrangedItems = null;
            }
            catch (Exception ex)
            {
                lstArrangedItems.Clear();
                lstArrangedItems = null;
                objUtil.Write_Trace("Error in Settings.lvwExclFullPath_ColumnClick: " + ex.Message);
            }
        }

        /// <summary>
        /// Works like the full-path version, but re-adds rows through the overload that takes text
        /// and image index, so the rebuilt partial rows have no keys.
        /// </summary>
        private void lvwExclPartPath_ColumnClick(object sender, ColumnClickEventArgs e)
        {
            List<ExclItems> lstArrangedItems = new List<ExclItems>();
            try
            {
                ExclItems oItem = new ExclItems();
                foreach (ListViewItem li1 in lvwExclPartPath.Items)
                {
                    oItem.strItemName = li1.Text;
                    oItem.bIsChecked = li1.Checked;

                    if (li1.ImageIndex == 0)
                        oItem.bIsFile = true;
                    else if (li1.ImageIndex == 1)
                        oItem.bIsFile = false;

                    lstArrangedItems.Add(oItem);

                }
                lvwExclPartPath.Items.Clear();
                lvwExclPartPath.SmallImageList = imageListFilesDir;
                foreach (ExclItems eItem in lstArrangedItems)
                {
                    if (!eItem.bIsFile)
                    {
                        lvwExclPartPath.Items.Add(eItem.strItemName, 1);
                        lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Checked = eItem.bIsChecked;
                    }
                }

                foreach (ExclItems eItem in lstArrangedItems)
                {
                    if (eItem.bIsFile)
                    {
                        lvwExclPartPath.Items.Add(eItem.strItemName, 0);
                        lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Checked = eItem.bIsChecked;
                    }
                }
                lstArrangedItems.Clear();
                lstArrangedItems = null;
            }
            catch (Exception ex)
            {
                lstArrangedItems.Clear();
                lstArrangedItems = null;
                objUtil.Write_Trace("Error in Settings.lvwExclPartPath_ColumnClick: " + ex.Message);
            }
        }

        #region lvwBinItems

        /// <summary>
        /// Delete removes the selected rows that are not defaults, using the same nDefaultCount
        /// rule as the menu. F2 opens the list's context menu at the screen origin.
        /// </summary>
        private void lvwExclFullPath_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    foreach (ListViewItem li in lvwExclFullPath.SelectedItems)
                    {
                        if (li.Index > nDefaultCount - 1)
                        {
                            li.Remove();
                        }
                    }
                }
                else if (e.KeyCode == Keys.F2)
                {
                    mnu_lvwExclFullPath.Show(0, 0);
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.lvwExclFullPath_KeyUp: " + ex.Message);
            }
        }

        /// <summary>
        /// Tidies up after an inline edit. Delete is enabled only when the partial list has rows,
        /// then the last row is removed if an earlier row has the same text and icon, and then the
        /// last row is removed if its text is blank. The loop bound is re-read on each pass, so
        /// after a removal the comparisons go on against the row that is now last.
        /// </summary>
        private void lvwExclPartPath_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (lvwExclPartPath.Items.Count > 0)
                {
                    mnuExclDeletePartPath.Enabled = true;
                    for (int i = 0; i < lvwExclPartPath.Items.Count - 1; i++)
                    {
                        if (lvwExclPartPath.Items[i].Text == lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Text && lvwExclPartPath.Items[i].ImageIndex == lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].ImageIndex)
                        {
                            lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Remove();
                        }
                    }
                    if (lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Text.Trim() == "")
                    {
                        lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Remove();
                    }
                }
                else
                {
                    mnuExclDeletePartPath.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.lvwExclPartPath_MouseUp: " + ex.Message);
            }
        }

        /// <summary>
        /// Delete removes the selected rows but stops at the first of the three fixed patterns.
        /// Unlike the menu handler, this ignores AppID. With nothing selected, F2 opens the context
        /// menu; with exactly one row selected, F2 starts renaming it.
        /// </summary>
        private void lvwExclPartPath_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                String appData = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile).Trim('\\'));
                appData += "\\*\\AppData";

                String cTmpFile = "~*.tmp";

                if (e.KeyCode == Keys.Delete)
                {
                    foreach (ListViewItem li in lvwExclPartPath.SelectedItems)
                    {
                        if (li.Text.Equals("BriveDorLocal") || li.Text.Equals(appData) || li.Text.Equals(cTmpFile))
                        {
                            return;
                        }
                        li.Remove();
                    }
                }
                else if (e.KeyCode == Keys.F2)
                {
                    if (lvwExclPartPath.SelectedItems.Count == 0)
                    {
                        mnu_lvwExclPartPath.Show(0, 0);
                    }
                    else if (lvwExclPartPath.SelectedItems.Count == 1)
                    {
                        lvwExclPartPath.SelectedItems[0].BeginEdit();
                    }
                }
                // On every key, a blank last row is dropped, which is how an emptied placeholder
                // from the insert menu is cleaned up.
                if (lvwExclPartPath.Items.Count > 0)
                {
                    if (lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Text.Trim() == "")
                    {
                        lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Remove();
                    }
                }
                // Return is the key that confirms a rename. The last row is removed if an earlier
                // row has the same text and icon.
                if (e.KeyCode == Keys.Return)
                {
                    for (int i = 0; i < lvwExclPartPath.Items.Count - 1; i++)
                    {
                        if (lvwExclPartPath.Items[i].Text == lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Text && lvwExclPartPath.Items[i].ImageIndex == lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].ImageIndex)
                        {
                            lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Remove();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Settings.lvwExclPartPath_KeyUp: " + ex.Message);
            }
        }

        #endregion lnvBinitems

        #endregion

        #region Preference Lock and Help Icons
        /// <summary>
        /// Attached to both Click and MouseLeave on the lock icon. It sets the localized lock
        /// explanation as the icon's tooltip, and does nothing if the localized text is empty.
        /// </summary>
        void LockIconsClickOrHover(object sender, EventArgs e)
        {
            try
            {
                if (sender is PictureBox)
                {
                    string sPictMouseOver = string.Empty;
                    PictureBox clickedpictureBox = sender as PictureBox;
                    sPictMouseOver = ToolTips.GetLocalizationString("MSG_LOCKICON_HELP");
                    if (!string.IsNullOrEmpty(sPictMouseOver))
                    {
                        toolTip1.SetToolTip(clickedpictureBox, sPictMouseOver);
                    }
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in ExclusionSettingControl.LockIconsClickOrHover: " + ex.Message);
            }
        }
        /// <summary>
        /// The help tooltip is assigned on the first click, so hovering the icon shows nothing
        /// before that.
        /// </summary>
        private void pictExclHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictExclHelp, TextMessages.ToolTipMessage("Preferences.pictExclHelp"));
        }

        /// <summary>
        /// Keeps the icons next to the auto-sized title, whatever its text width. With the title at
        /// X 15 and a width of 260, the help icon moves to X 285 and the lock icon to X 302.
        /// </summary>
        private void pictExclHelp_Paint(Object sender, PaintEventArgs e)
        {
            pictExclHelp.Location = new Point(label2.Location.X + label2.Width + 10, 17);
            pictExclDis.Location = new Point(pictExclHelp.Location.X + 17, 15);
        }

        /// <summary>
        /// Together with the hover handler, this changes the cursor of the whole control rather
        /// than only the icon's cursor.
        /// </summary>
        private void HelpIcon_MouseLeave(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Arrow;
        }

        private void HelpIcon_MouseHover(object sender, EventArgs e)
        {
            this.Cursor = Cursors.Hand;
        }
        #endregion
    }
}
