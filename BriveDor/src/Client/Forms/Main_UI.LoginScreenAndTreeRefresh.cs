/*
 * Handles part of the main window's behaviour: showing the login control, reporting quota and
 * folder sizes, starting restores, and keeping the local and remote trees up to date.
 * ShowLoginScreen hosts the login control in one of two places. In disconnect mode it goes into a
 * separate DisconnectForm. Otherwise it goes into dynamicPanel, which covers the tabs; the
 * LoginLocation overloads size and place that host. Restore clicks run only when
 * m_OperComplete.IsRestoreFileWriteComplete is true, and WriteDataToRestoreFile clears that flag
 * while it turns checked search rows into per-user restore-set text files. Tree refreshes share
 * the bRefreshCompleted and IsAuthlistComplete flags, so a refresh requested while another is
 * running, or while the auth list is busy, is dropped rather than queued.
 */
using System;
using System.IO;
using System.Text;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

using UserControls;
using UserControls.Utility;
using Client.TreeViews;
using Client.Utility;
using Client.ClientEVSOperations;
using GarviNix.AppResource;
using GarviNix.Utility;
using TreeView.Controls.Tree;

using Backup.Forms;
using Backup.Controls;

namespace Client.Forms
{
    public partial class Main_UI : Form
    {
        #region Show Login

        /// <summary>
        /// Shows the login UI in one of two hosts chosen by strWinType, after first passing
        /// strWinType and encSet to the login control's InitialPanelSettings. Any exception,
        /// including a null strWinType, is caught and written to the trace log.
        /// </summary>
        public void ShowLoginScreen(string strWinType, string encSet)
        {
            try
            {
                // A disposed login control cannot be shown again, so a fresh LoginControl bound to
                // this form replaces it.
                if (frmLogin.IsDisposed)
                {
                    frmLogin = new LoginControl(this);
                }

                // Only traces the login state, and only during installation while the user is not
                // yet logged in; it does not change the flow.
                if (Utility.UserDetails.GetUserDetailsObj().bLogedin == false && bIsInstallation == true)
                {
                    objUtil.Write_Trace("Visual Cues : Conditions -> login" + Utility.UserDetails.GetUserDetailsObj().bLogedin.ToString());
                }

                frmLogin.Visible = true;
                frmLogin.InitialPanelSettings(strWinType, encSet);

                // The match ignores case and surrounding spaces, so " disconnect " also selects
                // the separate-window path.
                if (strWinType.Trim().ToLowerInvariant() == "DisConnect".ToLowerInvariant())
                {
                    // A new DisconnectForm is built on every disconnect call, and the login
                    // control is moved into it with its help hidden.
                    disconnectForm = new DisconnectForm();

                    frmLogin.HideHelp();
                    disconnectForm.Controls.Add(frmLogin);

                    LoginLocation(disconnectForm);

                    disconnectForm.Show();
                    disconnectForm.Activate();
                }
                else
                {
                    // Embedded path: when dynamicPanel was hidden, showing it also marks the login
                    // as not yet successful and selects the first tab, before the control is added
                    // to the panel.
                    LoginVisibilitiesinMainUI();
                    if (dynamicPanel.Visible == false)
                    {
                        dynamicPanel.Visible = true;
                        isLoginSuccessful = false;
                        tab_MainTabCntrl.SelectedIndex = 0;
                    }
                    LoginLocation(frmLogin);
                }
            }
            catch (Exception ex)
            {
                // The handler builds its own Util from the log and exe paths instead of using any
                // shared instance, so logging still works if the failure came from other state.
                GlobalOperation objGlb = new GlobalOperation();
                Util objUtil = new Util(objGlb.sLogPath, objGlb.sEXEPath);
                objUtil.Write_Trace("Error in ShowLoginScreen. Reason: " + ex.ToString());
            }
        }

