/*
 * Drives the main window's tab switching, the remote tree's context-menu boxes and buttons, the
 * search list's menu and the restore progress panel. Switching tabs resets common state, then uses
 * shared flags such as bBackupShowProgreesPanel, bRestoreShowProgreesPanel, bRestoreIsRunning and
 * IsVerificationpnlShown to decide which progress strip each tab shows. The create-folder, rename
 * and search boxes act only on Enter. Their KeyPress handlers are also reached from the key-up
 * handler, and bMenuEnterPressed makes one Enter act once. Rename and search first wait for
 * m_OperComplete.IsReindexingComplete. ShowRestProgress switches to the restore tab, which
 * re-enters the tab handler, and expands panelRestoreProg, while pictRestProgHide_Click collapses
 * it back to the small strip.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Timers;
using System.Web;
using System.Windows.Forms;

using AdvanceBackup;
using Client.ClientEVSOperations;
using Client.Forms;
using Client.TreeViews;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using TreeView.Controls.Tree;
using UserControls;
using UserControls.Utility;
using Json = Newtonsoft.Json;


namespace Client.Forms
{
    public partial class Main_UI : Form
	{
        private void tab_MainTabCntrl_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Every failure inside the switch is logged by the outer catch, and the finally still
            // returns focus to the tab control.
            try
            {
                // Balloon tips from the previous tab are cleared so none stay over the new page.
                toolTipBalloon.RemoveAll();
                // The new index is recorded in m_LastTabIndex before any per-tab work, so it holds
                // even if a later step throws.
                m_LastTabIndex = tab_MainTabCntrl.SelectedIndex;
                // The sync refresh timer is stopped on every switch, whichever tab is chosen.
                timer_SyncRefresh.Enabled = false;

                // These resets run for every tab: the show-backup-progress click flag is cleared,
                // and the snapshot change button, snapshot date and empty-trash label are hidden,
                // before a case may show its own controls.
                bShowBckupProgressClicked = false;
                btnChange.Visible = lbl_snapshotdate.Visible = false;
                label_Empty_Trash.Hide();
                // Tabs are matched on their trimmed, lower-cased Name, so a page whose name
                // matches no case below gets only the common resets above.
                switch (tab_MainTabCntrl.SelectedTab.Name.Trim().ToLowerInvariant())
                {
                    case "backuptabpage":
                        // On the backup tab the small restore strip comes back if a restore had
                        // been showing it.
                        if (bRestoreShowProgreesPanel == true)
                        {
                            pnl_MainUI_ProgRest.Visible = true;
                        }
                        //Inorder to keep the created backup running even if the status window is invisible then false condition of if statement is required.
                        if (bBackupIsRunning == true || !m_OperComplete.IsLocalBackupComplete)
                        {
                            // The backup type selects which backup control's IsProgressShown flag
                            // is read. The main strip is shown only when that control isn't
                            // already showing its own progress, so the two views never both
                            // appear.
                            if (bkptype == GarviNix.TCP.BackupType.RegularBackup)
                            {
                                pnl_BkpMainUI_Progress.Visible = !OnlineBackupControl.IsProgressShown;
                            }
                            else if (bkptype == GarviNix.TCP.BackupType.LocalBackup)
                            {
                                // For a local backup the control's flag counts only while the
                                // local radio button is checked; otherwise the strip is forced
                                // visible.
                                if (rdbLocalBackup.Checked)
                                {
                                    pnl_BkpMainUI_Progress.Visible = !LocalBackupControl.IsProgressShown;
                                }
                                else
                                {
                                    pnl_BkpMainUI_Progress.Visible = true;
                                }
                            }
                            else
                            {
                                pnl_BkpMainUI_Progress.Visible = !NetworkBackupControl.IsProgressShown;
                            }
                            // The verification panel is hidden whenever a backup is running or the
                            // local backup is incomplete, so it never overlaps the backup strip.
                            pnl_Verificationprogress.Visible = false;
                        }
                        // The backup demo image appears only for a cloud drive, and only when
                        // bShowBackupDemo is set.
                        if (bShowBackupDemo && UtilDedup.Instance.IsCloudDrive)
                        {
                            ShowHideVisualImg(true, "Backup", false);
                        }
                        // A restore demo image left over from the restore tab is hidden.
                        if (bIsRstDemoShown)
                        {
                            ShowHideVisualImg(false, "restore", false);
                        }

                        // The visual help label is hidden for every application value.
                        if (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4)
                        {
                            lbl_VisualHelp.Hide();
                        }
                        else
                        {
                            lbl_VisualHelp.Hide();
                        }
                        break;
                    case "restoretabpage":
                        // Chosen again, the tab shows the tree, not the last search or trash.
                        if (IsSearchWindow)
                            UpdateTrashWindow(false);
                        // If a backup's strip was showing, the restore tab brings back either the
                        // backup strip or the verification panel, whichever IsVerificationpnlShown
                        // says was last in use.
                        if (bBackupShowProgreesPanel == true)
                        {
                            if (IsVerificationpnlShown == false)
                            {
                                pnl_BkpMainUI_Progress.Visible = true;
                            }
                            else
                            {
                                pnl_Verificationprogress.Visible = true;
                            }
                        }
                        // While a restore runs, the full restore panel replaces the small restore
                        // strip. ShowRestProgress finds this tab already selected, so it doesn't
                        // switch tabs again.
                        if (bRestoreIsRunning == true)
                        {
                            ShowRestProgress();
                            panelRestoreProg.Visible = true;
                            panelRestoreProg.BringToFront();
                            pnl_MainUI_ProgRest.Visible = false;
                        }
                        // Demo images are touched only outside the search window, because search
                        // results cover the tree area.
                        if (!IsSearchWindow)
                        {
                            if (bShowRestoreDemo == true)
                            {
                                ShowHideVisualImg(true, "restore", false);
                            }
                            else
                            {
                                ShowHideVisualImg(false, "restore", false);
                            }
                        }
                        if (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4)
                            lbl_VisualHelp.Hide();
                        else
                        {
                            lbl_VisualHelp.Hide();
                        }

                        //Reset search textbox to indicate correct search functionality in Local treeview.
                        if (IsLocalTreeview)
                        {
                            // The localized placeholder falls back to built-in English when the
                            // resource is missing. The box is switched to the device placeholder
                            // only when it still shows the account placeholder, so text the user
                            // typed is kept.
                            strResourceValue = LocalizationUtility.GetLocalizationString("SEARCHACCOUNT");
                            strResourceValue = string.IsNullOrEmpty(strResourceValue) ? "Search your account" : strResourceValue;
                            if (SearchBar.m_RoundTextbox.Text.Trim().ToLowerInvariant() == strResourceValue.Trim().ToLowerInvariant())
                            {
                                strResourceValue = LocalizationUtility.GetLocalizationString("SEARCHPORTABLE");
                                strResourceValue = string.IsNullOrEmpty(strResourceValue) ? "Search your Device" : strResourceValue;
                                SearchBar.m_RoundTextbox.Text = strResourceValue;
                            }
                            //Further method is executed to reset Viewin control position.
                            label_Restore_SelectDevice.Visible = false;
                            // The restore icons are pinned to the right end of the blue strip, 5
                            // px from its top.
                            pnl_RestoreIcons.Location = new Point(pnl_BlueStrip.Width - pnl_RestoreIcons.Width, 5);
                        }

                        //Re-initialize the treeview if 'My Trash' is set as root.
                        if (_treeView_Remote != null && _treeView_Remote.Root != null && _treeView_Remote.Root.Children.Count != 0 && _treeView_Remote.Root.Children[0].ToString().Equals("My Trash"))
                        {
                            // InitializeRemoteTree rebuilds the account tree, so the restore tab
                            // never reopens on the trash view.
                            InitializeRemoteTree();
                        }
                        // ContextMenuItemsDisplay is called with (true, false) on every visit to
                        // the restore tab.
                        ContextMenuItemsDisplay(true, false);

                        // Snapshots are always hidden for a private cloud, and shown only for the
                        // remote tree on a dedup server. In any other case the icon keeps its
                        // current state.
                        if (UserDetails.GetUserDetailsObj().bPrivateCloud)
                        {
                            pic_Snapshots.Visible = false;
                        }
                        else if (UtilDedup.Instance.IsDedupServer)
                        {
                            pic_Snapshots.Visible = !IsLocalTreeview;
                        }
                        // Trash and share icons belong to the remote tree and the drive picker to
                        // the local tree; rsync users' icon states are left untouched.
                        if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            pic_Trash.Visible = pictTreeViewShare.Visible = !IsLocalTreeview;
                        }
                        if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                        {
                            Restore_selectdrive.Visible = cmbbox_drivelist.Visible = IsLocalTreeview;
                        }
                        // AlignRestorePanel runs after every visibility change above, because the
                        // layout depends on which icons are showing.
                        AlignRestorePanel();
                        // Until the auth list has loaded, a processing overlay with the
                        // retrieving-data message covers the tab.
                        if (m_OperComplete.IsAuthlistComplete == false)
                            ShowProcessing(true, LocalizationUtility.GetLocalizedMessage("MSG_RETRVNG_DATA"));

                        break;
                    case "localbkptabpage":
                        // The local backup tab first restores the backup strip from
                        // bBackupShowProgreesPanel.
                        if (bBackupShowProgreesPanel == true)
                        {
                            pnl_BkpMainUI_Progress.Visible = true;
                        }
                        //Inorder to keep the created backup running even if the status window is invisible then false condition of if statement is required.
                        if (!m_OperComplete.IsLocalBackupComplete)
                        {
                            // An unfinished local backup hides the strip again, overriding the
                            // line above, while the backup itself keeps running.
                            pnl_BkpMainUI_Progress.Visible = false;
                        }
                        if (bRestoreShowProgreesPanel == true)
                        {
                            pnl_MainUI_ProgRest.Visible = true;
                        }
                        // The local backup demo flag is cleared on the first visit, so the demo is
                        // offered only once.
                        if (bShowLocalBkpDemo)
                        {
                            bShowLocalBkpDemo = false;
                        }
                        if (bIsRstDemoShown)
                        {
                            ShowHideVisualImg(false, "restore", false);
                        }
                        break;
                    case "schtabpage":
                        // The schedule tab only restores the backup and restore strips and hides
                        // any demo image and the help label.
                        if (bBackupShowProgreesPanel == true)
                        {
                            pnl_BkpMainUI_Progress.Visible = true;
                        }
                        if (bRestoreShowProgreesPanel == true)
                        {
                            pnl_MainUI_ProgRest.Visible = true;
                        }
                        if (bIsRstDemoShown)
                        {
                            ShowHideVisualImg(false, "restore", false);
                        }
                        lbl_VisualHelp.Hide();
                        break;
                    case "logtabpage":
                        if (bBackupShowProgreesPanel == true)
                        {
                            // As on the restore tab, the backup strip or the verification panel is
                            // restored, depending on which was last shown.
                            if (IsVerificationpnlShown == false)
                            {
                                pnl_BkpMainUI_Progress.Visible = true;
                            }
                            else
                            {
                                pnl_Verificationprogress.Visible = true;
                            }
                        }
                        if (bRestoreShowProgreesPanel == true)
                        {
                            pnl_MainUI_ProgRest.Visible = true;
                        }
                        if (bIsRstDemoShown)
                        {
                            ShowHideVisualImg(false, "restore", false);
                        }
                        lbl_VisualHelp.Hide();
                        // The log filter handler is called directly with the tab event's
                        // arguments, so the log list is reloaded on every visit.
                        FilterLogFiles_SelectedIndexChanged(sender, e);
                        break;
                    case "synctabpage":
                        // This inner try logs sync-tab errors under their own message and carries
                        // on to the break, so the rest of the tab switch still runs.
                        try
                        {
                            if (bBackupShowProgreesPanel == true)
                            {
                                pnl_BkpMainUI_Progress.Visible = true;
                            }
                            if (bRestoreShowProgreesPanel == true)
                            {
                                pnl_MainUI_ProgRest.Visible = true;
                            }
                            if (bIsRstDemoShown)
                            {
                                ShowHideVisualImg(false, "restore", false);
                            }
                            lbl_VisualHelp.Hide();
                            if (UserDetails.IDRIVEAPPLICATION == 1)
                            {
                                // For application value 1 only, the sync refresh timer is stopped
                                // again and StopPrevUserSyncExe is passed the trimmed user name
                                // label's Tag. A null Tag throws here and is caught just below.
                                timer_SyncRefresh.Enabled = false;
                                syncSettings.StopPrevUserSyncExe(lbl_UserName.Tag.ToString().Trim());
                            }
                        }
                        catch (Exception ex)
                        {
                            Write_Trace("Error in Main_UI.tab_MainTabCntrl_SelectedIndexChanged - synctabpage :  " + ex.Message.ToString());
                        }
                        break;

                    case "servertabpage":
                        //Modified for bug# 10381. Advanced backup screen was misaligned while coming back from restore tab, 
                        //and uninstall and update options were also working in pay version. 
                        if (bBackupShowProgreesPanel == true)
                        {
                            // The server tab restores the backup strip or the verification panel
                            // in the same way as the restore and log tabs.
                            if (IsVerificationpnlShown == false)
                            {
                                pnl_BkpMainUI_Progress.Visible = true;
                            }
                            else
                            {
                                pnl_Verificationprogress.Visible = true;
                            }
                        }
                        if (bRestoreShowProgreesPanel == true)
                        {
                            pnl_MainUI_ProgRest.Visible = true;
                        }
                        if (bIsRstDemoShown)
                        {
                            ShowHideVisualImg(false, "restore", false);
                        }
                        lbl_VisualHelp.Hide();
                        // bIsSrvrLocalBkpSelected is a one-shot flag: version info is made visible
                        // once through its own handler, and the flag is then cleared.
                        if (bIsSrvrLocalBkpSelected)
                        {
                            advancedBackup1_VersionInfoVisibleChanged(null, new VersionInfoArgs(true));
                            bIsSrvrLocalBkpSelected = false;
                        }
                        // The advanced backup controls are reset unless the switch came from the
                        // schedule tab. isFromSchTab is then cleared, so the next visit resets
                        // again.
                        if (!isFromSchTab)
                        {
                            advancedBackup1.ResetControls();
                        }
                        isFromSchTab = false;
                        try
                        {
                            // The versions panel is hidden while the advanced backup home screen
                            // is showing; any error reading that state is ignored.
                            if (advancedBackup1.IsHomeScreenVisible == true) pnl_AdvBkpVersions.Visible = false;
                        }
                        catch { }
                        break;
                    case "settingstabpage":
                        if (bBackupShowProgreesPanel == true)
                        {
                            pnl_BkpMainUI_Progress.Visible = true;
                        }
                        if (bRestoreShowProgreesPanel == true)
                        {
                            pnl_MainUI_ProgRest.Visible = true;
                        }
                        if (bIsRstDemoShown)
                        {
                            ShowHideVisualImg(false, "restore", false);
                        }
                        lbl_VisualHelp.Hide();
                        // Settings are launched and then refreshed on every visit, so the page
                        // shows current values.
                        settingsControl.Launch();
                        settingsControl.RefreshSettings();
                        break;
                }
                // DoEvents lets the visibility changes above repaint before the handler returns.
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, is logged here, where the sync case
                // logs only the message.
                Write_Trace("tab_MainTabCntrl_SelectedIndexChanged: " + ex.ToString());
            }
            finally
            {
                // Focus goes back to the tab control even after an exception, so keyboard tab
                // navigation keeps working.
                tab_MainTabCntrl.Focus();
            }
        }

        private void pictureBox12_Click(object sender, EventArgs e)
        {
            try
            {
                // Delete runs only when the root's first child has loaded children. Otherwise the
                // user is told nothing is selected, with the delete wording.
                if (_treeView_Remote.Root != null && _treeView_Remote.Root.Children.Count > 0 && _treeView_Remote.Root.Children[0].Children.Count > 0)
                {
                    // EVSDelete takes the tree by ref, together with objGlobal and
                    // IsLocalTreeview, and cont_Delete works from that tree's selection.
                    EVSDelete objEVS = new EVSDelete(ref _treeView_Remote, objGlobal, IsLocalTreeview);
                    objEVS.cont_Delete();
                }
                else
                {
                    ShowNotSelected(Util.MessageBoxOperation.Delete);
                }
            }
            catch (Exception ex)
            {
                Write_Trace("pictureBox12_Click :  " + ex.Message);
            }
        }

        private void mnu_RefreshFolder_Click(object sender, EventArgs e)
        {
            // The context-menu refresh reloads the remote tree through the same RefreshTree used
            // after folder creation.
            RefreshTree(_treeView_Remote);
        }

        private void mnu_CreateFolder_Click(object sender, EventArgs e)
        {
            // Each new folder name starts empty, as in the local tree's Create Folder.
            mnu_CreateDirTextbox.Text = "";
        }

        private void mnu_CreateDirTextbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The characters a folder name may not hold are dropped as they are typed (as in
            // CreateLocalDirectory); Enter creates the folder under the selected one at the
            // storage (the engine's createdir) and lists that folder again.
            if (e.KeyChar == (char)15 || "/\\<>:*?|\".".IndexOf(e.KeyChar) >= 0)
            {
                // Marking the key handled stops the character from reaching the box. Character 15
                // and a dot are dropped along with the path and wildcard characters.
                e.Handled = true;
                return;
            }
            // The parent folder is the BaseItem held in the selected node's Tag. A node with no
            // tag, or one of another type, yields null.
            BaseItem parent = _treeView_Remote.SelectedNode == null ? null : _treeView_Remote.SelectedNode.Tag as BaseItem;
            // Any key other than Enter simply passes into the box. Enter does nothing with blank
            // text, with no folder selected, or when the selection is a file.
            if (e.KeyChar != '\r' || mnu_CreateDirTextbox.Text.Trim() == "" || parent == null || parent.IsFile)
                return;
            // The restore menu is hidden before the engine call, so the menu isn't left open while
            // the folder is created.
            Menu_Restore.Hide();
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sLogPath, globalOp.sEXEPath);
            try
            {
                // The createdir operation is aimed at the tree's device, with "/" as the source
                // path, and PrepareFiles is called under the name "CreateDir" before the thread
                // interface runs.
                globalOp.OpType = "createdir";
                globalOp.deviceID = _treeView_Remote.DeviceID;
                globalOp.sSourcePath = "/";
                ExecuteThread.PrepareFiles(globalOp, objUtil, "CreateDir");
                // Example: a parent at "Docs/Work/" with the name "New" gives "Docs/Work/New",
                // since the trailing slash is trimmed before one is added. A root parent gives
                // "/New".
                GlobalType.RenameDetail folder = new GlobalType.RenameDetail { sNewName = (parent.IsRoot ? "" : parent.ItemPath.TrimEnd('/')) + "/" + mnu_CreateDirTextbox.Text.Trim() };
                string sErrors = string.Empty;
                // Success needs both a true return and an empty error string. Anything else shows
                // sErrors in a message box, even when that string is empty.
                if (new ExecuteThread().ThreadInterface(globalOp, new GlobalType.SearchMethods(), folder, ref sErrors) && string.IsNullOrEmpty(sErrors))
                {
                    // The model is refreshed at the parent first, so the tree redraw that follows
                    // lists the new folder.
                    m_FBModel.Refresh(parent);
                    RefreshTree(_treeView_Remote);
                }
                else
                    MessageBoxForm.Show(sErrors, string.Empty, MessageBoxFormButtons.OK);
            }
            catch (Exception ex)
            {
                Write_Trace("mnu_CreateDirTextbox_KeyPress: " + ex.Message);
            }
        }

        /// <summary>
        /// Enter in the menu's rename and folder name boxes: Mono's open menu takes its key down
        /// and key press (it closes the menu) and hands on only its key up, from where the
        /// boxes' KeyPress work runs when no key press of Enter came before it.
        /// </summary>
        private void mnu_TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // When KeyPress already saw Enter, the flag is true and this key up does nothing, so
            // Enter is acted on once whichever event delivers it.
            if (e.KeyCode == Keys.Enter && !bMenuEnterPressed)
            {
                if (sender == mnu_RenameTextbox)
                    mnu_RenameTextbox_KeyPress(sender, new KeyPressEventArgs('\r'));
                else
                    mnu_CreateDirTextbox_KeyPress(sender, new KeyPressEventArgs('\r'));
            }
            // The flag is cleared after every key up, so the next Enter is judged on its own.
            bMenuEnterPressed = false;
        }

        /// <summary>
        /// Set by mnu_TextBox_KeyPressed and read and cleared by mnu_TextBox_KeyUp. It is true only
        /// between an Enter key press and its key up.
        /// </summary>
        private bool bMenuEnterPressed;

        private void mnu_TextBox_KeyPressed(object sender, KeyPressEventArgs e)
        {
            // Any key other than Enter sets the flag back to false, so only the latest key press
            // counts.
            bMenuEnterPressed = e.KeyChar == '\r';
        }

        private void mnu_RenameTextbox_KeyPress(object sender, KeyPressEventArgs e)
        {
            EVSGlobals objGlobalUtil = new EVSGlobals();
            Client.Utility.GlobalOperation objEVSGlobal = new Client.Utility.GlobalOperation();
            Util objUtil = new Util(objEVSGlobal.sLogPath, objEVSGlobal.sEXEPath);
            Client.TreeViews.BaseItem objBase = null;
            try
            {
                // A folder name may not contain a dot, while a file name may. For files the extra
                // blocked character becomes '/', which is already blocked.
                char cSplChar = '.';
                if (_treeView_Remote.SelectedNode != null) objBase = (BaseItem)_treeView_Remote.SelectedNode.Tag;
                if (objBase != null && objBase.IsFile)
                    cSplChar = '/';

                // Blocked keys are only marked handled and the method goes on, so Enter (never
                // blocked) still reaches the rename step below. Rsync users are also refused '#'.
                if (e.KeyChar == 15 || e.KeyChar == '/' || e.KeyChar == '\\' || e.KeyChar == '<' || e.KeyChar == '>'
                || e.KeyChar == '/' || e.KeyChar == '\\' || e.KeyChar == ':' || e.KeyChar == '*' || e.KeyChar == '?'
                || e.KeyChar == '<' || e.KeyChar == '>' || e.KeyChar == '|' || e.KeyChar == '\"' || e.KeyChar == cSplChar || (UserDetails.GetUserDetailsObj().bIsRsyncUser && e.KeyChar == '#'))
                {
                    e.Handled = true;
                }

                if (e.KeyChar == '\r' && mnu_RenameTextbox.Text.Trim() != "")
                {
                    // The whole text is checked again on Enter because pasted text skips the
                    // per-key filter. Dots are not rejected at this point.
                    if (!mnu_RenameTextbox.Text.Contains('<')
                    && !mnu_RenameTextbox.Text.Contains('>')
                    && !mnu_RenameTextbox.Text.Contains('/')
                    && !mnu_RenameTextbox.Text.Contains('\\')
                    && !mnu_RenameTextbox.Text.Contains((char)15)
                    && !mnu_RenameTextbox.Text.Contains('\"')
                    && !mnu_RenameTextbox.Text.Contains('?')
                    && !mnu_RenameTextbox.Text.Contains('*')
                    && !mnu_RenameTextbox.Text.Contains(':')
                    && !(UserDetails.GetUserDetailsObj().bIsRsyncUser && mnu_RenameTextbox.Text.Contains('#'))
                    && !mnu_RenameTextbox.Text.Contains('|'))
                    {
                        // Renaming is refused while reindexing is still under way, and the user
                        // gets a message instead.
                        if (m_OperComplete.IsReindexingComplete)
                        {
                            Menu_Restore.Hide();

                            if (_treeView_Remote.SelectedNode == null)
                            {
                                // With no selected node, Enter is swallowed and nothing is
                                // renamed.
                                e.Handled = true;
                                return;
                            }
                            else
                            {
                                // The root labels "My Account" and "My Device" can't be used as
                                // new names; such an Enter is ignored without a message.
                                if (mnu_RenameTextbox.Text.Trim() == "My Account" || mnu_RenameTextbox.Text.Trim() == "My Device")
                                {
                                    return;
                                }
                                // For rsync users, "encrypted_data" in any letter case is refused
                                // with a message, and names starting with "backup_nightly" are
                                // refused silently.
                                if (UserDetails.GetUserDetailsObj().bIsRsyncUser && mnu_RenameTextbox.Text.Trim().ToLowerInvariant() == "encrypted_data")
                                {
                                    UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ENC_FODLER_RENAME"), "", MessageBoxFormButtons.OK);
                                    return;
                                }
                                if (UserDetails.GetUserDetailsObj().bIsRsyncUser && mnu_RenameTextbox.Text.Trim().ToLowerInvariant().IndexOf("backup_nightly") == 0)
                                {
                                    return;
                                }
                                if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                                {
                                    BaseItem objItemCurrent = objBase.Parent;
                                    // For rsync users, the rename stops without a message if a
                                    // sibling under the same parent node already has exactly this
                                    // name. The comparison is case-sensitive.
                                    foreach (TreeNodeAdv node in _treeView_Remote.SelectedNode.Parent.Children)
                                    {
                                        if (((BaseItem)node.Tag).Name == mnu_RenameTextbox.Text.Trim())
                                        {
                                            return;
                                        }
                                    }
                                }
                                // EVSRename gets the TreeView_Remote property by ref, the trimmed
                                // new name, the login form and IsLocalTreeview, and cont_Rename
                                // performs the rename on the selected item.
                                EVSRename objEVSRename = new EVSRename(ref TreeView_Remote, mnu_RenameTextbox.Text.Trim(), frmLogin, IsLocalTreeview);
                                objEVSRename.cont_Rename();
                            }
                        }
                        else
                        {
                            UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"), "", MessageBoxFormButtons.OK);
                        }
                    }
                    else
                    {
                        UserControls.MessageBoxForm.Show(UserDetails.GetUserDetailsObj().bIsRsyncUser ? LocalizationUtility.GetLocalizedMessage("MSG_NO_SPL_CHARS") + " #" : LocalizationUtility.GetLocalizedMessage("MSG_NO_SPL_CHARS"), string.Empty, MessageBoxFormButtons.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                // On failure the cursor, the processing overlay and IsRenameComplete are reset, so
                // a failed rename doesn't leave the tree busy or block later renames.
                Write_Trace("mnu_RenameTextbox_KeyPress :  " + ex.Message);
                TreeView_Remote.Cursor = Cursors.Arrow;
                ShowProcessing(false, "Renaming");
                m_OperComplete.IsRenameComplete = true;
            }
        }

        private void pnl_VersionHistory_Leave(object sender, EventArgs e)
        {

        }

        private void pict_CloseVerHistory_Click(object sender, EventArgs e)
        {
            // The close icon and any other caller share CloseVersionHistory, so the panel is torn
            // down the same way each time.
            CloseVersionHistory();
        }

        public void CloseVersionHistory()
        {
            try
            {

                // Collapsing the split's second panel gives the tree its full width back, and the
                // tree is enabled again for selection.
                splitContainer2.Panel2Collapsed = true;
                _treeView_Remote.Enabled = true;
                pnl_VersionHistory.Hide();

                lblVersionFileName.Hide();
                pict_CloseVerHistory.Hide();

                // The restore-set list on the version panel is hidden as well, so it isn't left
                // showing when the panel next opens.
                Sch_LV_Restoreset_Ctrl.Visible = false;
            }
            catch (Exception ex)
            {
                Write_Trace("CloseVersionHistory: " + ex.ToString());
            }
        }

        private void NextScheduleClick(object sender, EventArgs e)
        {
            GlobalOperation objEVSGlobal = new GlobalOperation();
            Util objUtil = new Util(objEVSGlobal.sLogPath, objEVSGlobal.sEXEPath);
            // Any open disconnect form is closed before the schedule page is shown.
            CloseDisconnectForm();
            try
            {
                // The header uses the localized schedule title and falls back to built-in English
                // when the resource is empty.
                string sText = LocalizationUtility.GetLocalizationString("LBL_SCH_HEADER");
                if (!string.IsNullOrEmpty(sText))
                {
                    lbl_Header.Text = sText;
                }
                else
                {
                    lbl_Header.Text = "Schedule  backup";
                }

                //BUG #531 - 12.7 Admin Display Issue - Scheduling
                schControl.ShowBackupsetCmbBox = true;

                // The schedule is opened for backup, not restore, and the current backup set name
                // is set before the tab switch.
                bRestoreSchedule = false;
                schControl.SetCurrBckName();
                // Selecting the schedule tab fires the tab-change handler's schtabpage case
                // whenever the tab actually changes.
                tab_MainTabCntrl.SelectedTab = Schtabpage;
                // Only when CheckSchBkpStatus returns 4 does the enable-schedule menu pop up next
                // to the status label.
                if (CheckSchBkpStatus() == 4)
                {
                    // The status label's location is relative to pnl_NextSchTime, so PointToScreen
                    // converts it to screen coordinates, and the menu is then opened at the
                    // label's horizontal middle.
                    Point ptt = pnl_NextSchTime.PointToScreen(lbl_schstatus.Location);
                    //Redmine Bug #175 "Enable Schedule" mouse hover menulist position must be set
                    Menu_SchEnable.Show(ptt.X + (lbl_schstatus.Width / 2), ptt.Y);
                }
            }
            catch (Exception ex)
            {
                Write_Trace("NextScheduleClick: " + ex.Message);
            }
        }

        private void mnu_SearchTextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            string sSearchPath = "";
            try
            {
                // Only Enter starts a search; every other key types normally.
                if (e.KeyChar == '\r')
                {
                    // Rsync users can't search while a backup or a restore is running, and get the
                    // matching message.
                    if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                    {
                        //BUG 912 - Restrict users to restore while backup running
                        if (bBackupIsRunning)
                        {
                            UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_BKPUNDERWAY"), "", MessageBoxFormButtons.OK);
                            return;
                        }
                        //BUG 912 - Restrict users to restore while restore running
                        else if (bRestoreIsRunning)
                        {
                            UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RSTUNDERWAY"), "", MessageBoxFormButtons.OK);
                            return;
                        }
                    }
                    // Empty text does nothing. The check is untrimmed, so spaces alone still go on
                    // to search.
                    if (mnu_SearchTextBox.Text == "")
                    {
                        return;
                    }
                    // Search also waits for reindexing to finish, like rename.
                    if (m_OperComplete.IsReindexingComplete)
                    {
                        Menu_Restore.Visible = false;
                        listView_Search.m_ListViewControl.Items.Clear();
                        if (TreeView_Remote.m_treeViewAdv.SelectedNode != null)
                        {
                            // The node's text is shown with forward slashes and cut for the label.
                            // Example: a 40-character name keeps its first 30 characters plus
                            // "...", 33 in all.
                            string strNewPath = TreeView_Remote.m_treeViewAdv.SelectedNode.ToString().Trim();
                            strNewPath = strNewPath.Replace("\\", "/");
                            if (strNewPath.Length > 30)
                            {
                                strNewPath = strNewPath.Substring(0, 30);
                                strNewPath += "...";
                            }
                            //Modified code to get proper Search pattern for Local treeview and verified window functionality for others
                            if (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4)
                            {
                                if ((tab_MainTabCntrl.SelectedTab == Restoretabpage) && IsLocalTreeview)
                                {
                                    bIsLocalBkp = true;
                                }
                                else
                                {
                                    bIsLocalBkp = false;
                                }
                                lblSearchPath.Text = LocalizationUtility.GetLocalizedMessage("SEARCHLOCATION") + Util.ConvertToWinPath(strNewPath + "\\") + " ]";
                                m_SreachPath = "/" + strNewPath;
                            }
                            else if (UserDetails.IDRIVEAPPLICATION == 2 || UserDetails.IDRIVEAPPLICATION == 3)
                            {
                                m_SreachPath = "/" + strNewPath + "/";
                                lblSearchPath.Text = LocalizationUtility.GetLocalizedMessage("SEARCHLOCATION") + m_SreachPath + " ]";
                            }
                            // The main search bar is given the same trimmed text, so both search
                            // boxes agree.
                            SearchBar.m_RoundTextbox.Text = mnu_SearchTextBox.Text.Trim();
                        }
                        // Select-all is cleared before UpdateSearchWindow, so the new results
                        // start unchecked.
                        listView_Search.ChkSelectAll = false;
                        UpdateSearchWindow();
                        BaseItem objBase = _treeView_Remote.SelectedNode != null ? (BaseItem)_treeView_Remote.SelectedNode.Tag : null;

                        // The actual search root comes from the selected item's path. Example:
                        // "Docs\Work" becomes "/Docs/Work/". The root labels, or no selection,
                        // search from "/", and in that case m_SreachPath keeps its value from
                        // above.
                        if (objBase != null && objBase.ItemPath != "My Account" && objBase.ItemPath != "My Device")
                        {
                            sSearchPath = "/" + objBase.ItemPath.Replace('\\', '/') + "/";
                            m_SreachPath = sSearchPath;
                        }
                        else
                        {
                            sSearchPath = "/";
                        }
                        // bIsLocalBkp is reset from IsLocalTreeview whatever was set above, so the
                        // search itself always follows the tree in use.
                        bIsLocalBkp = false;
                        if (IsLocalTreeview)
                        {
                            bIsLocalBkp = true;
                        }
                        Client.ClientEVSOperations.Search search = new Client.ClientEVSOperations.Search(mnu_SearchTextBox.Text, sSearchPath, "0", ref listView_Search, 2, false, objGlobal, string.Empty, false);
                        // cont_Search fills listView_Search, which Search was given by ref, and
                        // the menu is hidden once the search has been started.
                        search.cont_Search(bIsLocalBkp);
                        Menu_Restore.Hide();
                    }
                    else
                    {
                        UserControls.MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"), "", MessageBoxFormButtons.OK);
                    }

                }
            }
            catch (Exception ex)
            {
                Write_Trace("mnu_SearchTextBox_KeyPress: " + ex.ToString());
            }
        }

        private void mnu_Rename_MouseHover(object sender, EventArgs e)
        {
            try
            {

                // With no selected node this line throws, and the catch just logs it, leaving the
                // box as it was.
                Client.TreeViews.BaseItem objBase = (Client.TreeViews.BaseItem)_treeView_Remote.SelectedNode.Tag;
                mnu_RenameTextbox.Text = "";
                if (objBase != null)
                {
                    // The box is pre-filled with the item's current name and fully selected, so
                    // typing replaces it while Enter alone keeps it.
                    mnu_RenameTextbox.Text = objBase.Name;
                    mnu_RenameTextbox.SelectAll();
                }
            }
            catch (Exception ex)
            {
                Write_Trace("mnu_Rename_MouseHover: " + ex.ToString());
            }
        }

        private void mnu_RenameTextbox_VisibleChanged(object sender, EventArgs e)
        {
        }

        private void Menu_Search_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Share visibility comes from the resource "MenuSearchShareVisible", parsed as a
                // bool. A value other than true or false throws, which the catch logs, and the
                // menu then opens with its items as they were.
                mnuSearchShare.Visible = bool.Parse(ResourceDictionary.Resources.GetResource("MenuSearchShareVisible"));
                // In the trash view, share is always hidden.
                if (lbl_Header.Text.Trim() == "Trash")
                {
                    mnuSearchShare.Visible = false;
                }
                // With nothing selected in the search list, the menu is cancelled and doesn't
                // open.
                if (listView_Search.m_ListViewControl.SelectedItems.Count > 0)
                {

                    // For application values 2 and 3, and for local backup results, share and
                    // folder info are hidden. For value 2, versions stay hidden while sync is
                    // enabled for the current user.
                    if (UserDetails.IDRIVEAPPLICATION == 2 || UserDetails.IDRIVEAPPLICATION == 3 || bIsLocalBkp)
                    {
                        //share hide
                        mnuSearchShare.Visible = false;
                        mnuSearchFolderInfo.Visible = false;
                        //SyncIssue - Version hide

                        if (UserDetails.IDRIVEAPPLICATION == 2)
                        {
                            if (objPortableLDBUtil.IsSyncEnabled(UserDetails.GetUserDetailsObj().sUsername))
                                mnuSearchVersion.Visible = false;
                            else
                                mnuSearchVersion.Visible = true;
                        }
                    }
                    if (!UserDetails.GetUserDetailsObj().bIsRsyncUser)
                    {
                        // The decision uses only the first selected row. Its second column holds a
                        // version count for files and is empty for folders.
                        System.Windows.Forms.ListViewItem object1 = listView_Search.m_ListViewControl.SelectedItems[0];
                        //If the item is not folder version should be enable and folder info should disable
                        if ((object1 != null) && (object1.SubItems[1].Text != ""))
                        {
                            mnuSearchFolderInfo.Visible = false;
                            mnuSearchVersion.Visible = true;
                            if (!bIsLocalBkp)
                            {
                                // Versions are offered but disabled when the count is 1 or less.
                                // Example: "1" disables the item and "3" enables it. A non-number
                                // throws and is logged.
                                if (Convert.ToInt32(object1.SubItems[1].Text) <= 1)
                                {
                                    mnuSearchVersion.Enabled = false;
                                }
                                else
                                {
                                    mnuSearchVersion.Enabled = true;
                                }
                            }
                            else
                            {
                                // For local backup files the menu is cancelled entirely, not shown
                                // with hidden items.
                                e.Cancel = true;
                                return;
                            }
                        }
                        //if the item is folder version should be disable and folder info should enable
                        if ((object1 != null) && (object1.SubItems[1].Text == ""))
                        {
                            mnuSearchVersion.Visible = false;
                            //SyncIssue - folder version is not visible for single selected folders.
                            mnuSearchFolderInfo.Visible = ((listView_Search.m_ListViewControl.SelectedItems.Count == 1) ? true : false);

                            if (bIsLocalBkp && listView_Search.m_ListViewControl.SelectedItems.Count > 1)
                            {
                                e.Cancel = true;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Rsync users never see the versions item in search results.
                        mnuSearchVersion.Visible = false;
                    }
                }
                else
                {
                    e.Cancel = true;
                }

            }
            catch (Exception ex)
            {
                Write_Trace("Menu_Search_Opening :  " + ex.Message);
            }
        }


        /// <summary>
        /// Paint event of Restore progress panel to show borders and to pass to background
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panelRestoreProg_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Rectangle barDimensions = panelRestoreProg.Bounds;
                // Two grey borders are drawn from the panel's Bounds. The left line starts 3 px
                // above the top and runs 33 px past the bottom; the right line sits 1 px inside
                // the right edge.
                e.Graphics.DrawLine(new Pen(Color.FromArgb(255, 143, 143, 143)), barDimensions.X, barDimensions.Y - 3, barDimensions.X, barDimensions.Bottom + 33);
                e.Graphics.DrawLine(new Pen(Color.FromArgb(255, 143, 143, 143)), barDimensions.Right - 1, barDimensions.Top, barDimensions.Right - 1, barDimensions.Bottom);
            }
            catch (Exception ex)
            {
                Write_Trace("panelRestoreProg_Paint :  " + ex.Message);
            }
        }

        /// <summary>
        /// Resize event of restore progress panel to refresh controls on panel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void panelRestoreProg_Resize(object sender, EventArgs e)
        {
            try
            {
                // Worked layout for a 600 px panel: a 20 px hide icon sits at x 575, and a 100 px
                // stop panel sits at x 450. A bar starting at x 20 then stretches to width 420,
                // and its text is placed at x 110 (half the width minus 100).
                pictRestProgHide.Location = new Point(panelRestoreProg.Width - pictRestProgHide.Width - 5, 5);
                pnl_PrgsResStopRest.Location = new Point(panelRestoreProg.Width - pnl_PrgsResStopRest.Width - 50, 37);
                progressBarRest.Width = pnl_PrgsResStopRest.Left - progressBarRest.Left - 10;
                progressBarRest.ProgressTextLocation = new Point(progressBarRest.Width / 2 - 100, 1);
            }
            catch (Exception ex)
            {
                Write_Trace("panelRestoreProg_Resize :  " + ex.Message);
            }

        }

        /// <summary>
        /// Button clicked to hide Restore progress panel on tab screen
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void pictRestProgHide_Click(object sender, EventArgs e)
        {
            try
            {
                // The full panel is hidden and sent behind the tree, and the small restore strip
                // takes its place, so the restore keeps running in the background.
                panelRestoreProg.Hide();
                panelRestoreProg.SendToBack();
                pnl_MainUI_ProgRest.Visible = true;
                pict_VisualSyncExp.Hide();
                // The restore buttons come back only when the search list isn't showing, because
                // search results have their own actions.
                if (!listView_Search.Visible)
                {
                    btnRestoreNow_MainUI_Rstfrm.Visible = true;
                    chkRestoreOrigLoc.Visible = true;
                }
                // The splitter is unlocked and the second panel collapsed, reversing what
                // ShowRestProgress sets.
                splitContainer2.IsSplitterFixed = false;
                splitContainer2.Panel2Collapsed = true;
            }
            catch (Exception ex)
            {
                Write_Trace("pictRestProgHide_Click :  " + ex.Message);
            }
        }

        private void ShowRestDummyProg()
        {
            try
            {
                // The placeholder text, localized or its English fallback, is written only when
                // the label is empty or already shows it, so a real file path already shown is not
                // overwritten.
                string sLocalizedText = LocalizationUtility.GetLocalizationString("MSG_PREP_FILE_LIST");
                if (string.IsNullOrEmpty(sLocalizedText))
                    sLocalizedText = "Preparing file list...";
                if (lblRestFilePath.Text == sLocalizedText || lblRestFilePath.Text == "")
                    lblRestFilePath.Text = sLocalizedText;
                // The elapsed-time stopwatch restarts from zero, and the progress controls are
                // reset before the restore progress timer is enabled.
                rst_elapsed.Reset();
                SetResetRestoreProgressctl(false);

                lbl_RestPercDispaly.Location = new Point(lbl_RestMsgDisplay.Right + 2, lbl_RestMsgDisplay.Top);
                timer_RestoreProgress.Enabled = true;
            }
            catch
            {
            }
        }

        private void ShowRestProgress()
        {
            try
            {
                // A call from another thread is re-run on the UI thread through Invoke, since
                // every line below touches controls.
                if (this.InvokeRequired)
                {
                    Invoke(new ShowProgressDelegate(ShowRestProgress));

                }
                else if (bRestoreIsRunning)
                {
                    //when main screen is minimised from tray,the tabpage is ser to restore
                    if(UtilDedup.Instance.IsCloudDrive)
                    {
                        // The restore page is tab index 3 for a cloud drive and index 2 otherwise.
                        // Selecting it fires the tab handler, which calls this method again; that
                        // nested call finds the index already set, so there is no further switch.
                        if (tab_MainTabCntrl.SelectedIndex != 3)
                        {
                            tab_MainTabCntrl.SelectedTab = tab_MainTabCntrl.TabPages[3];
                        }
                    }
                    else
                    {
                        if (tab_MainTabCntrl.SelectedIndex != 2)
                        {
                            tab_MainTabCntrl.SelectedTab = tab_MainTabCntrl.TabPages[2];
                        }
                    }
                    // The full progress panel is shown and filled with the placeholder text before
                    // it is brought in front of the tree, and the small strip is hidden.
                    panelRestoreProg.Show();
                    ShowRestDummyProg();
                    panelRestoreProg.BringToFront();
                    pnl_MainUI_ProgRest.Visible = false;
                    tab_MainTabCntrl.Invalidate();

                    // The restore buttons are hidden or disabled while the panel is up, so a
                    // second restore can't be started from it.
                    btnRestoreLocal.Visible = false;
                    chkRestoreOrigLoc.Enabled = false;
                    btnRestoreNow_MainUI_Rstfrm.Enabled = false;
                    // The second split panel is opened and the splitter fixed at 1 px in the
                    // border grey, so the user can't drag the progress area.
                    splitContainer2.Panel2Collapsed = false;
                    pnl_VersionHistory.Visible = false;
                    panelRestoreProg.Visible = true;
                    splitContainer2.SplitterWidth = 1;
                    splitContainer2.BackColor = Color.FromArgb(255, 143, 143, 143);
                    panelRestoreProg.BackColor = Color.FromArgb(234, 240, 244);
                    splitContainer2.IsSplitterFixed = true;
                    lblRestoreProg.ForeColor = System.Drawing.Color.Black;
                    lblRestFilePath.ForeColor = System.Drawing.Color.Black;
                    lblProgPercRest.ForeColor = System.Drawing.Color.Black;
                    chkRestAutoPause.ForeColor = System.Drawing.Color.Black;
                    lblRestTimeElapsed.ForeColor = System.Drawing.Color.Black;
                    lblRestTimeLeft.ForeColor = System.Drawing.Color.Black;

                    // Fill docking makes the panel cover its whole container, and the click flag
                    // records that full progress is showing.
                    panelRestoreProg.Dock = DockStyle.Fill;
                    panelRestoreProg.Left = 0;
                    panelRestoreProg.Top = 0;
                    bShowRestProgressClicked = true;
                    bShowProgressRecieved = false;
                    Application.DoEvents();
                }
            }
            catch (Exception ex)
            {
                Write_Trace("Error in ShowRestProgress" + ex.Message);
            }
        }

        private void pic_ShowRestPrgs1_Click(object sender, EventArgs e)
        {
            try
            {
                // The icon click goes through ShowRestProgress, which does nothing unless a
                // restore is running.
                ShowRestProgress();
            }
            catch (Exception ex)
            {
                Write_Trace("pic_ShowRestPrgs1_Click :  " + ex.Message);
            }
        }

        private void button2_Click(object sender, EventArgs e)
        {
            // Only the running and show-strip flags are set and the strip shown; no restore is
            // started here. Later tab switches will then show the restore strip.
            bRestoreIsRunning = true;
            bRestoreShowProgreesPanel = true;
            pnl_MainUI_ProgRest.Visible = true;
        }
    }
}
