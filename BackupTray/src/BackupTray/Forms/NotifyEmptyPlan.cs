using System.Drawing;
using System.Windows.Forms;
using GarviNix.Utility;
using UserControls.Utility;

namespace BackupTray.Forms
{
    /// <summary>
    /// Tells the user that this computer's backup set is empty (the service's EmptyPlan), so
    /// nothing is backed up yet.
    /// </summary>
    public partial class NotifyEmptyPlan : Form
    {
        public NotifyEmptyPlan()
        {
            SuspendLayout();
            Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(360, 120);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            TopMost = true;
            Name = "NotifyEmptyPlan";
            Text = "NotifyEmptyPlan";
            Controls.Add(new Label { Name = "lblEmptyPlan", Text = Util.ProductName + ": " + LocalizationUtility.GetLocalizedMessage("MSG_BKPSET_EMPTY"), Location = new Point(15, 20), Size = new Size(330, 40) });
            Button btnOk = new Button { Name = "btnOk", Text = "OK", Location = new Point(270, 80), DialogResult = DialogResult.OK };
            Controls.Add(btnOk);
            AcceptButton = btnOk;
            ResumeLayout(false);
        }
    }
}
