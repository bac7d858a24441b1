using System.Windows.Controls;

namespace DralaTec.CustomControls.ProgressBar
{
    /// <summary>
    /// The running bar shown while the backup prepares its file list.
    /// </summary>
    public class BackupPreparingFileListControl : System.Windows.Controls.ProgressBar
    {
        public BackupPreparingFileListControl()
        {
            IsIndeterminate = true;
            Height = 4;
        }
    }

    /// <summary>
    /// The backup's progress bar (0 to 100).
    /// </summary>
    public class BackupProgressBar : System.Windows.Controls.ProgressBar
    {
        public BackupProgressBar()
        {
            Minimum = 0;
            Maximum = 100;
            Height = 8;
        }
    }
}
