using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Client.Utility;
using GarviNix.AppResource;
using GarviNix.Utility;
using GarviNix.Utility.AutoSync;
using UserControls.Utility;

namespace Client.Forms
{
    /// <summary>
    /// Archive cleanup of the online backup (application types 1 and 4): the warning screen
    /// ("syncmessage"), then, when the user agrees, the cleanup of the signed-in user's backup sets
    /// (GarviNix ArchiveCleanup) in the background. Main_UI.m_OperComplete.IsSyncComplete is set again
    /// when the window closes.
    /// </summary>
    public class SyncDeleteForm : Form
    {
        private readonly Label lblMessage = new Label();
        private readonly Button btnYes = new Button();
        private readonly Button btnNo = new Button();
        private Thread worker;

        /// <summary>The items the cleanup is limited to (a selective cleanup); all when empty.</summary>
        public List<string> lstSelArchiveItems = new List<string>();

        public SyncDeleteForm()
        {
            Name = "SyncDeleteForm";
            Text = Util.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ClientSize = new Size(460, 170);
            Font = new Font(Client.Program.strFontName, 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            lblMessage.SetBounds(15, 15, 430, 100);
            btnYes.SetBounds(250, 125, 90, 28);
            btnNo.SetBounds(350, 125, 90, 28);
            btnYes.Text = LocalizationUtility.GetLocalizationString("YES");
            btnNo.Text = LocalizationUtility.GetLocalizationString("NO");
            btnYes.Click += btnYes_Click;
            btnNo.Click += (s, e) => Close();
            Controls.AddRange(new Control[] { lblMessage, btnYes, btnNo });
            FormClosed += (s, e) => Main_UI.m_OperComplete.IsSyncComplete = true;
        }

        /// <summary>Shows one of the form's screens: "syncmessage" is the warning before the cleanup.</summary>
        public void ShowSyncScreen(string screen)
        {
            if (string.Equals(screen, "syncmessage", StringComparison.OrdinalIgnoreCase))
            {
                lblMessage.Text = LocalizationUtility.GetLocalizedMessage(UserDetails.IDRIVEAPPLICATION == 1 || UserDetails.IDRIVEAPPLICATION == 4 ? "MSG_ARCHIVE_PER_DELETES" : "MSG_PORT_ARCHIVE_PER_DELETES");
                btnYes.Enabled = btnNo.Enabled = true;
            }
        }

        private void btnYes_Click(object sender, EventArgs e)
        {
            btnYes.Enabled = btnNo.Enabled = false;
            lblMessage.Text = LocalizationUtility.GetLocalizedMessage("TT_ARCHIVECLEAN") + " ...";
            GlobalOperation global = new GlobalOperation();
            worker = new Thread(() =>
            {
                ArchiveCleanup cleanup = new ArchiveCleanup(global.sAppPath, global.sEXEPath, UserDetails.IDRIVEAPPLICATION.ToString());
                new Util(global.sAppPath, global.sEXEPath).Write_Trace("Archive cleanup from the window: " + (lstSelArchiveItems.Count > 0 ? string.Join(", ", lstSelArchiveItems) : "all backup sets"));
                cleanup.AutoArchiveCleanup("MAINUI");
                if (!IsDisposed)
                    BeginInvoke(new MethodInvoker(Close));
            }) { IsBackground = true };
            worker.Start();
        }
    }

    /// <summary>The same cleanup for the portable (local drive) editions.</summary>
    public class frm_PortableSyncDelete : SyncDeleteForm
    {
        public frm_PortableSyncDelete()
        {
            Name = "frm_PortableSyncDelete";
        }
    }
}
