using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;

namespace BackupTray
{
    /// <summary>
    /// The tray's "Send Error Report" window: e-mail address, contact number, ticket number and
    /// the message go to the support server (Util.SendErrorReport) for the signed-in account. The
    /// address and number are kept for the next report and offered again.
    /// </summary>
    public class SendErrorReport : Form
    {
        private readonly TextBox txtEmail = new TextBox();
        private readonly TextBox txtContactNo = new TextBox();
        private readonly TextBox txtTicketNo = new TextBox();
        private readonly TextBox txtMessage = new TextBox();
        private readonly Label lblStatus = new Label();
        private readonly Button btnSend = new Button();
        private readonly Button btnCancel = new Button();
        private readonly BackgroundWorker bgSendErrorReport = new BackgroundWorker();
        private readonly string strLaunchedFrom;
        private readonly string LOCALPATH;
        private readonly string IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        private readonly string IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
        private readonly string IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
        private readonly string ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        private readonly Util objUtil;
        private string sUserName = string.Empty;
        private bool bSuccess;

        /// <summary>
        /// launchedFrom is "FromMain" when the main window asked for the report (tray mode
        /// senderr).
        /// </summary>
        public SendErrorReport(string launchedFrom)
        {
            strLaunchedFrom = launchedFrom;
            LOCALPATH = Util.GetLocalPath();
            objUtil = new Util(LOCALPATH, Application.StartupPath + "\\");
            SuspendLayout();
            Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(440, 340);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "SendErrorReport";
            Text = LocalizationUtility.GetLocalizedMessage("MSG_SEND_ERR_RPT");

            AddRow("lblEmail", "E-mail address", txtEmail, "txtEmail", 15);
            AddRow("lblContactNo", "Contact number", txtContactNo, "txtContactNo", 45);
            AddRow("lblTicketNo", "Ticket number", txtTicketNo, "txtTicketNo", 75);
            Controls.Add(new Label { Name = "lblMessage", Text = "Message", Location = new Point(15, 108), AutoSize = true });
            txtMessage.Name = "txtMessage";
            txtMessage.Multiline = true;
            txtMessage.ScrollBars = ScrollBars.Vertical;
            txtMessage.Location = new Point(15, 128);
            txtMessage.Size = new Size(410, 140);
            Controls.Add(txtMessage);
            lblStatus.Name = "lblStatus";
            lblStatus.Location = new Point(15, 276);
            lblStatus.Size = new Size(410, 18);
            Controls.Add(lblStatus);
            btnSend.Name = "btnSend";
            btnSend.Text = "Send";
            btnSend.Location = new Point(255, 300);
            btnSend.Click += btnSend_Click;
            Controls.Add(btnSend);
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(345, 300);
            btnCancel.Click += (s, e) => Close();
            Controls.Add(btnCancel);
            AcceptButton = btnSend;
            ResumeLayout(false);

            bgSendErrorReport.DoWork += bgSendErrorReport_DoWork;
            bgSendErrorReport.RunWorkerCompleted += bgSendErrorReport_RunWorkerCompleted;
            Load += SendErrorReport_Load;
        }

        private void AddRow(string labelName, string label, TextBox box, string boxName, int top)
        {
            Controls.Add(new Label { Name = labelName, Text = label, Location = new Point(15, top + 3), AutoSize = true });
            box.Name = boxName;
            box.Location = new Point(140, top);
            box.Width = 285;
            Controls.Add(box);
        }

        /// <summary>
        /// The signed-in user and the address and number of the last report.
        /// </summary>
        private void SendErrorReport_Load(object sender, EventArgs e)
        {
            string email = string.Empty, contact = string.Empty;
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\", IBWINIDRIVEINI, ELMERAIDRIVE, "UserName", ref sUserName);
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EmailSendErrRep", ref email);
            objUtil.ReadUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ContactNoSendErrRep", ref contact);
            if (txtEmail.Text == string.Empty)
            {
                txtEmail.Text = email;
            }
            if (txtContactNo.Text == string.Empty)
            {
                txtContactNo.Text = contact;
            }
        }

        public void RerenderWindow()
        {
            LocalizationUtility.RenderControls(this);
        }

        /// <summary>
        /// The address must be given and valid and the message written; then the report goes out
        /// in the background, its subject naming the product and the ticket.
        /// </summary>
        private void btnSend_Click(object sender, EventArgs e)
        {
            string message = string.Empty;
            if (txtEmail.Text.Trim() == string.Empty)
            {
                message = "MSG_ENTER_EMAIL";
            }
            else if (!Util.ValidateMailid(txtEmail.Text))
            {
                message = "MSG_VALID_EMAIL";
            }
            else if (txtMessage.Text.Trim() == string.Empty)
            {
                message = "MSG_ENTER_FEED_BACK";
            }
            if (message != string.Empty)
            {
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(message), string.Empty, MessageBoxFormButtons.OK);
                return;
            }
            if (bgSendErrorReport.IsBusy)
            {
                return;
            }
            string subject = Util.ProductName + LocalizationUtility.GetLocalizedMessage("MSG_SEND_ERR_REP_SUB");
            if (txtTicketNo.Text.Trim() != string.Empty)
            {
                subject += " [#" + txtTicketNo.Text.Trim() + "]";
            }
            objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "EmailSendErrRep", txtEmail.Text.Trim());
            objUtil.WriteUserProfile(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", IBWINSERVERINI, ELMERAIDRIVE, "ContactNoSendErrRep", txtContactNo.Text.Trim());
            lblStatus.Text = LocalizationUtility.GetLocalizedMessage("MSG_SEND_FEDBK_RPT");
            btnSend.Enabled = false;
            bgSendErrorReport.RunWorkerAsync(new string[] { txtEmail.Text.Trim(), txtContactNo.Text.Trim(), subject, txtMessage.Text.Trim() });
        }

        private void bgSendErrorReport_DoWork(object sender, DoWorkEventArgs e)
        {
            string[] report = (string[])e.Argument;
            bSuccess = objUtil.SendErrorReport(sUserName, report[0], report[1], report[2], report[3]);
        }

        private void bgSendErrorReport_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            btnSend.Enabled = true;
            if (bSuccess)
            {
                lblStatus.Text = string.Empty;
                Hide();
                MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_ERR_REPORT_SENT"), string.Empty, MessageBoxFormButtons.OK);
                Close();
            }
            else
            {
                lblStatus.Text = LocalizationUtility.GetLocalizedMessage("MSG_ERR_REPORT_FAILED");
            }
        }
    }
}
