using System;
using System.Drawing;
using System.Windows.Forms;
using GarviNix.Utility;
using UserControls;

namespace Backup.Forms
{
    /// <summary>
    /// Asked when the user leaves the adoption without choosing a location: whether to create a
    /// new location for this computer instead (CreateNewLocationEvent) or go back.
    /// </summary>
    public class AdoptionCancelConfirmation : Form
    {
        public event EventHandler CreateNewLocationEvent;

        public AdoptionCancelConfirmation()
        {
            Label lblMessage = new Label();
            CustomButton btnCreate = new CustomButton();
            CustomButton btnBack = new CustomButton();
            SuspendLayout();
            lblMessage.Location = new Point(20, 20);
            lblMessage.Size = new Size(400, 60);
            lblMessage.Text = "This computer needs a backup location. Would you like to create a new location for it?";
            SetupButton(btnCreate, "Create", DialogResult.Yes, new Point(224, 96));
            SetupButton(btnBack, "Back", DialogResult.No, new Point(327, 96));
            btnCreate.Click += (s, e) => { if (CreateNewLocationEvent != null) CreateNewLocationEvent(this, EventArgs.Empty); };
            Controls.Add(lblMessage);
            Controls.Add(btnCreate);
            Controls.Add(btnBack);
            AcceptButton = btnCreate;
            CancelButton = btnBack;
            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(440, 145);
            Font = new Font("Arial", 13F, FontStyle.Regular, GraphicsUnit.Pixel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Name = "AdoptionCancelConfirmation";
            Text = Util.ProductName;
            ResumeLayout(false);
        }

        private static void SetupButton(CustomButton button, string text, DialogResult result, Point location)
        {
            button.Text = text;
            button.DialogResult = result;
            button.Location = location;
            button.Size = new Size(93, 33);
            button.ForeColor = Color.White;
            button.CornerRadius.All = 4;
            button.CustomStyle.NormalColor = CustomButtonColor.Default_Normal;
            button.CustomStyle.SelectionColor = CustomButtonColor.Default_Selection;
            button.CustomStyle.MouseHoverColor = CustomButtonColor.Default_MouseHover;
            button.CustomStyle.ClickColor = CustomButtonColor.Default_Click;
        }
    }
}
