/*
 * Collects a password for the current Windows user, posts the username and password as a JSON
 * object to a resolver endpoint, and turns the JSON reply into a string-to-string map. Callers use
 * ShowDialogAndReturnCustomersList, which blocks in ShowDialog until the OK handler closes the
 * form, then returns the map. A failed request or an unreadable reply keeps the form open with the
 * error label shown, so the user can retry. Closing the window without a successful reply returns
 * the empty map created with the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;
using System.Windows.Forms;

namespace AgentDynamicSetup
{
    public class AppLoginCredDialog : Form
    {
        /// <summary>
        /// Read once, on first use of the class. The base comes from SETUP_APP_RESOLVER_ADDRESS
        /// when set, else the default, and the path is appended in both cases.
        /// </summary>
        private static readonly string url = (Environment.GetEnvironmentVariable("SETUP_APP_RESOLVER_ADDRESS") ?? "https://setup-app-resolver.example") + "/api/utils/customers";
        private IContainer components;
        private GroupBox groupBox1;
        private TextBox PasswordBox;
        private Label label4;
        private Label label3;
        private Label label1;
        private Button OKbutton;
        internal TextBox UsernameBox;
        private Label errors;
        private Dictionary<string, string> CustomersList = new Dictionary<string, string>();

        public AppLoginCredDialog()
        {
            InitializeComponent();
            // The designer code disables this box, so the user cannot edit the name that gets
            // sent.
            UsernameBox.Text = Environment.UserName;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            try
            {
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                string json = serializer.Serialize(new Dictionary<string, string>
                {
                    { "Username", UsernameBox.Text.Trim() },
                    { "Password", PasswordBox.Text.Trim() }
                });
                using (var client = new WebClient())
                {
                    client.Headers[HttpRequestHeader.ContentType] = "application/json";
                    client.Encoding = Encoding.UTF8;

                    // UploadString sends a POST by default. Network errors, non-success HTTP
                    // statuses and the deserialization failure below all land in the catch.
                    string response = client.UploadString(url, json);

                    // The map is replaced only on success. A reply that is not a flat JSON object
                    // of strings throws here.
                    CustomersList = serializer.Deserialize<Dictionary<string, string>>(response);
                }
                Close();
            }
            catch (Exception)
            {
                errors.Visible = true;
            }
        }

        private void PasswordBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Both text boxes use this handler on key release, so OK is enabled only while both
            // are non-empty.
            if ((PasswordBox.Text.Length < 1) || (UsernameBox.Text.Length < 1))
            {
                OKbutton.Enabled = false;
                return;
            }

            OKbutton.Enabled = true;
        }

        public Dictionary<string, string> ShowDialogAndReturnCustomersList()
        {
            ShowDialog();
            return CustomersList;
        }
        private void PasswordBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Enter (char 13) calls the OK handler directly, without checking whether OK is
            // enabled.
            if (e.KeyChar == 13)
            {
                button1_Click(sender, e);
            }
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
            errors = new Label();
            PasswordBox = new TextBox();
            label4 = new Label();
            UsernameBox = new TextBox();
            label3 = new Label();
            label1 = new Label();
            OKbutton = new Button();
            groupBox1.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(errors);
            groupBox1.Controls.Add(PasswordBox);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(UsernameBox);
            groupBox1.Controls.Add(label3);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(OKbutton);
            groupBox1.Location = new Point(13, 13);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(356, 171);
            groupBox1.TabIndex = 0;
            groupBox1.TabStop = false;
            groupBox1.Text = "Login Info";
            // 
            // errors
            // 
            errors.AutoSize = true;
            errors.ForeColor = Color.DarkRed;
            errors.Location = new Point(10, 140);
            errors.Name = "errors";
            errors.Size = new Size(240, 13);
            errors.TabIndex = 8;
            errors.Text = "Auth Error: Please check your password and retry";
            errors.Visible = false;
            // 
            // PasswordBox
            // 
            PasswordBox.Location = new Point(116, 92);
            PasswordBox.Name = "PasswordBox";
            PasswordBox.PasswordChar = '*';
            PasswordBox.Size = new Size(224, 20);
            PasswordBox.TabIndex = 7;
            PasswordBox.KeyPress += PasswordBox_KeyPress;
            PasswordBox.KeyUp += PasswordBox_KeyUp;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(7, 95);
            label4.Name = "label4";
            label4.Size = new Size(56, 13);
            label4.TabIndex = 6;
            label4.Text = "Password:";
            // 
            // UsernameBox
            // 
            UsernameBox.Enabled = false;
            UsernameBox.Location = new Point(116, 59);
            UsernameBox.Name = "UsernameBox";
            UsernameBox.Size = new Size(224, 20);
            UsernameBox.TabIndex = 5;
            UsernameBox.KeyUp += PasswordBox_KeyUp;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(7, 62);
            label3.Name = "label3";
            label3.Size = new Size(58, 13);
            label3.TabIndex = 4;
            label3.Text = "Username:";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(7, 20);
            label1.Name = "label1";
            label1.Size = new Size(199, 13);
            label1.TabIndex = 1;
            label1.Text = "Please enter your Galromex login credentials ";
            // 
            // OKbutton
            // 
            OKbutton.Enabled = false;
            OKbutton.Location = new Point(265, 135);
            OKbutton.Name = "OKbutton";
            OKbutton.Size = new Size(75, 23);
            OKbutton.TabIndex = 0;
            OKbutton.Text = "Ok";
            OKbutton.UseVisualStyleBackColor = true;
            OKbutton.Click += button1_Click;
            // 
            // AppLoginCredDialog
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(382, 196);
            Controls.Add(groupBox1);
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            Icon = Properties.Resources.AgentIcon;
            Name = "AppLoginCredDialog";
            Text = "Application Credentials";
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
