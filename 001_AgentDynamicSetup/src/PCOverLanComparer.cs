using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;

namespace AgentDynamicSetup
{
    class PCOverLanComparer : IComparer<PcOverLan>
    {
        string memberName = string.Empty;
        SortOrder sortOrder = SortOrder.None;

        public PCOverLanComparer(string strMemberName, SortOrder sortingOrder)
        {
            memberName = strMemberName;
            sortOrder = sortingOrder;
        }

        public int Compare(PcOverLan pc1, PcOverLan pc2)
        {
            int compareResult = 1;

            switch (memberName)
            {
                case "Name":
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = pc1.Name.CompareTo(pc2.Name);
                    else
                        compareResult = pc2.Name.CompareTo(pc1.Name);
                    break;

                case "IP":
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = IPAddress.Parse(pc1.IP).Address.CompareTo(IPAddress.Parse(pc2.IP).Address);
                    else
                        compareResult = IPAddress.Parse(pc2.IP).Address.CompareTo(IPAddress.Parse(pc1.IP).Address);
                    break;
                default:
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = pc1.Name.CompareTo(pc2.Name);
                    else
                        compareResult = pc2.Name.CompareTo(pc1.Name);
                    break;
            }

            return compareResult;
        }
    }
}