        /// <summary>
        /// Stretches dynamicPanel over the tab area and adds the control to it. The panel starts a
        /// little left of and 3 px above SearchBar, offset by CSIDL_COMMON_FAVORITES. Its width is
        /// the selected tab's width plus 12, its height is the form height minus 48, and it is
        /// anchored on all four sides so it follows window resizes.
        /// </summary>
        public void LoginLocation(UserControl control)
        {
            dynamicPanel.Location = new Point(SearchBar.Location.X - CSIDL_COMMON_FAVORITES, SearchBar.Location.Y - 3);
            dynamicPanel.Name = "Panel1";
            dynamicPanel.Size = new Size(tab_MainTabCntrl.SelectedTab.Width + 12, Size.Height - 48);
            dynamicPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            dynamicPanel.Controls.Add(control);
            // The handler is attached on every call of this overload; DynamicPanel_Resize only
            // forwards the event.
            dynamicPanel.Resize += new EventHandler(DynamicPanel_Resize);
            dynamicPanel.BringToFront();
        }
        /// <summary>
        /// Raised whenever dynamicPanel resizes, with the panel as sender, so other code can re-lay
        /// out the hosted login control.
        /// </summary>
        public event EventHandler HandleWindowResize;
        private void DynamicPanel_Resize(object sender, EventArgs e)
        {
            // With no subscribers the event is null and the resize is simply ignored.
            if (HandleWindowResize != null)
            {
                HandleWindowResize(sender, e);
            }
        }
        /// <summary>
        /// Sizes the disconnect window to the login control's panel_DisConnect and pins it near the
        /// main window's top-right corner. For example, a main window at X=100 and 1000 px wide
        /// with a 300 px dialog gives X = 100 + 1000 - 300 - 15 = 785; Y sits 34 px below
        /// pnl_Upgrade. Errors are traced only.
        /// </summary>
        public void LoginLocation(Form disfrmLogin)
        {
            try
            {
                disfrmLogin.Width = frmLogin.panel_DisConnect.Width;
                // The login control is made 15 px taller than its disconnect panel, and the window
                // then takes that same height.
                frmLogin.Height = frmLogin.panel_DisConnect.Height + 15;
                disfrmLogin.Height = frmLogin.Height;
                disfrmLogin.Location = new Point(DesktopLocation.X + this.Width - disfrmLogin.Width - 15, DesktopLocation.Y + pnl_Upgrade.Bottom + 34);
            }
            catch (Exception ex)
            {
                Write_Trace("LoginLocation :  " + ex.Message);
            }
        }

        #endregion Show Login

        #region Kernal Events

