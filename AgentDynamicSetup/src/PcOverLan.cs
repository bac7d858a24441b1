/*
 * Names a LAN machine with its IP, and sorts by Name in ordinal-insensitive culture order.
 */
using System;

namespace AgentDynamicSetup
{
    public class PcOverLan : IComparable
    {
       public string Name { get; set; }
       public string IP { get; set; }

        public int CompareTo(object other)
        {
            PcOverLan otherPc = (PcOverLan)other;
            return this.Name.CompareTo(otherPc.Name);
        }
    }
}
