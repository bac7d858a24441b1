using System;

namespace GarviNix.TCP
{
    /// <summary>
    /// TCP commands from Tray to utility for stopping auto backup timer
    /// </summary>
    [Serializable]
    public class StopAutoBkpTimerMessage : TCPMessage
    {
        public string BackupsetName { get; set; }
        /// <summary>
        /// Names the set whose auto-backup timer should stop.
        /// </summary>
        public StopAutoBkpTimerMessage(string bkpsetName, string contents) : base(contents, MessageType.Command)
        {
            BackupsetName = bkpsetName;
        }
    }
}
