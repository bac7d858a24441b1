/*
 * Keeps the restore-set list view and TVControl's restore set (EnumRstSet, with EnumRstSetTmp
 * pointing at the same list) in step when entries are deleted or renamed, then saves through
 * TVControl.SaveRestoreSet; the trash and snapshot search flags are passed only on a dedup server.
 * The same partial class places and shows the backup, restore and schedule help pictures, and
 * clips each picture's region to its image. It also walks the top level of a tree to mark excluded
 * nodes and to re-sync the backup or restore set. Values read from the user's server profile
 * (plan, sub-account, account type, data center, quota flag) decide whether the upgrade button
 * shows and how the quota area is laid out.
 */
#region NameSpaces

using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;


using Client.Controls;
using Client.TreeViews;
using Client.Utility;

using GarviNix.AppResource;
using GarviNix.Utility;

using TreeView.Controls.Tree;
using UserControls.Utility;

#endregion NameSpaces
namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        #region SetRestoreFieldValue
        //To set the Restoreset Items
        public void DeleteItemFromRestoreSet(List<string> selectedItems)
        {
            // The disk id is the selected device's DeviceID, or the computer name when nothing is
            // selected; it is empty if the lookup throws.
            string sDiskId = GetDiskId();

            // An empty list leaves the rows untouched and skips UpdateRestoreSet, so nothing is
            // saved.
            if (selectedItems.Count > 0)
            {
                foreach (string sValue in selectedItems)
                {
                    string StrValue = sValue;
                    // On a dedup server the incoming paths carry a backslash and disk id prefix
                    // that list rows lack. Replace removes every occurrence, not only the leading
                    // one. Example: with id D1, "\D1\docs\a.txt" becomes "\docs\a.txt" and then
                    // "/docs/a.txt" for the exact match below.
                    if (UtilDedup.Instance.IsDedupServer && sValue.StartsWith("\\" + sDiskId))
                        StrValue = sValue.Replace("\\" + sDiskId, string.Empty);

                    // List rows hold forward slashes, so the path is converted before the exact,
                    // case-sensitive comparison.
                    ListViewItem currentItem = Sch_LV_Restoreset_Ctrl.m_ListViewControl.Items.Cast<ListViewItem>().FirstOrDefault(q => q.Text.Equals(StrValue.Replace("\\", "/")));
                    Sch_LV_Restoreset_Ctrl.m_ListViewControl.Items.Remove(currentItem);
                }
                // Runs once after all removals; it rebuilds the restore set from
                // Sch_LV_Restoreset's rows and saves it.
                UpdateRestoreSet();
            }
        }

        private string GetDiskId()
        {
            string sDiskId = string.Empty;
            try
            {
                // item starts as a placeholder and is overwritten with the combo's selection on
                // the combo's thread. A selection of another type makes the cast null, the
                // DeviceID read throws, and the catch leaves the id empty.
                var item = new object();
                cmbbox_DeviceList.InvokeIfRequired(delegate() { item = cmbbox_DeviceList.SelectedItem; });
                if (item != null)
                    sDiskId = (item as ComboBoxItemDeviceID).DeviceID;
                else
                {
                    // Fallback when no device is selected: the computer name that Util returns for
                    // the current username.
                    GlobalOperation objGlob1 = new GlobalOperation();
                    sDiskId = new Util(objGlob1.sLogPath, objGlob1.sEXEPath).GetCompName(objGlob1.sUsername);
                }
            }
            catch (Exception)
            {
            }
            // Exceptions are swallowed, so callers receive an empty string on failure rather than
            // an error.
            return sDiskId;
        }

        internal void SetAfterLoginVisibilties()
        {
            // After login the dynamic panel and help icon are hidden, the user name is shown and
            // the tab at index 1 is selected.
            dynamicPanel.Visible = false;
            lbl_UserName.Visible = true;
            pic_Help.Visible = false;
            tab_MainTabCntrl.SelectedIndex = 1;
        }
        //To rename or Delete the item from restore set
        public void RenameDeleteItemFromRestoreSet(List<string> selectedItems)
        {
            try
            {
                // When called off the UI thread the method re-enters itself through Invoke, so all
                // list and tree changes below run on the UI thread.
                if (_treeView_Remote.InvokeRequired)
                    base.Invoke(new valueDelegate(delegate() { RenameDeleteItemFromRestoreSet(selectedItems); }));
                else
                {
                    // selectedItems[0] is the old path and selectedItems[1] the new one; both are
                    // converted to forward slashes to match the row text.
                    if (selectedItems.Count > 0)
                    {
                        // Contains matches every row whose text includes the old path, so renaming
                        // a folder also renames rows beneath it. Example: old "/a/b", new "/a/c"
                        // turns row "/a/b/x.txt" into "/a/c/x.txt".
                        foreach (ListViewItem lvItem in Sch_LV_Restoreset_Ctrl.m_ListViewControl.Items.Cast<ListViewItem>().Where(q => q.Text.Contains(selectedItems[0].Replace("\\", "/"))))
                        {
                            // Finds the set entry for this row. CompareString drops the text after
                            // the entry's last colon and returns the whole entry when the
                            // remainder equals the row text, or an empty string otherwise, which
                            // the Equals predicate then rejects.
                            string LVText = TVControl.EnumRstSet.FirstOrDefault(s => s.Equals(CompareString(s, lvItem.Text)));

                            // The replace uses the slash-converted forms, the same as the match
                            // above.
                            lvItem.Text = lvItem.Text.Replace(selectedItems[0].Replace("\\", "/"), selectedItems[1].Replace("\\", "/"));

                            // The matching entry is swapped for a renamed copy; only the path part
                            // changes, so a suffix after the colon survives. Example:
                            // "/a/b/x.txt:1" becomes "/a/c/x.txt:1".
                            TVControl.EnumRstSet.Remove(LVText);
                            TVControl.EnumRstSet.Add(LVText.Replace(selectedItems[0].Replace("\\", "/"), selectedItems[1].Replace("\\", "/")));
                        }
                        // Tmp is given the same list reference, not a copy, so later edits to
                        // either field show in both.
                        TVControl.EnumRstSetTmp = TVControl.EnumRstSet;
                        // The trash and snapshot search flags reach SaveRestoreSet only on a dedup
                        // server; elsewhere false is passed for both.
                        if (UtilDedup.Instance.IsDedupServer)
                            TVControl.SaveRestoreSet(IsLocalTreeview, IsTrashSearch, IsSnapshotSearch);
                        else
                            TVControl.SaveRestoreSet(IsLocalTreeview, false, false);
                        // The remote tree is refreshed and fully redrawn after the save.
                        RefreshTree(_treeView_Remote);
                        _treeView_Remote.FullUpdate();
                    }
                }
            }
            catch { throw; }
        }

        private void UpdateRestoreSet()
        {
            List<string> lastItems = new List<string>();
            try
            {
                // Texts of the selected rows are captured before the list is rebuilt;
                // UncheckDeleteBkSet receives them later to act on the matching tree nodes.
                lastItems = Sch_LV_Restoreset.SelectedItems.Cast<ListViewItem>().Select(item => item.Text).ToList();

                List<ListViewItem> selectedItems = Sch_LV_Restoreset.SelectedItems.Cast<ListViewItem>().ToList();
                // Except yields the rows that are not selected, in their original order.
                List<ListViewItem> unSelectedItems = Sch_LV_Restoreset.Items.Cast<ListViewItem>().ToList().Except(selectedItems).ToList().Cast<ListViewItem>().ToList();
                // Clearing and re-adding only the kept rows removes every selected row at once,
                // with no removal while enumerating.
                Sch_LV_Restoreset.Items.Clear();

                Sch_LV_Restoreset.Items.AddRange(unSelectedItems.ToArray());

                // The restore set becomes the texts of the kept rows, and Tmp shares that same
                // list.
                TVControl.EnumRstSet = unSelectedItems.Select(item => item.Text).ToList();
                TVControl.EnumRstSetTmp = TVControl.EnumRstSet;

                // With no rows left, the watermark label is shown and raised above the empty list.
                if (Sch_LV_Restoreset.Items.Count == 0)
                {
                    lbl_WaterMarkRstset_Mainfrm.Visible = true;
                    lbl_WaterMarkRstset_Mainfrm.BringToFront();
                }
                else
                    lbl_WaterMarkRstset_Mainfrm.Visible = false;
                // Rebuilds the restore set from the rows left in the list. The reverse loop below
                // only appends rows whose text is not already in EnumRstSet.
                TVControl.EnumRstSet.Clear();
                TVControl.EnumRstSet = Sch_LV_Restoreset.Items.Cast<ListViewItem>().Select(item => item.Text).ToList();
                for (int iRstSet_Count = Sch_LV_Restoreset.Items.Count - 1; iRstSet_Count >= 0; iRstSet_Count--)
                {
                    if (!TVControl.EnumRstSet.Contains(Sch_LV_Restoreset.Items[iRstSet_Count].Text))
                        TVControl.EnumRstSet.Add(Sch_LV_Restoreset.Items[iRstSet_Count].Text);
                }

                // Runs only when the remote tree's first root has children; its first child is the
                // start node. If the root has no children at all, indexing throws and the catch
                // rethrows.
                if (_treeView_Remote.Root.Children[0].Children.Count > 0)
                {
                    TreeNodeAdv uncheckNode = _treeView_Remote.Root.Children[0].Children[0];
                    BaseItem uncheckTag = (BaseItem)uncheckNode.Tag;
                    // EnumRstSet is passed by ref, so UncheckDeleteBkSet can replace the list;
                    // ParentCheck is then run from the same node.
                    TVControl.UncheckDeleteBkSet(uncheckNode, lastItems, ref TVControl.EnumRstSet, true);
                    TVControl.ParentCheck(uncheckNode);
                }
                this.Refresh();
                lastItems = null;
                // The save uses the same dedup rule as the rename path: search flags only on a
                // dedup server.
                if (GarviNix.Utility.UtilDedup.Instance.IsDedupServer)
                {
                    TVControl.SaveRestoreSet(IsLocalTreeview, IsTrashSearch, IsSnapshotSearch);
                }
                else
                {
                    TVControl.SaveRestoreSet(IsLocalTreeview, false, false);
                }
            }
            catch
            {
                // Rethrows with the original stack, so errors reach the caller.
                throw;
            }
        }
        #endregion SetRestoreFieldValue

        /// <summary>
        /// Control to compare
        /// </summary>
        /// <param name="sOriginal"></param>
        /// <param name="sCompare"></param>
        /// <returns></returns>
        private string CompareString(string sOriginal, string sCompare)
        {
            // Example: "/a/b.txt:3" against "/a/b.txt": the last colon is at index 8, the
            // remainder "/a/b.txt" equals the compare text, so "/a/b.txt:3" is returned. An entry
            // with no suffix but a colon elsewhere, such as "C:/x", is cut to "C" and matches
            // nothing; a colon at index 0 is kept.
            string sTemp = sOriginal;
            int iPos = sTemp.LastIndexOf(':');
            if (iPos > 0)
            {
                sTemp = sTemp.Remove(iPos);
            }
            if (sTemp == sCompare)
            {
                return sOriginal;
            }
            return string.Empty;
        }

        private bool ReLaunchTray(GarviNix.Utility.Util objUtil, bool bInstallation)
        {
            try
            {
                // The tray exe is started from the exe folder with argument "min" only during
                // installation and when a tray exe name is set. The method returns true whether or
                // not a process was started and false only when something throws.
                GlobalOperation objGlob = new GlobalOperation();
                if (bInstallation && (!String.IsNullOrEmpty(UserDetails.strTrayExeName)))
                {
                    Util.StartProcess(objGlob.sEXEPath + "\\" + UserDetails.strTrayExeName, "min");
                }
                return true;
            }
            catch { return false; }
        }

        #region Visualization HELP
        void advancedBackup1_LaunchSchedulerScreen(AdvanceBackup.ScheduleEventArgs e)
        {
            // A set name ending in "[local]", compared case-insensitively, marks the schedule as
            // local.
            strAdvBkpSetName = e.BackupSet.ToString();

            if (e.BackupSet.ToLowerInvariant().EndsWith("[local]"))
                bIsLocalSchBackup = true;
            else
                bIsLocalSchBackup = false;

            // The event's own local-backup flag is stored separately from the name-based flag
            // above.
            bIsSrvrLocalBkpSelected = e.IsLocalBackup;//Slot for local bkp schedule
            // Switches to the schedule tab, loads the set into the scheduler's combo and shows the
            // back picture, recording "Servertabpage" as the page the schedule screen was opened
            // from.
            tab_MainTabCntrl.SelectedTab = tab_MainTabCntrl.TabPages["Schtabpage"];
            schControl.AddBackupsetToSchCmbbox(e.BackupSet);
            pic_Back.Visible = true;
            sFromTabPage = "Servertabpage";
            pic_Back.BringToFront();
        }

        void advancedBackup1_RefreshSchedulerScreen()
        {
            // Resets the scheduler's current set name to DEFAULT_BKPSET.
            schControl.CurrentBackupsetName = DEFAULT_BKPSET;
        }
        #endregion Visualization HELP

        private void LogDetailtextBox_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void AdvanceLogTree_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void m_ListViewControl_MouseDown(object sender, MouseEventArgs e)
        {
            // A mouse press in these controls closes the disconnect form.
            CloseDisconnectForm();
        }

        private void Search_MouseDown(object sender, MouseEventArgs e)
        {
            CloseDisconnectForm();
        }

        private void Sch_LV_bkset_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // Of these mouse handlers, only this one traces a failure from
                // CloseDisconnectForm; the others let it propagate.
                CloseDisconnectForm();
            }
            catch (Exception ex)
            {
                Write_Trace("Sch_LV_bkset_Click: " + ex.Message);
            }
        }

        private void Sch_LV_bkset_MouseClick(object sender, MouseEventArgs e)
        {
            CloseDisconnectForm();
        }
        #region Visualization HELP

        public void ShowHideVisualImg(bool bShow, string strBackupRestore, bool bVisualClick)
        {
            // Util is built from the app and exe paths; only the restore-hide branch uses it, to
            // write ShowRestoreDemo.
            GlobalOperation objGlbOp = new GlobalOperation();
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(objGlbOp.sAppPath, objGlbOp.sEXEPath);

            try
            {
                // Showing is refused while a backup or restore runs or the search list is visible;
                // hiding always proceeds. The non-short-circuit | and & give the same result as ||
                // and && here.
                if (((bBackupIsRunning | bRestoreIsRunning) || listView_Search.Visible) & bShow)
                    return;

                // The mode is matched case-insensitively against "backup", "restore" and
                // "schedule"; any other value changes nothing, and a null mode throws into the
                // trace below.
                if (strBackupRestore.ToLowerInvariant() == "backup")
                {
                    if (bShow)
                    {
                        bShowBackupDemo = false;
                        pict_VisualBkp1.Image = Backup.Properties.Resources.ide_visualQue_backup03;
                        pict_VisualBkp1.BackColor = Color.Transparent;
                        // Cues sit at fixed pixel offsets from TreeView_Remote, pnl_NextSchTime
                        // and btnBackupNow_Mainfrm, so moving those controls moves the cues with
                        // them.
                        pict_VisualBkp1.Location = new Point(TreeView_Remote.Left + 450, TreeView_Remote.Top + 200);
                        pict_VisualBkp1.Show();
                        pict_VisualBkp1.BringToFront();

                        // A maximized window raises the down arrow to 36 pixels above the panel
                        // instead of 30.
                        if (!m_WindowMaximized)
                            pict_VisualBkp2.Location = new Point((pnl_NextSchTime.Left) + 185, pnl_NextSchTime.Top - 30); // Location of down arrow for Backup
                        else
                            pict_VisualBkp2.Location = new Point((pnl_NextSchTime.Left) + 185, pnl_NextSchTime.Top - 36); // Location of down arrow for Backup

                        pict_VisualBkp2.Image = Backup.Properties.Resources.ide_visualQue_backup02;
                        pict_VisualBkp2.Show();
                        pict_VisualBkp2.BringToFront();

                        pict_VisualBkp3.Location = new Point(btnBackupNow_Mainfrm.Left - 10, btnBackupNow_Mainfrm.Top - 40); // Location of right  arrow for Backup
                        pict_VisualBkp3.Show();
                        pict_VisualBkp3.BringToFront();

                        pict_VisualBkp4.Image = Backup.Properties.Resources.Visual_Cue_OneDrive;
                        pict_VisualBkp4.Location = new Point(TreeView_Remote.Left + 475, TreeView_Remote.Top + 330);
                        // The fourth cue is positioned every time but shown only when Util's path
                        // lookup returns a non-empty string.
                        if (!string.IsNullOrEmpty(Util.GetOneDrivePath()))
                        {
                            pict_VisualBkp4.Show();
                            pict_VisualBkp4.BringToFront();
                        }
                        // Every show branch starts timer_Demo.
                        timer_Demo.Enabled = true;
                    }
                    else //for those tabpages
                    {
                        pict_VisualBkp1.Visible = false;
                        pict_VisualBkp2.Visible = false;
                        pict_VisualBkp3.Visible = false;
                        pict_VisualBkp4.Visible = false;
                    }
                    // OnlineBackupControl receives the same flag, so it shows or hides its own
                    // cues in step with these.
                    OnlineBackupControl.ShowHideVisualImg(bShow);
                }
                else if (strBackupRestore.ToLowerInvariant() == "restore")
                {
                    if (bShow)
                    {
                        bIsRstDemoShown = true;
                        pict_VisualRest1.Image = Backup.Properties.Resources.ide_visualQue_restore01;
                        pict_VisualRest1.Location = new Point(TreeView_Remote.Left + 350, TreeView_Remote.Top + 200);

                        // The second restore cue is moved only for application codes 1 and 4.
                        // There the rsync-user check wins over the dedup check, and window size
                        // picks the x offset only when neither applies; otherwise the cue keeps
                        // its previous location.
                        if (UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4)
                        {
                            if (UserDetails.GetUserDetailsObj().bIsRsyncUser)
                                pict_VisualRest2.Location = new Point(pnl_RestoreIcons.Left + (260), TreeView_Remote.Top + 170);
                            else if (UtilDedup.Instance.IsDedupServer)
                                pict_VisualRest2.Location = new Point(pnl_RestoreIcons.Left + (260), TreeView_Remote.Top + 160);
                            else
                            {
                                if (!m_WindowMaximized)
                                    pict_VisualRest2.Location = new Point(pnl_RestoreIcons.Left + (515), TreeView_Remote.Top + 160);
                                else
                                    pict_VisualRest2.Location = new Point(pnl_RestoreIcons.Left + (875), TreeView_Remote.Top + 160);
                            }
                        }
                        pict_VisualRest2.BackColor = Color.Transparent;
                        pict_VisualRest2.BringToFront();

                        // Window state picks the third cue's place: (480, 442) from the panel and
                        // tree normally, (800, 520) when maximized.
                        if (!m_WindowMaximized)
                            pict_VisualRest3.Location = new Point(pnl_RestoreIcons.Left + (480), TreeView_Remote.Top + 442);
                        else
                            pict_VisualRest3.Location = new Point(pnl_RestoreIcons.Left + (800), TreeView_Remote.Top + 520);

                        pict_VisualRest1.Visible = true;
                        pict_VisualRest1.BringToFront();

                        // The second cue is set visible only when the VisualRest2 resource is
                        // non-empty. Below it, the second and third cues are set hidden, so after
                        // this block only the first restore cue is visible.
                        if (ResourceDictionary.Resources.GetResource("VisualRest2").Length > 0)
                        {
                            pict_VisualRest2.Visible = true;
                        }

                        pict_VisualRest3.BackColor = Color.Transparent;
                        pict_VisualRest3.Visible = false;

                        pict_VisualRest2.Visible = false;
                        pict_VisualRest3.BringToFront();

                        timer_Demo.Enabled = true;

                        // Clearing bShowRestoreDemo stops the automatic restore demo from being
                        // offered again in this session.
                        bShowRestoreDemo = false; //This will show the auto pop up demo only once
                    }
                    else
                    {
                        bIsRstDemoShown = false; //This will show the auto pop up demo only once
                        pict_VisualRest1.Visible = false;
                        pict_VisualRest2.Visible = false;
                        pict_VisualRest3.Visible = false;
                        // Hiding writes ShowRestoreDemo=0 to the profile file under sAppPath,
                        // IBCOMMON and IBWINIDRIVEINI, keeping the choice beyond this session.
                        objUtil.WriteUserProfile(objGlbOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "ShowRestoreDemo", "0");
                    }
                }
                else if (strBackupRestore.ToLowerInvariant() == "schedule")
                {
                    if (bShow)
                    {
                        pic_VisHlpSch1.Image = Backup.Properties.Resources.ide_sched_vh01_new;
                        pic_VisHlpSch2.Image = Backup.Properties.Resources.ide_sched_vh02_new;
                        pic_VisHlpSch3.Image = Backup.Properties.Resources.ide_sched_vh03_new;
                        pic_VisHlpSch4.Image = Backup.Properties.Resources.ide_sched_vh04_new;
                        pic_VisHlpSch1.Location = new Point(btnUpgrade_Mainfrm.Left + 222, btnUpgrade_Mainfrm.Top + 150);
                        pic_VisHlpSch2.Location = new Point(btnUpgrade_Mainfrm.Left + 340, btnUpgrade_Mainfrm.Top + 72);
                        pic_VisHlpSch3.Location = new Point(btnUpgrade_Mainfrm.Left + 595, btnUpgrade_Mainfrm.Top + 190);
                        pic_VisHlpSch4.Location = new Point(btnUpgrade_Mainfrm.Left + 430, btnUpgrade_Mainfrm.Top + 270);
                        pic_VisHlpSch1.Show();
                        pic_VisHlpSch2.Show();

                        // The third schedule cue is hidden when the header shows the localized
                        // MSG_SCHRESTORE text.
                        if (lbl_Header.Text == LocalizationUtility.GetLocalizedMessage("MSG_SCHRESTORE"))
                            pic_VisHlpSch3.Hide();
                        else
                            pic_VisHlpSch3.Show();
                        pic_VisHlpSch4.Show();
                        pic_VisHlpSch1.BringToFront();
                        pic_VisHlpSch2.BringToFront();
                        pic_VisHlpSch3.BringToFront();
                        pic_VisHlpSch4.BringToFront();

                        // All four schedule pictures end this block hidden after their images,
                        // positions and z-order are set; timer_Demo is enabled next.
                        pic_VisHlpSch1.Hide();
                        pic_VisHlpSch2.Hide();
                        pic_VisHlpSch3.Hide();
                        pic_VisHlpSch4.Hide();

                        timer_Demo.Enabled = true;
                    }
                    else
                    {
                        pic_VisHlpSch1.Hide();
                        pic_VisHlpSch2.Hide();
                        pic_VisHlpSch3.Hide();
                        pic_VisHlpSch4.Hide();
                    }
                }
            }
            catch (System.Exception exc)
            {
                // Failures are traced with the message only and not rethrown.
                Write_Trace("Error in function - ShowHideVisualImg: " + exc.Message);
            }
        }

        private void MakeVisualHelpTransperanet()
        {
            try
            {
                Image localizedObject = null;
                // A localized image replaces the default only when the lookup returns non-null;
                // otherwise the picture keeps its current image.
                localizedObject = (Bitmap)LocalizationUtility.GetLocalizationObject("ide_visualbackup01");
                if (localizedObject != null)
                {
                    pict_VisualBkp1.Image = localizedObject;
                }
                pict_VisualBkp2.Image = Backup.Properties.Resources.ide_visualbackup02;

                // The VisualBkp3Image resource holds the name of the localized object to load; an
                // empty value leaves the third backup cue's image as it is.
                if (ResourceDictionary.Resources.GetResource("VisualBkp3Image").Length > 0)
                {
                    pict_VisualBkp3.Image = (Bitmap)LocalizationUtility.GetLocalizationObject(ResourceDictionary.Resources.GetResource("VisualBkp3Image"));
                }
                // Transparent builds a path from the image, and the Region limits drawing and
                // mouse hits to that shape. Each region is built after its picture's final image
                // is set, because it follows the image it was made from.
                GraphicsPath tempPath = Transparent(pict_VisualBkp1.Image);
                pict_VisualBkp1.Region = new Region(tempPath);

                localizedObject = (Bitmap)LocalizationUtility.GetLocalizationObject("ide_visualrestore01");
                if (localizedObject != null)
                {
                    pict_VisualRest1.Image = localizedObject;
                }

                localizedObject = (Bitmap)LocalizationUtility.GetLocalizationObject("ide_visualrestore03");
                if (localizedObject != null)
                {
                    pict_VisualRest2.Image = localizedObject;
                }

                localizedObject = (Bitmap)LocalizationUtility.GetLocalizationObject("ide_visualrestore02");
                if (localizedObject != null)
                {
                    pict_VisualRest3.Image = localizedObject;
                }
                tempPath = Transparent(pict_VisualRest1.Image);
                pict_VisualRest1.Region = new Region(tempPath);

                tempPath = Transparent(pict_VisualRest2.Image);
                pict_VisualRest2.Region = new Region(tempPath);

                tempPath = Transparent(pict_VisualRest3.Image);
                pict_VisualRest3.Region = new Region(tempPath);

                pic_RefreshTooltip.Image = Backup.Properties.Resources.ide_refresh_tooltip;
                tempPath = Transparent(pic_RefreshTooltip.Image);
                pic_RefreshTooltip.Region = new Region(tempPath);

                tempPath = Transparent(pict_VisualBkp2.Image);
                pict_VisualBkp2.Region = new Region(tempPath);

                tempPath = Transparent(pict_VisualBkp3.Image);
                pict_VisualBkp3.Region = new Region(tempPath);

                tempPath = Transparent(pict_VisualBkp4.Image);
                pict_VisualBkp4.Region = new Region(tempPath);

            }
            catch (System.Exception ex)
            {
                // The full exception text, including the stack, is traced.
                Write_Trace("MakeVisualHelpTransperanet " + ex.ToString());
            }
        }
        #endregion Visualization HELP

        private void traverse(TreeViewAdv _treeView)
        {
            try
            {
                // Only the first root child and its direct children are visited. A root without a
                // tag returns early, and an empty tree throws into the trace below.
                TreeNodeAdv root = _treeView.Root.Children[0];
                if (root == null || root.Tag == null)
                    return;

                for (int i = 0; i < root.Children.Count; i++)
                {

                    bool isExcluded = false;
                    BaseItem node = (BaseItem)root.Children[i].Tag;

                    if (node != null)
                    {
                        // Exclusion marks are set on every tree except one named
                        // "_treeViewRemote"; files and folders pass different flags to the
                        // partial-exclude check.
                        if (root.Tree.Name != "_treeViewRemote")//usercontrol
                        {
                            if (node.IsFile)
                                isExcluded = GetExcludepartialitem(false, root.Children[i].Tag.ToString());
                            else
                                isExcluded = GetExcludepartialitem(true, root.Children[i].Tag.ToString());

                            if (isExcluded)
                                root.Children[i].IsExclude = true;
                            else
                                root.Children[i].IsExclude = false;

                            // A non-null Excludefolderfiles entry for the node's tag forces
                            // exclusion even when the partial check said no.
                            if (Excludefolderfiles[root.Children[i].Tag.ToString()] != null)
                            {
                                root.Children[i].IsExclude = true;
                            }
                        }
                        string strRootTag = _treeView.Root.Children[0].Tag.ToString();

                        // Root tags "My Account" and "My Device" select the restore set; any other
                        // tag traverses the backup set.
                        if (strRootTag != "My Account" && strRootTag != "My Device")
                        {
                            TVControl.TraverseColtree(root.Children[i], ref TVControl.EnumBkupSet, ref TVControl.EnumBkupSetTmp);
                        }
                        else
                        {
                            // Distinct drops repeated entries, and both fields are given the same
                            // new list before the restore traversal.
                            TVControl.EnumRstSetTmp = TVControl.EnumRstSet = TVControl.EnumRstSet.Distinct().ToList();

                            TVControl.TraverseRestoreColtree(root.Children[i], ref TVControl.EnumRstSet, ref TVControl.EnumRstSetTmp);
                        }
                    }
                }
                // Here root.ToString() is compared instead of the tag. Non-restore roots are
                // collapsed and re-expanded; restore roots get ParentCheck from their first child
                // and a repaint.
                if (root.ToString() != "My Account" && root.ToString() != "My Device")
                {
                    root.Collapse();
                    root.Expand();
                }
                else
                {
                    if (root.Children.Count > 0)
                    {
                        TVControl.ParentCheck(root.Children[0]);
                        _treeView.Refresh();
                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("traverse: " + ex.Message);
            }
        }

        #region Quota

        private bool CheckforQuotaExceed(string strUserName)
        {
            // Returns true only when QUOTALIMIT in the current user's server profile reads "1"
            // after trimming; an empty value or a read error gives false.
            GlobalOperation objGlob = new GlobalOperation();
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(objGlob.sLogPath, objGlob.sEXEPath);
            string sValue = "";
            try
            {
                objUtil.ReadUserProfile(objGlob.sLogPath + IBCOMMON + "\\" + objGlob.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTALIMIT", ref sValue);
                if (sValue.Trim() == "1")
                    return true;
                return false;
            }
            catch (Exception ex)
            {
                Write_Trace("Main_UI.CheckforQuotaExceed: " + ex.Message);
                return false;
            }
        }

        private bool IsShowUpgradeSubAcc()
        {
            string sValue = "", accountTypeValue = "", sSubAcc = string.Empty, sDataCenter = string.Empty;
            bool IsUsedPercentageExceeds = false;
            bool rValue = true;
            GlobalOperation objGlop = new GlobalOperation();
            GarviNix.Utility.Util objUtil = new GarviNix.Utility.Util(objGlop.sLogPath, objGlop.sEXEPath);
            try
            {
                // With no logged-in user, true is returned before any control is touched.
                if (objGlop.sUsername == "")
                    return true;
                objUtil.ReadUserProfile(objGlop.sLogPath + IBCOMMON + "\\" + objGlop.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref sSubAcc);
                objUtil.ReadUserProfile(objGlop.sLogPath + IBCOMMON + "\\" + objGlop.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ACCTYPE", ref accountTypeValue);
                objUtil.ReadUserProfile(objGlop.sLogPath + "\\" + IBCOMMON + "\\" + objGlop.sUsername.Trim() + "\\", IBWINSERVERINI, ELMERAIDRIVE, "DATACENTER", ref sDataCenter);

                // For APP_ID "1", the quota label, quota panel and user name panel are forced
                // visible.
                if (APP_ID == "1" && !lbl_Quota.Visible)
                {
                    lbl_Quota.Visible = true;
                    Pnl_Quto.Visible = true;
                    UserName_Panel.Visible = true;
                }
                // A sub-account, account type "ibwin" or a PRIVATECLOUD data center hides the
                // upgrade button, puts lblSubAcc where the quota label sits and returns false.
                // Because && binds tighter than ||, the two data center checks form one operand.
                if (sSubAcc.Trim().ToLowerInvariant() == "true" || accountTypeValue.Trim().ToLowerInvariant() == "ibwin" || !string.IsNullOrEmpty(sDataCenter) && sDataCenter.ToUpper() == "PRIVATECLOUD")
                {
                    this.btnUpgrade_Mainfrm.Hide();
                    lblSubAcc.Parent = lbl_Quota.Parent;
                    lblSubAcc.Location = lbl_Quota.Location;
                    lblSubAcc.BringToFront();
                    return false;
                }
                objUtil.ReadUserProfile(objGlop.sLogPath + IBCOMMON + "\\" + objGlop.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "PLAN", ref sValue);

                // The quota flag matters only for personal and paid plans below.
                IsUsedPercentageExceeds = CheckforQuotaExceed(objGlop.sUsername);

                // The plan decides the result. Business shows the button and keeps true; personal
                // or paid under quota shows it and returns false, while over quota leaves the
                // button as it was and returns true; unpaid shows it and returns true. Any other
                // plan returns true.
                if (sValue.Trim().ToLowerInvariant() == "business")
                {
                    this.btnUpgrade_Mainfrm.Show();
                }
                else if (sValue.Trim().ToLowerInvariant() == "personal" || sValue.Trim().ToLowerInvariant() == "paid")
                {
                    if (!IsUsedPercentageExceeds)
                    {
                        this.btnUpgrade_Mainfrm.Show();
                        rValue = false;
                    }
                }
                if (sValue.Trim().ToLowerInvariant() == "unpaid")
                {
                    this.btnUpgrade_Mainfrm.Show();
                    this.lbl_Quota.BringToFront();
                    this.UserName_Panel.BringToFront();
                    rValue = true;
                }

                // A mobile-only account with APP_ID "1" and a visible quota label hides the label
                // and re-anchors the top row. Example: form width 1000 and panel width 200 place
                // pnl_Upgrade at x = 1000 - 206 - 20 = 774.
                if (APP_ID == "1" && (objUtil.CheckforMobileOnlyAcc(objGlop.sUsername) && lbl_Quota.Visible))
                {
                    lbl_Quota.Visible = false;
                    btnUpgrade_Mainfrm.Location = new Point(5, btnUpgrade_Mainfrm.Top);
                    pic_ViewLogs.Location = new Point(btnUpgrade_Mainfrm.Right + 5, pic_ViewLogs.Top);
                    pnl_Upgrade.Location = new Point(Width - (pnl_Upgrade.Width + 6) - 20, pnl_TopRight.Bottom + 5);
                    lbl_Quota.Left = pnl_Upgrade.Left - lbl_Quota.Width;
                    lblSubAcc.Left = pnl_Upgrade.Right - pic_ViewLogs.Width - lblSubAcc.Width - 10;
                }
                // When the view-logs picture is at or above the top edge, the top row moves to
                // fixed tops and lblSubAcc is hidden.
                if (pic_ViewLogs.Top <= 0)
                {
                    pic_ViewLogs.Top = 5;
                    lbl_Quota.Top = 10;
                    btnUpgrade_Mainfrm.Top = 5;
                    lblSubAcc.Visible = false;
                }
                // Any exception falls to the catch, which returns true.
                return rValue;
            }
            catch (Exception) { return true; }
        }
        #endregion Quota
    }
}
