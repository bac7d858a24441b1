using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarviNix.Utility;

namespace UserControls
{
    /// <summary>
    /// The shared dialog that browses this computer's drives and folders in a tree (folders are
    /// read when opened). It lists files too when ShowFiles is set, or for every dialog while the
    /// static fileBrowser is set; with IsMultiSelect the tree has check boxes. Network drives are
    /// listed only with IncludeNetworkDrive. The choice is in SelectedPaths after OK.
    /// </summary>
    public class SystemBrowseDialog : Form
    {
        /// <summary>
        /// Makes every browse dialog list files as well as folders.
        /// </summary>
        public static bool fileBrowser;

        protected readonly TreeView treeBrowse;
        private readonly Label lblCaption;
        private readonly CustomButton btnOk;
        private readonly CustomButton btnCancel;
        private const string Placeholder = "\u0000";

        public SystemBrowseDialog()
        {
            treeBrowse = new TreeView();
            lblCaption = new Label();
            btnOk = new CustomButton();
            btnCancel = new CustomButton();
            SuspendLayout();

            lblCaption.AutoSize = false;
            lblCaption.Location = new Point(12, 10);
            lblCaption.Size = new Size(436, 36);
            lblCaption.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            lblCaption.Name = "lblCaption";

            treeBrowse.Location = new Point(12, 50);
            treeBrowse.Size = new Size(436, 330);
            treeBrowse.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            treeBrowse.HideSelection = false;
            treeBrowse.PathSeparator = Path.DirectorySeparatorChar.ToString();
            treeBrowse.Name = "treeBrowse";
            treeBrowse.BeforeExpand += treeBrowse_BeforeExpand;
            treeBrowse.NodeMouseDoubleClick += treeBrowse_NodeMouseDoubleClick;

            SetupButton(btnOk, "OK", DialogResult.OK, new Point(256, 392));
            SetupButton(btnCancel, "Cancel", DialogResult.Cancel, new Point(355, 392));
            btnOk.Click += btnOk_Click;

            Controls.Add(lblCaption);
            Controls.Add(treeBrowse);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            BackColor = Color.FromArgb(251, 253, 254);
            ClientSize = new Size(460, 437);
            Font = new Font("Arial", 12F, FontStyle.Regular, GraphicsUnit.Pixel);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterScreen;
            Name = "SystemBrowseDialog";
            Text = Util.ProductName;
            ResumeLayout(false);
            SelectedPaths = new List<string>();
        }

        private static void SetupButton(CustomButton button, string text, DialogResult result, Point location)
        {
            button.Text = text;
            button.Location = location;
            button.Size = new Size(93, 33);
            button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            button.ForeColor = Color.White;
            button.CornerRadius.All = 4;
            button.CustomStyle.NormalColor = CustomButtonColor.Default_Normal;
            button.CustomStyle.SelectionColor = CustomButtonColor.Default_Selection;
            button.CustomStyle.MouseHoverColor = CustomButtonColor.Default_MouseHover;
            button.CustomStyle.ClickColor = CustomButtonColor.Default_Click;
            if (result == DialogResult.Cancel)
                button.DialogResult = result;
        }

        /// <summary>
        /// Text shown above the tree.
        /// </summary>
        public string Caption
        {
            get { return lblCaption.Text; }
            set { lblCaption.Text = value ?? string.Empty; }
        }

        public bool IncludeNetworkDrive { get; set; }

        public bool IsMultiSelect { get; set; }

        /// <summary>
        /// List files as well as folders.
        /// </summary>
        public bool ShowFiles { get; set; }

        /// <summary>
        /// Files listed, by pattern ("*.dmp"); empty lists every file.
        /// </summary>
        public string Filter { get; set; }

        /// <summary>
        /// Whether a file (rather than a folder) must be chosen.
        /// </summary>
        protected virtual bool FilesOnly
        {
            get { return false; }
        }

        public List<string> SelectedPaths { get; private set; }

