/*
 * Carries a ProgressResponse as event data, set once by the constructor and read back through
 * ProgData.
 */
using GarviNix.TCP;
using System;

namespace GarviNix.Progress
{
    public class ProgInfoArgs : EventArgs
    {
        /// <summary>
        /// The sole constructor overwrites this default, even with null.
        /// </summary>
        ProgressResponse progData = new ProgressResponse("", "", OpType.InteractiveRestore, "", "", null);
        public ProgInfoArgs(ProgressResponse progdata)
        {
            progData = progdata;
        }
        public ProgressResponse ProgData
        {
            get
            {
                return progData;
            }
        }
    }
}
