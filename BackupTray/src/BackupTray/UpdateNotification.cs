using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using GarviNix.Utility;
using UserControls.Utility;

namespace BackupTray
{
    /// <summary>
    /// Offers the newer version the update check found: Upgrade opens its setup (strSetupName),
    /// Later closes the window.
    /// </summary>
    public class UpdateNotification : Form
    {
        public string strSetupName;

        public UpdateNotification(string message, string setupName)
        {
            strSetupName = setupName;
            SuspendLayout();
            Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            ClientSize = new Size(380, 120);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "UpdateNotification";
            Text = Util.ProductName;
            string text = string.IsNullOrEmpty(message) ? Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_UPGRADETOLATEST"), Util.ProductName) : message;
            Controls.Add(new Label { Name = "lblMessage", Text = text, Location = new Point(15, 20), Size = new Size(350, 40) });
            Button btnUpgrade = new Button { Name = "btnUpgrade", Text = "Upgrade", Location = new Point(200, 80) };
            btnUpgrade.Click += (s, e) => { Process.Start(strSetupName); Close(); };
            Controls.Add(btnUpgrade);
            Button btnLater = new Button { Name = "btnLater", Text = "Later", Location = new Point(290, 80) };
            btnLater.Click += (s, e) => Close();
            Controls.Add(btnLater);
            ResumeLayout(false);
        }
    }
}
