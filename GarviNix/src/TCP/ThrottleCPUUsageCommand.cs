using System;
namespace GarviNix.TCP
{
    // Commnad sent to util by Tray Manager which has info about the % of CPU to be consumed by utility.
    [Serializable]
    public class ThrottleCPUUsageCommand : TCPMessage
    {
        /// <summary>
        /// No range check is made, so values outside 0 to 100 pass through unchanged.
        /// </summary>
        public ThrottleCPUUsageCommand(int throttleValue)
        {
            ThrottlePercentage = throttleValue;
        }

        public int ThrottlePercentage { get; set; }
    }
}