        /// <summary>
        /// Clicking the quota label recalculates quota. Rsync users go through the "Quota" listing
        /// recalculation; everyone else goes through CalculateQuota(true).
        /// </summary>
        private void lbl_Quota_Click(object sender, EventArgs e)
        {
            if (Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
            {
                Clientutil objClientutil = new Clientutil();
                objClientutil.RecalculateListing("Quota");
            }
            else
            {
                CalculateQuota(true);
            }
        }

        #endregion Kernal Events

        #region Context Menu Events

        /// <summary>
        /// Starts a folder-size calculation for the first selected search result, using bIsLocalBkp
        /// to pick between the local and remote source.
        /// </summary>
        private void mnuSearchFolderInfo_Click(object sender, EventArgs e)
        {
            // With nothing selected, srcItem is null and no size is calculated.
            ListViewItem srcItem = listView_Search.m_ListViewControl.SelectedItems.Count > 0 ? listView_Search.m_ListViewControl.SelectedItems[0] : null;
            GlobalOperation objGblOper = new GlobalOperation();

            try
            {
                // The per-user GetSize terminate file is set to "0" before the selection is
                // checked, so it is written even when nothing is selected.
                WriteTerminateFile("GetSize_term_" + Util.CurrentUser(objGblOper.sAppPath) + ".txt", "0");

                if (srcItem != null)
                {
                    EVSGetFolderSize objGetFolderSize = new EVSGetFolderSize(srcItem.Text, objGlobal, bIsLocalBkp);

                    // Size calculation waits for reindexing; while reindexing runs, the user only
                    // gets the localized "reindexing underway" message.
                    if (m_OperComplete.IsReindexingComplete == true)
                    {
                        objGetFolderSize.cont_GetFolderSize(true);
                    }
                    else
                    {
                        MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"), "", MessageBoxFormButtons.OK);
                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace(" Error in mnuSearchFolderInfo_Click :  " + ex.Message);
            }
        }

        /// <summary>
        /// Same idea as mnuSearchFolderInfo_Click, but for the node selected in the remote tree. It
        /// takes a normal path or a snapshot path depending on IsSnapshotSearch.
        /// </summary>
        private void mnu_GetFolderSize_Click(object sender, EventArgs e)
        {
            BaseItem bItem = _treeView_Remote.SelectedNode != null ? (BaseItem)_treeView_Remote.SelectedNode.Tag : null;
            GlobalOperation objGblOper = new GlobalOperation();
            try
            {
                WriteTerminateFile("GetSize_term_" + Util.CurrentUser(objGblOper.sAppPath) + ".txt", "0");

                if (bItem != null)
                {
                    if (!IsSnapshotSearch)
                    {
                        EVSGetFolderSize objGetFolderSize;
                        // The top-level "My Account" and "My Device" nodes stand for the whole
                        // account, so their size is asked for at "/" rather than at their display
                        // paths.
                        if (bItem.ItemPath == "My Account" || bItem.ItemPath == "My Device")
                        {
                            objGetFolderSize = new EVSGetFolderSize("/", objGlobal, IsLocalTreeview);
                        }
                        else
                        {
                            objGetFolderSize = new EVSGetFolderSize(bItem.ItemPath, objGlobal, IsLocalTreeview);
                        }

                        if (m_OperComplete.IsReindexingComplete == true)
                        {
                            objGetFolderSize.cont_GetFolderSize(true);
                        }
                        else
                        {
                            MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_REINDEXINGUNDERWAY"), "", MessageBoxFormButtons.OK);
                        }
                    }
                    else
                    {
                        // In snapshot mode, EVSSnapshot computes the size over the
                        // SnapShotStartDate to SnapShotEndDate range, with the same root mapping
                        // to "/". This path does not check IsReindexingComplete.
                        if (bItem.ItemPath == "My Account" || bItem.ItemPath == "My Device")
                        {
                            EVSSnapshot objEvsSnapshot = new EVSSnapshot();
                            objEvsSnapshot.cont_GetFolderSize(new ExecuteThread(), "/", new GlobalType.SnapshotDetail
                            {
                                startDate = SnapShotStartDate,
                                endDate = SnapShotEndDate
                            });
                        }
                        else
                        {
                            EVSSnapshot objEvsSnapshot = new EVSSnapshot();
                            objEvsSnapshot.cont_GetFolderSize(new ExecuteThread(), bItem.ItemPath, new GlobalType.SnapshotDetail
                            {
                                startDate = SnapShotStartDate,
                                endDate = SnapShotEndDate
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Write_Trace("mnu_GetFolderSize_Click :  " + ex.Message);
            }
        }

        #endregion Context Menu Events

        #region Restore Events

        /// <summary>
        /// Restores the selection made under My Trash. isTrashRestoreClicked is set before any
        /// check, so it stays true even when neither branch runs.
        /// </summary>
        private void Restore_Trash_Click(object sender, EventArgs e)
        {
            isTrashRestoreClicked = true;
            // On non-dedup servers the restore starts only if no restore-set write is still in
            // progress. If one is, the click does nothing else.
            if (m_OperComplete.IsRestoreFileWriteComplete && !UtilDedup.Instance.IsDedupServer)
            {
                m_RestoreOrigLoc.IsFromRestoreButton = true;
                StartRestore(true, "0", false, false, false);
            }
            else if (UtilDedup.Instance.IsDedupServer)
            {
                // For dedup servers the selection is checked first. When nothing is selected, the
                // restore-related flags and the original-location checkbox are reset so no
                // half-started state remains.
                if (TVControl.DeleteTreeNodes(_treeView_Remote.Root.Children[0], true).Count < 1 && listView_Search.m_ListViewControl.CheckedItems.Count == 0) // This is just to find out if there is any selection done on My Trash.
                {
                    ShowNotSelected(Util.MessageBoxOperation.Info);
                    chkRestoreOrigLoc.Checked = false;
                    bRestoreIsRunning = false;
                    bRestoreShowProgreesPanel = false;
                    return;
                }
                m_RestoreOrigLoc.IsFromRestoreButton = true;
                StartRestore(false, "0", true, false, false);
            }
        }

        /// <summary>
        /// Search-tab restore runs when search rows are checked or when the version-history list is
        /// visible. If a restore-set write is still running, it quietly does nothing.
        /// </summary>
        private void Restore_Search_Click(object sender, EventArgs e)
        {
            if (listView_Search.m_ListViewControl.CheckedItems.Count > 0 || listview_VersionHistory.m_ListViewControl.Visible)
            {
                if (m_OperComplete.IsRestoreFileWriteComplete)
                {
                    m_RestoreOrigLoc.IsFromRestoreButton = true;
                    StartRestore(false, "0", false, false, true);
                    return;
                }
            }
            else
            {
                ShowNotSelected(Util.MessageBoxOperation.Info);
            }
        }

        #endregion Restore Events

        #region Restore Set Creation

        /// <summary>
        /// Turns the checked search rows into restore-set text. Each entry starts with a newline
        /// and holds a Unix-style path, optionally followed by ":" and a byte count. The text goes
        /// to the RestoresetFileName resource file when IsSearchrestore is true, otherwise to
        /// ListViewRestoreSet.txt. Both files live under sAppPath\IBCOMMON\&lt;user&gt;.
        /// </summary>
        private bool WriteDataToRestoreFile(bool IsSearchrestore)
        {
            string strData = "";
            StringBuilder sbData = new StringBuilder();
            List<string> restoreSearchPaths = new List<string>();

            GlobalOperation objGblDef = new GlobalOperation();
            Util objUtil = new Util(objGblDef.sAppPath, objGblDef.sEXEPath);

            try
            {
                if (listView_Search.m_ListViewControl.CheckedItems.Count > 0)
                {
                    ShowProcessing(true, LocalizationUtility.GetLocalizedMessage("MSG_INI_RESTORE"));
                    // The flag is cleared here and always set back to true in the finally block.
                    // That block also runs on the early "nothing checked" return, so the flag is
                    // true after every call.
                    m_OperComplete.IsRestoreFileWriteComplete = false;

                    for (int i = 0; i < listView_Search.m_ListViewControl.CheckedItems.Count; i++)
                    {
                        // A row is skipped when a folder already collected covers it; see
                        // IsParentFolderExists. Only folders earlier in the checked order can
                        // suppress a later child.
                        if (restoreSearchPaths.Count == 0 || (restoreSearchPaths.Count > 0 && !IsParentFolderExists(listView_Search.m_ListViewControl.CheckedItems[i].Text, restoreSearchPaths)))
                        {
                            restoreSearchPaths.Add(listView_Search.m_ListViewControl.CheckedItems[i].Text);
                            // A trailing backslash marks a folder row. The column that holds the
                            // size depends on folder versus file and on the application type.
                            if (listView_Search.m_ListViewControl.CheckedItems[i].Text.EndsWith("\\"))
                            {
                                if (Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.WindowsApp ||
                                                   (Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.Cross_Platform && !Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser))
                                {
                                    // Desktop app, or cross-platform without rsync: folders are
                                    // written as a bare path, with no size.
                                    strData = Environment.NewLine + Util.ConvertToUnixPath(listView_Search.m_ListViewControl.CheckedItems[i].Text);
                                }
                                else if (Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.WindowsServer ||
                                                  Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.Linux ||
                                                  (Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.Cross_Platform && Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser))
                                {
                                    // Server, Linux, or cross-platform rsync: folders carry the
                                    // size from column 1 after a ":".
                                    strData = Environment.NewLine + Util.ConvertToUnixPath(listView_Search.m_ListViewControl.CheckedItems[i].Text) + ":" + Util.GetProperBytes(listView_Search.m_ListViewControl.CheckedItems[i].SubItems[1].Text);
                                }
                            }
                            else
                            {
                                if (Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.WindowsApp ||
                                                  (Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.Cross_Platform && !Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser))
                                {
                                    // Desktop-style files take their size from column 2.
                                    // Server-style files, below, use column 1.
                                    strData = Environment.NewLine + Util.ConvertToUnixPath(listView_Search.m_ListViewControl.CheckedItems[i].Text) + ":" + Util.GetProperBytes(listView_Search.m_ListViewControl.CheckedItems[i].SubItems[2].Text);
                                }
                                else if (Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.WindowsServer ||
                                                  Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.Linux ||
                                                  (Utility.UserDetails.IDRIVEAPPLICATION == APPLICATION.Cross_Platform && Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser))
                                {
                                    strData = Environment.NewLine + Util.ConvertToUnixPath(listView_Search.m_ListViewControl.CheckedItems[i].Text) + ":" + Util.GetProperBytes(listView_Search.m_ListViewControl.CheckedItems[i].SubItems[1].Text);
                                }
                            }
                            sbData.Append(strData);
                        }
                        // UI messages are pumped at i = 0, 10, 20 and so on, so the window stays
                        // responsive during long selections.
                        if (i % 10 == 0)
                        {
                            Application.DoEvents();
                        }
                    }
                }
                else
                {
                    return false;
                }

                // strData only holds the last entry produced. It stays empty when no branch
                // matched the application type, and then nothing is written and false is returned.
                if (strData != "")
                {
                    if (IsSearchrestore)
                    {
                        if (!Directory.Exists(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername))
                        {
                            Directory.CreateDirectory(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername);
                        }
                        // Any old file is deleted first, and a failed delete is ignored.
                        // File.WriteAllText then writes UTF-16 text with a byte-order mark,
                        // overwriting whatever remains.
                        if (File.Exists(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername + "\\" + ResourceDictionary.Resources.GetResource("RestoresetFileName")))
                        {
                            try
                            {
                                File.Delete(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername + "\\" + ResourceDictionary.Resources.GetResource("RestoresetFileName"));
                            }
                            catch (Exception) { }
                        }
                        File.WriteAllText(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername + "\\" + ResourceDictionary.Resources.GetResource("RestoresetFileName"), sbData.ToString(), Encoding.Unicode);
                        // The search-restore path returns false after writing its file. Only the
                        // ListViewRestoreSet.txt path reaches the return of true.
                        return false;
                    }
                    else
                    {
                        if (!Directory.Exists(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername))
                        {
                            Directory.CreateDirectory(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername);
                        }
                        if (File.Exists(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername + "\\ListViewRestoreSet.txt"))
                        {
                            try
                            {
                                File.Delete(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername + "\\ListViewRestoreSet.txt");
                            }
                            catch (Exception) { }
                        }
                        File.WriteAllText(objGblDef.sAppPath + "\\" + IBCOMMON + "\\" + objGblDef.sUsername + "\\ListViewRestoreSet.txt", sbData.ToString(), Encoding.Unicode);
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                ShowProcessing(false, LocalizationUtility.GetLocalizedMessage("MSG_INI_RESTORE"));
                m_OperComplete.IsRestoreFileWriteComplete = true;
            }
        }

        /// <summary>
        /// Returns true when a folder entry in restoreSearchPaths contains CurrentPath. Only
        /// entries ending in "\\" count as folders, and both paths are compared as full paths,
        /// ignoring case. For example, with "C:\\Data\\" collected, "c:\\data\\a.txt" matches. If
        /// any path cannot be resolved, it returns false, so the row is kept.
        /// </summary>
        private bool IsParentFolderExists(string CurrentPath, List<string> restoreSearchPaths)
        {
            try
            {
                foreach (string loc in restoreSearchPaths)
                {
                    if (loc.EndsWith("\\"))
                    {
                        if (Path.GetFullPath(CurrentPath).StartsWith(Path.GetFullPath(loc), StringComparison.CurrentCultureIgnoreCase))
                            return true;
                    }
                }
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }
        #endregion Restore Set Creation

        #region Quota Handling

        /// <summary>
        /// Refreshes the quota display. For rsync users the quota is read from a file; for others
        /// it is fetched through cont_GetQuota(false).
        /// </summary>
        private void UpdateDBStatus()
        {
            EVSGetQuota objGetQuota = new EVSGetQuota();

            if (Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
            {
                objGetQuota.RSyncQuotaDisplay("QuotaFromFile", string.Empty);
            }
            else
            {
                objGetQuota.cont_GetQuota(false);
            }
        }
        private void CalculateQuota()
        {
            EVSGetQuota objGetQuota = new EVSGetQuota();

            if (Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser)
            {
                objGetQuota.RSyncQuotaDisplay("QuotaFromFile", string.Empty);
            }
            else
            {
                objGetQuota.cont_GetQuota(false);
            }
        }

        /// <summary>
        /// Passes bQuotaFrom straight to cont_GetQuota. Any exception is swallowed, so a failed
        /// fetch leaves the display as it was.
        /// </summary>
        private void CalculateQuota(bool bQuotaFrom)
        {
            try
            {
                EVSGetQuota objGetQuota = new EVSGetQuota();

                objGetQuota.cont_GetQuota(bQuotaFrom);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Clicking the quota progress bar behaves like clicking the quota label. The null
        /// arguments are harmless because that handler does not read them.
        /// </summary>
        private void prgs_Quota_Click(object sender, EventArgs e)
        {
            lbl_Quota_Click(null, null);
        }

        #endregion Quota Handling

        #region Search Function

        /// <summary>
        /// Puts search paging back to the first page with an unknown total. Next is enabled and
        /// Previous disabled, the result cache is emptied, and the page, reference-id and file-type
        /// lists are each seeded with one "0" entry for the first page.
        /// </summary>
        private void ResetSearchPages()
        {
            try
            {
                SearchTotalCount = LocalizationUtility.GetLocalizedMessage("MSG_OF_MANY");
                SearchStartCount = "1";
                SearchEndCount = "0";
                pictSearchNext.Enabled = true;
                pictSearchPrev.Enabled = false;
                listView_Search.Search_Cache.Clear();
                SearchPages = new List<string> { "0" };
                SearchRefIds = new List<string> { "0" };
                SearchFrestypes = new List<string> { "0" };
                Application.DoEvents();
            }
            catch (Exception ex)
            {
                Write_Trace("ResetSearchPages :  " + ex.Message);
            }
        }

        #endregion Search Function

        #region Form Events

        /// <summary>
        /// Each repaint of the restore tab re-runs the restore panel layout, so control positions
        /// follow the current sizes.
        /// </summary>
        private void Restoretabpage_Paint(object sender, PaintEventArgs e)
        {
            RestoreNow_pnl_Resize(sender, null);
        }

        /// <summary>
        /// Draws a thin gray border inside the panel. halfLineWidth is 0 through integer division,
        /// and the size is reduced by 1 because DrawRectangle covers width + 1 pixels. For a 200×50
        /// panel that gives (0, 0, 199, 49), which fills pixels 0 through 199 across and stays
        /// inside the client area.
        /// </summary>
        private void RestoreNow_pnl_Paint(object sender, PaintEventArgs e)
        {
            const int lineWidth = 1;
            const int halfLineWidth = lineWidth / 2;
            using (var pen = new Pen(Color.Gray, 0.5f))
            {
                e.Graphics.DrawRectangle(
                    pen,
                    new Rectangle(
                        halfLineWidth, halfLineWidth,
                        RestoreNow_pnl.ClientSize.Width - lineWidth, RestoreNow_pnl.ClientSize.Height - lineWidth));
            }
        }

        private void RestoreNow_pnl_Resize(object sender, EventArgs e)
        {
            // The panel sits under splitContainer2, overlapping it by 5 px. The Restore Now button
            // is kept 20 px from the panel's right edge at Y = 13.
            RestoreNow_pnl.Location = new Point(splitContainer2.Location.X, splitContainer2.Location.Y + splitContainer2.Height - 5);
            btnRestoreNow_MainUI_Rstfrm.Location = new Point(RestoreNow_pnl.Width - btnRestoreNow_MainUI_Rstfrm.Width - 20, 13);

            // When the measured text does not fit the checkbox width, the checkbox is made 38 px
            // tall for two lines and raised 5 px above the button. Otherwise it is centred from
            // the button's Y: a 17 px high box gets Y = (13 + 17 + 2) / 2 = 16.
            int iWidth = TextRenderer.MeasureText(chkRestoreOrigLoc.Text, chkRestoreOrigLoc.Font).Width;
            int iHeight = TextRenderer.MeasureText(chkRestoreOrigLoc.Text, chkRestoreOrigLoc.Font).Height;

            if (iWidth > chkRestoreOrigLoc.Width || iHeight > chkRestoreOrigLoc.Width)
            {
                chkRestoreOrigLoc.Height = 38;
                chkRestoreOrigLoc.Location = new Point(btnRestoreNow_MainUI_Rstfrm.Location.X - chkRestoreOrigLoc.Width - 20, btnRestoreNow_MainUI_Rstfrm.Location.Y - 5);
            }
            else
            {
                chkRestoreOrigLoc.Location = new Point(btnRestoreNow_MainUI_Rstfrm.Location.X - chkRestoreOrigLoc.Width - 20, (btnRestoreNow_MainUI_Rstfrm.Location.Y + chkRestoreOrigLoc.Height + 2) / 2);
            }

            pic_Processing.Location = new Point(RestoreNow_pnl.Location.X, (btnRestoreNow_MainUI_Rstfrm.Location.Y + pic_Processing.Height + 2) / 2);
            pnl_RestoreDestSelect.Location = new Point(5, 7);
            // The destination-select panel takes the space left of the checkbox, minus a 10 px
            // gap. The search pager is lined up with its top in form coordinates.
            pnl_RestoreDestSelect.Width = chkRestoreOrigLoc.Location.X - 10;
            pnl_OpMessage.Location = new Point(RestoreNow_pnl.Location.X + 5, 10);
            pnl_SearchPage.Top = RestoreNow_pnl.Top + pnl_RestoreDestSelect.Top;
        }

        /// <summary>
        /// While dynamicPanel, which hosts the login, is visible, the quota and user-name panels
        /// are hidden. Otherwise the quota panel is placed left of pnl_Upgrade and brought to the
        /// front. When the upgrade button is hidden, the panel moves right by that button's width
        /// to fill the gap.
        /// </summary>
        private void UserNamePanelResize(object sender, EventArgs e)
        {
            if (dynamicPanel.Visible == true)
            {
                Pnl_Quto.Visible = false;
                UserName_Panel.Visible = false;
            }
            else
            {
                Pnl_Quto.Width = lbl_Quota.Width;
                if (btnUpgrade_Mainfrm.Visible)
                {
                    Pnl_Quto.Location = new Point((pnl_Upgrade.Location.X) - (Pnl_Quto.Width + 20), pnl_Upgrade.Location.Y + 26);
                    lbl_Quota.Location = new Point(0, 0);
                }
                else
                {
                    Pnl_Quto.Location = new Point((pnl_Upgrade.Location.X) - (Pnl_Quto.Width + 15) + btnUpgrade_Mainfrm.Width, pnl_Upgrade.Location.Y + 26);
                }
                Pnl_Quto.BringToFront();
            }
        }

        /// <summary>
        /// Re-checks the SUBACC value in the user's profile each time the quota label resizes. When
        /// it is "true", lblSubAcc shows the quota text in place of lbl_Quota. Either way the
        /// header is laid out again and the alert icon is kept 5 px left of the quota label.
        /// </summary>
        private void lbl_Quota_SizeChanged(object sender, EventArgs e)
        {
            GlobalOperation objGlobal = new GlobalOperation();

            Util objUtil = new Util(objGlobal.sLogPath, objGlobal.sEXEPath);
            String serverUpType = String.Empty;

            objUtil.ReadUserProfile(objGlobal.sLogPath + IBCOMMON + "\\" + objGlobal.sUsername + "\\", IBWINSERVERINI, ELMERAIDRIVE, "SUBACC", ref serverUpType);

            if (serverUpType.Trim().ToLowerInvariant() == "true")
            {
                lbl_Quota.Hide();
                lblSubAcc.Show();
                lblSubAcc.Text = lbl_Quota.Text;
                lblSubAcc.BringToFront();
                lblSubAcc.Text = lbl_Quota.Text;
            }
            else
            {
                lblSubAcc.Text = string.Empty;
                lbl_Quota.Show();
                lblSubAcc.Hide();
            }

            UserNamePanelResize(sender, e);
            pic_QuotaAlert.Left = lbl_Quota.Left - pic_QuotaAlert.Width - 5;
            pic_QuotaAlert.Top = lbl_Quota.Top + 1;
        }

        /// <summary>
        /// Keeps lbl_Maximize covering the area to the left of pnl_TopRight, which takes part in
        /// maximising the window.
        /// </summary>
        private void lbl_UserName_SizeChanged(object sender, EventArgs e)
        {
            lbl_Maximize.Width = pnl_TopRight.Left - 5;
            lbl_Maximize.Height = pnl_TopRight.Bottom - 3;
        }

        #endregion Form Events

        #region Refresh TreeView
        /// <summary>
        /// Rereads the selected node of a local tree after dropping its cached children. Calls from
        /// other threads are marshalled to the UI thread through the form. The cursor is reset in
        /// finally, and errors there are swallowed.
        /// </summary>
        public void LocalRefreshtree(TreeViewAdv treeView)
        {
            try
            {
                if (treeView.InvokeRequired)
                {
                    this.Invoke(new MethodInvoker(() => { LocalRefreshtree(treeView); }));
                    return;
                }

                // The exclude list is refreshed even when the method then returns early for a
                // missing or top-level selection.
                RefreshExcludeList();

                TreeViewAdv TV = treeView;
                if (TV == null || TV.SelectedNode == null || TV.SelectedNode.Parent == null) { return; }
                treeView.Cursor = Cursors.WaitCursor;

                if ((TV.SelectedNode.Parent == null || TV.SelectedNode.ToString() == "My Local"))
                {
                    TV.SelectedNode.Collapse();
                }

                string strPath = TV.SelectedNode.ToString();
                List<string> lstKeys = new List<string>();

                // "My Local" clears the entire cache. Any other node clears only keys under its
                // path.
                if (strPath == "My Local")
                {
                    m_FBLocalModel._cache.Clear();
                }
                else
                {
                    // A one-letter node is a drive letter, so "D" becomes the prefix "D:\\". Other
                    // folder nodes get a trailing backslash so a sibling such as "D:\\Data2" is
                    // not removed along with "D:\\Data".
                    if (strPath.Length == 1)
                    { strPath += ":\\"; }
                    else if (!TV.SelectedNode.IsLeaf)
                    { strPath += "\\"; }

                    // Matching keys are collected first and removed afterwards, because removing
                    // from the dictionary while enumerating its keys would throw.
                    foreach (string strKey in m_FBLocalModel._cache.Keys)
                    {
                        if (strKey.StartsWith(strPath))
                        { lstKeys.Add(strKey); }
                    }

                    foreach (string strRemoveKey in lstKeys)
                    {
                        m_FBLocalModel._cache.Remove(strRemoveKey);
                    }

                    if (m_FBLocalModel._cache.ContainsKey(TV.SelectedNode.ToString()))
                    {
                        m_FBLocalModel._cache.Remove(TV.SelectedNode.ToString());
                    }
                }


                // ReadChilds(..., true) reloads the node's children from the now-emptied cache.
                // The collapse and expand that follow redraw them, and for "My Local" LoadRefPath
                // runs after it expands.
                TV.ReadChilds(TV.SelectedNode, true);

                TV.Refresh();
                if (TV.SelectedNode.ToString() == "My Local")
                {
                    TV.SelectedNode.Expand();
                    LoadRefPath();
                }
                TV.SelectedNode.Collapse();
                TV.SelectedNode.Expand();
            }
            catch (Exception ex)
            {
                Write_Trace("LocalRefreshtree :  " + ex.Message);
            }
            finally
            {
                try
                {
                    treeView.Cursor = Cursors.Arrow;
                }
                catch { }
            }
        }

        /// <summary>
        /// Refreshes the selected node of a tree, or the first root child when nothing is selected.
        /// Calls from other threads are re-invoked on the tree's own thread.
        /// </summary>
        public void RefreshTree(TreeViewAdv treeView)
        {
            try
            {
                treeView.SortedColumn = null;

                if (treeView.InvokeRequired)
                {
                    treeView.Invoke(new valueDelegate(() => { RefreshTree(treeView); }));
                    return;
                }

                // bRefreshCompleted guards against overlap: a call made while another refresh runs
                // is dropped. Every later exit, including the catch, sets it back to true so
                // refreshes are not blocked for good.
                if (!bRefreshCompleted)
                    return;

                bRefreshCompleted = false;

                // This return happens after bRefreshCompleted was cleared, so the flag is set back
                // to true before returning.
                if (Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser && bRestoreIsRunning && treeView == _treeView_Remote)
                {
                    // For rsync users, the remote tree cannot be refreshed while a restore runs.
                    // The user is told, and the guard is released first.
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RSTUNDERWAY"), "", MessageBoxFormButtons.OK); bRefreshCompleted = true; return;
                }

                // Same as above: the flag is set back before returning here.
                if (!m_OperComplete.IsAuthlistComplete)
                {
                    bRefreshCompleted = true;
                    return;
                }

                TreeViewAdv TV = treeView;

                // With no selection, the first root child is used, which assumes the tree has at
                // least one root child.
                if (treeView.SelectedNode == null)
                {
                    treeView.SelectedNode = treeView.Root.Children[0];
                }

                BaseItem bItem = (BaseItem)TV.SelectedNode.Tag;

                if (bItem != null)
                {
                    treeView.Cursor = Cursors.WaitCursor;
                    m_OperComplete.IsAuthlistComplete = false;
                    if (TV.SelectedNode != null)
                    {
                        // The top-level account, device and trash nodes lose their check state on
                        // refresh, so a reread does not keep a selection over the whole root.
                        if (TV.SelectedNode.ToString() == "My Account" || TV.SelectedNode.ToString() == "My Device" || TV.SelectedNode.ToString() == "My Trash")
                        {
                            bItem.IsChecked = CheckState.Unchecked;
                        }
                        TV.SelectedNode.Collapse();

                    }

                    // The children are reread with IsAuthlistComplete held false. Collapsing and
                    // expanding afterwards, only when the node can expand, redraws the new
                    // children.
                    TV.ReadChilds(TV.SelectedNode, true);

                    m_OperComplete.IsAuthlistComplete = false;
                    if (TV.SelectedNode != null)
                    {
                        if (TV.SelectedNode.CanExpand)
                        {
                            TV.SelectedNode.Collapse();
                            TV.SelectedNode.Expand();
                        }
                    }
                    
                    treeView.Cursor = Cursors.Arrow;

                }

                // Both flags are released on success. The catch block does the same after
                // restoring the cursor, so one failed refresh does not block later ones.
                m_OperComplete.IsAuthlistComplete = true;
                bRefreshCompleted = true;
            }
            catch (Exception ex)
            {
                Write_Trace("mnu_RefreshFolder_Click :  " + ex.Message);
                treeView.Cursor = Cursors.Arrow;
                m_OperComplete.IsAuthlistComplete = true;
                bRefreshCompleted = true;
            }
        }

        /// <summary>
        /// Like RefreshTree, but it always reselects the first root child before rereading, so the
        /// tree falls back to its top. The same early returns set bRefreshCompleted back to true.
        /// </summary>
        public void CollapseTree_ReadChilds(TreeViewAdv treeView)
        {
            // SortedColumn is cleared before the thread check, so it happens on whichever thread
            // made the call.
            try
            {
                treeView.SortedColumn = null;

                if (treeView.InvokeRequired)
                {
                    treeView.Invoke(new valueDelegate(() => { CollapseTree_ReadChilds(treeView); }));
                    return;
                }

                // Unlike RefreshTree, the dropped call is written to the trace with the flag's
                // value.
                if (!bRefreshCompleted)
                {
                    Write_Trace("[CollapseTree_ReadChilds]Returning and bRefreshCompleted is :" + bRefreshCompleted);
                    return;
                }

                bRefreshCompleted = false;

                if (Utility.UserDetails.GetUserDetailsObj().bIsRsyncUser && bRestoreIsRunning && treeView == _treeView_Remote)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_RSTUNDERWAY"), "", MessageBoxFormButtons.OK); bRefreshCompleted = true; return;
                }

                if (!m_OperComplete.IsAuthlistComplete)
                {
                    Write_Trace("[CollapseTree_ReadChilds]Returning and IsAuthlistComplete is :" + m_OperComplete.IsAuthlistComplete);
                    bRefreshCompleted = true;
                    return;
                }

                TreeViewAdv TV = treeView;
                // Unlike RefreshTree, the selection is always replaced by the first root child,
                // whatever was selected before.
                treeView.SelectedNode = treeView.Root.Children[0];

                BaseItem bItem = (BaseItem)TV.SelectedNode.Tag;

                if (bItem != null)
                {
                    treeView.Cursor = Cursors.WaitCursor;
                    if (TV.SelectedNode != null)
                    {
                        if (TV.SelectedNode.ToString() == "My Account" || TV.SelectedNode.ToString() == "My Device" || TV.SelectedNode.ToString() == "My Trash")
                        {
                            bItem.IsChecked = CheckState.Unchecked;
                        }
                        TV.SelectedNode.Collapse();
                    }

                    TV.ReadChilds(TV.SelectedNode, true);

                    m_OperComplete.IsAuthlistComplete = false;
                    if (TV.SelectedNode != null)
                    {

                        if (TV.SelectedNode.CanExpand)
                        {
                            TV.SelectedNode.Collapse();
                            TV.SelectedNode.Expand();
                        }

                    }
                    
                    
                    treeView.Cursor = Cursors.Arrow;

                }

                m_OperComplete.IsAuthlistComplete = true;
                bRefreshCompleted = true;
            }
            catch (Exception ex)
            {
                Write_Trace("mnu_RefreshFolder_Click :  " + ex.Message);
                treeView.Cursor = Cursors.Arrow;
                m_OperComplete.IsAuthlistComplete = true;
                bRefreshCompleted = true;
            }
        }

        #endregion Refresh TreeView

        #region Not in Use

        /// <summary>
        /// The handler is empty and e.Cancel is left unchanged, so the local context menu opens
        /// normally.
        /// </summary>
        private void Menu_Local_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {

        }

        #endregion Not in Use
    }
}
