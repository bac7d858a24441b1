/*
 * Maintains the file and folder exclude lists and the default-exclusion INI flags, and drives the
 * main window's operation-message panel, cancellation of running operations, private-key retry
 * limiting and scheduled-backup status display. Exclude-list edits read the whole text file,
 * change one entry's trailing flag character, delete the file and append every line back.
 * Cancelling runs StopOperation, which writes a terminate file for each unfinished operation and
 * marks it complete, then StopProcessing restores the panels. Timers hide one-shot messages and
 * poll CheckSchBkpStatus to switch which schedule panels are shown. Errors are caught per method
 * and passed to Write_Trace, which itself never throws.
 */
#pragma warning disable CS0169 // The field is never used
#pragma warning disable CS0108
#pragma warning disable IDE1006
#pragma warning disable CA1814
#pragma warning disable SA1107
#pragma warning disable SA1116
#pragma warning disable SA1401
#pragma warning disable SA1502
#pragma warning disable IDE0019
using Client.TreeViews;
using Client.Utility;
using GarviNix.Utility;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using static Backup.Controls.LoginControl;

namespace Client.Forms {
    public partial class Main_UI : Form {

        /// <summary>
        /// Marks one entry of the file or folder exclude list as inactive by rewriting its last
        /// character to "0"; every other line is written back unchanged. Any kind other than "file"
        /// or "folder" (case-insensitive, trimmed) returns without touching disk.
        /// </summary>
        public void RemoveItemExcludeList(string strFileOrFolder, string strItemToRemove) {
            List<string> newExcludeListContent = new List<string>();
            GlobalOperation gObj = new GlobalOperation();
            Util objUtil = new Util(gObj.sLogPath, gObj.sEXEPath);
            string strReadExcludeTxt = "";
            string strExcludeTxtPath = "";
            try {
                if (strFileOrFolder.Trim().ToLowerInvariant() == "file")
                    strExcludeTxtPath = "ExcludeFileFullpath.txt";
                else if (strFileOrFolder.Trim().ToLowerInvariant() == "folder")
                    strExcludeTxtPath = "ExcludeOption.txt";
                else
                    return;
                // Read_File fills strReadExcludeTxt by ref; if it stays empty, nothing below runs
                // and the file is left as it was.
                objUtil.Read_File(gObj.sAppPath + IBCOMMON + "\\", strExcludeTxtPath, ref strReadExcludeTxt);
                if (!string.IsNullOrEmpty(strReadExcludeTxt)) {
                    // Splitting on both '\r' and '\n' with RemoveEmptyEntries accepts lines ended
                    // by "\r", "\n" or "\r\n" and drops blank lines.
                    foreach (string strLine in strReadExcludeTxt.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
                        if (!string.IsNullOrEmpty(strLine)) {
                            string strLine1 = strLine.Trim();
                            // Each stored line is the path followed by a one-character flag, so
                            // dropping the last character leaves the bare path. A line of only
                            // spaces trims to empty, Remove then throws, and the outer catch logs
                            // it before the file is rewritten.
                            strLine1 = strLine1.Remove(strLine1.Length - 1, 1);
                            // Trailing backslashes are trimmed on both sides, so "C:\Data\"
                            // matches the stored line "C:\Data\1": strLine1 is "C:\Data\", both
                            // trim to "C:\Data", and "C:\Data\0" is written instead. CompareTo
                            // here is the culture-sensitive string comparison.
                            if (strLine1.TrimEnd('\\').CompareTo(strItemToRemove.TrimEnd('\\')) != 0) {
                                // Non-matching lines keep their original text, flag included,
                                // untrimmed.
                                newExcludeListContent.Add(strLine);
                            } else {
                                newExcludeListContent.Add(strLine1 + "0");
                            }
                        }
                    }
                    try {
                        // WriteFile_Append appends, so the old file must be gone first or the
                        // rewritten lines would follow the old ones; a failed delete is ignored.
                        System.IO.File.Delete(gObj.sAppPath + IBCOMMON + "\\" + strExcludeTxtPath);
                    } catch { }
                    foreach (var item in newExcludeListContent) {
                        // Every line is written back with a "\r" terminator in UTF-16
                        // (Encoding.Unicode).
                        objUtil.WriteFile_Append(gObj.sAppPath + IBCOMMON + "\\", strExcludeTxtPath, item + "\r", System.Text.Encoding.Unicode);
                    }
                }
            } catch (Exception ex) {
                Write_Trace("Error in function - RemoveItemExcludeList:  " + ex.Message);
            }
        }

