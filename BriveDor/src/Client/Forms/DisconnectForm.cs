using System;
using System.Drawing;
using System.Windows.Forms;

namespace Client.Forms
{
    /// <summary>
    /// The small window under the user name that holds the sign-in control's disconnect panel
    /// (Main_UI.ShowLoginScreen("DisConnect")). It closes when it loses the focus, unless a
    /// disconnect is being carried out (isDisconnectEnabled).
    /// </summary>
    public class DisconnectForm : Form
    {
        public bool isDisconnectEnabled;

        /// <summary>The arrow at the window's top that points at what it belongs to.</summary>
        public PictureBox pictArrowCap = new PictureBox();

        public DisconnectForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            BackColor = Color.White;
            Name = "DisconnectForm";
            pictArrowCap.SetBounds(20, 0, 16, 10);
            Controls.Add(pictArrowCap);
            Deactivate += DisconnectForm_Deactivate;
        }

        private void DisconnectForm_Deactivate(object sender, EventArgs e)
        {
            if (!isDisconnectEnabled && !IsDisposed)
                Close();
        }
    }
}
