using System;
using ProtoBuf;
namespace GarviNix.TCP
{
    // Commnad sent to util by Tray Manager which has info about the % of CPU to be consumed by utility.
    [Serializable]
    [ProtoContract]
    public class ThrottleCPUUsageCommand : TCPMessage
    {
        public ThrottleCPUUsageCommand()
        {
        }

        /// <summary>
        /// No range check is made, so values outside 0 to 100 pass through unchanged.
        /// </summary>
        public ThrottleCPUUsageCommand(int throttleValue)
        {
            ThrottlePercentage = throttleValue;
        }

        [ProtoMember(1)]
        public int ThrottlePercentage { get; set; }
    }
}
