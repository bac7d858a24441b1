/*
 * Starts a restore from the main window and handles the restore tab's search paging, trash,
 * refresh and log-filter clicks. StartRestore works out which restore-set file to hand to
 * UIRestore.cont_Restore. It picks between the normal, drag-and-drop and folder-version paths,
 * checks the selection, write access, device trust and destination, and asks about restoring to
 * the original location before it starts. The form fields bRestoreIsRunning and
 * bRestoreShowProgreesPanel are set only once a restore is started, and each early exit after the
 * first checks clears them again. WriteVersionFileToFile writes the single version line that
 * StartRestore uses when a version list or an optimized restore is involved. The search paging
 * handlers share the SearchRefIds, SearchFrestypes and SearchPages lists: Next reads their last
 * entries, and Prev pops one and reads the entry before.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Windows;
using UserControls;
using UserControls.Utility;
using Client.ClientEVSOperations;
using Newtonsoft.Json.Linq;
using System.Diagnostics.Eventing.Reader;
using Client.TreeViews;
using Client.Utility;

using static Client.Utility.LocalBackup;
namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        #region func

        /// <summary>
        /// Sets up and launches one restore. otherRestore and isFromPutBack select the
        /// ListViewRestoreSet.txt path, and version is passed through to cont_Restore.
        /// isSystemVersionRestore is copied onto the UIRestore object, and issearchrestore makes
        /// the local flag come from bIsLocalBkp. Every path that returns before the restore starts
        /// leaves bRestoreIsRunning false, except the user declining a prompt.
        /// </summary>
        private void StartRestore(bool otherRestore, string version, bool isFromPutBack, bool isSystemVersionRestore = false, bool issearchrestore = false)
        {
            Client.Utility.GlobalOperation objGlobal = new Client.Utility.GlobalOperation();
            GarviNix.Utility.Util obj_Util = new GarviNix.Utility.Util(objGlobal.sLogPath, objGlobal.sEXEPath);

            // Full path of the restore-set file given to cont_Restore; each branch below
            // overwrites it, so the last assignment on the taken path wins.
            string sWriteRestoreSet = string.Empty;
            // True only when the destination came from the local browser dialog; it stops the
            // later Directory.CreateDirectory attempt on that path.
            bool isTypedPath = false;
            // Passed to cont_Restore as the local-backup flag: taken from IsLocalTreeview, or from
            // bIsLocalBkp for search, other and put-back restores.
            bool isSearchRestoreLocal = false;
            try
            {
                // A stopped service ends the call before any flag or file is touched.
                if (IsServiceStopped())
                {
                    HandleServiceStop();
                    return;
                }

                if (!(bRestoreIsRunning) && m_OperComplete.IsReindexingComplete)//done in order to restric the multiple instance of extra restore
                {
                    // Normal restore path; drag-and-drop and folder-version restores take the two
                    // else-if branches further down, which skip the selection checks.
                    if (!bDoDragDropRestore && !bRestoreVersionClicked)
                    {
                        // With no destination typed, the user either picks one in the browser
                        // (cancel aborts) or, when restoring to the original location, the box is
                        // filled with objGlobal.sAppPath so the later Directory.Exists step has a
                        // path.
                        if (String.IsNullOrEmpty(this.txtbox_RestoreDestination.Text.Trim()))
                        {
                            if (!this.chkRestoreOrigLoc.Checked)
                            {
                                this.m_LocalBrowser.SetWindowType("restore");
                                if (m_LocalBrowser.ShowDialog() == DialogResult.Cancel)
                                {
                                    return;
                                }
                                isTypedPath = true;
                            }
                            else
                            {
                                this.txtbox_RestoreDestination.Text = objGlobal.sAppPath;
                            }
                        }

                        // Tree restores write to LocalRestoreSet.txt when the remote tree is shown
                        // in local mode, otherwise to the file named by the RestoresetFileName
                        // resource; other and put-back restores always use ListViewRestoreSet.txt.
                        if (!(otherRestore) && !(isFromPutBack))
                        {
                            isSearchRestoreLocal = IsLocalTreeview;
                            if(issearchrestore)
                            {
                                isSearchRestoreLocal = bIsLocalBkp;
                            }
                            if (this._treeView_Remote.Visible && IsLocalTreeview)
                            {
                                sWriteRestoreSet = objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + @"LocalRestoreSet.txt";
                            }
                            else
                            {
                                sWriteRestoreSet = objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("RestoresetFileName");
                            }
                        }
                        else
                        {
                            isSearchRestoreLocal = bIsLocalBkp;
                            sWriteRestoreSet = objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + "ListViewRestoreSet.txt";
                        }

                        // This block runs when WriteDataToRestoreFile returns false, or whenever
                        // the version-history list is shown, and it re-chooses the restore-set
                        // file from what is on screen.
                        if (!WriteDataToRestoreFile(issearchrestore) || ((listview_VersionHistory.Visible == true)))
                        {
                            bool isOptimized = false;
                            // On a dedup server the later checks override the earlier ones. For
                            // example, otherRestore false, isFromPutBack true and no trash search
                            // first gives true, then the second check resets it to false.
                            // otherRestore true with no trash search gives true.
                            if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                            {
                                if (!(otherRestore) && (isFromPutBack))
                                {
                                    isOptimized = true;
                                }

                                if (!(otherRestore) && !(IsTrashSearch))
                                {
                                    isOptimized = false;
                                }

                                if ((otherRestore) && !(IsTrashSearch))
                                {
                                    isOptimized = true;
                                }
                            }
                            else
                            {
                                // Off dedup, an optimized restore means exactly that the
                                // version-history list is visible.
                                isOptimized = listview_VersionHistory.Visible;
                            }

                            if (isOptimized || listview_VersionHistory.Visible)
                            {
                                // A failed version write stops the restore only while the version
                                // list control is visible; otherwise the code carries on with
                                // whatever ListViewRestoreSet.txt already holds.
                                if (!WriteVersionFileToFile() && listview_VersionHistory.m_ListViewControl.Visible == true)
                                {
                                    return;
                                }

                                // Clears the tree's checkmarks so the next tree restore starts
                                // empty, except when IDRIVEAPPLICATION is 4 or during a trash or
                                // snapshot search.
                                if (TVControl != null && Client.Utility.UserDetails.IDRIVEAPPLICATION != 4)
                                {
                                    if (!IsTrashSearch && !IsSnapshotSearch)
                                        TVControl.UnCheckAll(_treeView_Remote.Root.Children[0]);
                                }

                                if (this.listView_Search.Visible)
                                {
                                    this.splitContainer2.Panel2Collapsed = true;
                                    // A search restore needs at least one checked result or a
                                    // version file name; otherwise the user is told nothing is
                                    // selected and the flags are reset.
                                    if ((listView_Search.m_ListViewControl.CheckedItems.Count == 0) && string.IsNullOrEmpty(m_VersionFileName))
                                    {
                                        ShowNotSelected(GarviNix.Utility.Util.MessageBoxOperation.SearchResults);
                                        chkRestoreOrigLoc.Checked = false;
                                        bRestoreIsRunning = false;
                                        bRestoreShowProgreesPanel = false;
                                        return;
                                    }
                                }
                                else if (IsSnapshotSearch)
                                {  
                                    // In a snapshot search with the tree shown, an empty
                                    // Sch_LV_Restoreset list means nothing was picked.
                                    if (_treeView_Remote.Visible && _treeView_Remote.Root != null && Sch_LV_Restoreset.Items.Count == 0)
                                    {
                                        ShowNotSelected(GarviNix.Utility.Util.MessageBoxOperation.SearchResults);
                                        chkRestoreOrigLoc.Checked = false;
                                        bRestoreIsRunning = false;
                                        bRestoreShowProgreesPanel = false;
                                        return;
                                    }
                                }
                                else
                                {
                                    // For a plain version restore, the version panel is hidden and
                                    // the tree is re-enabled before the restore starts.
                                    pnl_VersionHistory.Visible = false;
                                    this.splitContainer2.Panel2Collapsed = true;
                                    this._treeView_Remote.Enabled = true;
                                }
                                // Every case in this branch that reaches this line restores from
                                // the version line written by WriteVersionFileToFile.
                                sWriteRestoreSet = objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + "ListViewRestoreSet.txt";
                            }
                            else if (issearchrestore)
                            {
                                // A search restore without a version list goes back to the
                                // resource-named restore-set file.
                                sWriteRestoreSet = objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("RestoresetFileName");
                            }
                            else if (this._treeView_Remote.Visible)
                            {
                                // The tree walk requires a root, a first child (the top node) and
                                // at least one grandchild; a missing root or top node returns
                                // silently, and an empty top node shows the not-selected message.
                                if (this._treeView_Remote.Root != null)
                                {
                                    if (this._treeView_Remote.Root.Children.Count > 0)
                                    {
                                        if (this._treeView_Remote.Root.Children[0].Children.Count > 0)
                                        {
                                            // An Unchecked state on the top node's BaseItem is
                                            // taken as "nothing selected"; a Checked or
                                            // Indeterminate state goes on with the local or remote
                                            // restore-set file.
                                            if (((BaseItem)this._treeView_Remote.Root.Children[0].Tag).IsChecked == CheckState.Unchecked)
                                            {
                                                ShowHideRestoreLoc();
                                                chkRestoreOrigLoc.Checked = false;
                                                bRestoreIsRunning = false;
                                                bRestoreShowProgreesPanel = false;
                                                ShowNotSelected(GarviNix.Utility.Util.MessageBoxOperation.SearchResults);
                                                return;
                                            }
                                            else
                                            {
                                                if (IsLocalTreeview)
                                                {
                                                    sWriteRestoreSet = objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + @"LocalRestoreSet.txt";
                                                }
                                                else
                                                {
                                                    sWriteRestoreSet = objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + GarviNix.AppResource.ResourceDictionary.Resources.GetResource("RestoresetFileName");
                                                }
                                            }
                                        }
                                        else
                                        {
                                            bRestoreIsRunning = false;
                                            bRestoreShowProgreesPanel = false;
                                            ShowHideRestoreLoc();
                                            chkRestoreOrigLoc.Checked = false;
                                            ShowNotSelected(GarviNix.Utility.Util.MessageBoxOperation.SearchResults);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        bRestoreIsRunning = false;
                                        bRestoreShowProgreesPanel = false;
                                        return;
                                    }
                                }
                                else
                                {
                                    bRestoreIsRunning = false;
                                    bRestoreShowProgreesPanel = false;
                                    return;
                                }
                            }
                            else
                            {
                                // Neither a version list, a search nor the tree is visible, so
                                // there is nothing to restore from.
                                ShowNotSelected(GarviNix.Utility.Util.MessageBoxOperation.SearchResults);
                                bRestoreIsRunning = false;
                                bRestoreShowProgreesPanel = false;
                                return;
                            }
                        }
                        // Write access is tested only for a custom destination; restores to the
                        // original location skip it.
                        if (!this.chkRestoreOrigLoc.Checked && !string.IsNullOrEmpty(this.txtbox_RestoreDestination.Text))
                        {
                            if (!CheckForPermission(this.txtbox_RestoreDestination.Text.Trim()))
                            {
                                UserControls.MessageBoxForm.Show(string.Format(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_RST_WRITE_PER_DENIED"), this.txtbox_RestoreDestination.Text));
                                bRestoreIsRunning = false;
                                bRestoreShowProgreesPanel = false;
                                return;
                            }
                        }
                        // Remote restores need the device to pass IstrustedDevice; local-tree
                        // restores skip the check.
                        if(!IsLocalTreeview && !IstrustedDevice())
                        {
                            bRestoreIsRunning = false;
                            bRestoreShowProgreesPanel = false;
                            return;
                        }

                        //This check is for users who want to see confirmation msg for restore to device location.
                        if (!System.IO.File.Exists(objGlobal.sLogPath + IBCOMMON + @"\" + "RestoreDestination.txt"))
                        {
                            if (this.pnl_RestoreDestSelect.Visible)
                            {
                                if (UserControls.MessageBoxForm.Show(GarviNix.Utility.Util.GetMsg(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_SELECTEDFORRESTORE"), this.txtbox_RestoreDestination.Text), "", MessageBoxFormButtons.YesNo) == DialogResult.No)
                                {
                                    return;
                                }
                            }
                        }

                        string strRestLocFromUserProfile = "";
                        // A RESTORELOC value of "1" in the user profile makes the browser open on
                        // every restore that does not go to the original location.
                        obj_Util.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "RESTORELOC", ref strRestLocFromUserProfile);

                        if (strRestLocFromUserProfile.Trim() == "1" && (this.chkRestoreOrigLoc.Checked == false))
                        {
                            this.m_LocalBrowser.SetWindowType("restore");
                            if (m_LocalBrowser.ShowDialog() == DialogResult.Cancel)
                            {
                                bRestoreIsRunning = false;
                                bRestoreShowProgreesPanel = false;
                                return;
                            }
                        }
                        else
                        {
                            // A destination that does not exist yet is created, unless the user
                            // just picked it in the browser. A failed create aborts with a message
                            // only for custom destinations; for original-location restores the
                            // error is ignored.
                            if (!Directory.Exists(this.txtbox_RestoreDestination.Text) && !isTypedPath)//Added in HA Restore Issue
                            {
                                try
                                {
                                    Directory.CreateDirectory(this.txtbox_RestoreDestination.Text);
                                }
                                catch
                                {
                                    if (!chkRestoreOrigLoc.Checked)
                                    {
                                        UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_RESTOP_REASON_NO_DEST"));
                                        return;
                                    }
                                }
                            }
                        }
                    }
                    else if (bDoDragDropRestore)
                    {
                        // Drag-and-drop restores use their own restore-set file,
                        // DragDropRestoreSet.txt.
                        if (!IsLocalTreeview && !IstrustedDevice())
                        {
                            bRestoreIsRunning = false;
                            bRestoreShowProgreesPanel = false;
                            return;
                        }
                        isSearchRestoreLocal = IsLocalTreeview;
                        sWriteRestoreSet = objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + @"DragDropRestoreSet.txt";
                    }
                    else if (bRestoreVersionClicked)
                    {
                        // Folder-version restore of the selected tree node: the node path is
                        // written to FolderVersionRestoreSet.txt and restored from there.
                        isSearchRestoreLocal = IsLocalTreeview;
                        if (!IsLocalTreeview)
                        {
                            if (!IstrustedDevice())
                            {
                                bRestoreVersionClicked = false;
                                bRestoreIsRunning = false;
                                bRestoreShowProgreesPanel = false;
                                return;
                            }
                        }
                        // The flag is reset as soon as it is consumed, so the next click takes the
                        // normal path. The trust check above also clears it before returning.
                        bRestoreVersionClicked = false;
                        var foldername = (_treeView_Remote.SelectedNode.Tag as Client.TreeViews.BaseItem).ItemPath;
                        // The path is wrapped in backslashes before conversion, so for example
                        // "Docs\Sub" becomes "\Docs\Sub\".
                        if (!foldername.StartsWith(@"\"))
                        {
                            foldername = @"\" + foldername;
                        }

                        if (!foldername.EndsWith(@"\"))
                        {
                            foldername = foldername + @"\";
                        }
                        foldername = GarviNix.Utility.Util.ConvertToUnixPath(foldername);

                        obj_Util.WriteFile(objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\", "FolderVersionRestoreSet.txt", foldername, System.Text.Encoding.Unicode);
                        sWriteRestoreSet = objGlobal.sAppPath + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + "FolderVersionRestoreSet.txt";

                        string strRestLocFromUserProfile = "";
                        obj_Util.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "RESTORELOC", ref strRestLocFromUserProfile);
                        // Same RESTORELOC rule as the normal path, except that here it applies
                        // even when the original location is checked.
                        if (strRestLocFromUserProfile.Trim() == "1")
                        {
                            this.m_LocalBrowser.SetWindowType("restore");
                            if (m_LocalBrowser.ShowDialog() == DialogResult.Cancel)
                            {
                                bRestoreIsRunning = false;
                                bRestoreShowProgreesPanel = false;
                                return;
                            }
                        }
                        else
                        {
                            // Here a failed create always aborts, without clearing the running
                            // flags.
                            if (!Directory.Exists(this.txtbox_RestoreDestination.Text))
                            {
                                try
                                {
                                    Directory.CreateDirectory(this.txtbox_RestoreDestination.Text);
                                }
                                catch
                                {
                                    UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_UNABLE_PERFORM_RESTOP_REASON_NO_DEST"));
                                    return;
                                }
                            }
                        }
                    }

                    // Restoring to the original location asks for confirmation first. No unchecks
                    // the option and stores RestoreOrigLoc "0", unless the dialog reports that it
                    // came from the restore button; Yes stores "1".
                    if (this.chkRestoreOrigLoc.Checked)
                    {
                        this.btnRestoreNow_MainUI_Rstfrm.Enabled = false;
                        this.btnRestoreNow_MainUI_Rstfrm.Enabled = true;
                        this.btnRestoreNow_MainUI_Rstfrm.Enabled = false;
                        if (this.m_RestoreOrigLoc.ShowDialog() == DialogResult.No)
                        {
                            if (!(m_RestoreOrigLoc.IsFromRestoreButton))
                            {
                                this.chkRestoreOrigLoc.Checked = false;
                                obj_Util.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "RestoreOrigLoc", "0");
                            }
                            this.btnRestoreNow_MainUI_Rstfrm.Enabled = true;
                            ShowHideRestoreLoc();
                            this.Refresh();
                            return;
                        }
                        else
                        {
                            obj_Util.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + @"\", IBWINIDRIVEINI, ELMERAIDRIVE, "RestoreOrigLoc", "1");
                            this.btnRestoreNow_MainUI_Rstfrm.Enabled = true;
                            this.Refresh();
                        }
                    }

                    // Any previous restore transfer is stopped and the progress display is reset
                    // to 0% before a new UIRestore is created for this window handle.
                    pict_VisualSyncExp.Hide();
                    StopRestoreTransfer(false);
                    RESTORE_DUMMY_PROGRESS = 0;
                    lbl_RestPercDispaly.Text = "0%";
                    UIRestore objUIRestore = new UIRestore((long)this.Handle, this.objGlobal);
                    objUIRestore.ViewLog += new UIRestore.ShowLogHandler(m_Restore_ViewLog);
                    // The running flag is set before cont_Restore, so a second StartRestore call
                    // meanwhile gets the MSG_RESTOREINSTANCE message instead of a second restore.
                    bRestoreIsRunning = true;
                    bRestoreShowProgreesPanel = true;
                    ShowRestProgress();
                    this.btnRestoreNow_MainUI_Rstfrm.Enabled = false;
                    this.chkRestoreOrigLoc.Enabled = false;

                    //check if dedup and fetch device id
                    GarviNix.Utility.ComboBoxItemDeviceID cibDeviceId = cmbbox_DeviceList.SelectedItem as GarviNix.Utility.ComboBoxItemDeviceID;

                    //For System State Version Restore
                    objUIRestore.IsSystemVersionRestore = isSystemVersionRestore;
                    // On a dedup server the restore is started only when a device is selected.
                    // Without one, nothing is started and the running flags set above are cleared.
                    if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                    {
                        if (cibDeviceId != null)
                        {
                            // Snapshot restores pass the form's start and end dates and force both
                            // the local and the search flags to false.
                            if (IsSnapshotSearch)
                            {
                                objUIRestore.cont_Restore(otherRestore, sWriteRestoreSet, version, false, this.isTrashRestoreClicked, this.IsSnapshotSearch, cibDeviceId.DeviceID, new GarviNix.Utility.GlobalType.SnapshotDetail { startDate = this.SnapShotStartDate, endDate = this.SnapShotEndDate }, IssearchRestore:false);
                            }
                            else
                            {
                                objUIRestore.cont_Restore(otherRestore, sWriteRestoreSet, version, isSearchRestoreLocal, this.isTrashRestoreClicked, this.IsSnapshotSearch, cibDeviceId.DeviceID, null, issearchrestore);
                            }
                        }
                        else
                        {
                            bRestoreShowProgreesPanel = false;
                            RestoreEnd();
                        }
                    }
                    else
                    {
                        // Off dedup, the short overload is used, with no device, snapshot or
                        // search arguments.
                        objUIRestore.cont_Restore(otherRestore, sWriteRestoreSet, version, isSearchRestoreLocal, this.isTrashRestoreClicked);
                    }
                    // The trash-restore flag applies to one restore only and is cleared after each
                    // start.
                    this.isTrashRestoreClicked = false;
                }
                else if (m_OperComplete.IsReindexingComplete)
                {
                    UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_RESTOREINSTANCE"));
                }
                else
                {
                    UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"));
                }
            }
            catch (Exception ex)
            {

                // Any exception is only traced, and the running flags are cleared so a new restore
                // can be started.
                Write_Trace("StartRestore :  " + ex.Message);
                bRestoreIsRunning = false;
                bRestoreShowProgreesPanel = false;
            }
        }

        /// <summary>
        /// Returns true when IS_WHITELISTED is already set. Otherwise an OTP is sent and the trust
        /// window is shown; a successful validation sets the static flag, so later calls in this
        /// session skip the check. A failed send, a failed validation or any exception returns
        /// false.
        /// </summary>
        private bool IstrustedDevice()
        {
            try
            {
                if (!GarviNix.Utility.Util.IS_WHITELISTED)
                {
                    // The using declaration disposes the trust window when the method leaves this
                    // block.
                    using var trustCompPopUp = new Backup.Forms.TrustComputerWnd();
                    if (trustCompPopUp.SendOtp(false))
                    {
                        trustCompPopUp.ShowDialog();
                        if (trustCompPopUp.validationSucess)
                        {
                            GarviNix.Utility.Util.IS_WHITELISTED = true;
                            return true;
                        }
                        else
                            return false;
                    }
                    else
                    {
                        UserControls.MessageBoxForm.Show("Failed to continue with restore. Try again.");
                        return false;
                    }
                }
                else
                    return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("error in IstrustedDevice: " + ex);
                return false;
            }
        }

        private void m_Restore_RestStatChanged(string status)
        {
        }


        /// <summary>
        /// Invoke runs ShowLog on the form's own thread and waits for it, whichever thread raises
        /// ViewLog.
        /// </summary>
        private void m_Restore_ViewLog()
        {
            this.Invoke(new ViewLog(ShowLog));
        }


        /// <summary>
        /// Writes one line, file name + "_IBVER" + three-digit version + ":" + size, to
        /// ListViewRestoreSet.txt in UTF-16 with backslashes turned into slashes. Returns true only
        /// if that line was written.
        /// </summary>
        private bool WriteVersionFileToFile()
        {
            Client.Utility.GlobalOperation objGlobal = new Client.Utility.GlobalOperation();
            GarviNix.Utility.Util obj_Util = new GarviNix.Utility.Util(objGlobal.sAppPath, objGlobal.sEXEPath);

            string m_strVersionFileName = "";
            string m_strVersion = "";
            string m_strSelectedVersion = "";
            bool bRetVal = false;
            try
            {
                // With the tree visible, an empty selection means version "001". If the list
                // control is visible it stops with a message instead of restoring that default.
                if (m_VersionFileName != null && this._treeView_Remote.Visible)
                {
                    m_strVersionFileName = m_VersionFileName;
                    if (this.listview_VersionHistory.m_ListViewControl.SelectedItems.Count == 0)//added to see when nothig is selectetd then version should be 1 for restore
                    {
                        m_strSelectedVersion = "001";
                        if (this.listview_VersionHistory.m_ListViewControl.Visible)
                        {
                            UserControls.MessageBoxForm.Show("No version is selected. Select a version to perform the restore.");
                            return false;
                        }
                    }
                    else
                    {
                        // The version number from the first column is zero-padded to three digits,
                        // for example "5" becomes "005".
                        m_strSelectedVersion = this.listview_VersionHistory.m_ListViewControl.SelectedItems[0].SubItems[0].Text.PadLeft(3, '0');
                    }

                    // With nothing selected there is no size to read, and 0 is written.
                    m_strVersion = m_strVersionFileName + "_" + "IBVER" + m_strSelectedVersion + ":" + GarviNix.Utility.Util.GetProperBytes(this.listview_VersionHistory.m_ListViewControl.SelectedItems.Count == 0 ? "" : this.listview_VersionHistory.m_ListViewControl.SelectedItems[0].SubItems[1].Text);
                }
                else if (this.listview_VersionHistory.m_ListViewControl.SelectedItems[0] != null && m_VersionFileName != null)
                {
                    m_strSelectedVersion = this.listview_VersionHistory.m_ListViewControl.SelectedItems[0].SubItems[0].Text.PadLeft(3, '0');
                    // In this branch the size column text is written as it stands, whereas the
                    // tree branch passes it through GetProperBytes.
                    m_strVersion = GarviNix.Utility.Util.ConvertToUnixPath(m_VersionFileName) + "_" + "IBVER" + m_strSelectedVersion + ":" + this.listview_VersionHistory.m_ListViewControl.SelectedItems[0].SubItems[1].Text;
                }

                if (m_strVersion != "")
                {
                    if (!Directory.Exists(objGlobal.sAppPath + @"\" + IBCOMMON + @"\" + objGlobal.sUsername))
                    {
                        Directory.CreateDirectory(objGlobal.sAppPath + @"\" + IBCOMMON + @"\" + objGlobal.sUsername);
                    }

                    // Any earlier ListViewRestoreSet.txt is deleted first, so the file holds only
                    // this one version line.
                    if (File.Exists(objGlobal.sAppPath + @"\" + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + "ListViewRestoreSet.txt"))
                    {
                        GarviNix.Utility.Util.Delete(false, objGlobal.sAppPath + @"\" + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + "ListViewRestoreSet.txt");
                    }
                    File.WriteAllText(objGlobal.sAppPath + @"\" + IBCOMMON + @"\" + objGlobal.sUsername + @"\" + "ListViewRestoreSet.txt", m_strVersion.Replace(@"\", @"/"), System.Text.Encoding.Unicode);
                    bRetVal = true;
                }
            }
            catch (Exception ex)
            {
                Write_Trace("WriteVersionFileToFile :  " + ex.Message);
            }
            return bRetVal;
        }
        /// <summary>
        /// Applies the current log filter once when the log tree loads.
        /// </summary>
        private void treeview_Log_Load(object sender, EventArgs e)
        {
            Client.Utility.GlobalOperation objGlobal = new Client.Utility.GlobalOperation();
            try
            {
                FilterLogFiles_SelectedIndexChanged(sender, e);
            }
            catch (Exception ex)
            {
                Write_Trace("treeview_Log_Load: " + ex.ToString());
            }
        }
        /// <summary>
        /// Maps the filter index to an age in days: 7, 14, 31 or every day back to the earliest
        /// date. Anything else falls back to 7.
        /// </summary>
        private void FilterLogFiles_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // Only sets m_LogFilterDays; the log list itself is not reloaded here.
                switch (this.FilterLogFiles.SelectedIndex)
                {
                    case 0:
                        this.m_LogFilterDays = 7;
                        break;
                    case 1:
                        this.m_LogFilterDays = 14;
                        break;
                    case 2:
                        this.m_LogFilterDays = 31;
                        break;
                    case 3:
                        this.m_LogFilterDays = (DateTime.Now.Date - DateTime.MinValue).Days;
                        break;
                    default:
                        this.m_LogFilterDays = 7;
                        break;

                }

            }
            catch (Exception ex)
            {
                Write_Trace("FilterLogFiles_SelectedIndexChanged: " + ex.ToString());
            }
        }
        /// <summary>
        /// Asks for the next page of search results. SearchStartCount is kept as a string and
        /// incremented through Int32, for example "2" becomes "3"; a non-numeric value throws and
        /// is only traced.
        /// </summary>
        private void pictSearchNext_Click(object sender, EventArgs e)
        {
            try
            {
                this.SearchStartCount = (Convert.ToInt32(this.SearchStartCount) + 1).ToString();
                this.pictSearchNext.Image = Backup.Properties.Resources.search_next_nor;
                this.pnl_SearchPage.Visible = Boolean.Parse(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("PnlSearchPageVisible"));
                // A leading "/My Account" loses the ten characters of "My Account" after the first
                // slash.
                if (m_SreachPath.IndexOf("/My Account") == 0)
                {
                    m_SreachPath = m_SreachPath.Remove(1, "My Account".Length);
                }
                // For IDRIVEAPPLICATION 2 or 3, or a local backup, a leading "/My Device" is also
                // removed, so "/My Device/C/x" becomes "/C/x". The two branches otherwise build
                // the same search.
                if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 2 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3 || bIsLocalBkp)
                {
                    if (m_SreachPath.IndexOf("/My Device") == 0)
                    {
                        m_SreachPath = m_SreachPath.Remove(0, "/My Device".Length);
                    }
                    // The next page uses the last reference id and result type and passes 1 where
                    // the Prev handler passes 0; the search writes its results into
                    // listView_Search by reference.
                    ClientEVSOperations.Search objSerach = new ClientEVSOperations.Search(this.SearchBar.m_RoundTextbox.Text, m_SreachPath, SearchRefIds[SearchRefIds.Count - 1], ref this.listView_Search, 1, IsTrashSearch, objGlobal, SearchFrestypes[SearchFrestypes.Count - 1],false);
                    objSerach.cont_Search(bIsLocalBkp);
                }
                else
                {
                    ClientEVSOperations.Search objSerach = new ClientEVSOperations.Search(this.SearchBar.m_RoundTextbox.Text, m_SreachPath, SearchRefIds[SearchRefIds.Count - 1], ref this.listView_Search, 1, IsTrashSearch, objGlobal, SearchFrestypes[SearchFrestypes.Count - 1], false);
                    objSerach.cont_Search(bIsLocalBkp);
                }
                pictSearchPrev.Enabled = true;
            }
            catch (Exception ex)
            {
                Write_Trace("pictSearchNext_Click :  " + ex.Message);
            }
        }

        /// <summary>
        /// Goes back one page. The last entry is popped from each paging list while SearchPages
        /// holds two or more, and the search then uses the entry before the new last one. For
        /// example, reference ids [a,b,c] become [a,b] and the search uses a.
        /// </summary>
        private void pictSearchPrev_Click(object sender, EventArgs e)
        {
            try
            {

                this.pictSearchPrev.Image = Backup.Properties.Resources.search_prev_nor;
                if (m_SreachPath.IndexOf("/My Account") == 0)
                {
                    m_SreachPath = m_SreachPath.Remove(1, "My Account".Length);
                }
                if (SearchPages.Count >= 2)
                {
                    SearchRefIds.RemoveAt(SearchRefIds.Count - 1);
                    SearchFrestypes.RemoveAt(SearchFrestypes.Count - 1);
                    SearchPages.RemoveAt(SearchPages.Count - 1);
                }
                // With fewer than two reference ids left, no search is run, but Next is still
                // re-enabled.
                if (SearchRefIds.Count >= 2)
                {
                    this.pnl_SearchPage.Visible = Boolean.Parse(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("PnlSearchPageVisible"));
                    if (Client.Utility.UserDetails.IDRIVEAPPLICATION == 2 || Client.Utility.UserDetails.IDRIVEAPPLICATION == 3 || bIsLocalBkp)
                    {
                        if (m_SreachPath.IndexOf("/My Device") == 0)
                        {
                            m_SreachPath = m_SreachPath.Remove(0, "/My Device".Length);
                        }
                        ClientEVSOperations.Search objSerach = new ClientEVSOperations.Search(this.SearchBar.m_RoundTextbox.Text, m_SreachPath, SearchRefIds[SearchRefIds.Count - 2], ref this.listView_Search, 0, IsTrashSearch, objGlobal, SearchFrestypes[SearchFrestypes.Count - 2], false);
                        objSerach.cont_Search(bIsLocalBkp);
                    }
                    else
                    {
                        ClientEVSOperations.Search objSerach = new ClientEVSOperations.Search(this.SearchBar.m_RoundTextbox.Text, m_SreachPath, SearchRefIds[SearchRefIds.Count - 2], ref this.listView_Search, 0, IsTrashSearch, objGlobal, SearchFrestypes[SearchFrestypes.Count - 2], false);
                        objSerach.cont_Search(bIsLocalBkp);
                    }
                }
                pictSearchNext.Enabled = true;
            }
            catch (Exception ex)
            {
                Write_Trace("pictSearchPrev_Click :  " + ex.Message);
            }
        }

        /// <summary>
        /// Swaps the Next arrow between its normal and disabled images whenever its Enabled state
        /// changes.
        /// </summary>
        private void pictSearchNext_EnabledChanged(object sender, EventArgs e)
        {
            if (!this.pictSearchNext.Enabled)
            {
                this.pictSearchNext.Image = Backup.Properties.Resources.search_next_dis;
            }
            else
            {
                this.pictSearchNext.Image = Backup.Properties.Resources.search_next_nor;
            }
        }

        /// <summary>
        /// Same image swap for the Prev arrow.
        /// </summary>
        private void pictSearchPrev_EnabledChanged(object sender, EventArgs e)
        {
            if (!this.pictSearchPrev.Enabled)
            {
                this.pictSearchPrev.Image = Backup.Properties.Resources.search_prev_dis;
            }
            else
            {
                this.pictSearchPrev.Image = Backup.Properties.Resources.search_prev_nor;
            }

        }
        /// <summary>
        /// Deletes the items checked in the search list, passing false where TrashDeleteClick
        /// passes true.
        /// </summary>
        private void DeleteClickFromRestoreSerachResultTabHeader(object sender, EventArgs e)
        {
            try
            {
                ClientEVSOperations.EVSDelete objDel = new ClientEVSOperations.EVSDelete(ref this.listView_Search, false, objGlobal, bIsLocalBkp);
                objDel.cont_Delete();

            }
            catch (Exception ex)
            {
                Write_Trace("DeleteClickFromRestoreSerachResultTabHeader :  " + ex.Message);
            }
        }

        /// <summary>
        /// Dedup servers and optimized databases empty the trash through the remote tree; otherwise
        /// the checked search-list items are deleted with the flag set to true.
        /// </summary>
        private void TrashDeleteClick(object sender, EventArgs e)
        {
            try
            {
                if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer || Client.Utility.UserDetails.IsOptimizedDB)
                {
                    ClientEVSOperations.EVSEmptyTrash objEmptyTrash = new ClientEVSOperations.EVSEmptyTrash(ref this._treeView_Remote, true, objGlobal, false);

                    objEmptyTrash.ExecuteEmptyTrash();
                }
                else
                {
                    ClientEVSOperations.EVSDelete objDel = new ClientEVSOperations.EVSDelete(ref this.listView_Search, true, objGlobal, false);
                    objDel.cont_Delete();
                }
            }
            catch (Exception ex)
            {
                Write_Trace("pictureBox4_Click :  " + ex.Message);
            }
        }
        /// <summary>
        /// Moves trashed items back to their original place: through the remote tree on dedup
        /// servers or when the user's database is optimized, otherwise from the search list.
        /// </summary>
        private void MoveToOriginalClick(object sender, EventArgs e)
        {
            try
            {
                ClientEVSOperations.EVSMoveToOriginal objMto;
                //Dedup
                if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer || objUtil.IsOptimizedDB(Client.Utility.UserDetails.GetUserDetailsObj().sUsername))
                {
                    objMto = new ClientEVSOperations.EVSMoveToOriginal(ref this._treeView_Remote, objGlobal, true);
                }
                else
                {
                    objMto = new ClientEVSOperations.EVSMoveToOriginal(ref this.listView_Search, objGlobal);
                }
                objMto.cont_MTO();
            }
            catch (Exception ex)
            {
                Write_Trace("pictureBox3_Click :  " + ex.Message);
            }
        }
        /// <summary>
        /// Refreshes the restore tab. Rsync users with a populated tree only refresh the tree from
        /// its top node and return before the dedup lock is taken.
        /// </summary>
        private void RefreshClickFromRestoreTabHeader(object sender, EventArgs e)
        {
            try
            {
                if (_treeView_Remote.Root.Children.Count > 0 && Client.Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
                {
                    Write_Trace("[Restore] Children count is greater than zero");
                    _treeView_Remote.SelectedNode = _treeView_Remote.Root.Children[0];
                    RefreshTree(_treeView_Remote);
                    m_bRefreshRemoteTree = false;
                    return;
                }

                // On dedup servers bRefreshLock blocks overlapping refreshes. It is cleared once
                // the device list refresh has ended.
                if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                {
                    if (bRefreshLock)
                    {
                        return;
                    }
                    else
                    {
                        bRefreshLock = true;
                    }
                }

                // In local mode, the cached LocalRestoreSet.txt is deleted and the drive combo is
                // rebuilt with bare letters, so "C:\" becomes "C".
                if (IsLocalTreeview)
                {
                    string sAccLocalRestoreFile = "LocalRestoreSet.txt";

                    if (File.Exists(Client.Utility.UserDetails.GetUserDetailsObj().sAppPath + "\\IBCOMMON\\" + Client.Utility.UserDetails.GetUserDetailsObj().sUsername + "\\" + sAccLocalRestoreFile))
                        File.Delete(Client.Utility.UserDetails.GetUserDetailsObj().sAppPath + "\\IBCOMMON\\" + Client.Utility.UserDetails.GetUserDetailsObj().sUsername + "\\" + sAccLocalRestoreFile);

                    string[] drives = Environment.GetLogicalDrives();
                    cmbbox_drivelist.Items.Clear();
                    foreach (string drive in drives)
                    {
                        cmbbox_drivelist.Items.Add(drive.TrimEnd('\\', ':'));
                    }


                    string strDefaultDrive = "";
                    objUtil.ReadUserProfile(Client.Utility.UserDetails.GetUserDetailsObj().sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PortableDrive", ref strDefaultDrive);

                    // The preferred drive is the PortableDrive profile value, or else the letter
                    // of the system directory's root. It is selected only if it is listed and
                    // ready; otherwise the system drive is selected.
                    if (string.IsNullOrEmpty(strDefaultDrive))
                    {
                        strDefaultDrive = Path.GetPathRoot(Environment.SystemDirectory)[0].ToString();
                    }
                    DriveInfo d = new DriveInfo(strDefaultDrive);
                    if (cmbbox_drivelist.Items.Contains(strDefaultDrive) && d.IsReady)
                    {
                        this.cmbbox_drivelist.SelectedIndex = this.cmbbox_drivelist.Items.IndexOf(strDefaultDrive);
                    }
                    else
                    {
                        this.cmbbox_drivelist.SelectedIndex = this.cmbbox_drivelist.Items.IndexOf(Path.GetPathRoot(Environment.SystemDirectory)[0].ToString());
                    }
                }

                Write_Trace("[Restore]Refresh from restore tab header clicked");
                try
                {
                    // The device list refresh runs last, and any exception from it is ignored so
                    // the refresh tooltip is still hidden.
                    ShowProcessing(true, "Getting Device List");
                    pictRefreshDeviceList_Click(null, null);
                }
                catch { }
                this.pic_RefreshTooltip.Hide();
            }
            catch { }
        }
        #endregion
    }
}
