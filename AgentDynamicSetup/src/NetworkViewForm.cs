using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.DirectoryServices;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;

namespace AgentDynamicSetup
{
    /// <summary>
    /// Network deployment: the computers of the domain or workgroup with their OS and status, and the
    /// agent's remote installation on the checked ones, with the administrative credentials of LogonScriptCredDialog.
    /// </summary>
    public class NetworkViewForm : Form
    {
        private IContainer components;
        private GroupBox groupBox1;
        private Label label1;
        private DataGridView pcGridView;
        private DataGridViewCheckBoxColumn checkedColumn;
        private DataGridViewTextBoxColumn machineColumn;
        private DataGridViewTextBoxColumn ipColumn;
        private DataGridViewTextBoxColumn osColumn;
        private DataGridViewImageColumn statusPictureColumn;
        private DataGridViewTextBoxColumn statusColumn;
        internal Button backBTN;
        private Button scanButton;
        private Button installButton;
        private List<PcAndStatus> computers = new List<PcAndStatus>();
        private SortOrder sortOrder = SortOrder.None;
        private string credentials;

        public NetworkViewForm()
        {
            InitializeComponent();
            Icon = Program.ApplicationTrayIcon;
        }

        private bool AskCredentials()
        {
            if (credentials == null)
                credentials = new LogonScriptCredDialog().ShowDialogAndReturnConnectioString();
            return credentials != null;
        }

        private static List<PcOverLan> GetComputersOverLan()
        {
            string domain;
            string group = OSInformation.IsPartOfDomain(out domain) ? domain : OSInformation.GetWorkgroupName();
            List<PcOverLan> list = new List<PcOverLan>();
            using (DirectoryEntry root = new DirectoryEntry("WinNT://" + group))
            {
                foreach (DirectoryEntry child in root.Children)
                {
                    if (child.SchemaClassName != "Computer")
                        continue;
                    try
                    {
                        IPAddress ip = Dns.GetHostAddresses(child.Name).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork);
                        if (ip != null)
                            list.Add(new PcOverLan { Name = child.Name, IP = ip.ToString() });
                    }
                    catch (SocketException) { }
                }
            }
            list.Sort(new PCOverLanComparer("Name", SortOrder.Ascending));
            return list;
        }

        private void scanButton_Click(object sender, EventArgs e)
        {
            if (!AskCredentials())
                return;
            string[] cred = LocalInsaller.DecryptCredentials(credentials);

            Cursor = Cursors.WaitCursor;
            computers.Clear();
            foreach (PcOverLan pc in GetComputersOverLan())
            {
                PcAndStatus item;
                try
                {
                    item = new PcAndStatus(pc.Name, pc.IP, OSInformation.getOSInfo(pc.Name, cred[2], cred[0], cred[1], pc.IP), "Ready", false, SystemIcons.Information.ToBitmap());
                }
                catch (Exception ex)
                {
                    item = new PcAndStatus(pc.Name, pc.IP, "", ex.Message, false, SystemIcons.Error.ToBitmap());
                }
                item.ResizeImage();
                computers.Add(item);
            }
            ShowComputers();
            Cursor = Cursors.Default;
        }

        private void installButton_Click(object sender, EventArgs e)
        {
            pcGridView.EndEdit();
            List<PcAndStatus> chosen = computers.Where(pc => pc.Checked).ToList();
            if (chosen.Count == 0 || !AskCredentials())
                return;
            string[] cred = LocalInsaller.DecryptCredentials(credentials);
            string environmentStatus = LocalInsaller.GetAccountEnvironment(Program.customizedIntegratorLogin).EnvironmentStatus;

            Cursor = Cursors.WaitCursor;
            foreach (PcAndStatus pc in chosen)
            {
                string msiUrl = pc.OS.EndsWith("32-bit") ? Program.AgentUrl86 : Program.DynamicAgentUrl;
                try
                {
                    uint result = RemoteInstallHandler.Install(pc.Machine, pc.IPAddress, cred[2], cred[0], cred[1], msiUrl, Program.selectedCustomerId, environmentStatus);
                    pc.Status = result == 0 ? "Installation started" : "Installation failed (" + result + ")";
                    pc.StatusPicture = result == 0 ? SystemIcons.Information.ToBitmap() : SystemIcons.Error.ToBitmap();
                }
                catch (Exception ex)
                {
                    pc.Status = ex.Message;
                    pc.StatusPicture = SystemIcons.Error.ToBitmap();
                }
                pc.ResizeImage();
            }
            ShowComputers();
            Cursor = Cursors.Default;
        }

        private void ShowComputers()
        {
            pcGridView.DataSource = null;
            pcGridView.DataSource = computers;
        }

