using System;

namespace GarviNix.TCP
{
    /// <summary>
    /// Sent by the settings screen after the user changed the dedup choice, so that the user's
    /// backup sets are checked again with it.
    /// </summary>
    [Serializable]
    public class OptimizeCPUCommand : TCPMessage
    {
        public OptimizeCPUCommand(string userName) : base(string.Empty, MessageType.Command)
        {
            UserName = userName;
        }

        public string UserName { get; set; }
    }
}
