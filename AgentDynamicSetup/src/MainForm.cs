using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AgentDynamicSetup
{
    /// <summary>
    /// The setup wizard: the integrator's branding, the customer (from the build or through the
    /// Galromex log-in), and the agent's installation on this computer or, through NetworkViewForm, on the network.
    /// </summary>
    public class MainForm : Form
    {
        private IContainer components;
        private Panel headerPanel;
        private PictureBox logoPictureBox;
        private GroupBox groupBox1;
        private Label label1;
        private Label label2;
        private ComboBox customersComboBox;
        private Button loginButton;
        private CheckBox newAgentCheckBox;
        private Label statusLabel;
        private Button networkButton;
        private Button installButton;
        private Button closeButton;

        public MainForm()
        {
            InitializeComponent();
            Icon = Program.ApplicationTrayIcon;
            logoPictureBox.Image = Program.ApplicationLogoImage;
            headerPanel.BackColor = ColorTranslator.FromHtml(Program.HeaderColor);
            newAgentCheckBox.Visible = Program.GetEncryptedAgentID() != null;

            if (!String.IsNullOrEmpty(Program.customizedCustomerId))
            {
                customersComboBox.Items.Add(new ComboboxItem { Text = Program.customizedCustomerName, Value = Program.customizedCustomerId });
                customersComboBox.SelectedIndex = 0;
                loginButton.Enabled = false;
            }
        }

        private void loginButton_Click(object sender, EventArgs e)
        {
            Dictionary<string, string> customers = new AppLoginCredDialog().ShowDialogAndReturnCustomersList();
            List<ComboboxItem> items = new List<ComboboxItem>();
            foreach (KeyValuePair<string, string> customer in customers)
                items.Add(new ComboboxItem { Text = customer.Value, Value = customer.Key });
            items.Sort();

            customersComboBox.Items.Clear();
            customersComboBox.Items.AddRange(items.ToArray());
            statusLabel.Text = items.Count == 0 ? "" : "Choose the customer, then Install.";
        }

        private void customersComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboboxItem item = customersComboBox.SelectedItem as ComboboxItem;
            Program.selectedCustomerId = item == null ? null : (string)item.Value;
            installButton.Enabled = item != null;
        }

        private void installButton_Click(object sender, EventArgs e)
        {
            Cursor = Cursors.WaitCursor;
            try
            {
                ShowStatus("Downloading the agent...");
                string msiPath = LocalInsaller.DownloadLatestAgent(Program.DynamicAgentUrl);
                LocalInsaller.SetIntegratorLogin(Program.customizedIntegratorLogin, Program.selectedCustomerId,
                                                 LocalInsaller.GetAccountEnvironment(Program.customizedIntegratorLogin).EnvironmentStatus);

                ShowStatus("Installing the agent...");
                int exitCode = LocalInsaller.RunCommand(msiPath, "/qn");
                if (exitCode == 0 && newAgentCheckBox.Checked)
                    Program.ClearAgentIDAndRestartService();
                ShowStatus(exitCode == 0 ? "The agent is installed." : "The installation failed (msiexec exit code " + exitCode + ").");
            }
            catch (Exception ex)
            {
                ShowStatus("The installation failed: " + ex.Message);
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        private void ShowStatus(string text)
        {
            statusLabel.Text = text;
            statusLabel.Refresh();
        }

        private void networkButton_Click(object sender, EventArgs e)
        {
            Hide();
            using (NetworkViewForm networkViewF = new NetworkViewForm())
                networkViewF.ShowDialog();
            Show();
        }

        private void closeButton_Click(object sender, EventArgs e)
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
            headerPanel = new Panel();
            logoPictureBox = new PictureBox();
            groupBox1 = new GroupBox();
            label1 = new Label();
            label2 = new Label();
            customersComboBox = new ComboBox();
            loginButton = new Button();
            newAgentCheckBox = new CheckBox();
            statusLabel = new Label();
            networkButton = new Button();
            installButton = new Button();
            closeButton = new Button();
            headerPanel.SuspendLayout();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // headerPanel
            // 
            headerPanel.Controls.Add(logoPictureBox);
            headerPanel.Dock = DockStyle.Top;
            headerPanel.Name = "headerPanel";
            headerPanel.Size = new Size(460, 80);
            headerPanel.TabIndex = 0;
            // 
            // logoPictureBox
            // 
            logoPictureBox.Location = new Point(13, 10);
            logoPictureBox.Name = "logoPictureBox";
            logoPictureBox.Size = new Size(200, 60);
            logoPictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            logoPictureBox.TabIndex = 0;
            logoPictureBox.TabStop = false;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(customersComboBox);
            groupBox1.Controls.Add(loginButton);
            groupBox1.Controls.Add(newAgentCheckBox);
            groupBox1.Controls.Add(statusLabel);
            groupBox1.Location = new Point(13, 93);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(434, 160);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = "Agent Installation";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(7, 20);
            label1.Name = "label1";
            label1.Size = new Size(300, 13);
            label1.TabIndex = 0;
            label1.Text = "Please log in and choose the customer of this computer's agent";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(7, 55);
            label2.Name = "label2";
            label2.Size = new Size(54, 13);
            label2.TabIndex = 1;
            label2.Text = "Customer:";
            // 
            // customersComboBox
            // 
            customersComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            customersComboBox.Location = new Point(116, 52);
            customersComboBox.Name = "customersComboBox";
            customersComboBox.Size = new Size(224, 21);
            customersComboBox.TabIndex = 2;
            customersComboBox.SelectedIndexChanged += customersComboBox_SelectedIndexChanged;
            // 
            // loginButton
            // 
            loginButton.Location = new Point(346, 51);
            loginButton.Name = "loginButton";
            loginButton.Size = new Size(75, 23);
            loginButton.TabIndex = 3;
            loginButton.Text = "Log in...";
            loginButton.UseVisualStyleBackColor = true;
            loginButton.Click += loginButton_Click;
            // 
            // newAgentCheckBox
            // 
            newAgentCheckBox.AutoSize = true;
            newAgentCheckBox.Location = new Point(10, 90);
            newAgentCheckBox.Name = "newAgentCheckBox";
            newAgentCheckBox.Size = new Size(330, 17);
            newAgentCheckBox.TabIndex = 4;
            newAgentCheckBox.Text = "An agent is registered here: register it again for this customer";
            newAgentCheckBox.UseVisualStyleBackColor = true;
            // 
            // statusLabel
            // 
            statusLabel.AutoSize = true;
            statusLabel.Location = new Point(7, 125);
            statusLabel.Name = "statusLabel";
            statusLabel.Size = new Size(0, 13);
            statusLabel.TabIndex = 5;
            // 
            // networkButton
            // 
            networkButton.Location = new Point(13, 265);
            networkButton.Name = "networkButton";
            networkButton.Size = new Size(130, 23);
            networkButton.TabIndex = 2;
            networkButton.Text = "Network Deployment...";
            networkButton.UseVisualStyleBackColor = true;
            networkButton.Click += networkButton_Click;
            // 
            // installButton
            // 
            installButton.Enabled = false;
            installButton.Location = new Point(291, 265);
            installButton.Name = "installButton";
            installButton.Size = new Size(75, 23);
            installButton.TabIndex = 3;
            installButton.Text = "Install";
            installButton.UseVisualStyleBackColor = true;
            installButton.Click += installButton_Click;
            // 
            // closeButton
            // 
            closeButton.Location = new Point(372, 265);
            closeButton.Name = "closeButton";
            closeButton.Size = new Size(75, 23);
            closeButton.TabIndex = 4;
            closeButton.Text = "Close";
            closeButton.UseVisualStyleBackColor = true;
            closeButton.Click += closeButton_Click;
            // 
            // MainForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(460, 300);
            Controls.Add(headerPanel);
            Controls.Add(groupBox1);
            Controls.Add(networkButton);
            Controls.Add(installButton);
            Controls.Add(closeButton);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "MainForm";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Agent Setup";
            headerPanel.ResumeLayout(false);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
