/*
 * Toggles collapsible settings sections when a section header panel or its expander picture is
 * clicked, swapping the expander icon to match the new state. Paint handlers keep help and disable
 * icons placed just right of their labels, so the layout follows label widths. Dispose releases
 * the designer component container.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#pragma warning disable 1591

namespace UserControls
{
    public partial class Settings : UserControl
    {
        #region Handlers

        private void pictureBox1_Click_1(object sender, EventArgs e)
        {
            try
            {
                // The sender may be a PictureBox or a header Panel, so dynamic lets Name be read
                // the same way in both cases.
                dynamic img = sender as PictureBox;
                Panel pl = null;
                PictureBox pic1 = null;

                if (img == null)
                {
                    pl = sender as Panel;
                    img = pl;
                }

                // For a header panel click, the icon to update is its child picture tagged
                // "ExpandCollapse". Otherwise it is the clicked picture itself.
                pic1 = (PictureBox)((sender is Panel) ? pl.Controls.OfType<PictureBox>().Where(x => Convert.ToString(x.Tag) == "ExpandCollapse").FirstOrDefault() : img);

                Panel panel = null;
                // Each header and its expander map to the same section, so either click toggles
                // it. Unknown names leave panel null and nothing changes.
                switch ((string)(img.Name))
                {
                    case "pnlHeader_GeneralSettings":
                    case "picBox_Expander_GeneralSettings":
                        panel = pnlOptions;
                        break;
                    case "pnlHeader_ExcludeFromBackup":
                    case "picBox_Expander_ExcludeFromBackup":
                        panel = pnlExclude;
                        break;
                    case "pnlHeader_BandWidthThrottle":
                    case "picBox_Expander_BandwidthThrottle":
                        panel = pnlBWThrottle;
                        break;
                    case "pnlHeader_CPUThrottle":
                    case "picBox_Expander_CPUThrottle":
                        panel = flowPnlThrottleCPU;
                        break;
                    case "pnlHeader_MappedDriveSetup":
                    case "picBox_Expander_MappedDriveSetup":
                        panel = pnlMapped;
                        break;
                    default:
                        break;
                }

                if (panel != null)
                {
                    panel.Visible = !panel.Visible;
                    // A hidden section that becomes visible shows the collapse icon. A visible one
                    // that hides shows the expand icon.
                    pic1.Image = panel.Visible ? Backup.Properties.Resources.collapse_icon : Backup.Properties.Resources.expand_icon;
                    if (panel.Visible)
                    {
                        // Only an opened section is scrolled into view within the outer panel.
                        fpnl_OuterPanel.ScrollControlIntoView(panel);
                    }
                }
            }
            catch
            {
            }
        }

        #endregion

        private void pictExclHelp_Paint(object sender, PaintEventArgs e)
        {
            // With label2 at X 10 and width 80, the help icon lands at X 93, Y 15.
            pictExclHelp.Location = new Point(label2.Location.X + label2.Width + 3, 15);
        }

        private void pictExclDis_Paint(object sender, PaintEventArgs e)
        {
            // Chained to the help icon's current position, with a 5-pixel gap.
            pictExclDis.Location = new Point(pictExclHelp.Location.X + pictExclHelp.Width + 5, 15);
        }

        private void pictMapSetupHelp_Paint(object sender, PaintEventArgs e)
        {
            pictMapSetupHelp.Location = new Point(lblAuthentication.Location.X + lblAuthentication.Width + 5, 96);
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components stays null when the designer created no components.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
#pragma warning restore 1591
