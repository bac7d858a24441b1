/*
 * Holds one machine row: checkbox state, name, IP, OS, status text and status image. Its natural
 * order is by Machine name.
 */
using System;
using System.Drawing;

namespace AgentDynamicSetup
{
    class PcAndStatus:IComparable
    {
        public bool Checked { get; set; }
        public string Machine { get; set; }
        public string IPAddress { get; set; }
        public string OS { get; set; }
        public Image StatusPicture { get; set; }
        public string Status { get; set; }

        public PcAndStatus(string m, string ip, string o, string s, bool c, Image sp)
        {
            Machine = m;
            OS = o;
            Checked = c;
            Status = s;
            StatusPicture = sp;
            IPAddress = ip;
        }

        /// <summary>
        /// Replaces StatusPicture with a new 20x20 scaled copy. Each further call scales the
        /// current image again.
        /// </summary>
        public void ResizeImage()
        {
            this.StatusPicture = resizeImage(this.StatusPicture, new Size(20, 20));
        }

        private Image resizeImage(Image imgToResize, Size size)
        {
            return new Bitmap(imgToResize, size);
        }

        public int CompareTo(object other)
        {
            // A non-PcAndStatus argument throws InvalidCastException.
            PcAndStatus otherPc = (PcAndStatus)other;
            return this.Machine.CompareTo(otherPc.Machine);
        }
    }
}
