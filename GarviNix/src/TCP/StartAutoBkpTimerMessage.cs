using System;

namespace GarviNix.TCP
{
    /// <summary>
    /// TCP commands from Tray to utility for starting auto backup timer
    /// </summary>
    [Serializable]
    public class StartAutoBkpTimerMessage : TCPMessage
    {
        /// <summary>
        /// timer will wait untill the WaitingTime period is expired
        /// delay is meant to wait for all the backupsets to reset 
        /// their backup history count
        /// </summary>
        public TimeSpan WaitingTime { get; set; }
        public string BackupsetName { get; set; }

        public StartAutoBkpTimerMessage(string bkpsetName, TimeSpan waitingTime, string contents, string profileName) : base(contents, MessageType.Command)
        {
            // Lets every backup set reset its history count before the timer fires, for example a
            // two-minute wait.
            WaitingTime = waitingTime;
            BackupsetName = bkpsetName;
            // ProfileName is set on the base message, not on this class.
            ProfileName = profileName;
        }
    }
}