        /// <summary>
        /// Marks an entry as active by setting its trailing flag to "1", or appends the item with
        /// flag "1" when no existing line matches. Unlike RemoveItemExcludeList the comparison is
        /// exact, with no trimming of trailing backslashes.
        /// </summary>
        public void AddItemExcludeList(string strFileOrFolder, string strItemToAdd) {
            List<string> newExcludeListContent = new List<string>();
            GlobalOperation gObj = new GlobalOperation();
            Util objUtil = new Util(gObj.sLogPath, gObj.sEXEPath);
            string strReadExcludeTxt = "";
            string strExcludeTxtPath = "";
            bool foundItemToAdd = false;
            try {
                if (strFileOrFolder.Trim().ToLowerInvariant() == "file")
                    strExcludeTxtPath = "ExcludeFileFullpath.txt";
                else if (strFileOrFolder.Trim().ToLowerInvariant() == "folder")
                    strExcludeTxtPath = "ExcludeOption.txt";
                else
                    return;
                // An empty or missing file leaves the list empty, so the result is a file holding
                // only the new item.
                objUtil.Read_File(gObj.sAppPath + IBCOMMON + "\\", strExcludeTxtPath, ref strReadExcludeTxt);
                if (!string.IsNullOrEmpty(strReadExcludeTxt)) {
                    foreach (string strLine in strReadExcludeTxt.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries)) {
                        String strLine1 = strLine.Trim();
                        // Same path-plus-flag layout as in RemoveItemExcludeList; a
                        // whitespace-only line makes Remove throw and the catch ends the method
                        // before anything is deleted.
                        strLine1 = strLine1.Remove(strLine1.Length - 1, 1);
                        if (strLine1.CompareTo(strItemToAdd) != 0) {
                            newExcludeListContent.Add(strLine);
                        } else {
                            newExcludeListContent.Add(strLine1 + "1");
                            foundItemToAdd = true;
                        }
                    }
                }
                // Example: adding "D:\Work" to a list without it appends "D:\Work1"; if "D:\Work0"
                // existed, that line becomes "D:\Work1" and nothing is appended.
                if (!foundItemToAdd)
                    newExcludeListContent.Add(strItemToAdd + "1");

                // The existence check only skips a pointless delete; the rewrite below still needs
                // the file removed because writes append.
                if (System.IO.File.Exists(gObj.sAppPath + IBCOMMON + "\\" + strExcludeTxtPath)) {
                    try {
                        System.IO.File.Delete(gObj.sAppPath + IBCOMMON + "\\" + strExcludeTxtPath);
                    } catch { }
                }
                string strLocalLine = string.Empty;
                foreach (string item in newExcludeListContent) {
                    strLocalLine = item;
                    // Empty entries are skipped.
                    if (string.IsNullOrEmpty(strLocalLine)) {
                        continue;
                    }
                    // Trailing backslashes are stripped from a line before it is written.
                    if (strLocalLine.EndsWith("\\")) {
                        strLocalLine = item.TrimEnd('\\');
                    }
                    objUtil.WriteFile_Append(gObj.sAppPath + "IBCOMMON\\", strExcludeTxtPath, strLocalLine + "\r", System.Text.Encoding.Unicode);
                }
            } catch (Exception ex) {
                Write_Trace("Error in function - RemoveItemExcludeList:  " + ex.Message);
            }
        }


        /// <summary>
        /// Remove folder from exclude list
        /// </summary>
        /// <param name="node">Node from remote tree</param>
        private void RemoveExcludedItem(BaseItem node) {
            // Chooses the file list or the folder list from the node's IsFile flag and passes the
            // node's path unchanged.
            try {
                if (node.IsFile)
                    RemoveItemExcludeList("file", node.ItemPath);
                else
                    RemoveItemExcludeList("folder", node.ItemPath);
            } catch (Exception ex) {
                Write_Trace("mnu_ExcludeItem_Click :  " + ex.Message);
            }
        }

