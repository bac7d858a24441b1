namespace Backup.Controls
{
    partial class ComboBoxControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_Cmbbox = new System.Windows.Forms.ComboBox();
            this.btn_Arrow = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_Cmbbox
            // 
            this.m_Cmbbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_Cmbbox.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.m_Cmbbox.Font = new System.Drawing.Font("Arial", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.m_Cmbbox.FormattingEnabled = true;
            this.m_Cmbbox.Location = new System.Drawing.Point(0, 0);
            this.m_Cmbbox.Name = "m_Cmbbox";
            this.m_Cmbbox.Size = new System.Drawing.Size(115, 23);
            this.m_Cmbbox.TabIndex = 0;
            // 
            // btn_Arrow
            // 
            this.btn_Arrow.BackColor = System.Drawing.Color.White;
            this.btn_Arrow.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btn_Arrow.ForeColor = System.Drawing.Color.White;
            this.btn_Arrow.Image = global::Backup.Properties.Resources.ib_ico_bsetarrow;
            this.btn_Arrow.Location = new System.Drawing.Point(97, 0);
            this.btn_Arrow.Name = "btn_Arrow";
            this.btn_Arrow.Size = new System.Drawing.Size(20, 23);
            this.btn_Arrow.TabIndex = 2;
            this.btn_Arrow.UseVisualStyleBackColor = false;
            this.btn_Arrow.Click += new System.EventHandler(this.btn_Arrow_Click);
            // 
            // ComboBoxControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.btn_Arrow);
            this.Controls.Add(this.m_Cmbbox);
            this.Name = "ComboBoxControl";
            this.Size = new System.Drawing.Size(115, 23);
            this.Load += new System.EventHandler(this.ComboBoxControl_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.ComboBox m_Cmbbox;
        private System.Windows.Forms.Button btn_Arrow;
    }
}
