using System;
using System.Drawing;
using System.Text;
using System.Web;
using System.Windows.Forms;
using GarviNix.AppResource;
using GarviNix.Connect;
using GarviNix.TCP;
using GarviNix.Utility;
using UserControls;
using UserControls.Utility;

namespace BackupTray.Forms
{
    /// <summary>
    /// The account's encryption key, as the tray asks for it (retvalue is the key state of
    /// Preferences.SetGetPvtKey): for an account without a key (2, 4) the choice of the default
    /// key or a private key, which the account server configures; for an account with a private
    /// key that this computer does not hold (5) that key, which is kept here and handed to the
    /// service.
    /// </summary>
    public partial class EncryptionForm : Form
    {
        public int retvalue;

        private readonly Label lblInfo = new Label();
        private readonly RadioButton rbDefaultKey = new RadioButton();
        private readonly RadioButton rbPrivateKey = new RadioButton();
        private readonly TextBox txtPvtKey = new TextBox();
        private readonly TextBox txtPvtKeyCnf = new TextBox();
        private readonly Label lblPvtKeyCnf = new Label();
        private readonly Button btnContinue = new Button();
        private readonly Button btnCancel = new Button();
        private readonly string IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
        private readonly string IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
        private readonly string ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
        private readonly string IDREGPATH = ResourceDictionary.Resources.GetResource("IDREGPATH");
        private readonly string PVT_KEY = ResourceDictionary.Resources.GetResource("PvtKeyFile");
        private string LOCALPATH = string.Empty;
        private string FILEPATHNAME = string.Empty;
        private string sUserName = string.Empty;
        private Util objUtil = new Util();

        public EncryptionForm()
        {
            SuspendLayout();
            Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(420, 250);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "EncryptionForm";
            Text = "EncryptionForm";
            lblInfo.Name = "lblInfo";
            lblInfo.Location = new Point(15, 12);
            lblInfo.Size = new Size(390, 50);
            Controls.Add(lblInfo);
            rbDefaultKey.Name = "rbDefaultKey";
            rbDefaultKey.Text = "Default encryption key";
            rbDefaultKey.Location = new Point(15, 66);
            rbDefaultKey.AutoSize = true;
            rbDefaultKey.Checked = true;
            rbDefaultKey.CheckedChanged += (s, e) => txtPvtKey.Enabled = txtPvtKeyCnf.Enabled = rbPrivateKey.Checked || retvalue == 5;
            Controls.Add(rbDefaultKey);
            rbPrivateKey.Name = "rbPrivateKey";
            rbPrivateKey.Text = "Private encryption key";
            rbPrivateKey.Location = new Point(15, 90);
            rbPrivateKey.AutoSize = true;
            Controls.Add(rbPrivateKey);
            Controls.Add(new Label { Name = "lblPvtKey", Text = LocalizationUtility.GetLocalizedMessage("MSG_ENCKEY"), Location = new Point(15, 123), AutoSize = true });
            txtPvtKey.Name = "txtPvtKey";
            txtPvtKey.UseSystemPasswordChar = true;
            txtPvtKey.Location = new Point(190, 120);
            txtPvtKey.Width = 215;
            Controls.Add(txtPvtKey);
            lblPvtKeyCnf.Name = "lblPvtKeyCnf";
            lblPvtKeyCnf.Text = LocalizationUtility.GetLocalizedMessage("MSG_CNFM_ENCKEY");
            lblPvtKeyCnf.Location = new Point(15, 153);
            lblPvtKeyCnf.AutoSize = true;
            Controls.Add(lblPvtKeyCnf);
            txtPvtKeyCnf.Name = "txtPvtKeyCnf";
            txtPvtKeyCnf.UseSystemPasswordChar = true;
            txtPvtKeyCnf.Location = new Point(190, 150);
            txtPvtKeyCnf.Width = 215;
            Controls.Add(txtPvtKeyCnf);
            btnContinue.Name = "btnContinue";
            btnContinue.Text = "Continue";
            btnContinue.Location = new Point(235, 205);
            btnContinue.Click += btnContinue_Click;
            Controls.Add(btnContinue);
            btnCancel.Name = "btnCancel";
            btnCancel.Text = "Cancel";
            btnCancel.Location = new Point(325, 205);
            btnCancel.Click += (s, e) => Close();
            Controls.Add(btnCancel);
            AcceptButton = btnContinue;
            Shown += EncryptionForm_Shown;
            ResumeLayout(false);
        }

        public void SetPreRequisites(string localPath, string filePathName, string userName)
        {
            LOCALPATH = localPath;
            FILEPATHNAME = filePathName;
            sUserName = userName;
            objUtil = new Util(LOCALPATH, FILEPATHNAME);
        }

