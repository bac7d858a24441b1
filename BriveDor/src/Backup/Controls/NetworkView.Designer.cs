namespace Backup.Controls
{
    partial class NetworkView
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NetworkView));
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.btnSelect = new UserControls.CustomButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pic_Close = new System.Windows.Forms.PictureBox();
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).BeginInit();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.ImageIndex = 0;
            this.treeView1.ImageList = this.imageList1;
            this.treeView1.Location = new System.Drawing.Point(21, 72);
            this.treeView1.Name = "treeView1";
            this.treeView1.SelectedImageIndex = 0;
            this.treeView1.Size = new System.Drawing.Size(433, 390);
            this.treeView1.TabIndex = 0;
            this.treeView1.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeExpand);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "idewin_ico_netdrive.bmp");
            this.imageList1.Images.SetKeyName(1, "Folder.bmp");
            this.imageList1.Images.SetKeyName(2, "Leaf.bmp");
            // 
            // btnSelect
            // 
            this.btnSelect.AutoSize = true;
            this.btnSelect.BackColor = System.Drawing.Color.Transparent;
            this.btnSelect.BorderThicknes = 0;
            this.btnSelect.CornerRadius.All = 4;
            this.btnSelect.CornerRadius.BottomLeft = 4;
            this.btnSelect.CornerRadius.BottomRight = 4;
            this.btnSelect.CornerRadius.TopLeft = 4;
            this.btnSelect.CornerRadius.TopRight = 4;
            this.btnSelect.CustomStyle.BorderColor = System.Drawing.Color.Empty;
            this.btnSelect.CustomStyle.ClickColor = System.Drawing.Color.FromArgb(9, 114, 159);
            this.btnSelect.CustomStyle.Color1 = System.Drawing.Color.Empty;
            this.btnSelect.CustomStyle.Color2 = System.Drawing.Color.Empty;
            this.btnSelect.CustomStyle.EndPoint1 = 0;
            this.btnSelect.CustomStyle.EndPoint2 = 0;
            this.btnSelect.CustomStyle.HasMultiColor = false;
            this.btnSelect.CustomStyle.MouseHoverBorderColor = System.Drawing.Color.FromArgb(234, 183, 28);
            this.btnSelect.CustomStyle.NormalColor = System.Drawing.Color.FromArgb(22, 144, 196);
            this.btnSelect.CustomStyle.SelectionColor = System.Drawing.Color.FromArgb(15, 119, 177);
            this.btnSelect.FlatAppearance.BorderSize = 0;
            this.btnSelect.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnSelect.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnSelect.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnSelect.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.btnSelect.ForeColor = System.Drawing.Color.White;
            this.btnSelect.ImageStyle.ImageSize = new System.Drawing.Size(0, 0);
            this.btnSelect.ImageStyle.Padding = new System.Windows.Forms.Padding(0);
            this.btnSelect.ImageStyle.ShowImage = false;
            this.btnSelect.Location = new System.Drawing.Point(380, 468);
            this.btnSelect.Margin = new System.Windows.Forms.Padding(3, 2, 3, 3);
            this.btnSelect.Name = "btnSelect";
            this.btnSelect.Size = new System.Drawing.Size(76, 29);
            this.btnSelect.TabIndex = 121;
            this.btnSelect.Text = "&Select";
            this.btnSelect.UseVisualStyleBackColor = false;
            this.btnSelect.Click += new System.EventHandler(this.btnSelect_Click);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.BackColor = System.Drawing.Color.Transparent;
            this.lblTitle.Font = new System.Drawing.Font("Arial", 18F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.lblTitle.ForeColor = System.Drawing.Color.FromArgb(0, 113, 188);
            this.lblTitle.Location = new System.Drawing.Point(21, 23);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(166, 21);
            this.lblTitle.TabIndex = 122;
            this.lblTitle.Text = "Network Computer";
            // 
            // pic_Close
            // 
            this.pic_Close.BackColor = System.Drawing.Color.Transparent;
            this.pic_Close.Image = ((System.Drawing.Image)(resources.GetObject("pic_Close.Image")));
            this.pic_Close.Location = new System.Drawing.Point(450, 23);
            this.pic_Close.Name = "pic_Close";
            this.pic_Close.Size = new System.Drawing.Size(9, 10);
            this.pic_Close.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
            this.pic_Close.TabIndex = 123;
            this.pic_Close.TabStop = false;
            this.pic_Close.Click += new System.EventHandler(this.pic_Close_Click);
            // 
            // NetworkView
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 15F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(481, 507);
            this.Controls.Add(this.pic_Close);
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.btnSelect);
            this.Controls.Add(this.treeView1);
            this.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(0)));
            this.Name = "NetworkView";
            this.Text = "NetworkView";
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.NetworkView_MouseDown);
            ((System.ComponentModel.ISupportInitialize)(this.pic_Close)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView treeView1;
        private UserControls.CustomButton btnSelect;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.PictureBox pic_Close;
        private System.Windows.Forms.ImageList imageList1;
    }
}
