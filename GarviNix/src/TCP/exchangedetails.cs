using System;
using System.Net.Sockets;
using GarviNix.Utility;



namespace GarviNix.TCP
{
    /// <summary>
    /// Request with no payload; the AdvanceCommands value is the whole message.
    /// </summary>
    [Serializable]
    public class BrickLevelListCommand : AdvanceBackupCommand
    {
        public BrickLevelListCommand()
            : base(AdvanceCommands.BrickLevelList)
        {

        }
    }
    /// <summary>
    /// Class for requesting the disk image list
    /// from client machine
    /// </summary>
    [Serializable]
    public class DiskImageList : AdvanceBackupCommand
    {
        /// <summary>
        /// Asks the client for its disk image list; the command type is all the receiver needs.
        /// </summary>
        public DiskImageList()
            : base(AdvanceCommands.DiskImageList)
        {
        }
    }

}
