using System;
using System.Drawing;
using System.Windows.Forms;
using Client.Utility;
using GarviNix.Utility;
using UserControls;

namespace Backup.Forms
{
    /// <summary>
    /// The outcome of adopting or creating this computer's backup location: on success (OK ends
    /// the adoption) or on failure with its reason (OK ends it, Try again goes back to the choice).
    /// The adoption forms answer Yes for OK and Cancel for Try again.
    /// </summary>
    public class AdoptPCRename : Form
    {
        private readonly Label lblTitle;
        private readonly Label lblDescription;
        private readonly CustomButton btnOk;
        private readonly CustomButton btnTryAgain;

        public AdoptPCRename()
        {
            lblTitle = new Label();
            lblDescription = new Label();
            btnOk = new CustomButton();
            btnTryAgain = new CustomButton();
            SuspendLayout();

            lblTitle.AutoSize = true;
            lblTitle.Font = new Font("Arial", 16F, FontStyle.Bold, GraphicsUnit.Pixel);
            lblTitle.ForeColor = Color.FromArgb(0, 113, 188);
            lblTitle.Location = new Point(20, 18);
            lblTitle.Name = "lblTitle";

            lblDescription.Location = new Point(20, 60);
            lblDescription.Size = new Size(460, 80);
            lblDescription.Name = "lblDescription";

            SetupButton(btnOk, "OK", DialogResult.Yes, new Point(387, 152));
            SetupButton(btnTryAgain, "Try again", DialogResult.Cancel, new Point(284, 152));

            Controls.Add(lblTitle);
            Controls.Add(lblDescription);
            Controls.Add(btnTryAgain);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
            CancelButton = btnTryAgain;
            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(500, 200);
            Font = new Font("Arial", 13F, FontStyle.Regular, GraphicsUnit.Pixel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "AdoptPCRename";
            Text = Util.ProductName;
            Icon = Properties.Resources.form_icon;
            ResumeLayout(false);
            PerformLayout();
        }

        private static void SetupButton(CustomButton button, string text, DialogResult result, Point location)
        {
            button.Text = text;
            button.DialogResult = result;
            button.Location = location;
            button.Size = new Size(93, 33);
            button.ForeColor = Color.White;
            button.Font = new Font("Arial", 13F, FontStyle.Bold, GraphicsUnit.Pixel);
            button.CornerRadius.All = 4;
            button.CustomStyle.NormalColor = CustomButtonColor.Default_Normal;
            button.CustomStyle.SelectionColor = CustomButtonColor.Default_Selection;
            button.CustomStyle.MouseHoverColor = CustomButtonColor.Default_MouseHover;
            button.CustomStyle.ClickColor = CustomButtonColor.Default_Click;
        }

        /// <summary>
        /// The location was adopted or created: this computer backs up under its name.
        /// </summary>
        public void SetAdoptionDescription()
        {
            GlobalOperation oper = new GlobalOperation();
            string name = new Util(oper.sAppPath, oper.sEXEPath).GetCompName(oper.sUsername);
            lblTitle.Text = "Computer set up";
            lblDescription.Text = "Your computer '" + name + "' is set up. Its backups are kept in this location from now on.";
            btnTryAgain.Visible = false;
        }

        /// <summary>
        /// The location could not be adopted or created, for the reason given.
        /// </summary>
        public void SetErrorDescription(string description)
        {
            lblTitle.Text = "Computer not set up";
            lblDescription.Text = description ?? string.Empty;
            btnTryAgain.Visible = true;
        }
    }
}
