/*
 * Collects administrative domain credentials, joins the username, password and domain into one
 * space-separated string, and returns it encrypted through Encryption.Encrypt.
 * ShowDialogAndReturnConnectioString blocks until the OK handler closes the form. If the window is
 * closed another way, it returns null because encryptedString was never set.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace AgentDynamicSetup
{
    public class LogonScriptCredDialog : Form
    {
        private string encryptedString;
        private IContainer components;
        private GroupBox groupBox1;
        private TextBox PasswordBox;
        private Label label4;
        private TextBox UsernameBox;
        private Label label3;
        private TextBox DomainBox;
        private Label label2;
        private Label label1;
        private Button OKbutton;
        public LogonScriptCredDialog()
        {
            InitializeComponent();
            Icon = Program.ApplicationTrayIcon;

            // When the user's domain equals the machine name, the case is ignored, the domain box
            // is disabled and stays empty. Otherwise the box is prefilled with the domain.
            if (Environment.UserDomainName.ToLower() == Environment.MachineName.ToLower())
            {
                DomainBox.Enabled = false;
            }
            else
            {
                DomainBox.Text = Environment.UserDomainName;
            }
            UsernameBox.Text = Environment.UserName;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            // An empty domain is written as two quote characters, so the joined string always has
            // three parts, e.g. admin secret "" rather than ending in a trailing space.
            string domain = string.IsNullOrEmpty(DomainBox.Text) ? "\"\"" : DomainBox.Text.Trim();

            string ConnectioString = UsernameBox.Text.Trim() + " " + PasswordBox.Text.Trim() + " " + domain;
            encryptedString = Encryption.Encrypt(ConnectioString, "<encryption-passphrase>", "<encryption-salt>");
            Close();
        }

        private void PasswordBox_KeyUp(object sender, KeyEventArgs e)
        {
            // The domain is not checked here. OK needs only a username and a password.
            if ((PasswordBox.Text.Length < 1) || (UsernameBox.Text.Length < 1))
            {
                OKbutton.Enabled = false;
                return;
            }

            OKbutton.Enabled = true;
        }

        public string ShowDialogAndReturnConnectioString()
        {
            ShowDialog();
            return encryptedString;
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
            PasswordBox = new TextBox();
            label4 = new Label();
            UsernameBox = new TextBox();
            label3 = new Label();
            DomainBox = new TextBox();
            label2 = new Label();
            label1 = new Label();
            OKbutton = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(PasswordBox);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(UsernameBox);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(DomainBox);
            groupBox1.Controls.Add(label2);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(OKbutton);
            groupBox1.Location = new Point(13, 13);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(393, 190);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Administrative Rights";
            // 
            // PasswordBox
            // 
            PasswordBox.Location = new Point(163, 130);
            PasswordBox.Name = "PasswordBox";
            PasswordBox.PasswordChar = '*';
            PasswordBox.Size = new Size(224, 20);
            PasswordBox.TabIndex = 7;
            PasswordBox.KeyUp += PasswordBox_KeyUp;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(20, 133);
            label4.Name = "label4";
            label4.Size = new Size(56, 13);
            label4.TabIndex = 6;
            label4.Text = "Password:";
            // 
            // UsernameBox
            // 
            UsernameBox.Location = new Point(163, 97);
            UsernameBox.Name = "UsernameBox";
            UsernameBox.Size = new Size(224, 20);
            UsernameBox.TabIndex = 5;
            UsernameBox.KeyUp += PasswordBox_KeyUp;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(20, 100);
            label3.Name = "label3";
            label3.Size = new Size(126, 13);
            label3.TabIndex = 4;
            label3.Text = "Administrative Username:";
            // 
            // DomainBox
            // 
            DomainBox.Location = new Point(163, 64);
            DomainBox.Name = "DomainBox";
            DomainBox.Size = new Size(224, 20);
            DomainBox.TabIndex = 3;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(20, 67);
            label2.Name = "label2";
            label2.Size = new Size(46, 13);
            label2.TabIndex = 2;
            label2.Text = "Domain:";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(7, 20);
            label1.Name = "label1";
            label1.Size = new Size(216, 13);
            label1.TabIndex = 1;
            label1.Text = "Please enter the domain administrative rights";
            // 
            // OKbutton
            // 
            OKbutton.Enabled = false;
            OKbutton.Location = new Point(312, 161);
            OKbutton.Name = "OKbutton";
            OKbutton.Size = new Size(75, 23);
            OKbutton.TabIndex = 0;
            OKbutton.Text = "Ok";
            OKbutton.UseVisualStyleBackColor = true;
            OKbutton.Click += button1_Click;
            // 
            // LogonScriptCredDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(418, 215);
            Controls.Add(groupBox1);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Icon = Properties.Resources.AgentIcon;
            Name = "LogonScriptCredDialog";
            Text = "Agents installation using logon script";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