        /// <summary>
        /// The choice of key for an account without one; only the private key otherwise.
        /// </summary>
        private void EncryptionForm_Shown(object sender, EventArgs e)
        {
            bool bConfigure = retvalue != 5;
            rbDefaultKey.Visible = rbPrivateKey.Visible = lblPvtKeyCnf.Visible = txtPvtKeyCnf.Visible = bConfigure;
            lblInfo.Text = bConfigure ? string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SET_PVT_KEY"), Util.ProductName)
                : LocalizationUtility.GetLocalizedMessage("MSG_ENTERENCRYPTIONKEY");
            rbDefaultKey.Checked = bConfigure;
            txtPvtKey.Enabled = txtPvtKeyCnf.Enabled = !bConfigure;
            txtPvtKey.Text = txtPvtKeyCnf.Text = string.Empty;
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            try
            {
                bool bPrivate = retvalue == 5 || rbPrivateKey.Checked;
                string key = txtPvtKey.Text.Trim();
                string message = string.Empty;
                if (bPrivate && key == string.Empty)
                {
                    message = "MSG_ENTERENCRYPTIONKEY";
                }
                else if (bPrivate && key.Contains(" "))
                {
                    message = "MSG_ENCRYPTIONKEYCONTAINSPACE";
                }
                else if (bPrivate && retvalue != 5 && key.Length < 6)
                {
                    message = "MSG_ENCRYPTIONKEYCONTAIN6ORMORE";
                }
                else if (bPrivate && retvalue != 5 && key != txtPvtKeyCnf.Text.Trim())
                {
                    message = "MSG_ENCRYPTKEYSAME";
                }
                if (message != string.Empty)
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage(message), string.Empty, MessageBoxFormButtons.OK);
                    return;
                }
                if (retvalue != 5 && !ConfigureAccount(bPrivate ? key : string.Empty))
                {
                    MessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("MSG_UNABLESETPVTKEY"), string.Empty, MessageBoxFormButtons.OK);
                    return;
                }
                if (bPrivate)
                {
                    StorePrivateKey(key);
                    TCPClientWrapper.Instance.SendMessage(new TCPCommand(Commands.LoginContinue, key));
                }
                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in EncryptionForm.btnContinue_Click: " + ex.Message);
            }
        }

        /// <summary>
        /// Asks the account's server to set the default key (no key given) or the private key, as
        /// the sign-in window does; on SUCCESS the account's settings say so.
        /// </summary>
        private bool ConfigureAccount(string privateKey)
        {
            string password = string.Empty, server = string.Empty, response;
            objUtil.Read_File(LOCALPATH + IBCOMMON + "\\" + sUserName + "\\", sUserName + ".txt", ref password);
            password = Util.DecryptPwd(password);
            objUtil.ReadServerProfile(LOCALPATH + IBCOMMON + "\\", IBWINSERVERINI, ELMERAIDRIVE, "QUOTASERVER", sUserName, password, ref server);
            string arguments = "uid=" + HttpUtility.UrlEncode(sUserName) + "&pwd=" + HttpUtility.UrlEncode(password)
                + (privateKey == string.Empty ? "&enctype=default" : "&enctype=private&pvtkey=" + HttpUtility.UrlEncode(privateKey));
            string page = (ResourceDictionary.Resources.GetResource("Id") == "1" ? "/sc" : string.Empty) + "/evs/configureAccount?";
            new HttpConnect(LOCALPATH, FILEPATHNAME).ExecutePost(server, page, arguments, objUtil.GetProxyStatus(), "POST", out response, "application/x-www-form-urlencoded");
            if (Util.GetAttributeValue("message=\"", response ?? string.Empty) != "SUCCESS")
            {
                return false;
            }
            objUtil.WriteUserServerProfile("KEYSTATUS", "SET", sUserName);
            objUtil.WriteUserServerProfile("KEYTYPE", privateKey == string.Empty ? "DEFAULT" : "PRIVATE", sUserName);
            return true;
        }

        /// <summary>
        /// The private key, encrypted, in the account's key file and the registry, where the
        /// tray and the service look for it.
        /// </summary>
        private void StorePrivateKey(string key)
        {
            objUtil.WriteFile(LOCALPATH + IBCOMMON + "\\" + sUserName, PVT_KEY, Util.EncryptPwd(key), Encoding.Unicode);
            Util.WriteIntoRegistry("HKEY_CURRENT_USER", "SOFTWARE\\" + IDREGPATH, sUserName + "encw", Util.EncryptPwd(key), "String");
            Util.WriteIntoRegistry("HKEY_LOCAL_MACHINE", "SOFTWARE\\" + IDREGPATH, sUserName + "encw", Util.EncryptPwd(key), "String");
        }
    }
}