        private void pcGridView_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            pcGridView.EndEdit();
            sortOrder = sortOrder == SortOrder.Ascending ? SortOrder.Descending : SortOrder.Ascending;
            computers.Sort(new PCAndStatusComparer(pcGridView.Columns[e.ColumnIndex].DataPropertyName, sortOrder));
            ShowComputers();
        }

        private void backBTN_Click(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            groupBox1 = new GroupBox();
            label1 = new Label();
            pcGridView = new DataGridView();
            checkedColumn = new DataGridViewCheckBoxColumn();
            machineColumn = new DataGridViewTextBoxColumn();
            ipColumn = new DataGridViewTextBoxColumn();
            osColumn = new DataGridViewTextBoxColumn();
            statusPictureColumn = new DataGridViewImageColumn();
            statusColumn = new DataGridViewTextBoxColumn();
            backBTN = new Button();
            scanButton = new Button();
            installButton = new Button();
            groupBox1.SuspendLayout();
            ((ISupportInitialize)pcGridView).BeginInit();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(pcGridView);
            groupBox1.Location = new Point(13, 13);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(614, 330);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Computers on the network";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(7, 20);
            label1.Name = "label1";
            label1.Size = new Size(380, 13);
            label1.TabIndex = 0;
            label1.Text = "Scan the network, check the computers to install the agent on, then Install";
            // 
            // pcGridView
            // 
            pcGridView.AllowUserToAddRows = false;
            pcGridView.AllowUserToDeleteRows = false;
            pcGridView.AutoGenerateColumns = false;
            pcGridView.BackgroundColor = Color.White;
            pcGridView.Columns.AddRange(new DataGridViewColumn[] { checkedColumn, machineColumn, ipColumn, osColumn, statusPictureColumn, statusColumn });
            pcGridView.Location = new Point(10, 40);
            pcGridView.Name = "pcGridView";
            pcGridView.RowHeadersVisible = false;
            pcGridView.Size = new Size(594, 280);
            pcGridView.TabIndex = 1;
            pcGridView.ColumnHeaderMouseClick += pcGridView_ColumnHeaderMouseClick;
            // 
            // checkedColumn
            // 
            checkedColumn.DataPropertyName = "Checked";
            checkedColumn.HeaderText = "";
            checkedColumn.Name = "checkedColumn";
            checkedColumn.Width = 30;
            // 
            // machineColumn
            // 
            machineColumn.DataPropertyName = "Machine";
            machineColumn.HeaderText = "Computer";
            machineColumn.Name = "machineColumn";
            machineColumn.ReadOnly = true;
            machineColumn.Width = 120;
            // 
            // ipColumn
            // 
            ipColumn.DataPropertyName = "IPAddress";
            ipColumn.HeaderText = "IP Address";
            ipColumn.Name = "ipColumn";
            ipColumn.ReadOnly = true;
            ipColumn.Width = 100;
            // 
            // osColumn
            // 
            osColumn.DataPropertyName = "OS";
            osColumn.HeaderText = "Operating System";
            osColumn.Name = "osColumn";
            osColumn.ReadOnly = true;
            osColumn.Width = 160;
            // 
            // statusPictureColumn
            // 
            statusPictureColumn.DataPropertyName = "StatusPicture";
            statusPictureColumn.HeaderText = "";
            statusPictureColumn.Name = "statusPictureColumn";
            statusPictureColumn.ReadOnly = true;
            statusPictureColumn.Width = 30;
            // 
            // statusColumn
            // 
            statusColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            statusColumn.DataPropertyName = "Status";
            statusColumn.HeaderText = "Status";
            statusColumn.Name = "statusColumn";
            statusColumn.ReadOnly = true;
            // 
            // backBTN
            // 
            backBTN.Location = new Point(13, 355);
            backBTN.Name = "backBTN";
            backBTN.Size = new Size(75, 23);
            backBTN.TabIndex = 1;
            backBTN.Text = "< Back";
            backBTN.UseVisualStyleBackColor = true;
            backBTN.Click += backBTN_Click;
            // 
            // scanButton
            // 
            scanButton.Location = new Point(471, 355);
            scanButton.Name = "scanButton";
            scanButton.Size = new Size(75, 23);
            scanButton.TabIndex = 2;
            scanButton.Text = "Scan";
            scanButton.UseVisualStyleBackColor = true;
            scanButton.Click += scanButton_Click;
            // 
            // installButton
            // 
            installButton.Location = new Point(552, 355);
            installButton.Name = "installButton";
            installButton.Size = new Size(75, 23);
            installButton.TabIndex = 3;
            installButton.Text = "Install";
            installButton.UseVisualStyleBackColor = true;
            installButton.Click += installButton_Click;
            // 
            // NetworkViewForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(640, 390);
            Controls.Add(groupBox1);
            Controls.Add(backBTN);
            Controls.Add(scanButton);
            Controls.Add(installButton);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "NetworkViewForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Agent Network Deployment";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((ISupportInitialize)pcGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
