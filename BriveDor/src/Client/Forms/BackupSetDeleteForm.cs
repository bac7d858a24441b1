using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarviNix.Utility;
using UserControls.Utility;

namespace Client.Forms
{
    /// <summary>
    /// Asks before several items leave the restore set: the selected items in a list, Yes or No.
    /// </summary>
    public class BackupSetDeleteForm : Form
    {
        private readonly Label lblMessage = new Label();
        private readonly ListBox lstFiles = new ListBox();

        public BackupSetDeleteForm()
        {
            Name = "BackupSetDeleteForm";
            Text = Util.ProductName;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(440, 300);
            lblMessage.SetBounds(12, 10, 416, 36);
            lstFiles.SetBounds(12, 50, 416, 200);
            Button yes = new Button { Text = LocalizationUtility.GetLocalizationString("YES"), DialogResult = DialogResult.Yes };
            Button no = new Button { Text = LocalizationUtility.GetLocalizationString("NO"), DialogResult = DialogResult.No };
            yes.SetBounds(242, 260, 90, 28);
            no.SetBounds(338, 260, 90, 28);
            AcceptButton = yes;
            CancelButton = no;
            Controls.AddRange(new Control[] { lblMessage, lstFiles, yes, no });
        }

        /// <summary>Lists the items selected in the restore set.</summary>
        public void DisplayFiles(ListView listView)
        {
            string[] items = listView.SelectedItems.Cast<ListViewItem>().Select(item => item.Text).ToArray();
            lblMessage.Text = Util.GetMsg(LocalizationUtility.GetLocalizedMessage("MSG_DELETERSTSET"), items.Length.ToString());
            lstFiles.Items.Clear();
            lstFiles.Items.AddRange(items);
        }
    }
}
