/*
 * Event handlers for the disk image control: they resize and lay out its panels and lists, show
 * help tooltips and pop-ups, and keep the backup and restore controls in step with the user's
 * choices. The flags RestoreTab, RestoreHDDTab, BackupTab and BackupHDDTab pick the layout and the
 * texts. The encryption switch keeps its on/off state in its AccessibleName.
 * pnlProgress_VisibleChanged reads that state to rebuild the options view once a run ends. Nearly
 * every handler wraps its body in a try/catch that discards any exception.
 */
using Microsoft.Win32;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Backup.Forms;
using Client.Forms;
using GarviNix.Utility;
using UserControls;

namespace Backup.Controls
{
    public partial class DiskImageControl : UserControl
    {
        #region Events
        /// <summary>
        /// Sizes are fixed offsets from the control's own size. For example, at 800x600 the image
        /// panel becomes 736x542, and the drive lists become 710x185 on restore tabs or 710x216 on
        /// backup tabs. Restore tabs use a 31-pixel shorter list height. If any step throws, the
        /// later steps are skipped.
        /// </summary>
        private void DiskImageControl_Resize(object sender, EventArgs e)
        {
            try
            {
                this.pnlDiskImage.Size = new Size(this.Width - 64, this.Height - 58);
                if (RestoreTab || RestoreHDDTab)
                {
                    this.listView_DrivesList.Size = new Size(this.Width - 90, this.Height - 415);
                    this.lvwRestoreHDD.Size = new Size(this.Width - 90, this.Height - 415);
                }
                else
                {
                    this.listView_DrivesList.Size = new Size(this.Width - 90, this.Height - 384);
                    this.lvwBackupHDD.Size = new Size(this.Width - 90, this.Height - 384);
                }
                // Centres the heading horizontally: a 200-wide title in an 800-wide control gets
                // Left = 300.
                this.lblTitleHeading.Left = (this.Width - lblTitleHeading.Width) / 2;

                this.pnlBackupOptions.Width = this.Width - 79;
                this.pnlDriveList.Width = this.Width - 79;
                // Keeps the percentage label 10 pixels right of the progress bar, which must be
                // laid out first.
                this.lblBkpProgressPerc_BkpCtrl.Left = progressBarBkp.Right + 10;
                this.pnlDiskImage.Invalidate();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Hovering gives the same help as clicking. The null arguments are passed straight through
        /// to the click handler.
        /// </summary>
        private void pictRefreshHelp_MouseHover(object sender, EventArgs e)
        {
            try
            {
                pictRefreshHelp_Click(null, null);
            }
            catch
            {
            }
        }

        private void pictOnlineBkpHelp_MouseHover(object sender, EventArgs e)
        {
            try
            {
                pictOnlineBkpHelp_Click(null, null);

            }
            catch
            {
            }
        }

        private void pictLocalBkpHelp_MouseHover(object sender, EventArgs e)
        {
            try
            {
                pictLocalBkpHelp_Click(null, null);
            }
            catch
            {
            }
        }

        private void pictVerifyNetworkBackup_MouseHover(object sender, EventArgs e)
        {
            try
            {
                pictVerifyNetworkBackup_Click(null, null);
            }
            catch
            {
            }
        }

        private void pictVerifyNetworkRestore_MouseHover(object sender, EventArgs e)
        {
            try
            {
                pictVerifyNetworkRestore_Click(null, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Before the list opens, the drive list is refreshed and the previous choice is reselected
        /// by its exact text.
        /// </summary>
        private void cmbTargetDestDrive_DropDown(object sender, EventArgs e)
        {
            try
            {
                // The current text is read before AddDrivesToCmbboxExp runs, so the old selection
                // can be looked up afterwards.
                string strSelDrive = cmbTargetDestDrive.Text.ToString();
                AddDrivesToCmbboxExp();
                // When no exact match is found, FindStringExact returns -1 and the selection is
                // cleared. The check below then falls back to the first entry.
                cmbTargetDestDrive.SelectedIndex = cmbbox_Drives.FindStringExact(strSelDrive.ToString());
                if (string.IsNullOrEmpty(cmbTargetDestDrive.Text) && cmbTargetDestDrive.Items.Count > 0)
                {
                    cmbTargetDestDrive.SelectedIndex = 0;
                }
            }
            catch
            {
            }
        }

        private void pnlDestinationDrive_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Only the wording changes: "source disk size" on the disk backup tab and "source drive
        /// size" elsewhere. Either way, the text is attached to the same picture through
        /// tooltipLocalBkp.
        /// </summary>
        private void pictTargetDestDrive_Click(object sender, EventArgs e)
        {
            try
            {
                string strToolTip = string.Empty;
                if (BackupHDDTab)
                {
                    strToolTip = "The encrypted image file will be stored in this drive. \nFor successful backup, ensure that the selected target \ndestination has free space greater than the source \ndisk size.";
                    tooltipLocalBkp.SetToolTip(this.pictTargetDestDrive, strToolTip);
                }
                else
                {
                    strToolTip = "The encrypted image file will be stored in this drive. \nFor successful backup, ensure that the selected target \ndestination has free space greater than the source \ndrive size.";
                    tooltipLocalBkp.SetToolTip(this.pictTargetDestDrive, strToolTip);
                }
            }
            catch
            {
            }
        }

        private void btnOpenRestoreTab_Click(object sender, EventArgs e)
        {
            try
            {
                // Raises DiskImageRestoreClick with this control as sender, so whatever is
                // subscribed can switch to the restore view.
                DiskImageRestoreClick(this, new EventArgs());
            }
            catch
            {
            }
        }

        private void pnlRestorepOptions1_Paint(object sender, PaintEventArgs e)
        {
        }

        /// <summary>
        /// Each call creates a new DisconnectForm in the shared form field and moves
        /// pnlGoToRestoreHelp and pictureBox1 into it. Adding a control to another Controls
        /// collection removes it from its old parent.
        /// </summary>
        private void pictHelpGoToRestore_Click(object sender, EventArgs e)
        {
            try
            {
                form = new DisconnectForm();
                // The help picture's location is converted to screen coordinates. The pop-up then
                // opens 436 pixels to the left of it and 112 pixels below it.
                Point loc = this.PointToScreen(pictHelpGoToRestore.Location);
                form.Location = new Point(loc.X - 436, loc.Y + 112);
                form.BackColor = SystemColors.Window;
                // Pixels painted WhiteSmoke are drawn see-through, so only the shaped pop-up
                // shows.
                form.TransparencyKey = Color.WhiteSmoke;
                pnlGoToRestoreHelp.BackColor = Color.FromArgb(255, 255, 247);
                form.Controls.Add(pnlGoToRestoreHelp);
                form.Controls.Add(pictureBox1);
                pictureBox1.Location = new Point(33, 130);
                // The form is widened by 315 and shortened by 15, and the arrow cap is shifted 290
                // to the right. This keeps the arrow pointing at the help picture after the
                // widening.
                form.Width += 315;
                form.Height -= 15;
                form.pictArrowCap.Location = new Point(form.pictArrowCap.Location.X + 290, form.pictArrowCap.Location.Y);
                // The panel starts 10 pixels down and fills the rest of the widened form.
                pnlGoToRestoreHelp.Location = new Point(0, 10);
                pnlGoToRestoreHelp.Height = form.Height - 10;
                pnlGoToRestoreHelp.Width = form.Width;
                form.Show();
                pictureBox1.Show();
                pnlGoToRestoreHelp.Show();
                pictureBox1.BringToFront();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The "on"/"off" AccessibleName is the switch's state. cmbLocalEncrypt mirrors it, with
        /// index 0 for off and 1 for on, so both must be changed together.
        /// </summary>
        private void pictEncryptLocalBackup_Click(object sender, EventArgs e)
        {
            try
            {
                if (pictEncryptLocalBackup.AccessibleName == "on")
                {
                    pictEncryptLocalBackup.Image = global::Backup.Properties.Resources.ideDisk_switch_off;
                    pictEncryptLocalBackup.AccessibleName = "off";
                    cmbLocalEncrypt.SelectedIndex = 0;
                    pnlDestinationDrive.Hide();
                    lblRefreshMsg.Text = "Target destination drive";
                    lblSelectedBackupPath.Text = "Target destination path: ";
                    lblLocationToStore.Text = "location to store the image file locally.";
                }
                else
                {
                    pictEncryptLocalBackup.Image = global::Backup.Properties.Resources.ideDisk_switch_on;
                    pictEncryptLocalBackup.AccessibleName = "on";
                    cmbLocalEncrypt.SelectedIndex = 1;
                    // While a backup is in progress, the destination panel stays hidden even with
                    // encryption on. pnlProgress_VisibleChanged shows it again when the progress
                    // panel goes away.
                    if (pnlProgress.Visible)
                    {
                        pnlDestinationDrive.Visible = false;
                    }
                    else
                    {
                        pnlDestinationDrive.Visible = true;
                        pnlDestinationDrive.BringToFront();
                    }
                    lblRefreshMsg.Text = "Temporary local backup destination";
                    lblSelectedBackupPath.Text = "Temporary local backup path: ";
                    lblLocationToStore.Text = "location to store the image file locally before performing encrypted local backup.";
                }
                // The path value is placed 5 pixels right of its caption, at the same top, after
                // the caption text has been swapped.
                lblSelectedPathDisplay.Location = new Point(lblSelectedBackupPath.Right + 5, lblSelectedBackupPath.Top);
            }
            catch
            {
            }
        }

        private void linkLabelKnowmore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Opens the help page with the system's default handler for the address.
                System.Diagnostics.Process.Start("https://www.backupvendor.example/disk-backup-faq#decrypt");
            }
            catch
            {
            }
        }

        private void DiskImageControl_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                // Draws a thin separator line at the bottom edge of the restore disk tab picture,
                // running from its right corner to the control's right edge.
                Pen p = new Pen(Color.FromArgb(163, 175, 185), 0.5f);
                PointF point1 = new PointF(pictRestoreTabHDD.Right - 1, pictRestoreTabHDD.Bottom - 1);
                PointF point2 = new PointF(this.Right, pictRestoreTabHDD.Bottom - 1);
                e.Graphics.DrawLine(p, point1, point2);
            }
            catch { }


        }

        private void pictHelpGoToRestore_MouseHover(object sender, EventArgs e)
        {
            try
            {
                pictHelpGoToRestore_Click(null, null);
            }
            catch
            {
            }
        }

        /// <summary>
        /// This handler is the point where the view switches between the running and idle states.
        /// When the progress panel appears, the options, the destination panel and the path labels
        /// are hidden and the controls are disabled.
        /// </summary>
        private void pnlProgress_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                if (pnlProgress.Visible)
                {
                    this.pnlBackupOptions1.Visible = pnlDestinationDrive.Visible = false;
                    lblSelectedBackupPath.Visible = lblSelectedPathDisplay.Visible = false;
                    EnableDisableCtrls(false);
                }
                else
                {
                    // Clears the progress radio button flag once the progress panel is hidden.
                    bProgresRadioButtonSet = false;
                    if (BackupTab || BackupHDDTab)
                    {
                        this.pnlBackupOptions1.Visible = true;
                        // The path labels come back only for network paths that start with two
                        // backslashes. For other paths they stay hidden from the running state.
                        if (lblSelectedPathDisplay.Text.StartsWith(@"\\"))
                        {
                            lblSelectedBackupPath.Visible = lblSelectedPathDisplay.Visible = true;
                        }

                        if (rbOnlineBkp.Checked)
                        {
                            this.pnlDestinationDrive.Visible = false;
                        }
                        else if (rbLocalBkp.Checked)
                        {
                            // The switch image and the combo index are rebuilt from
                            // AccessibleName, so the view matches the state the switch had before
                            // the run. If neither radio button is checked, the destination panel
                            // is left as it is.
                            if (pictEncryptLocalBackup.AccessibleName == "on")
                            {
                                pictEncryptLocalBackup.Image = global::Backup.Properties.Resources.ideDisk_switch_on;
                                cmbLocalEncrypt.SelectedIndex = 1;
                                this.pnlDestinationDrive.Visible = true;
                                pnlDestinationDrive.BringToFront();
                            }
                            else
                            {
                                pictEncryptLocalBackup.Image = global::Backup.Properties.Resources.ideDisk_switch_off;
                                cmbLocalEncrypt.SelectedIndex = 0;
                                this.pnlDestinationDrive.Visible = false;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        private void lblSelectedBackupPath_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // Showing the selected path hides the three hint labels, since each one gets the
                // negation of true. Hiding the path does not bring them back.
                if (lblSelectedBackupPath.Visible)
                {
                    lblNoExternalDrive.Visible = !lblSelectedBackupPath.Visible;
                    lblImageRequires.Visible = !lblSelectedBackupPath.Visible;
                    lblLocationToStore.Visible = !lblSelectedBackupPath.Visible;
                }
            }
            catch (Exception)
            {

            }
        }

        private void cmbbox_Drives_DropDownClosed(object sender, EventArgs e)
        {
            try
            {
                // When the list holds just one entry and it isn't selected, the drive list is
                // rebuilt after a trace line is written.
                if (cmbbox_Drives.Items.Count == 1 && cmbbox_Drives.SelectedIndex != 0)
                {
                    objUtil.Write_Trace("cmbbox_Drives_DropDownClosed:: calling AddDrivesToCmbbox");
                    AddDrivesToCmbbox(false);
                }
            }
            catch (Exception)
            {

            }
        }

        private void cmbbox_Drives_SelectionChangeCommitted(object sender, EventArgs e)
        {

        }

        private void cmbTargetDestDrive_DrawItem(object sender, DrawItemEventArgs e)
        {
            try
            {
                // Index is -1 when there is no item to draw, for example when the list is empty.
                // Drawing is skipped in that case to avoid an out-of-range lookup.
                if (e.Index >= 0)
                {
                    e.DrawBackground();
                    // The item is drawn in black with the control's font over the default
                    // background, and no focus rectangle is drawn.
                    e.Graphics.DrawString(cmbTargetDestDrive.Items[e.Index].ToString(), this.Font, System.Drawing.Brushes.Black, e.Bounds);
                }
            }
            catch
            {
            }
        }

        private void cmbTargetDestDrive_DropDownClosed(object sender, EventArgs e)
        {
        }

        private void pnlRestorepOptions2_VisibleChanged(object sender, EventArgs e)
        {
            try
            {
                // Only on the restore disk tab, and only while the check-disk label shows text and
                // chkdsk.exe is found running, are the restore controls realigned and disabled.
                if (RestoreHDDTab && lblChkDsk.Visible && !string.IsNullOrEmpty(lblChkDsk.Text) && GarviNix.Utility.Util.IsExeRunning("chkdsk.exe", false))
                {
                    RestoreHDDCtrlsAlign();
                    EnableDisableCtrls(false);
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Events        

        #region Methods
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The components container is released only on an explicit dispose. A finalizer call,
            // where disposing is false, goes straight to the base class.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Methods
    }
}
