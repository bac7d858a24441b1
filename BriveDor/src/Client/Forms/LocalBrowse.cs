using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GarviNix.Utility;
using UserControls.Utility;

namespace Client.Forms
{
    /// <summary>
    /// Picks a folder of this computer: the drives and their folders in a tree. For a restore
    /// (SetWindowType("restore")) the chosen folder becomes the restore tab's destination.
    /// </summary>
    public class LocalBrowse : Form
    {
        private readonly System.Windows.Forms.TreeView treeFolders = new System.Windows.Forms.TreeView();
        private readonly Button btnOk = new Button();
        private readonly Button btnCancel = new Button();
        private readonly string filter;
        private string windowType = string.Empty;

        public LocalBrowse(string name) : this(name, "*")
        {
        }

        public LocalBrowse(string name, string fileFilter)
        {
            Name = name;
            filter = fileFilter;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(420, 420);
            treeFolders.SetBounds(10, 10, 400, 360);
            btnOk.SetBounds(220, 380, 90, 28);
            btnCancel.SetBounds(320, 380, 90, 28);
            btnOk.DialogResult = DialogResult.OK;
            btnCancel.DialogResult = DialogResult.Cancel;
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            treeFolders.BeforeExpand += treeFolders_BeforeExpand;
            btnOk.Click += btnOk_Click;
            Controls.AddRange(new Control[] { treeFolders, btnOk, btnCancel });
            RerenderWindow();
        }

        /// <summary>What the folder is picked for ("restore").</summary>
        public void SetWindowType(string type)
        {
            windowType = type ?? string.Empty;
            RerenderWindow();
        }

        /// <summary>Texts in the chosen language, and the drives anew.</summary>
        public void RerenderWindow()
        {
            Text = LocalizationUtility.GetLocalizationString("TT_BROWSE");
            btnOk.Text = LocalizationUtility.GetLocalizationString("OK");
            btnCancel.Text = LocalizationUtility.GetLocalizationString("CANCEL");
            treeFolders.Nodes.Clear();
            foreach (DriveInfo drive in DriveInfo.GetDrives().Where(d => d.IsReady && (d.DriveType == DriveType.Fixed || d.DriveType == DriveType.Removable || d.DriveType == DriveType.Network)))
                treeFolders.Nodes.Add(NewNode(drive.RootDirectory.FullName, drive.Name));
        }

        public string SelectedPath
        {
            get { return treeFolders.SelectedNode == null ? string.Empty : (string)treeFolders.SelectedNode.Tag; }
        }

        private static TreeNode NewNode(string path, string text)
        {
            TreeNode node = new TreeNode(text) { Tag = path };
            node.Nodes.Add(new TreeNode());
            return node;
        }

        private void treeFolders_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            e.Node.Nodes.Clear();
            try
            {
                foreach (string folder in Directory.GetDirectories((string)e.Node.Tag).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                {
                    if ((new DirectoryInfo(folder).Attributes & (FileAttributes.Hidden | FileAttributes.System)) == 0)
                        e.Node.Nodes.Add(NewNode(folder, Path.GetFileName(folder)));
                }
            }
            catch (Exception)
            {
                // A folder that cannot be read shows no subfolders.
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(SelectedPath))
            {
                DialogResult = DialogResult.None;
                return;
            }
            Main_UI main = Application.OpenForms["Main_UI"] as Main_UI;
            if (main != null && windowType.Equals("restore", StringComparison.OrdinalIgnoreCase))
                main.txtbox_RestoreDestination.Text = SelectedPath;
        }
    }
}
