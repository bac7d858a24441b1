using System.Drawing;
using System.Windows.Forms;

namespace BackupTray
{
    public enum TaskbarPosition
    {
        Top,
        Bottom,
        Left,
        Right
    }

    /// <summary>
    /// Where the taskbar sits on the primary screen: the edge the working area leaves free, and
    /// that strip's location and size (at the bottom, with no height, when there is none).
    /// </summary>
    public class Taskbar
    {
        public TaskbarPosition Position { get; private set; }
        public Point Location { get; private set; }
        public Size Size { get; private set; }

        public Taskbar()
        {
            Rectangle bounds = Screen.PrimaryScreen.Bounds;
            Rectangle work = Screen.PrimaryScreen.WorkingArea;
            if (work.Top > bounds.Top)
            {
                Position = TaskbarPosition.Top;
                Location = bounds.Location;
                Size = new Size(bounds.Width, work.Top - bounds.Top);
            }
            else if (work.Left > bounds.Left)
            {
                Position = TaskbarPosition.Left;
                Location = bounds.Location;
                Size = new Size(work.Left - bounds.Left, bounds.Height);
            }
            else if (work.Right < bounds.Right)
            {
                Position = TaskbarPosition.Right;
                Location = new Point(work.Right, bounds.Top);
                Size = new Size(bounds.Right - work.Right, bounds.Height);
            }
            else
            {
                Position = TaskbarPosition.Bottom;
                Location = new Point(bounds.Left, work.Bottom);
                Size = new Size(bounds.Width, bounds.Bottom - work.Bottom);
            }
        }
    }
}