        private bool ListsFiles
        {
            get { return ShowFiles || fileBrowser; }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            treeBrowse.CheckBoxes = IsMultiSelect;
            treeBrowse.Nodes.Clear();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
            {
                try
                {
                    if (!drive.IsReady || (drive.DriveType == DriveType.Network && !IncludeNetworkDrive))
                        continue;
                    if (drive.DriveType == DriveType.Ram || drive.DriveType == DriveType.Unknown)
                        continue;
                    AddFolderNode(treeBrowse.Nodes, drive.RootDirectory.FullName, drive.Name);
                }
                catch (IOException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
        }

        private static TreeNode AddFolderNode(TreeNodeCollection nodes, string path, string text)
        {
            TreeNode node = nodes.Add(text);
            node.Tag = path;
            node.Nodes.Add(Placeholder);
            return node;
        }

        private void treeBrowse_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            if (e.Node.Nodes.Count != 1 || e.Node.Nodes[0].Text != Placeholder)
                return;
            e.Node.Nodes.Clear();
            string folder = (string)e.Node.Tag;
            try
            {
                foreach (string dir in Directory.GetDirectories(folder).OrderBy(d => d, StringComparer.CurrentCultureIgnoreCase))
                {
                    if ((File.GetAttributes(dir) & FileAttributes.Hidden) == 0)
                        AddFolderNode(e.Node.Nodes, dir, Path.GetFileName(dir));
                }
                if (ListsFiles)
                {
                    string pattern = string.IsNullOrEmpty(Filter) ? "*" : Filter;
                    foreach (string file in Directory.GetFiles(folder, pattern).OrderBy(f => f, StringComparer.CurrentCultureIgnoreCase))
                    {
                        TreeNode node = e.Node.Nodes.Add(Path.GetFileName(file));
                        node.Tag = file;
                        node.Checked = e.Node.Checked;
                    }
                }
                foreach (TreeNode child in e.Node.Nodes)
                    child.Checked = e.Node.Checked;
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (IOException)
            {
            }
        }

        private void treeBrowse_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (!IsMultiSelect && e.Node.Tag is string && File.Exists((string)e.Node.Tag))
                btnOk.PerformClick();
        }

        /// <summary>
        /// Collects the checked items (the highest checked item of a branch stands for the whole
        /// branch) or the selected one; keeps the dialog open when nothing fitting is chosen.
        /// </summary>
        private void btnOk_Click(object sender, EventArgs e)
        {
            List<string> paths = new List<string>();
            if (IsMultiSelect)
                CollectChecked(treeBrowse.Nodes, paths);
            else if (treeBrowse.SelectedNode != null)
                paths.Add((string)treeBrowse.SelectedNode.Tag);
            if (FilesOnly)
                paths = paths.Where(File.Exists).ToList();
            if (paths.Count == 0)
                return;
            SelectedPaths = paths;
            DialogResult = DialogResult.OK;
        }

        private static void CollectChecked(TreeNodeCollection nodes, List<string> paths)
        {
            foreach (TreeNode node in nodes)
            {
                if (node.Text == Placeholder)
                    continue;
                if (node.Checked)
                    paths.Add((string)node.Tag);
                else
                    CollectChecked(node.Nodes, paths);
            }
        }
    }

    /// <summary>
    /// Chooses one folder (SelectedFolder).
    /// </summary>
    public class LocalFolderBrowseDialog : SystemBrowseDialog
    {
        public string SelectedFolder
        {
            get { return SelectedPaths.Count > 0 ? SelectedPaths[0] : string.Empty; }
        }
    }

    /// <summary>
    /// Chooses files (FileNames); with IsMultiSelect several files and folders, each a path.
    /// </summary>
    public class LocalFileBrowseDialog : SystemBrowseDialog
    {
        public LocalFileBrowseDialog()
        {
            ShowFiles = true;
        }

        public List<string> FileNames
        {
            get { return SelectedPaths; }
        }
    }
}
