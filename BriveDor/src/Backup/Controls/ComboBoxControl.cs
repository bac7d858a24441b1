/*
 * Wraps a drop-down-only ComboBox with an arrow button laid over its right edge; on Load the
 * button is sized and placed against the combo, and clicking it opens the list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Backup.Controls
{
    public partial class ComboBoxControl : UserControl
    {
        public ComboBoxControl()
        {
            InitializeComponent();
        }

        private void InitializeArrowPicture()
        {
            try
            {
                // Stretches the combo to the control's width first, since both button placements
                // below are computed from its Right edge.
                m_Cmbbox.Width = Width;
                btn_Arrow.Location = new Point(m_Cmbbox.Right - btn_Arrow.Width, -4);
                // The raised, right-flush placement above stays only when IsMultipleBackupset is
                // true; otherwise the button takes the combo's height minus one and the arrow
                // image's width, and shifts 5 pixels right.
                if (!IsMultipleBackupset)
                {
                    btn_Arrow.Height = m_Cmbbox.Height - 1;
                    btn_Arrow.Width =
                        Properties.Resources.ib_ico_bsetarrow.Width;
                    btn_Arrow.Location = new Point(m_Cmbbox.Right - btn_Arrow.Width + 5, 0);
                }
            }
            catch
            {
                //nothing to catch
            }
        }

        [Category("Boolean")]
        [DefaultValue("false")]
        [Description("Mirror and Multiple backupset toggle")]
        public bool IsMultipleBackupset { get; set; }

        public ComboBox ComboboxCtrl
        {
            get { return m_Cmbbox; }
        }

        private void btn_Arrow_Click(object sender, EventArgs e)
        {
            // Lets the button stand in for the combo's own arrow by opening its list.
            m_Cmbbox.DroppedDown = true;
        }

        private void ComboBoxControl_Load(object sender, EventArgs e)
        {
            InitializeArrowPicture();
        }
    }
}