        /// <summary>
        /// Turns off the INI switch for a built-in exclusion when sExcludedItem equals one of the
        /// known system folders, writing "False" under the matching key. Items that match nothing
        /// are ignored.
        /// </summary>
        public void RemoveDefaultExcludedItem(string sExcludedItem) {
            try {
                GlobalOperation objGlobal = new GlobalOperation();
                Util objUtil = new Util(objGlobal.sAppPath, objGlobal.sEXEPath);
                string sAllUsers = "";
                System.Text.StringBuilder newSystemDir = new System.Text.StringBuilder(255);
                // GetWindowsDirectory returns the number of characters copied, which is used as
                // the substring length so that only the written part of the 255-character buffer
                // is kept.
                UInt32 returnUint32 = GetWindowsDirectory(newSystemDir, 255);
                sAllUsers = newSystemDir.ToString(0, (int)returnUint32);
                sAllUsers = sAllUsers.TrimEnd('\\');
                string sTmpDir = System.IO.Path.GetTempPath();
                sTmpDir = sTmpDir.TrimEnd('\\');
                string sBriveDorAppPath = objGlobal.sEXEPath.TrimEnd('\\');
                // These three comparisons are exact and case-sensitive against backslash-trimmed
                // paths; the first match wins and the rest of this chain is skipped.
                if (sExcludedItem == sAllUsers)
                    objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "WinDir", "False");
                else if (sExcludedItem == sTmpDir)
                    objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Temp", "False");
                else if (sExcludedItem == sBriveDorAppPath)
                    objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IBFLD", "False");
                else {
                    // The internet-cache, cookies and common-favorites checks run only when
                    // GetVersion(1) is not 2 or GetVersion(2) is not 4.
                    if (GetVersion(1) != 2 || GetVersion(2) != 4)
                    {
                        if (sExcludedItem == Environment.GetFolderPath(Environment.SpecialFolder.InternetCache))
                            objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "TempIntDir", "False");
                        else if (sExcludedItem == Environment.GetFolderPath(Environment.SpecialFolder.Cookies))
                            objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "Cookies", "False");
                        else {
                            string sCommFav = "";
                            System.Text.StringBuilder newSpecialPath = new System.Text.StringBuilder(255);
                            // SHGetSpecialFolderPath fills the buffer with the common favorites
                            // folder; bResult is not checked, so a failed call leaves an empty
                            // string that matches only an empty sExcludedItem.
                            bool bResult = SHGetSpecialFolderPath(IntPtr.Zero, newSpecialPath, CSIDL_COMMON_FAVORITES, false);
                            sCommFav = newSpecialPath.ToString().TrimEnd('\\');
                            if (sExcludedItem == sCommFav)
                                objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "CommFav", "False");
                        }
                    }
                }
                // This block runs after the chain above whatever it matched, so an item equal to
                // sBriveDorAppPath sets both IBFLD and IBFLD_APP to "False".
                if (GetVersion(2) >= 6)  // special condition for vista
                {
                    string sPersonl = "";	string sLocalAppData = "";
                    sPersonl = GetDocumetPath("Personal");
                    sLocalAppData = GetDocumetPath("Local AppData");
                    // Music, videos and pictures are compared case-insensitively under the
                    // Personal shell folder, and application data under Local AppData.
                    if (sExcludedItem.ToLowerInvariant() == (sPersonl + @"\My Music").ToLowerInvariant())
                        objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VistaMusic", "False");
                    else if (sExcludedItem.ToLowerInvariant() == (sPersonl + @"\My Videos").ToLowerInvariant())
                        objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VistaVideos", "False");
                    else if (sExcludedItem.ToLowerInvariant() == (sPersonl + @"\My Pictures").ToLowerInvariant())
                        objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VistaPictures", "False");
                    else if (sExcludedItem.ToLowerInvariant() == (sLocalAppData + @"\Application Data").ToLowerInvariant())
                        objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "VistaApplicationData", "False");

                    String sAllUsersPath = Environment.GetEnvironmentVariable("UserProfile");
                    // The All Users path is the parent of the profile folder plus "\All Users",
                    // e.g. "C:\Users\X" gives "C:\Users\All Users". If UserProfile is unset, the
                    // null value throws and the catch logs it.
                    sAllUsersPath = sAllUsersPath.Substring(0, sAllUsersPath.LastIndexOf(@"\")) + @"\All Users";
                    if (sExcludedItem == sAllUsersPath)
                        objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IBFLD_ALLUSERS", "False");

                    if (sExcludedItem == sBriveDorAppPath)
                        objUtil.WriteUserProfile(objGlobal.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "IBFLD_APP", "False");
                }
            } catch (Exception ex) { Write_Trace("Error in RemoveDefaultExcludedItem " + ex.Message); }
        }

        /// <summary>
        /// Reads a shell-folder path by value name, trying the current user's key before the
        /// machine-wide one, and returns it without a trailing backslash. It returns an empty
        /// string when neither key has the value or reading fails.
        /// </summary>
        private String GetDocumetPath(String sRegKey) {
            object objectValue = null;
            try {
                objectValue = Util.ReadFromRegistry("HKEY_CURRENT_USER", @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", sRegKey);
                if (objectValue != null) {
                    return objectValue.ToString().TrimEnd('\\');
                }

                objectValue = Util.ReadFromRegistry("HKEY_LOCAL_MACHINE", @"Software\Microsoft\Windows\CurrentVersion\Explorer\Shell Folders", sRegKey);
                if (objectValue != null) {
                    return objectValue.ToString().TrimEnd('\\');
                }
                return String.Empty;
            } catch (Exception ex) {
                Write_Trace("Error in GetDocumetPath: " + ex.Message);
                return String.Empty;
            }
        }

        #region user operations
        /// <summary>
        /// Shows the operation message panel with OpName as its text, hiding the restore
        /// destination picker while it is up.
        /// </summary>
        public void ShowOperationMsg(string OpName) {
            try {
                pnl_RestoreDestSelect.Hide();
                lbl_OpeartionMessage.Text = OpName;
                // The stop button is hidden for these four application types; for any other type
                // its current visibility is left unchanged.
                if (UserDetails.IDRIVEAPPLICATION == (int)Backupapplications.Default || UserDetails.IDRIVEAPPLICATION == (int)Backupapplications.SIS) {
                    pic_StopOperartion.Visible = false;
                } else if (UserDetails.IDRIVEAPPLICATION == (int)Backupapplications.CrossLoginLinux || UserDetails.IDRIVEAPPLICATION == (int)Backupapplications.SISLinux) {
                    pic_StopOperartion.Visible = false;
                }
                pnl_OpMessage.Show();
            } catch (Exception ex) {
                Write_Trace("ShowOperationMsg :  " + ex.Message);
            }
        }

        /// <summary>
        /// Hides the operation message and restores the destination picker only when a restore
        /// location is being shown and "restore to original location" is unchecked, matching the
        /// logic in timer_Message_Tick.
        /// </summary>
        private void StopProcessing() {
            try {
                pnl_OpMessage.Hide();
                lbl_OpeartionMessage.Text = "";
                if (bShowRestoreLoc && !chkRestoreOrigLoc.Checked) {
                    pnl_RestoreDestSelect.Show();
                } else {
                    pnl_RestoreDestSelect.Hide();
                }
            } catch (Exception ex) {
                Write_Trace("timer_Message_Tick :  " + ex.Message);
            }
        }

        private void lbl_OpeartionMessage_SizeChanged(object sender, EventArgs e) {
            // Keeps the progress image just right of the label and the stop button 10 pixels right
            // of that image whenever the label resizes with new text.
            pic_OnProcess.Location = new System.Drawing.Point(lbl_OpeartionMessage.Right + 2, lbl_OpeartionMessage.Bottom - 7);
            pic_StopOperartion.Location = new System.Drawing.Point(pic_OnProcess.Right + 10, lbl_OpeartionMessage.Top - 2);
        }

        private void pic_StopOperartion_Click(object sender, EventArgs e) {
            // StopOperation must run before StopProcessing: it signals the running work to end,
            // then the panels are reset.
            StopOperation();
            StopProcessing();
        }

        /// <summary>
        /// For each operation whose completion flag is still false, writes that operation's
        /// terminate file with content "3", resets the related cursor and sets the flag, so
        /// pressing stop again rewrites no files. File names include the profile name after
        /// StripSpecialChars, except the reindex file.
        /// </summary>
        private void StopOperation() {
            try {
                if (!m_OperComplete.IsSearchComplete) {
                    WriteTerminateFile("search_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    listView_Search.Cursor = System.Windows.Forms.Cursors.Arrow;
                    // The rsync stop flag is raised only once; the search is marked complete on
                    // both paths.
                    if (!m_RsyncOperComplete.IsSearchStopped) {
                        m_RsyncOperComplete.IsSearchStopped = true;
                        m_OperComplete.IsSearchComplete = true;
                    }
                    m_OperComplete.IsSearchComplete = true;
                }
                if (!m_OperComplete.IsRenameComplete) {
                    WriteTerminateFile("rename_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    _treeView_Remote.Cursor = System.Windows.Forms.Cursors.Arrow;
                    m_OperComplete.IsRenameComplete = true;
                }
                if (!m_OperComplete.IsAuthlistComplete) {
                    WriteTerminateFile("authlist_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    _treeView_Remote.Cursor = System.Windows.Forms.Cursors.Arrow;
                    m_OperComplete.IsAuthlistComplete = true;
                }
                if (!m_OperComplete.IsDeleteComplete) {
                    WriteTerminateFile("delete_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    // Portable deletes are also told to stop through STOP_PORTABLE_DELETE in
                    // addition to the terminate file.
                    STOP_PORTABLE_DELETE = true;
                    if (!m_RsyncOperComplete.IsDeleteStopped) {
                        m_RsyncOperComplete.IsDeleteStopped = true;
                        m_OperComplete.IsDeleteComplete = true;
                    }
                    listView_Search.Cursor = System.Windows.Forms.Cursors.Arrow;
                    _treeView_Remote.Cursor = System.Windows.Forms.Cursors.Arrow;
                    m_OperComplete.IsDeleteComplete = true;
                }
                if (!m_OperComplete.IsGetFldSizeComplete) {
                    WriteTerminateFile("GetSize_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    _treeView_Remote.Cursor = System.Windows.Forms.Cursors.Arrow;
                    m_OperComplete.IsGetFldSizeComplete = true;
                }
                if (!m_OperComplete.IsVersionHistryComplete) {
                    WriteTerminateFile("version_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    _treeView_Remote.Cursor = System.Windows.Forms.Cursors.Arrow;
                    m_OperComplete.IsVersionHistryComplete = true;
                }
                if (!m_OperComplete.IsGetPropertiesComplete) {
                    WriteTerminateFile("GetProperties_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    Sch_LV_Restoreset_Ctrl.Cursor = System.Windows.Forms.Cursors.Default;
                    m_OperComplete.IsGetPropertiesComplete = true;
                }
                if (!m_OperComplete.IsGetQuotaComplete) {
                    WriteTerminateFile("GetQuota_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    Sch_LV_Restoreset_Ctrl.Cursor = System.Windows.Forms.Cursors.Default;
                    m_OperComplete.IsGetQuotaComplete = true;
                }
                if (!m_OperComplete.IsMTOComplete) {
                    WriteTerminateFile("mto_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    Sch_LV_Restoreset_Ctrl.Cursor = System.Windows.Forms.Cursors.Default;
                    m_OperComplete.IsMTOComplete = true;
                }
                if (!m_OperComplete.IsSnapshotsComplete) {
                    WriteTerminateFile("snapshot_term_" + Util.StripSpecialChars(UserDetails.GetUserDetailsObj().sProfilename) + ".txt", "3");
                    Sch_LV_Restoreset_Ctrl.Cursor = System.Windows.Forms.Cursors.Default;
                    m_OperComplete.IsSnapshotsComplete = true;
                }
                if (!m_OperComplete.IsReindexingComplete) {
                    WriteTerminateFile("reindex_term.txt", "3");
                    Sch_LV_Restoreset_Ctrl.Cursor = System.Windows.Forms.Cursors.Default;
                    m_OperComplete.IsReindexingComplete = true;
                }
            } catch (Exception ex) {
                Write_Trace("StopOperation :  " + ex.Message);
            }
        }

        /// <summary>
        /// Writes the terminate marker into the application path through WriteintoUTF8file with its
        /// last argument true; errors are logged and not rethrown.
        /// </summary>
        public void WriteTerminateFile(string file, string data) {
            GlobalOperation gObj = new GlobalOperation();
            Util objUtil = new Util(gObj.sLogPath, gObj.sEXEPath);
            try {
                objUtil.WriteintoUTF8file(gObj.sAppPath, file, data, true);
            } catch (Exception ex) {
                Write_Trace("StopWrite :  " + ex.Message);
            }
        }

        private void txtbox_RestoreDestination_KeyPress(object sender, KeyPressEventArgs e) {
            // Swallows every typed character; with the KeyDown handler below this keeps the
            // destination box read-only from the keyboard.
            e.Handled = true;
        }

        /// <summary>
        /// Shows a selection prompt tailored to the operation, or a generic prompt for Empty and
        /// any other value, and starts timer_Message to restore the panels afterwards.
        /// </summary>
        public void ShowNotSelected(Util.MessageBoxOperation op = Util.MessageBoxOperation.Empty) {
            pnl_OpMessage.Hide();
            if (op == Util.MessageBoxOperation.Delete) {
                UserControls.MessageBoxForm.Show("Please select file/folder that you wish to Delete.");
            } else if (op == Util.MessageBoxOperation.Restore) {
                UserControls.MessageBoxForm.Show("Please select file/folder that you wish to Restore.");
            } else if (op == Util.MessageBoxOperation.Share) {
                UserControls.MessageBoxForm.Show("Please select file/folder that you wish to Share.");
            } else if (op == Util.MessageBoxOperation.Move) {
                UserControls.MessageBoxForm.Show("Please select file/folder that you wish to Move.");
            } else {
                UserControls.MessageBoxForm.Show("No file/folder selected. Please select file/folder to continue.");
            }
            timer_Message.Enabled = true;
        }

        /// <summary>
        /// One-shot tick: restores the destination picker under the same rule as StopProcessing,
        /// hides lbl_NotSelected and disables itself.
        /// </summary>
        private void timer_Message_Tick(object sender, EventArgs e) {
            if (bShowRestoreLoc && !chkRestoreOrigLoc.Checked)
                pnl_RestoreDestSelect.Show();
            else
                pnl_RestoreDestSelect.Hide();
            lbl_NotSelected.Hide();
            timer_Message.Enabled = false;
            System.Threading.Thread.Sleep(2);
        }

        /// <summary>
        /// Every failure, including building GlobalOperation or Util, is swallowed so the many
        /// catch blocks that call this cannot throw again.
        /// </summary>
        public void Write_Trace(string str) {
            try {
                GlobalOperation gObj = new GlobalOperation();
                Util objUtil = new Util(gObj.sLogPath, gObj.sEXEPath);
                objUtil.Write_Trace(str);
            } catch { }
        }

        private void txtbox_RestoreDestination_KeyDown(object sender, KeyEventArgs e) {
            // Only Left, Right, Home and End pass through, so the caret can move but Delete,
            // Backspace and shortcuts such as Ctrl+V are suppressed.
            if (e.KeyCode != System.Windows.Forms.Keys.Right && e.KeyCode != System.Windows.Forms.Keys.Left &&
                e.KeyCode != System.Windows.Forms.Keys.Home && e.KeyCode != System.Windows.Forms.Keys.End) {
                e.Handled = true;
                e.SuppressKeyPress = true;
            }
        }

        private void txtbox_RestoreDestination_MouseDown(object sender, MouseEventArgs e) {
        }

        /// <summary>
        /// Shows the private-key login screen while counting attempts per user in the INI file.
        /// Monitor.TryEnter does not wait: a second caller while one is inside only logs and
        /// returns.
        /// </summary>
        public void ShowPrivateKeyScreen(Backup.Controls.LoginControl frmLogin, string strUserName, string strPassword, bool bRememberMe, bool EncVerificationFailed) {
            GlobalOperation gObj = new GlobalOperation();
            Util objUtil = new Util(gObj.sAppPath, gObj.sEXEPath);
            if (System.Threading.Monitor.TryEnter(privateKeyWindowLock)) {
                objUtil.Write_Trace("Entered Lock : ShowPrivateKeyScreen");
                try {
                    // After 10 attempts the user is refused while GetLoginFailedBlockTime reports
                    // under 10; once it reaches 10 or frmLogin is null, the counter and its stored
                    // time are reset. The early return still releases the lock through finally.
                    if (nPvtRetryCnt >= 10) {   // block user login experience after 10 attempts
                        if (frmLogin != null && frmLogin.GetLoginFailedBlockTime(strUserName, true) < 10) {
                            UserControls.MessageBoxForm.Show(UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_TOO_MANY_ATTEMPTS"));
                            return;
                        } else {
                            nPvtRetryCnt = 0;
                            objUtil.WriteUserProfile(gObj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRY_" + strUserName, "0");
                            objUtil.WriteUserProfile(gObj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRYTIME_" + strUserName, "");
                        }
                    }
                    if (frmLogin != null) {
                        // Each form is updated on its own UI thread through Invoke when called
                        // from another thread.
                        if (frmLogin.InvokeRequired) {
                            frmLogin.Invoke((MethodInvoker)(() => {
                                frmLogin.setLoginDetails(strUserName, strPassword, bRememberMe);
                            }));
                        } else {
                            frmLogin.setLoginDetails(strUserName, strPassword, bRememberMe);
                        }
                    }
                    if (this.InvokeRequired) {
                        this.Invoke((MethodInvoker)(() => {
                            // On a failed verification the stored encryption file and the
                            // in-memory private key are cleared before the screen is shown.
                            if (EncVerificationFailed) {
                                objUtil.DeleteEncFile(strUserName);
                                UserDetails.GetUserDetailsObj().sPvtKey = string.Empty;
                            }
                            ShowLoginScreen("PrivateKey", "private");
                        }));
                    } else {
                        if (EncVerificationFailed) {
                            objUtil.DeleteEncFile(strUserName);
                            UserDetails.GetUserDetailsObj().sPvtKey = string.Empty;
                        }
                        ShowLoginScreen("PrivateKey", "private");
                    }
                    // The counter is raised after the screen is shown and saved under PTRY_ plus
                    // the user name. Example: 9 becomes 10, and that same call records the lockout
                    // time.
                    objUtil.WriteUserProfile(gObj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRY_" + strUserName, (++nPvtRetryCnt).ToString());
                    if (nPvtRetryCnt == 10) {
                        // The time is stored as month/day/year/hour/minute/second; month and day
                        // are two digits and year four, while hour, minute and second are not
                        // padded.
                        objUtil.WriteUserProfile(gObj.sLogPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "PTRYTIME_" + strUserName,
                                                 DateTime.Now.Month.ToString("00") + "/" + DateTime.Now.Day.ToString("00") + "/" + DateTime.Now.Year.ToString("0000") + "/" +
                                                 DateTime.Now.Hour + "/" + DateTime.Now.Minute + "/" + DateTime.Now.Second);
                    }
                } catch (Exception ex) { Write_Trace("ShowPrivateKeyScreen :  " + ex.Message); }
                finally {
                    System.Threading.Monitor.Exit(privateKeyWindowLock);
                }
            } else objUtil.Write_Trace("Skipped Lock as already someone is inside ShowPrivateKeyScreen");
        }

        /// <summary>
        /// One-shot tick that hides the refresh tooltip and disables itself.
        /// </summary>
        private void timer_BackupMsg_Tick(object sender, EventArgs e) {
            pic_RefreshTooltip.Hide();
            timer_BackupMsg.Enabled = false;
            System.Threading.Thread.Sleep(2);
        }

        private void HideEmptyBkpMsg() {
            // Stopping the timer prevents its tick from hiding pic_RefreshTooltip.
            timer_BackupMsg.Enabled = false;
        }

        private void pnl_OpMessage_VisibleChanged(object sender, EventArgs e) {
            // While an operation message is visible, the not-selected label is hidden and the
            // pending timer_Message tick is cancelled, so that tick cannot change the restore
            // picker during the operation.
            if (pnl_OpMessage.Visible) {
                lbl_NotSelected.Hide();
                timer_Message.Enabled = false;
            }
        }

        /// <summary>
        /// Polls the scheduled-backup state and updates the schedule panels; nothing happens until
        /// the user is logged in.
        /// </summary>
        private void timer_SchStatus_Tick(object sender, EventArgs e) {
            try {
                if (!UserDetails.GetUserDetailsObj().bLogedin)
                    return;

                int retval = CheckSchBkpStatus();
                GlobalOperation gObj = new GlobalOperation();
                // For 1, the schedule panel is shown and brought forward only when neither a
                // scheduled backup nor a scheduled restore is running, the next-time panel is
                // hidden, and schedule updates are blocked only when the schedule belongs to the
                // current user.
                if (retval == 1) {
                    string strSchBackupMode = string.Empty;
                    Util objUtil = new Util(gObj.sAppPath, gObj.sEXEPath);
                    if (schControl.CurrentSchBkpsetName().ToLowerInvariant() == RESTORE_SET.ToLowerInvariant()) {
                    }
                    objUtil.ReadUserProfile(gObj.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SchBackupMode", ref strSchBackupMode);
                    if (!string.IsNullOrEmpty(strSchBackupMode)) {
                        lbl_schstatus.Text = "";
                    } else {
                        lbl_schstatus.Text = "";
                    }
                    if (pnl_MainUI_ProgRest.Visible == true) {
                        if (bSchBackupIsRunning == true || bSchRestoreIsRunning == true) {
                            pnl_SchBackup.Hide();
                        } else {
                            pnl_SchBackup.Show();
                            pnl_SchBackup.BringToFront();
                        }
                    } else {
                        if (bSchBackupIsRunning == false && bSchRestoreIsRunning == false) {
                            pnl_SchBackup.Show();
                            pnl_SchBackup.BringToFront();
                        } else
                            pnl_NextSchTime.Visible = false;
                    }
                    pnl_NextSchTime.Hide();
                    if (schControl.IsSchForCurrentUser(gObj.sUsername))
                        schControl.BlockUpdateSch = true;
                    else
                        schControl.BlockUpdateSch = false;
                } else if (retval == 2) {
                    // For 2 the paused status text is shown; the panel is brought forward even
                    // when a scheduled backup is running, but only shown if one is not.
                    lbl_schstatus.Text = UserControls.Utility.LocalizationUtility.GetLocalizedMessage("MSG_STAT_PAUSED");
                    if (bSchBackupIsRunning == false)
                        pnl_SchBackup.Show();
                    pnl_SchBackup.BringToFront();
                    pnl_NextSchTime.Hide();
                } else if (retval == 4) {
                    pnl_SchBackup.Hide();
                    schControl.GetNextScheduleTime(false);
                    // For 4 a localized disabled status is shown, falling back to the built-in
                    // English text when the resource is empty. bool.Parse throws on a resource
                    // value other than true or false, and the catch logs it.
                    strResourceValue = UserControls.Utility.LocalizationUtility.GetLocalizationString("LBL_MAINUI_SCH_BKP_STAT_DISABLED");
                    strResourceValue = string.IsNullOrEmpty(strResourceValue) ? "Backup Status : Disabled" : strResourceValue;
                    lbl_NxtSchTime.Text = strResourceValue;
                    pnl_NextSchTime.Visible = bool.Parse(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("PnlNextSchTimeVisible"));
                    schControl.BlockUpdateSch = false;
                } else {
                    pnl_SchBackup.Hide();
                    lbl_NxtSchTime.Text = schControl.GetNextScheduleTime(false);
                    // For any other code the next schedule time is shown unless the restore
                    // progress panel is visible and reaches below the top of the next-time panel.
                    if (pnl_MainUI_ProgRest.Visible == true && pnl_MainUI_ProgRest.Bottom > pnl_NextSchTime.Top) {
                        pnl_NextSchTime.Hide();
                    } else {
                        pnl_NextSchTime.Visible = bool.Parse(GarviNix.AppResource.ResourceDictionary.Resources.GetResource("PnlNextSchTimeVisible"));
                    }
                    schControl.BlockUpdateSch = false;
                }
                // DoEvents processes pending window messages so the panel changes are drawn within
                // this tick.
                System.Threading.Thread.Sleep(2);
                Application.DoEvents();
            } catch (Exception ex) { Write_Trace("timer_SchStatus_Tick: " + ex.Message); }
        }

        private void SchBackup_Click(object sender, EventArgs e) {
            SchBackupprgs();
        }

        /// <summary>
        /// When the schedule status is 2, opens the resume menu at the label's horizontal centre;
        /// otherwise it opens scheduled-backup progress only if no scheduled backup or restore is
        /// running.
        /// </summary>
        private void SchBackupprgs() {
            GlobalOperation gObj = new GlobalOperation();
            Util objUtil = new Util(gObj.sLogPath, gObj.sEXEPath);
            try {
                if (CheckSchBkpStatus() == 2) {
                    // The label's location is converted to screen coordinates through
                    // pnl_NextSchTime; e.g. a label at (40, 5) with width 100 puts the menu 90
                    // pixels right of the panel's screen left edge.
                    Point pt = pnl_NextSchTime.PointToScreen(lbl_schstatus.Location);
                    Menu_Resume.Show(pt.X + lbl_schstatus.Width / 2, pt.Y);
                } else {
                    string strSchBackupMode = string.Empty;
                    objUtil.ReadUserProfile(gObj.sAppPath + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "SchBackupMode", ref strSchBackupMode);
                    if (bSchBackupIsRunning == false && bSchRestoreIsRunning == false) {
                        pnl_SchBackup_Progress();
                    }
                }
            } catch (Exception ex) { Write_Trace("SchBackupprgs: " + ex.Message); }
        }
#endregion user operations
    }
}
