using System;
using System.Windows.Forms;
using Backup.Controls.SettingsTabControls;

namespace Backup.Controls
{
    /// <summary>
    /// A settings tab of the Settings screen opened on its own from the backup panel, with Save
    /// and Cancel.
    /// </summary>
    public abstract class SettingsTabDialog : Form
    {
        private UserControls.CustomButton btnSave;
        private UserControls.CustomButton btnCancel;

        protected SettingsTabDialog(UserControl tab, string title)
        {
            this.btnSave = new UserControls.CustomButton();
            this.btnCancel = new UserControls.CustomButton();
            this.SuspendLayout();
            // 
            // tab
            // 
            tab.Location = new System.Drawing.Point(0, 0);
            tab.Size = new System.Drawing.Size(682, 473);
            // 
            // btnSave
            // 
            this.btnSave.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnSave.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSave.ForeColor = System.Drawing.Color.White;
            this.btnSave.ImageStyle.ShowImage = false;
            this.btnSave.Location = new System.Drawing.Point(480, 485);
            this.btnSave.Name = "btnSave";
            this.btnSave.Size = new System.Drawing.Size(90, 30);
            this.btnSave.TabIndex = 1;
            this.btnSave.Text = "Save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.CustomStyle.BorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCancel.CustomStyle.NormalColor = System.Drawing.Color.White;
            this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnCancel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(113)))), ((int)(((byte)(188)))));
            this.btnCancel.ImageStyle.ShowImage = false;
            this.btnCancel.Location = new System.Drawing.Point(576, 485);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(90, 30);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // SettingsTabDialog
            // 
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(682, 530);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnSave);
            this.Controls.Add(tab);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = title;
            this.Icon = Properties.Resources.form_icon;
            this.ResumeLayout(false);
        }

        protected abstract bool Save();

        private void btnSave_Click(object sender, EventArgs e)
        {
            if (Save())
                DialogResult = DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }

    /// <summary>
    /// The bandwidth and CPU throttle settings, from the backup panel.
    /// </summary>
    public class BandwidthSettingsForm : SettingsTabDialog
    {
        private readonly ThrottleSettingsControl throttleSettings;

        public BandwidthSettingsForm() : this(new ThrottleSettingsControl())
        {
        }

        private BandwidthSettingsForm(ThrottleSettingsControl tab) : base(tab, "Bandwidth Throttle")
        {
            throttleSettings = tab;
            throttleSettings.LoadPreferences();
            throttleSettings.Launch();
        }

        protected override bool Save()
        {
            return throttleSettings.SaveSettings();
        }
    }

    /// <summary>
    /// The exclusion lists, from the backup panel.
    /// </summary>
    public class ExcludeList : SettingsTabDialog
    {
        private readonly ExclusionSettingControl exclusionSetting;

        public ExcludeList() : this(new ExclusionSettingControl())
        {
        }

        private ExcludeList(ExclusionSettingControl tab) : base(tab, "Exclusions")
        {
            exclusionSetting = tab;
            exclusionSetting.LoadExcludeData();
        }

        protected override bool Save()
        {
            return exclusionSetting.SaveSettings();
        }
    }
}
