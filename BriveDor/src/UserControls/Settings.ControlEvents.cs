/*
 * Event handlers of the Settings user control that keep its on-screen options and the pending
 * setting values in step. Most check box, up-down and combo handlers turn a control's state into a
 * string, usually "1" or "0", and pass it with a setting key to AddToBriveDorIniDict or
 * AddToBriveDorServerIniDict; some first enable, disable or clamp dependent controls. Two
 * exclusion list views, full path and partial path, mark file rows with image index 0 and folder
 * rows with image index 1. Context menu, key, mouse and header-click handlers add, edit, prune and
 * regroup those rows. Help icons fill toolTip1 with localized text, and the Verify Selection Now
 * button raises VerifySelectionNowClicked for the host to handle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using GarviNix.Utility;
using Client.Forms;
using Client.Utility;
using GarviNix;
using Microsoft.Win32;
using UserControls.Utility;
using Newtonsoft.Json;
using GarviNix.Core;

namespace UserControls
{
    /// <summary>
    /// Contains options which let the user to customize functions of the application
    /// </summary>
    public partial class Settings : UserControl
    {
        /// <summary>
        /// Reparents the given strip panel into pnl_BlueStripSettings and docks it to fill that
        /// host, so the strip is drawn inside the settings page; once DockStyle.Fill is set, the
        /// host's layout decides the final bounds rather than the copied size and location.
        /// </summary>
        internal void AddBlueStrip(BufferedPanel pnl_BlueStrip)
        {
            pnl_BlueStrip.Parent = pnl_BlueStripSettings;
            pnl_BlueStrip.Size = pnl_BlueStripSettings.Size;
            pnl_BlueStrip.Dock = DockStyle.Fill;
            pnl_BlueStrip.Location = pnl_BlueStripSettings.Location;
        }
        #region private void mnuExclInserPartPath_Click(object sender, EventArgs e)
        /// <summary>
        /// When user selects an file to exclude on partial pathe listview context
        /// menu, add a sample item on the partial path ListView to edit by the user
        /// and set focus to the newly added item to allow user to view and edit it
        /// </summary>
        private void mnuExclInserPartPathFile_Click(object sender, EventArgs e)
        {
            try
            {
                // Image index 0 marks the new row as a file; the folder handler below uses 1, and
                // the column-click regrouping reads these indexes back to tell files from folders.
                lvwExclPartPath.Items.Add(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NEW_ITEM"), 0);
                // The row just added is always the last one, so Count - 1 addresses it; it starts
                // checked and its label opens for editing so the user types the real path over the
                // localized placeholder text.
                lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Checked = true;
                lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].BeginEdit();
            }
            catch (Exception ee)
            {
                objUtil.Write_Trace("Error in mnuExclInserPartPathFile_Click: " + ee.Message);
            }
        }
        #endregion
        #region private void mnuExclInserPartPathDir_Click(object sender, EventArgs e)
        /// <summary>
        /// When user selects an folder to exclude on partial pathe listview context
        /// menu, add a sample item on the partial path ListView to edit by the user
        /// and set focus to the newly added item to allow user to view and edit it
        /// </summary>
        private void mnuExclInsertPartPathDir_Click(object sender, EventArgs e)
        {
            try
            {
                // Same steps as the file handler, but image index 1 marks the new row as a folder
                // entry.
                lvwExclPartPath.Items.Add(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_NEW_ITEM"), 1);
                lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Checked = true;
                lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].BeginEdit();
            }
            catch (Exception ee)
            {
                objUtil.Write_Trace("Error in mnuExclInsertPartPathDir_Click: " + ee.Message);
            }
        }
        #endregion

        #region private void lvwExclFullPath_ColumnClick(Object sender, ColumnClickEventArgs e)
        /// <summary>
        /// Sort the items added to Full Path Exclude List View when clicked on the header of
        /// the said list view
        /// </summary>
        private void lvwExclFullPath_ColumnClick(Object sender, ColumnClickEventArgs e)
        {
            // Regroups rather than sorts: each row is copied out with its text, checked state and
            // file/folder kind, the list is cleared, then folders are added back first and files
            // after, each group keeping its original order. Example: [a.txt (file), Docs (folder),
            // b.txt (file)] comes back as [Docs, a.txt, b.txt] with each check mark kept.
            List<ExclItems> list = new List<ExclItems>();
            try
            {
                ExclItems item = default(ExclItems);
                foreach (ListViewItem lvi in lvwExclFullPath.Items)
                {
                    item.strItemName = lvi.Text;
                    item.bIsChecked = lvi.Checked;
                    if (lvi.ImageIndex == 0)
                        item.bIsFile = true;
                    else if (lvi.ImageIndex == 1)
                        item.bIsFile = false;
                    list.Add(item);
                }
                // The rows are rebuilt from the snapshot, so the old rows must go first; without
                // this every entry would appear twice.
                lvwExclFullPath.Items.Clear();

                // Reassigning the image list makes indexes 0 and 1 resolve to the file and folder
                // icons for the rebuilt rows.
                lvwExclFullPath.SmallImageList = imageListFilesDir;
                foreach (ExclItems sortedItem in list)
                {
                    if (!sortedItem.bIsFile)
                    {
                        lvwExclFullPath.Items.Add(sortedItem.strItemName, 1);

                        lvwExclFullPath.Items[lvwExclFullPath.Items.Count - 1].Checked = sortedItem.bIsChecked;
                    }
                }
                foreach (ExclItems sortedItem in list)
                {
                    if (sortedItem.bIsFile)
                    {
                        lvwExclFullPath.Items.Add(sortedItem.strItemName, 0);

                        lvwExclFullPath.Items[lvwExclFullPath.Items.Count - 1].Checked = sortedItem.bIsChecked;
                    }
                }

                list.Clear();
                list = null;
            }
            catch (Exception ee)
            {
                list.Clear();
                list = null;
                objUtil.Write_Trace("Error in Settings.lvwExclFullPath_ColumnClick: " + ee.Message);
            }            
        }
        #endregion
        #region private void lvwExclPartPath_ColumnClick(Object sender, ColumnClickEventArgs e)
        /// <summary>
        /// Sort the items added to Partial Path Exclude List View when clicked on the header of
        /// the said list view
        /// </summary>
        private void lvwExclPartPath_ColumnClick(Object sender, ColumnClickEventArgs e)
        {
            // Partial-path counterpart of the full-path handler above, with the same regrouping:
            // folders (image 1) first, then files (image 0), original order kept inside each
            // group.
            List<ExclItems> list = new List<ExclItems>();
            try
            {
                ExclItems item = default(ExclItems);
                foreach (ListViewItem lvi in lvwExclPartPath.Items)
                {
                    item.strItemName = lvi.Text;
                    item.bIsChecked = lvi.Checked;
                    if (lvi.ImageIndex == 0)
                        item.bIsFile = true;
                    else if (lvi.ImageIndex == 1)
                        item.bIsFile = false;
                    list.Add(item);
                }
                lvwExclPartPath.Items.Clear();

                lvwExclPartPath.SmallImageList = imageListFilesDir;
                foreach (ExclItems sortedItem in list)
                {
                    if (!sortedItem.bIsFile)
                    {
                        lvwExclPartPath.Items.Add(sortedItem.strItemName, 1);

                        lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Checked = sortedItem.bIsChecked;
                    }
                }
                foreach (ExclItems sortedItem in list)
                {
                    if (sortedItem.bIsFile)
                    {
                        lvwExclPartPath.Items.Add(sortedItem.strItemName, 0);
                        
                        lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Checked = sortedItem.bIsChecked;
                    }
                }

                list.Clear();
                list = null;
            }
            catch (Exception ee)
            {
                list.Clear();
                list = null;
                objUtil.Write_Trace("Error in Settings.lvwExclPartPath_ColumnClick: " + ee.Message);
            }
        }
        #endregion

        #region private void lvwExclFullPath_KeyUp(object sender, KeyEventArgs e)
        /// <summary>
        /// Respond to Delete and F2 (rename) keys and delete or show a context pop up menu
        /// </summary>
        private void lvwExclFullPath_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    foreach (ListViewItem lvi in lvwExclFullPath.SelectedItems)
                    {
                        // Only rows at index nDefaultCount or higher can be deleted, so the first
                        // nDefaultCount rows stay in the list. Example: with nDefaultCount 3,
                        // selecting rows 1 and 4 and pressing Delete removes only row 4.
                        if (lvi.Index > nDefaultCount - 1)
                            lvi.Remove();
                    }
                }
                else if (e.KeyCode == Keys.F2)
                    mnu_lvwExclFullPath.Show(0,0);
            }
            catch (Exception ee)
            {
                objUtil.Write_Trace("Error in Settings.lvwExclFullPath_KeyUp: " + ee.Message);
            }
        }
        #endregion

        #region private void lvwExclPartPath_MouseUp(object sender, MouseEventArgs e)
        /// <summary>
        /// Enable menu Item if there are items available in the ListView else Disable it
        /// </summary>
        private void lvwExclPartPath_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                // With rows present the delete menu item is enabled, and the newest (last) row is
                // compared with every earlier row; if an earlier row has the same text and the
                // same image index, meaning the same path and kind, the last row is removed.
                // Example: [C:\Temp (folder), C:\Temp (folder)] drops the second row, while a file
                // and a folder with the same text both stay.
                if (lvwExclPartPath.Items.Count > 0)
                {
                    mnuExclDeletePartPath.Enabled = true;
                    for (int index = 0; index < (lvwExclPartPath.Items.Count - 1); index++)
                    {
                        if ((lvwExclPartPath.Items[index].Text == lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Text) && (lvwExclPartPath.Items[index].ImageIndex == lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].ImageIndex))
                        {
                            lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Remove();
                        }
                    }
                    // A last row that is blank after trimming, such as an emptied placeholder, is
                    // also removed.
                    if (lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Text.Trim() == "")
                        lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Remove();
                }
                else
                    mnuExclDeletePartPath.Enabled = false;
            }
            catch (Exception ee)
            {
                objUtil.Write_Trace("Error in Settings.lvwExclPartPath_MouseUp: " + ee.Message);
            }
        }
        #endregion

        #region private void lvwExclPartPath_KeyUp(object sender, KeyEventArgs e)
        /// <summary>
        /// Respond to Delete and F2 (rename) keys and delete or show a context pop up menu
        /// </summary>
        private void lvwExclPartPath_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Delete)
                {
                    // Unlike the full-path list, this list has no protected leading rows, so every
                    // selected row is removed on Delete.
                    foreach (ListViewItem lvi in lvwExclPartPath.SelectedItems)
                        lvi.Remove();
                }
                else if (e.KeyCode == Keys.F2)
                {
                    // F2 with nothing selected opens the insert menu; with exactly one row
                    // selected it starts editing that row's label; with several selected it does
                    // nothing.
                    if (lvwExclPartPath.SelectedItems.Count == 0)
                        mnu_lvwExclPartPath.Show(0, 0);
                    else if (lvwExclPartPath.SelectedItems.Count == 1)
                        lvwExclPartPath.SelectedItems[0].BeginEdit();
                }
                // After any key, a blank last row is removed; the Count check keeps an empty list
                // from being indexed at -1.
                if (lvwExclPartPath.Items.Count > 0 && lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Text.Trim() == "")
                    lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Remove();

                // On Return the last row is dropped when an earlier row has the same text and
                // image index, the same duplicate rule as the mouse-up handler.
                if (e.KeyCode == Keys.Return)
                {
                    for (int index = 0; index < (lvwExclPartPath.Items.Count - 1); index++)
                    {
                        if ((lvwExclPartPath.Items[index].Text == lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Text) && (lvwExclPartPath.Items[index].ImageIndex == lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].ImageIndex))
                        {
                            lvwExclPartPath.Items[lvwExclPartPath.Items.Count - 1].Remove();
                        }
                    }
                }
            }
            catch (Exception ee)
            {
                objUtil.Write_Trace("Error in Settings.lvwExclPartPath_KeyUp: " + ee.Message);
            }
        }
        #endregion

        #region private void flowLayoutPanel1_MouseEnter(object sender, EventArgs e)
        /// <summary>
        /// Take Focus upon Mouse Entry to the Settings Panel
        /// </summary>
        private void flowLayoutPanel1_MouseEnter(object sender, EventArgs e)
        {
            // Entering the settings area with the pointer moves focus to fpnl_OuterPanel without
            // needing a click.
            fpnl_OuterPanel.Focus();
        }
        #endregion

        /// <summary>
        /// Clicking the settings area also gives fpnl_OuterPanel focus.
        /// </summary>
        private void flowLayoutPanel1_Click(object sender, EventArgs e)
        {
            fpnl_OuterPanel.Focus();
        }

        /// <summary>
        /// When the settings area itself receives focus, focus is passed on to fpnl_OuterPanel.
        /// </summary>
        private void flowLayoutPanel1_Enter(object sender, EventArgs e)
        {
            fpnl_OuterPanel.Focus();
        }

        private void flowLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Draws a 2-pixel border in a fixed gray-blue around panelParent's location and size
        /// through a Graphics created on the Settings control itself; the pen and graphics are
        /// disposed after drawing, and any drawing error is ignored.
        /// </summary>
        private void panelParent_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                Graphics g = this.CreateGraphics();
                Pen p = new Pen(Color.FromArgb(143, 172, 187), 2.0f);
                
                g.DrawRectangle(p, new Rectangle(panelParent.Location.X, panelParent.Location.Y, panelParent.Width, panelParent.Height));
                p.Dispose();
                g.Dispose();
            }
            catch
            {
            }
        }

        #region private void chkCDP_CheckedChanged(object sender, EventArgs e)
        /// <summary>
        /// Enables or Disables Combo Box to change Frequency of Continuous Data Protection
        /// </summary>
        private void chkCDP_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Checking CDP stores the flag and the English value of the current frequency;
                // unchecking stores only the flag, so the last stored frequency is kept.
                if (chkCDP.Checked)
                {
                    AddToBriveDorIniDict("CDPCHECKED", "1");
                    cmbCDPFreq.Enabled = true;
                    lblCDPFreq.Enabled = true;
                    pnlKnowMore.Visible = true;
                    // The know-more panel is placed at a fixed offset of 30 pixels right and 102
                    // pixels down from pnlCDP's top-left corner, computed only at the moment CDP
                    // is checked.
                    pnlKnowMore.Location = new Point(pnlCDP.Left + 30, pnlCDP.Top + 102);
                    // The displayed frequency is matched case-insensitively against the dictionary
                    // keys using the trimmed combo text, and the matching entry's value is what
                    // gets stored.
                    AddToBriveDorIniDict("CDPFREQ", dictCDPFrequencyItems.FirstOrDefault(item => string.Compare(item.Key, cmbCDPFreq.Text.Trim(), true) == 0).Value);
                }
                else
                {
                    AddToBriveDorIniDict("CDPCHECKED", "0");
                    cmbCDPFreq.Enabled = false;
                    lblCDPFreq.Enabled = false;
                    pnlKnowMore.Visible = false;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region private void chkMultiProfile_CheckedChanged(object sender, EventArgs e)
        /// <summary>
        /// Enable/Disable single profile for different PC in configuration of user license
        /// </summary>
        private void chkMultiProfile_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // SingleProfile lists the single profiles' names joined by "<<", as the loader reads it.
                string strProfiles = string.Empty;
                // The current profile name is cleaned with StripSpecialChars before comparison, so
                // the stored list always holds the cleaned form.
                string strCurProfile = Util.StripSpecialChars(Util.GetCurrentProfilename());
                // The existing list is read from the SingleProfile entry of the settings file in
                // the IBCOMMON folder under the application path.
                objUtil.ReadUserProfile(GlobalOp.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SingleProfile", ref strProfiles);
                List<string> lstProfiles = new List<string>(strProfiles.Split(new[] { "<<" }, StringSplitOptions.RemoveEmptyEntries));
                // Removing the current profile case-insensitively before re-adding it keeps it in
                // the list at most once. Example: stored "Home<<Work", current profile "work", box
                // checked gives "Home<<work"; unchecked gives "Home".
                lstProfiles.RemoveAll(k => k.ToLowerInvariant() == strCurProfile.ToLowerInvariant());
                if (chkMultiProfile.Checked)
                    lstProfiles.Add(strCurProfile);
                // If no profiles remain, an empty string is stored.
                AddToBriveDorIniDict("SingleProfile", string.Join("<<", lstProfiles));
            }
            catch
            {
            }
        }
        #endregion

        #region private void chkAutoUpdate_CheckedChanged(object sender, EventArgs e)
        /// <summary>
        /// Enable/Disable Auto Update
        /// </summary>
        private void chkEnableAutoUpdate_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Both branches clear AutoUpdateDate, so turning auto update on or off always
                // resets that date along with the status flag.
                if (chkEnableAutoUpdate.Checked)
                {
                    AddToBriveDorIniDict("AutoUpdateStatus", "1");
                    AddToBriveDorIniDict("AutoUpdateDate", string.Empty);
                }
                else
                {
                    AddToBriveDorIniDict("AutoUpdateStatus", "0");
                    AddToBriveDorIniDict("AutoUpdateDate", string.Empty);
                }
            }
            catch
            {
            }
        }
        #endregion

        #region private void chkRestoreDest_CheckedChanged(object sender, EventArgs e)
        /// <summary>
        /// Checks Restore Location
        /// </summary>
        private void chkRestoreDest_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkRestoreDest.Checked)
                {
                    // RESTORELOC follows the check box as "1" or "0".
                    AddToBriveDorIniDict("RESTORELOC", "1");
                }
                else
                {
                    AddToBriveDorIniDict("RESTORELOC", "0");
                }
            }
            catch
            {
            }
        }
        #endregion

        #region private void chkIgnoreErrors_CheckedChanged(object sender, EventArgs e)
        /// <summary>
        /// Checks Ignore Protection Errors to let the appplication continue to
        /// backup when application is unable to find some specified files
        /// </summary>
        private void chkIgnoreErrors_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkIgnoreErrors.Checked)
                {
                    // IGNOREPROTECTIONERRORS follows the check box as "1" or "0".
                    AddToBriveDorIniDict("IGNOREPROTECTIONERRORS", "1");
                }
                else
                {
                    AddToBriveDorIniDict("IGNOREPROTECTIONERRORS", "0");
                }
            }
            catch
            {
            }
        }
        #endregion

        #region private void chkMultiEngine_CheckedChanged(object sender, EventArgs e)
        private void chkMultiEngine_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // MULTIENGINE follows the check box as "1" or "0", the same flag pattern as the
                // other check boxes here.
                if (chkMultiEngine.Checked)
                {
                    AddToBriveDorIniDict("MULTIENGINE", "1");
                }
                else
                {
                    AddToBriveDorIniDict("MULTIENGINE", "0");
                }
            }
            catch
            {
            }
        }
        #endregion

        #region private void chkSleepMode_CheckedChanged(object sender, EventArgs e)
        /// <summary>
        /// Checks Sleep Mode of computer
        /// </summary>
        private void chkSleepMode_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Sleep mode drives checkBoxdntslp: checking it forces that box checked and locks
                // it, and unchecking clears it and hands it back to the user, so the two are never
                // set separately while sleep mode is on.
                if (chkSleepMode.Checked)
                {
                    AddToBriveDorIniDict("SLEEPMODE", "1");
                    checkBoxdntslp.CheckState = CheckState.Checked;
                    checkBoxdntslp.Enabled = false;
                }
                else
                {
                    AddToBriveDorIniDict("SLEEPMODE", "0");
                    checkBoxdntslp.CheckState = CheckState.Unchecked;
                    checkBoxdntslp.Enabled = true;
                }
            }
            catch
            {
            }
        }
        #endregion

        #region private void chkshutdown_CheckedChanged(object sender, EventArgs e)
        /// <summary>
        /// Checks Shutdown Mode of computer
        /// </summary>
        private void chkshutdown_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (chkshutdown.Checked)
                {
                    // SHUTDOWN follows the check box as "1" or "0".
                    AddToBriveDorIniDict("SHUTDOWN", "1");
                }
                else
                {
                    AddToBriveDorIniDict("SHUTDOWN", "0");
                }
            }
            catch
            {
            }
        }
        #endregion

        private void txtMPCName_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Only letters, digits, control keys such as Backspace, and the characters '_' and '-'
            // are let through; any other key is marked Handled so it never reaches the text box.
            // Example: "PC-01_a" can be typed, but a space or a dot is dropped.
            var allowedChars = "_-";
            if (allowedChars.IndexOf(e.KeyChar) == -1)
            {
                // Invalid Character
                e.Handled = !(Char.IsLetterOrDigit(e.KeyChar) || Char.IsControl(e.KeyChar));
            }
        }

        private void txtMPCName_KeyUp(object sender, KeyEventArgs e)
        {
            // If the box is left empty or only spaces after a key release, it is refilled with the
            // upper-cased machine name, so it is never left blank.
            if (txtMPCName.Text.Trim().ToUpper() == "")
                txtMPCName.Text = Environment.MachineName.ToUpper();
        }

        private void chkEncryption_Click(object sender, EventArgs e)
        {
            try
            {
                // Each click replaces the shared GlobalOp field with a new GlobalOperation
                // instance.
                GlobalOp = new Client.Utility.GlobalOperation();
                Util utility = new Util(GlobalOp.sLogPath, GlobalOp.sEXEPath);
                // When checked, the key boxes are enabled and focused only if no key has been
                // typed yet; an entered key is left as is. When unchecked, the boxes are disabled
                // only if a key exists. ENCON is written to the server dictionary in both cases.
                if (chkEncryption.Checked)
                {
                    if (txtEncKey.Text.Trim() == "")
                    {
                        txtEncKey.Enabled = true;
                        txtChfEncKey.Enabled = true;
                        txtEncKey.Focus();
                    }
                    AddToBriveDorServerIniDict("ENCON", "1");
                }
                else
                {
                    if (!string.IsNullOrEmpty(txtEncKey.Text.Trim()))
                    {
                        txtEncKey.Enabled = false;
                        txtChfEncKey.Enabled = false;
                    }
                    AddToBriveDorServerIniDict("ENCON", "0");
                }
            }
            catch (Exception)
            {
            }
        }

        private void cstBtnEncryption_Click(object sender, EventArgs e)
        {
            // Toggles the encryption contents: collapsed, the panel ends 35 pixels below the
            // button; expanded, 40 pixels below the contents. The button is then put back at (25,
            // 5) either way.
            if (pnlEncryptionContents.Visible)
            {
                pnlEncryptionContents.Hide();
                pnlEncryption.Height = cstBtnEncryption.Bottom + 35;
            }
            else
            {
                pnlEncryptionContents.Show();
                pnlEncryption.Height = pnlEncryptionContents.Bottom + 40;
            }
            cstBtnEncryption.Location = new Point(25, 5);
        }

        private void cmbMirrRel_SelectedIndexChanged(object sender, EventArgs e)
        {

        }

        #region private void UpDnFailPerc_LostFocus(object sender, EventArgs e)
        private void UpDnFailPerc_Leave(object sender, EventArgs e)
        {
            // The up-down's inner TextBox is found among its child controls because the typed text
            // can be non-numeric; when it does not parse as an integer, the control and its text
            // are reset and FailPercentValue is stored as "5".
            int tempVal = 0;
            foreach (Control cTrlMyDocksPerUp in UpDnFailPerc.Controls)
            {
                if (cTrlMyDocksPerUp is TextBox)
                {
                    if (int.TryParse(((TextBox)cTrlMyDocksPerUp).Text, out tempVal) == false)
                    {
                        UpDnFailPerc.Value = 2;
                        ((TextBox)cTrlMyDocksPerUp).Text = "5";

                        AddToBriveDorServerIniDict("FailPercentValue", "5");
                    }
                }
            }
        }
        #endregion

        #region private void UpDnNotify_Leave(object sender, EventArgs e)
        /// <summary>
        /// Notify Days Should be an Integer
        /// </summary>
        private void UpDnNotify_Leave(object sender, EventArgs e)
        {
            // Same check for the notify-days up-down: text such as "abc" resets both the value and
            // the text to 2 and stores NoofDays as "2"; an integer entry leaves everything
            // unchanged.
            int tempVal = 0;
            foreach (Control cTrlMyDocksPerUp in UpDnNotify.Controls)
            {
                if (cTrlMyDocksPerUp is TextBox)
                {
                    if (int.TryParse(((TextBox)cTrlMyDocksPerUp).Text, out tempVal) == false)
                    {
                        UpDnNotify.Value = 2;
                        ((TextBox)cTrlMyDocksPerUp).Text = "2";

                        AddToBriveDorServerIniDict("NoofDays", "2");
                    }
                }
            }
        }
        #endregion

        #region private string GetBackupLocation()
        /// <summary>
        /// This function to bring up the browse dialog box with modifications.
        /// </summary>
        private string GetBackupLocation()
        {
            // Returns the folder chosen in the browse window only when the dialog ends with
            // DialogResult.Yes; cancelling, any other result or an exception yields an empty
            // string.
            string bkploc = string.Empty;

            try
            {
                // A new browser is created for each call and kept in m_RemoteBrowser; the "backup"
                // window type is set before the dialog is shown.
                m_RemoteBrowser = new LocalBrowse("RemoteBrowser", "*.*");

                GlobalOperation GlobalOp = new GlobalOperation();
                new Util(GlobalOp.sAppPath, GlobalOp.sEXEPath);


                m_RemoteBrowser.SetWindowType("backup");
                System.Windows.Forms.DialogResult res = m_RemoteBrowser.ShowDialog();
                if (res == System.Windows.Forms.DialogResult.Yes)
                {
                    bkploc = m_RemoteBrowser.BackupPath;
                }
            }
            catch (Exception)
            {
            }

            return bkploc;
        }
        #endregion

        #region private void btnBackupLocation_Click(object sender, EventArgs e)
        private void btnBackupLocation_Click(object sender, EventArgs e)
        {
            string str = GetBackupLocation();
            // An empty result from the browser leaves the current text untouched.
            if (!string.IsNullOrEmpty(str))
            {
                txtMPCName.Text = str;
            }
        }
        #endregion

        private void txtMPCName_MouseHover(object sender, EventArgs e)
        {
            // The tooltip shows the box's full current text, so a value that does not fit in the
            // box can still be read on hover.
            toolTip1.SetToolTip(txtMPCName, txtMPCName.Text);
        }
        private void pictMirrorRelative_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictMirrorRelative, TextMessages.ToolTipMessage("Preferences.pictMirrorRelative"));
        }

        private void ComboVerifySelection_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The up-down is clamped to the range of the newly chosen unit before the stored
                // value is built.
                VaildateUpDnVal();
                // Only the first unit shows the "at" label and the time picker; the other units
                // hide both.
                if (ComboVerifySelection.SelectedIndex == 0)
                {
                    lblAt.Visible = DTPickerVerifySelection.Visible = true;
                }
                else
                {
                    lblAt.Visible = DTPickerVerifySelection.Visible = false;
                }

                AddToBriveDorServerIniDict("VerifySelectionDuration", PrepareVerifySelectionValue());
            }
            catch
            {
            }
        }

        private void UpDownVerifySelection_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Clamping first keeps a typed or spun value inside the current unit's range
                // before it is stored.
                VaildateUpDnVal();
                AddToBriveDorServerIniDict("VerifySelectionDuration", PrepareVerifySelectionValue());
            }
            catch
            {
            }
        }

        private void DTPickerVerifySelection_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Changing the time rebuilds and stores the whole verify-selection value.
                AddToBriveDorServerIniDict("VerifySelectionDuration", PrepareVerifySelectionValue());
            }
            catch
            {

            }
        }

        private void VaildateUpDnVal()
        {
            // For the first unit the value is kept between 1 and 30. Example: 45 becomes 30 and 0
            // becomes 1.
            if (ComboVerifySelection.SelectedIndex == 0)
            {
                if (UpDownVerifySelection.Value > 30)
                {
                    UpDownVerifySelection.Value = 30;
                }
                if (UpDownVerifySelection.Value < 1)
                {
                    UpDownVerifySelection.Value = 1;
                }
            }
            else if (ComboVerifySelection.SelectedIndex == 1)
            {
                if (UpDownVerifySelection.Value > 22)
                {
                    UpDownVerifySelection.Value = 23;
                }
            }
            else
            {
                // For the third unit the value is capped at 59; there is no lower clamp here.
                if (ComboVerifySelection.SelectedIndex == 2)
                {
                    if (UpDownVerifySelection.Value > 59)
                    {
                        UpDownVerifySelection.Value = 59;
                    }
                }
            }
        }

        private void LockIconsClickOrHover(object sender, EventArgs e)
        {
            try
            {
                // Any PictureBox wired to this handler gets the localized lock help text as its
                // tooltip; if the lookup returns nothing, no tooltip is set.
                if (sender is PictureBox)
                {
                    string tooltip = string.Empty;
                    PictureBox pictureBox = sender as PictureBox;

                    tooltip = GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_LOCKICON_HELP");
                    
                    if (!string.IsNullOrEmpty(tooltip))
                        toolTip1.SetToolTip(pictureBox, tooltip);
                }
            }
            catch { }
        }
        private void CheckBoxesMouseHover(object sender, EventArgs e)
        {
            try
            {
                if (sender is CheckBox)
                {
                    string tooltip = string.Empty;
                    CheckBox checkbox = sender as CheckBox;
                    // A check box the user can toggle (AutoCheck true) is treated as unlocked, and
                    // so is chk7DaysAlert when its scheduled-backup failure alert is not locked.
                    // In those cases no lock help is shown, and RemoveAll clears every tooltip on
                    // toolTip1, not only this box's.
                    if (checkbox.AutoCheck || (checkbox.Name == "chk7DaysAlert" && !prefLockSettings_Instance.IsSchBkpFailureAlertLocked))
                    {
                        toolTip1.RemoveAll();
                        return;
                    }

                    tooltip = GarviNix.AppResource.ToolTips.GetLocalizationString("MSG_LOCKICON_HELP");
                    if (!string.IsNullOrEmpty(tooltip))
                        toolTip1.SetToolTip(checkbox, tooltip);
                }
            }
            catch { }
        }

        private void OnVerifySelectionNowClicked(EventArgs e)
        {
            // The null check keeps raising the event from throwing when nothing has subscribed.
            if (VerifySelectionNowClicked != null)
                VerifySelectionNowClicked(this, e);
        }

        private void btn_VerifySelectionNow_Click(object sender, EventArgs e)
        {
            // The event is raised directly, so subscribers run on the UI thread before this click
            // handler returns.
            VerifySelectionNowThreadProc();
        }
        private void VerifySelectionNowThreadProc()
        {
            OnVerifySelectionNowClicked(new EventArgs());
        }

        private void rbFullPathExclude_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Shows exactly one exclusion list at a time; the partial-path handler applies the
                // same rule from the other side, so whichever radio button event fires, the lists
                // end up consistent.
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

        private void upDnStartAutoBkpInMinutes_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Only positive values are stored, formatted as a plain number (15 becomes "15");
                // a zero leaves the previously stored interval in place.
                if (UpDnStartAutoBkpInMinutes.Value > 0)
                {
                    AddToBriveDorServerIniDict("AUTO_BKP_INTERVAL", string.Format("{0}",UpDnStartAutoBkpInMinutes.Value));
                }
            }
            catch (Exception ee)
            {
                objUtil.Write_Trace("Error in Settings.UpDnNotify_ValueChanged: " + ee.Message);
            }
        }

        private void chkStartAutoBkp_CheckedChanged(object sender, EventArgs e)
        {
            // The flag is stored as "1" or "0", and the minutes up-down is usable only while auto
            // backup is checked.
            AddToBriveDorServerIniDict("AUTO_BKP_ENABLED", chkStartAutoBkp.Checked ? "1" : "0");
            UpDnStartAutoBkpInMinutes.Enabled = chkStartAutoBkp.Checked;
        }

        private void pictFailPerc_Click(object sender, EventArgs e)
        {
            string toolMessage = TextMessages.ToolTipMessage("Preferences.pictFailPerc");
            // The resource text receives the product name as {0} and the current fail percentage
            // as {1}.
            toolMessage = string.Format(toolMessage, Util.ProductName, UpDnFailPerc.Value.ToString());
            toolTip1.SetToolTip(pictFailPerc, toolMessage);
        }
        private void pictVerifyBkpSet_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictVerifyBkpSet, TextMessages.ToolTipMessage("Preferences.pictVerifyBkpSet"));
        }
        private void pictBkpLocation_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictBkpLocation, TextMessages.ToolTipMessage("Preferences.pictBkpLocation"));
        }
        private void pictStartAutoBkp_Click(object sender, EventArgs e)
        {
            string toolMessage = TextMessages.ToolTipMessage("Preferences.pictStartAutoBkp");
            // The resource text receives the current auto-backup minutes as {0}.
            toolMessage = string.Format(toolMessage, UpDnStartAutoBkpInMinutes.Value.ToString());
            toolTip1.SetToolTip(pictStartAutoBkp, toolMessage);
        }
        private void pictIgnoreErrorsHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictIgnoreErrorsHelp, TextMessages.ToolTipMessage("Preferences.pictIgnoreErrorsHelp"));
        }
        private void pictMultiEngineHelp_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pictMultiEngineHelp, TextMessages.ToolTipMessage("Preferences.pictMultiEngineHelp"));
        }

        private void pictMoreClose_Click(object sender, EventArgs e)
        {
            try
            {
                // The know-more panel sits at a fixed spot set when CDP is checked, so it is
                // hidden by its close icon, by a mouse press on the panel and by scrolling the
                // outer panel.
                pnlKnowMore.Visible = false;
            }
            catch
            {
            }
        }

        private void pnl_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                pnlKnowMore.Visible = false;
            }
            catch
            {
            }
        }

        private void fpnl_OuterPanel_Scroll(object sender, ScrollEventArgs e)
        {
            try
            {
                pnlKnowMore.Visible = false;
            }
            catch
            {
            }
        }

        private void chkFailForMissing_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The missing-files percentage can be edited only while this box is checked; the
                // FailPercentForMissing flag is stored as "1" or "0".
                UpDownFailPercentMissing.Enabled = chkFailForMissing.Checked;
                AddToBriveDorServerIniDict("FailPercentForMissing", chkFailForMissing.Checked ? "1" : "0");
            }
            catch
            {
            }
        }

        private void UpDownFailPercentMissing_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                // Values from 1 to 10 are stored as they are; above 10 the control is set to 10,
                // and zero or less resets it to 5. Setting Value raises this handler again, and
                // the new value then takes the first branch and stores the same string. Example:
                // 12 becomes 10, and "10" is stored.
                if (UpDownFailPercentMissing.Value > 0 && UpDownFailPercentMissing.Value <= 10)
                {
                    AddToBriveDorServerIniDict("FailPercentValueForMissing", string.Format("{0}", UpDownFailPercentMissing.Value));
                }
                else if (UpDownFailPercentMissing.Value > 10)
                {
                    UpDownFailPercentMissing.Value = 10;
                    AddToBriveDorServerIniDict("FailPercentValueForMissing", "10");
                }
                else
                {
                    UpDownFailPercentMissing.Value = 5;
                    AddToBriveDorServerIniDict("FailPercentValueForMissing", "5");
                }
            }
            catch
            {
            }
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            // Builds the same text as pictFailPerc_Click and attaches it to pictFailPerc, not to
            // the clicked picture box.
            string toolMessage = TextMessages.ToolTipMessage("Preferences.pictFailPerc");
            toolMessage = string.Format(toolMessage, Util.ProductName, UpDnFailPerc.Value.ToString());
            toolTip1.SetToolTip(pictFailPerc, toolMessage);
        }

        private void pictFailPercForMissing_Click(object sender, EventArgs e)
        {
            string toolMessage = TextMessages.ToolTipMessage("Preferences.pictFailPercForMissing");
            // The resource text receives the product name as {0} and the missing-files fail
            // percentage as {1}.
            toolMessage = string.Format(toolMessage, Util.ProductName, UpDownFailPercentMissing.Value.ToString());
            toolTip1.SetToolTip(pictFailPercentForMissing, toolMessage);
        }

        private void btnThrottleCPU_Click(object sender, EventArgs e)
        {
        }
        private void pctCPUThrottle_Click(object sender, EventArgs e)
        {
            toolTip1.SetToolTip(pctCPUThrottle, TextMessages.ToolTipMessage("Preferences.CPUThrottle"));
        }

        private void trackBarCPUThrottle_Scroll_1(object sender, EventArgs e)
        {
            // The slider position is stored as CPUTHROTTLE and shown with a percent sign; for
            // example, 40 is stored as "40" and shown as "40%".
            AddToBriveDorIniDict("CPUTHROTTLE", trackBarCPUThrottle.Value.ToString());
            lblThrottlePercentage.Text = string.Format("{0}", trackBarCPUThrottle.Value) + "%";
        }

        private void BluePanelPaint(object sender, PaintEventArgs e)
        {
        }
    }
}
