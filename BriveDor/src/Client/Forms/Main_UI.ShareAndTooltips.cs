/*
 * Shares remote backup files and folders and handles the main form's menu clicks and hover
 * effects. Sharing collects paths from one of three sources: a restore-set list file, the search
 * list view, or the right-clicked remote tree node. It builds a form-encoded share request, posts
 * it with the stored user name and password, and then opens either the returned share link or an
 * upgrade page. Once the processing indicator is shown, each exit from the share path turns it off
 * again. Other handlers record the profile user on activation, confirm set deletion, open the
 * exclusions tab through the tray executable, and set localized tooltips, hand cursors and hover
 * images.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;
using System.Drawing;
using System.Web;

using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.Localization;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;
using Client.Utility;

namespace Client.Forms
{
    public partial class Main_UI : System.Windows.Forms.Form
    {
        /// <summary>
        /// strShareType chooses where paths come from: "FromTreeView", "FromSearch" or
        /// "FromTreeViewRtClk". Any other value leaves both path strings empty, so the method ends
        /// at the not-selected message without contacting the server.
        /// </summary>
        void ShareFilesFolders(string strShareType)
        {
            // Sharing only works on the remote tree, so in local view the method returns before
            // reading anything.
            if (IsLocalTreeview)
                return;
            Client.Utility.GlobalOperation g = new Client.Utility.GlobalOperation();
            string strResponseShare = "";
            // strFilePath gathers repeated "&filePaths=" pairs and strFolderpath2 gathers
            // "&folderPaths=" pairs. strFolderpath1 holds the current item's path while it is
            // being classified.
            string strParamsShare = "", strFilePath = "", strFolderpath1 = "", strFolderpath2 = "", keytype = string.Empty;
            bool proxystatus = false;
            // Counts the items handled so the UI message loop can be pumped on every tenth item.
            int lncounter = 0;
            string strAccType = string.Empty, strServerIP = string.Empty;
            Util m_objUtil = new Util(g.sLogPath, g.sEXEPath);
            try
            {
                // KEYTYPE and ACCTYPE come from the user's server ini under the log path. ACCTYPE
                // later chooses the host, the request prefix and the success link when APP_ID is
                // "4".
                m_objUtil.ReadUserProfile(g.sLogPath + IBCOMMON + @"\" + g.sUsername + @"\", IBWINSERVERINI, ELMERAIDRIVE, "KEYTYPE", ref keytype);
                m_objUtil.ReadUserProfile(g.sLogPath + IBCOMMON + @"\" + g.sUsername + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref strAccType);
                proxystatus = g.GetProxyStatus();
                // The private-key check trims the value and ignores case. It runs before the
                // processing indicator is shown, so this early return has nothing to reset.
                if (keytype.Trim().ToLowerInvariant() == "PRIVATE".Trim().ToLowerInvariant())
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_PRIVATEKEY"), "", MessageBoxFormButtons.OK);
                    return;
                }
                ShowProcessing(true, LocalizationUtility.GetLocalizedMessage("MSG_SHARING"));
                switch (strShareType)
                {
                    case "FromTreeView":
                        {
                            string strResponse = string.Empty;
                            // Reads RestoresetData.txt from the user's folder under the app path,
                            // as Unicode, into strResponse. An empty result adds no paths, so the
                            // method ends at the not-selected message.
                            m_objUtil.File_ReadLineAll(g.sAppPath + IBCOMMON + "\\" + g.sUsername, @"\RestoresetData.txt", false, Encoding.Unicode, 0, ref strResponse);
                            if (strResponse != string.Empty)
                            {
                                // Splitting on both CR and LF and dropping empty entries gives one
                                // entry per line, for either Windows or Unix line endings.
                                string[] filepath = strResponse.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                                if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                                {
                                    // For rsync users, one entry under the top-level
                                    // Encrypted_Data/ folder stops the whole share before anything
                                    // is sent. Leading slashes are ignored, so
                                    // "/Encrypted_Data/a.txt" matches at index 0.
                                    foreach (string strEscapeEncrypted in filepath)
                                    {
                                        if (strEscapeEncrypted.TrimStart(new char[] { '/' }).IndexOf("Encrypted_Data/") == 0)
                                        {
                                            ShowProcessing(false, LocalizationUtility.GetLocalizedMessage("MSG_SHARING"));
                                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCON_SHARE"), "", MessageBoxFormButtons.OK);
                                            return;
                                        }
                                    }
                                }
                                for (int nLoopCount = 0; nLoopCount < filepath.Length; nLoopCount++)
                                {
                                    // An entry that contains a colon counts as a file, and only
                                    // the text before the first colon is kept. For example,
                                    // "/docs/a.txt:12" becomes "&filePaths=%2fdocs%2fa.txt". An
                                    // entry with no colon counts as a folder and is encoded whole.
                                    if (filepath[nLoopCount].Contains(":"))
                                    {
                                        int i = filepath[nLoopCount].IndexOf(":");
                                        strFolderpath1 = filepath[nLoopCount].Substring(0, i);
                                        strFilePath += "&filePaths=" + HttpUtility.UrlEncode(strFolderpath1);
                                    }
                                    else
                                    {
                                        strFolderpath2 += ("&folderPaths=" + HttpUtility.UrlEncode(filepath[nLoopCount]));
                                    }
                                    lncounter++;
                                    // On every tenth item, DoEvents lets the form repaint during
                                    // long lists. Resetting the counter keeps the modulo test
                                    // simple.
                                    if (lncounter % 10 == 0)
                                    {
                                        Application.DoEvents();
                                        lncounter = 0;
                                    }
                                }
                            } break;
                        }
                    case "FromSearch":
                        {
                            // Holds the item texts already accepted. Any later item for which
                            // IsParentFolderExists finds a match in this list is skipped, so it is
                            // not sent a second time.
                            List<string> Added_Item_List = new List<string>();
                            // Checked items take priority. Selected items are used only when
                            // nothing is checked.
                            if (listView_Search.m_ListViewControl.CheckedItems.Count > 0)
                            {
                                for (int counter = 0; counter < listView_Search.m_ListViewControl.CheckedItems.Count; counter++)
                                {
                                    // The first item is always accepted because the list is still
                                    // empty.
                                    if (Added_Item_List.Count == 0 || (Added_Item_List.Count > 0 && !IsParentFolderExists(listView_Search.m_ListViewControl.CheckedItems[counter].Text, Added_Item_List)))
                                    {
                                        Added_Item_List.Add(listView_Search.m_ListViewControl.CheckedItems[counter].Text);
                                        // The item text is converted to a Unix-style path before
                                        // the Encrypted_Data test. The encoded request uses the
                                        // same converted path.
                                        strFolderpath1 = Util.ConvertToUnixPath(listView_Search.m_ListViewControl.CheckedItems[counter].Text.Trim());
                                        // For rsync users, one checked item under Encrypted_Data/
                                        // cancels the share, even if other items were already
                                        // gathered.
                                        if (UserDetails.GetUserDetailsObj().bIsRsyncUser && strFolderpath1.TrimStart(new char[] { '/' }).IndexOf("Encrypted_Data/") == 0)
                                        {
                                            ShowProcessing(false, LocalizationUtility.GetLocalizedMessage("MSG_SHARING"));
                                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCON_SHARE"), "", MessageBoxFormButtons.OK);
                                            return;
                                        }
                                        // A path ending in "/" is sent as a folder, and anything
                                        // else is sent as a file.
                                        if (strFolderpath1.EndsWith("/"))
                                            strFolderpath2 += ("&folderPaths=" + HttpUtility.UrlEncode(strFolderpath1));
                                        else
                                            strFilePath += "&filePaths=" + HttpUtility.UrlEncode(strFolderpath1);
                                        lncounter++;
                                        if (lncounter % 10 == 0)
                                        {
                                            Application.DoEvents();
                                            lncounter = 0;
                                        }
                                    }
                                }
                            }
                            else if (listView_Search.m_ListViewControl.SelectedItems.Count > 0)
                            {
                                // Same handling as the checked branch, used only when no items are
                                // checked.
                                for (int counter = 0; counter < listView_Search.m_ListViewControl.SelectedItems.Count; counter++)
                                {
                                    if (Added_Item_List.Count == 0 || (Added_Item_List.Count > 0 && !IsParentFolderExists(listView_Search.m_ListViewControl.SelectedItems[counter].Text, Added_Item_List)))
                                    {
                                        Added_Item_List.Add(listView_Search.m_ListViewControl.SelectedItems[counter].Text);
                                        strFolderpath1 = Util.ConvertToUnixPath(listView_Search.m_ListViewControl.SelectedItems[counter].Text.Trim());
                                        if (UserDetails.GetUserDetailsObj().bIsRsyncUser && strFolderpath1.TrimStart(new char[] { '/' }).IndexOf("Encrypted_Data/") == 0)
                                        {
                                            ShowProcessing(false, LocalizationUtility.GetLocalizedMessage("MSG_SHARING"));
                                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCON_SHARE"), "", MessageBoxFormButtons.OK);
                                            return;
                                        }
                                        // A trailing slash marks a folder, as in the checked
                                        // branch. Anything else is sent as a file.
                                        if (strFolderpath1.EndsWith("/"))
                                            strFolderpath2 += ("&folderPaths=" + HttpUtility.UrlEncode(strFolderpath1));
                                        else
                                            strFilePath += "&filePaths=" + HttpUtility.UrlEncode(strFolderpath1);
                                        lncounter++;
                                        if (lncounter % 10 == 0)
                                        {
                                            Application.DoEvents();
                                            lncounter = 0;
                                        }
                                    }
                                }
                            }
                        } break;
                    case "FromTreeViewRtClk":
                        {
                            // The selected node's ToString text is used as its path. Backslashes
                            // are turned into slashes before the Encrypted_Data test, so
                            // "Encrypted_Data\x" is caught as well.
                            string filepathshare = TreeView_Remote.m_treeViewAdv.SelectedNode.ToString();
                            if (UserDetails.GetUserDetailsObj().bIsRsyncUser && filepathshare.Replace("\\", "/").TrimStart(new char[] { '/' }).IndexOf("Encrypted_Data/") == 0)
                            {
                                ShowProcessing(false, LocalizationUtility.GetLocalizedMessage("MSG_SHARING"));
                                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENCON_SHARE"), "", MessageBoxFormButtons.OK);
                                return;
                            }
                            // A leaf node is sent as a file with a leading slash, for example
                            // "docs\a.txt" becomes "/docs/a.txt". Any other node is sent as a
                            // folder with both a leading and a trailing slash, for example "docs"
                            // becomes "/docs/". This branch assigns rather than appends, so it
                            // sends exactly one path.
                            if (TreeView_Remote.m_treeViewAdv.SelectedNode.IsLeaf)
                            {
                                filepathshare = "/" + filepathshare.Replace("\\", "/");
                                strFilePath = "&filePaths=" + HttpUtility.UrlEncode(filepathshare);
                            }
                            else
                            {
                                filepathshare = "/" + filepathshare.Replace("\\", "/") + "/";
                                strFolderpath2 = "&folderPaths=" + HttpUtility.UrlEncode(filepathshare);
                            }
                        } break;
                }//end of switch
                // No file or folder was gathered, either from an empty source, an unknown share
                // type, or items that were all skipped.
                if (strFilePath == "" && strFolderpath2 == "")
                {
                    ShowProcessing(false, LocalizationUtility.GetLocalizedMessage("MSG_SHARING"));
                    ShowNotSelected(Util.MessageBoxOperation.Share);
                    return;
                }
                // Dedup servers also need a device_id made of a computer name, "_", and the
                // truncated device ID of the device shown in the remote tree.
                if (UtilDedup.Instance.IsDedupServer)
                {
                    string compName = m_objUtil.GetCompName(g.sUsername);
                    bool flag = false;
                    string uniqueId = m_objUtil.GetDeviceId(g.sUsername, false, out flag);
                    // When this machine's device ID differs from the tree's device, the nickname
                    // of the device chosen in the device combo box replaces the local computer
                    // name.
                    if (uniqueId != TreeView_Remote.m_treeViewAdv.DeviceID)
                    {
                        compName = ((ComboBoxItemDeviceID)cmbbox_DeviceList.SelectedItem).NickName;
                    }
                    // When GetDeviceId sets flag, the device ID is sent to the service in a
                    // SetRegistryEntries message before the request is built.
                    if (flag)
                    {
                        TCPClientWrapper.Instance.SendMessage(new SetRegistryEntries(g.sUsername, uniqueId, string.Empty, string.Empty));
                    }
                    // The result looks like
                    // "op_type=share&filePaths=...&folderPaths=...&device_id=NAME_ID". File pairs
                    // always come before folder pairs.
                    strParamsShare = "op_type=share" + strFilePath + strFolderpath2 + "&device_id=" + compName + "_" + m_objUtil.TruncateDeviceId(TreeView_Remote.m_treeViewAdv.DeviceID);
                }
                else
                {
                    strParamsShare = "op_type=share" + strFilePath + strFolderpath2;
                }
                HttpConnect objconnect = new HttpConnect(g.sLogPath, g.sAppPath);
                string szServerRequestString = string.Empty;
                string host = string.Empty;
                // APP_ID chooses the host and the request prefix. "1" takes both from resources,
                // "4" depends on ACCTYPE, and any other value leaves both empty.
                if (APP_ID == "1")
                {
                    host = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("TomcatServerName");
                    szServerRequestString = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ServerParameters");
                }
                else if (APP_ID == "4")
                {
                    // IBWIN accounts use a fixed host together with the rsync request prefix.
                    if (!string.IsNullOrEmpty(strAccType) && strAccType == "IBWIN")
                    {
                        host = "www5.storage-host.example";
                        szServerRequestString = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ServerParametersrsync");
                    }
                    else if (!string.IsNullOrEmpty(strAccType) && strAccType == "IBSYNC")
                    {
                        // IBSYNC accounts use the SERVERNAME stored in the profile. If that value
                        // is empty, the host stays empty. A value equal to the known host,
                        // ignoring case, is replaced by its lowercase form, and any other value is
                        // used as stored. If ACCTYPE matches neither IBWIN nor IBSYNC, host and
                        // prefix stay empty.
                        m_objUtil.ReadUserProfile(g.sLogPath + IBCOMMON + @"\" + g.sUsername + @"\", IBWINSERVERINI, ELMERAIDRIVE, "SERVERNAME", ref strServerIP);
                        if (!string.IsNullOrEmpty(strServerIP))
                        {
                            if (strServerIP.ToLowerInvariant() == "www.storage-host.example")
                            {
                                host = "www.storage-host.example";
                            }
                            else
                                host = strServerIP;
                        }
                        szServerRequestString = GarviNix.AppResource.ResourceDictionary.Resources.GetResource("ServerParameters");
                    }
                }
                else
                {
                    host = "";
                    szServerRequestString = "";
                }
                // The URL-encoded user name is appended directly to the prefix, followed by
                // "&pwd=" and the encoded password. The share parameters go in the form-encoded
                // POST body. The proxy status read earlier is passed through to the connection.
                if (objconnect.ExecutePost(host, szServerRequestString + HttpUtility.UrlEncode(g.sUsername) + "&pwd=" + HttpUtility.UrlEncode(g.sPassword), strParamsShare, proxystatus, "POST", out strResponseShare, "application/x-www-form-urlencoded"))
                {
                    // Surrounding CR and LF characters are trimmed. A response containing
                    // "SUCCESS:" has that marker removed, and the rest is used as the share value,
                    // for example "SUCCESS:abc\n" becomes "abc".
                    strResponseShare = strResponseShare.Trim(new char[] { '\n', '\r' });
                    if (strResponseShare.Contains("SUCCESS:"))
                    {
                        strResponseShare = strResponseShare.Replace("SUCCESS:", "");
                        if (APP_ID == "1")
                        {
                            // For APP_ID "1", SuccessLink is a format string. {0} receives the
                            // share value and {1} receives the language code before the first "-",
                            // so "en-US" gives "en".
                            Util.OpenServerUrl(string.Format(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("SuccessLink"), strResponseShare, LocalizationResourceManager.Instance.UserChosenLanguage.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries)[0]));
                        }
                        else if (APP_ID == "4")
                        {
                            if (!string.IsNullOrEmpty(strAccType) && strAccType == "IBSYNC")
                            {
                                Util.OpenServerUrl("https://" + host + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("SuccessLink") + strResponseShare);
                            }
                            else if (!string.IsNullOrEmpty(strAccType) && strAccType == "IBWIN")
                            {
                                Util.OpenServerUrl(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("SuccessLinkrsync") + strResponseShare);
                            }
                        }
                    }
                    else if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("UpgradeLink").Length > 0)
                    {
                        Util.OpenServerUrl(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("UpgradeLink"));
                    }

                }
                else if (GarviNix.AppResource.ResourceDictionary.Resources.GetResource("UpgradeLink").Length > 0)
                {
                    Util.OpenServerUrl(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("UpgradeLink"));
                }
                ShowProcessing(false, LocalizationUtility.GetLocalizedMessage("MSG_SHARING"));
            }//end of try block
            catch (Exception ex)
            {
                // The indicator is cleared and the message is written to the trace. No dialog is
                // shown.
                ShowProcessing(false, LocalizationUtility.GetLocalizedMessage("MSG_SHARING"));
                Write_Trace("ShareFilesFolders: " + ex.Message);
            }
        }

        private void Main_UI_Activated(object sender, EventArgs e)
        {
            // On each activation the top separator, and the disk image panel if it is visible, are
            // brought back above other controls.
            pic_TopSeparator.BringToFront();
            if (DiskImageDynamicPanel.Visible)
            {
                DiskImageDynamicPanel.BringToFront();
            }
            Client.Utility.GlobalOperation g = new Client.Utility.GlobalOperation();
            Util m_objUtil = new Util(g.sAppPath, g.sEXEPath);
            try
            {
                // AppProfileUser is written to the app's ini, and logged, only when the stored
                // current user differs from this form's profile name. Repeated activations
                // therefore leave the file alone.
                if (Util.CurrentUser(g.sAppPath) != g.sprofilename)
                {
                    m_objUtil.WriteUserProfile(g.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "AppProfileUser", g.sprofilename);
                    TCPServer.WriteLog("MainUI Activated " + Environment.NewLine);
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Main_UI_Activated: " + ex.Message);
            }
        }

        /// <summary>
        /// Calls DeleteBkpRestSet with false. Any exception is written to the trace.
        /// </summary>
        private void mnuDeleteItem_Click(object sender, EventArgs e)
        {
            try
            {
                DeleteBkpRestSet(false);
            }//end of try block
            catch (Exception ex)
            {
                Write_Trace("mnuDeleteItem_Click: " + ex.Message);
            }//end of catch block
        }

        private void mnuArchiveCleanup_Click(object sender, EventArgs e)
        {
            try
            {
                // For rsync users, ENCON read as "1" from the server ini shows a message and stops
                // archive cleanup before the reindexing check.
                if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    string serResponse = string.Empty;
                    Client.Utility.GlobalOperation m_objglobalclass = new Client.Utility.GlobalOperation();
                    Util m_objUtil = new Util(m_objglobalclass.sAppPath, m_objglobalclass.sEXEPath);
                    m_objUtil.ReadUserProfile(m_objglobalclass.sLogPath + IBCOMMON + @"\" + m_objglobalclass.sUsername + @"\", IBWINSERVERINI, ELMERAIDRIVE, "ENCON", ref serResponse);
                    if (serResponse == "1")
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_AC_ENC"), "", MessageBoxFormButtons.OK);
                        return;
                    }
                }
                // Archive cleanup is refused while reindexing is still running. Otherwise the
                // selection flow starts in SelArchiveClick.
                if (!m_OperComplete.IsReindexingComplete)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"), "", MessageBoxFormButtons.OK);
                }
                else
                    SelArchiveClick();
            }
            catch { }
        }

        /// <summary>
        /// Returns true only when the final result is Yes. Result starts at Yes, so "selected" with
        /// IsRestore false returns true without any prompt. Any other message text is placed into
        /// the full backup-set or restore-set delete prompt. An exception returns false.
        /// </summary>
        private bool DeleteBackUpSetConfirmationMsg(string message, bool IsRestore)
        {
            DialogResult Result = DialogResult.Yes;
            try
            {
                if (message.Equals("selected"))
                {
                    if (IsRestore)
                    {
                        // Several selected restore sets are listed in BackupSetDeleteForm, and its
                        // dialog result decides. A single selection gets a Yes/No message built
                        // from MSG_DELETERSTSET.
                        if (Sch_LV_Restoreset_Ctrl.m_ListViewControl.SelectedItems.Count > 1)
                        {
                            BackupSetDeleteForm objBackupSetDeleteForm = new BackupSetDeleteForm();
                            objBackupSetDeleteForm.DisplayFiles(Sch_LV_Restoreset_Ctrl.m_ListViewControl);
                            Result = objBackupSetDeleteForm.ShowDialog();
                        }
                        else
                        {
                            Result = MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_DELETERSTSET"), message), "", MessageBoxFormButtons.YesNo);
                        }
                    }
                }
                else
                {
                    if (!IsRestore)
                        Result = MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_FULL_BKPSETDEL"), message), "", MessageBoxFormButtons.YesNo);
                    else
                        Result = MessageBoxForm.Show(Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_FULL_RESSETDEL"), message), "", MessageBoxFormButtons.YesNo);
                }
                return Result.Equals(DialogResult.Yes) ? true : false;
            }
            catch (Exception ex1)
            {
                Write_Trace("DeleteBackUpSetConfirmationMsg: " + ex1.Message);
                return false;
            }
        }
        /// <summary>
        /// Calls DeleteAllBackupSetItems and writes any exception to the trace.
        /// </summary>
        private void mnuDeleteAllItems_Click(object sender, EventArgs e)
        {
            try
            {
                DeleteAllBackupSetItems();
            }//end of try block
            catch (Exception ex)
            {
                Write_Trace("mnuDeleteAllItems_Click: " + ex.Message);
            }//end of catch block
        }

        private void DeleteAllBackupSetItems()
        {
        }

        private void mnuViewExclusions_Click(object sender, EventArgs e)
        {
            string strFilePath = "";
            try
            {
                Client.Utility.GlobalOperation m_objglobalclass = new Client.Utility.GlobalOperation();
                Util m_objUtil = new Util(m_objglobalclass.sLogPath, m_objglobalclass.sEXEPath);
                int nPrefWindow = 0;
                // FindWindow returns 0 when no window has the preferences title, which sends
                // control to the launch branch.
                nPrefWindow = FindWindow(null, UserDetails.strPrefWindow);
                strFilePath = UserDetails.strTrayExeName;
                // When the preferences window is missing or the tray executable is not running,
                // the executable is started from the EXE path with "excltab". Nothing happens if
                // the file does not exist.
                if ((nPrefWindow == 0 || !Util.IsExeRunning(strFilePath, false)))
                {
                    if (File.Exists(m_objglobalclass.sEXEPath + strFilePath))
                    {
                        Process.Start(m_objglobalclass.sEXEPath + strFilePath, "excltab");
                    }
                }
                else
                {
                    Application.DoEvents();
                    // With the window already open, the service, if running, is told to load the
                    // exclusions page, and the window is brought to the foreground. The DoEvents
                    // calls before and after let pending UI messages run.
                    if (IsServiceRunning())
                    {
                        TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.LOAD_WINDOW, "WM_PREF_EXCL"));
                        SetForegroundWindow(nPrefWindow);
                    }
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                Write_Trace("mnuViewExclusions_Click: " + ex.Message);
            }
        }

        private void Menu_BkpSet_Opening(object sender, CancelEventArgs e)
        {
        }

        private void shareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Right-click share always uses the remote tree's selected node.
            ShareFilesFolders("FromTreeViewRtClk");
        }

        /// <summary>
        /// Hovering the trash label sets its tooltip and a light foreground colour. The trash
        /// picture changes only when the localized hover image is found, so a missing image keeps
        /// the current one.
        /// </summary>
        private void label2_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(label2, ToolTips.GetLocalizationString("TT_TRASH"));
            label2.ForeColor = Color.FromArgb(255, 223, 238, 247);
            Image temp_image = (Image)LocalizationUtility.GetLocalizationObject("ide_main_ico_trash_ovr");
            if (temp_image != null)
                pic_Trash.Image = temp_image;
        }

        /// <summary>
        /// The trash tooltip and hand cursor are not shown in local view.
        /// </summary>
        private void pictureBox1_MouseHover(object sender, EventArgs e)
        {
            if (IsLocalTreeview)
                return;
            toolTips.SetToolTip(pic_Trash, ToolTips.GetLocalizationString("TT_TRASH"));
            Cursor = Cursors.Hand;
        }

        private void pictTreeViewShare_MouseHover(object sender, EventArgs e)
        {
            if (IsLocalTreeview)
                return;
            Cursor = Cursors.Hand;
            toolTips.SetToolTip(pictTreeViewShare, ToolTips.GetLocalizationString("TT_SHARE"));
        }

        /// <summary>
        /// One handler serves several picture boxes, so the control to tag is taken from sender.
        /// </summary>
        private void pictureBox12_MouseHover(object sender, EventArgs e)
        {
            PictureBox dynamicPictureBox = sender as PictureBox;
            Cursor = Cursors.Hand;
            toolTips.SetToolTip(dynamicPictureBox, ToolTips.GetLocalizationString("TT_DELETE"));
        }

        /// <summary>
        /// The balloon tooltip on the control is hidden first so it does not show alongside the
        /// standard tooltip.
        /// </summary>
        private void pictureBox1111_MouseHover(object sender, EventArgs e)
        {
            PictureBox dynamicPictureBox = sender as PictureBox;
            Cursor = Cursors.Hand;
            toolTipBalloon.Hide(dynamicPictureBox);
            toolTips.SetToolTip(dynamicPictureBox, ToolTips.GetLocalizationString("TT_RETRIEVE"));
        }

        private void Restore_Trash_MouseHover(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
            toolTips.SetToolTip(Restore_Trash, ToolTips.GetLocalizationString("TT_RESTOREDELFILES"));
        }

        private void pictureBox4_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(pic_TrashDelete, ToolTips.GetLocalizationString("TT_DELETETRASHPERMENTLY"));
        }

        private void pictureBox3_MouseHover(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
            toolTips.SetToolTip(pic_TrashPutBack, ToolTips.GetLocalizationString("TT_MOVETRASHBACK"));
        }

        private void pictSearchShare_MouseHover(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
            toolTips.SetToolTip(pictSearchShare, ToolTips.GetLocalizationString("TT_SHAREFILES"));
        }

        private void pictureBox15_MouseHover(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
            toolTips.SetToolTip(pic_SearchDelete, ToolTips.GetLocalizationString("TT_DELETEFILES"));
        }

        private void Restore_Search_MouseHover(object sender, EventArgs e)
        {
            Cursor = Cursors.Hand;
            toolTips.SetToolTip(Restore_Search, ToolTips.GetLocalizationString("TT_RESTOREFILES"));
        }

        private void label6_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(label6, ToolTips.GetLocalizationString("TT_ARCHIVECLEAN"));
        }

        private void pictureBox10_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(pictureBox10, ToolTips.GetLocalizationString("TT_ARCHIVECLEAN"));
        }

        private void pnl_PrgsResStopRest_MouseHover(object sender, EventArgs e)
        {
        }

        private void pictReststop_MouseHover(object sender, EventArgs e)
        {
        }

        private void pnl_BkpPrgsResumeStop_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(pnl_BkpPrgsResumeStop, ToolTips.GetLocalizationString("TT_STOPBACKUP"));
        }

        private void pictBkpPauseRes_MouseHover(object sender, EventArgs e)
        {
            // The hover image and tooltip follow bPauseBackup. While paused they offer resume,
            // otherwise they offer pause.
            if (bPauseBackup)
            {
                pictBkpPauseRes.Image = global::Backup.Properties.Resources.ide_ico_resume_ovr;
                toolTips.SetToolTip(pictBkpPauseRes, ToolTips.GetLocalizationString("TT_RESUMEBACKUP"));
            }
            else
            {
                pictBkpPauseRes.Image = global::Backup.Properties.Resources.ide_ico_pause_ovr;
                toolTips.SetToolTip(pictBkpPauseRes, ToolTips.GetLocalizationString("TT_PAUSEBACKUP"));
            }
        }

        private void pictBkpstop_MouseHover(object sender, EventArgs e)
        {
            pictBkpstop.Image = global::Backup.Properties.Resources.ide_ico_stop_ovr;
            toolTips.SetToolTip(pictBkpstop, ToolTips.GetLocalizationString("TT_STOPBACKUP"));
        }
        private void pic_ShowRestPrgs1_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(pic_ShowRestPrgs1, ToolTips.GetLocalizationString("TT_SHOWPROGRESS"));
        }

        private void pic_ShowBkPrgs_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(pic_ShowBkPrgs, ToolTips.GetLocalizationString("TT_SHOWPROGRESS"));
        }
        private void pictRestProgHide_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(pictRestProgHide, ToolTips.GetLocalizationString("TT_HIDEPROGRESS"));
            Cursor = Cursors.Hand;
        }

        /// <summary>
        /// Restores the arrow cursor that the hide-progress hover handler set to a hand.
        /// </summary>
        private void pictRestProgHide_Mouseleave(object sender, EventArgs e)
        {
            Cursor = Cursors.Arrow;
        }

        private void pictBkpHide_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(pictBkpHide, ToolTips.GetLocalizationString("TT_HIDEPROGRESS"));
        }

        private void pic_Close_MouseHover(object sender, EventArgs e)
        {
            pic_Close.Image = global::Backup.Properties.Resources.ide_pic_Close_ovr;
            toolTips.SetToolTip(pic_Close, ToolTips.GetLocalizationString("TT_CLOSE"));
        }

        private void pic_Help_MouseHover(object sender, EventArgs e)
        {
            toolTips.SetToolTip(pic_Help, ToolTips.GetLocalizationString("MSG_ONLINE_HLP"));
        }

        private void pic_Maximize_MouseHover(object sender, EventArgs e)
        {
            // The tooltip reflects m_WindowMaximized, offering restore when the window is
            // maximized and maximize otherwise.
            if (m_WindowMaximized)
                toolTips.SetToolTip(pic_Maximize, ToolTips.GetLocalizationString("TT_RESTOREWINDOW"));
            else
                toolTips.SetToolTip(pic_Maximize, ToolTips.GetLocalizationString("TT_MAXIMIZE"));
        }

        private void pic_Minimize_MouseHover(object sender, EventArgs e)
        {
            pic_Minimize.Image = global::Backup.Properties.Resources.ide_ico_minimize_ovr;
            toolTips.SetToolTip(pic_Minimize, ToolTips.GetLocalizationString("TT_MINIMIZE"));
        }

        /// <summary>
        /// Sets its tooltip on lbl_BackupProgress, not on the hovered label. No tooltip is set when
        /// no scheduled user name is returned.
        /// </summary>
        private void label5_MouseHover(object sender, EventArgs e)
        {
            string userName = schControl.CurrentSchUsername();

            if (userName != "")
            {
                // A scheduled set whose name matches RESTORE_SET, ignoring case, gets the restore
                // wording, and any other set gets the backup wording. The user name is inserted
                // through GetMsg.
                if (schControl.CurrentSchBkpsetName().ToLowerInvariant() != RESTORE_SET.ToLowerInvariant())
                {
                    toolTips.SetToolTip(this.lbl_BackupProgress, Util.GetMsg(ToolTips.GetLocalizationString("TT_SCHEDULEBACKUPPROGRESS"), userName));
                }
                else
                {
                    toolTips.SetToolTip(this.lbl_BackupProgress, Util.GetMsg(ToolTips.GetLocalizationString("TT_SCHEDULERESTOREPROGRESS"), userName));
                }
            }
        }

        /// <summary>
        /// Same scheduled backup-or-restore tooltip logic, applied to the schedule status label
        /// itself.
        /// </summary>
        private void lbl_schstatus_MouseHover(object sender, EventArgs e)
        {
            string userName = schControl.CurrentSchUsername();

            if (userName != "")
            {
                if (schControl.CurrentSchBkpsetName().ToLowerInvariant() != RESTORE_SET.ToLowerInvariant())
                {
                    toolTips.SetToolTip(this.lbl_schstatus, Util.GetMsg(ToolTips.GetLocalizationString("TT_SCHEDULEBACKUPPROGRESS"), userName));
                }
                else
                {
                    toolTips.SetToolTip(this.lbl_schstatus, Util.GetMsg(ToolTips.GetLocalizationString("TT_SCHEDULERESTOREPROGRESS"), userName));
                }
            }
        }

        /// <summary>
        /// Same scheduled backup-or-restore tooltip logic, applied to the schedule panel itself.
        /// </summary>
        private void pnl_SchBackup_MouseHover(object sender, EventArgs e)
        {
            string userName = schControl.CurrentSchUsername();

            if (userName != "")
            {
                if (schControl.CurrentSchBkpsetName().ToLowerInvariant() != RESTORE_SET.ToLowerInvariant())
                {
                    toolTips.SetToolTip(this.pnl_SchBackup, Util.GetMsg(ToolTips.GetLocalizationString("TT_SCHEDULEBACKUPPROGRESS"), userName));
                }
                else
                {
                    toolTips.SetToolTip(this.pnl_SchBackup, Util.GetMsg(ToolTips.GetLocalizationString("TT_SCHEDULERESTOREPROGRESS"), userName));
                }
            }
        }
    }
}
