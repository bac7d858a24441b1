using System.Drawing;
using System.Windows.Forms;
using GarviNix.Utility;
using UserControls.Utility;

namespace Backup.Forms
{
    /// <summary>
    /// Asks before a restore writes over the files at their original place: Yes restores there,
    /// No goes back to choosing (IsFromRestoreButton: the question came from the restore button,
    /// so the choice stays as it was).
    /// </summary>
    public class RestoreOrigLoc : Form
    {
        public bool IsFromRestoreButton;

        public RestoreOrigLoc()
        {
            Name = "RestoreOrigLoc";
            Text = Util.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(420, 130);
            Label message = new Label { Text = "Restoring to the original location replaces the files there. Do you want to continue?" };
            message.SetBounds(15, 15, 390, 60);
            Button yes = new Button { Text = LocalizationUtility.GetLocalizationString("YES"), DialogResult = DialogResult.Yes };
            Button no = new Button { Text = LocalizationUtility.GetLocalizationString("NO"), DialogResult = DialogResult.No };
            yes.SetBounds(220, 90, 90, 28);
            no.SetBounds(315, 90, 90, 28);
            AcceptButton = yes;
            CancelButton = no;
            Controls.AddRange(new Control[] { message, yes, no });
        }
    }
}
