/*
 * Orders PcOverLan entries by Name or IP, with the direction set at construction. IPs go through
 * PCAndStatusComparer.CompareAddresses, so they sort numerically. Any order other than Ascending
 * reverses the comparison.
 */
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
                        compareResult = PCAndStatusComparer.CompareAddresses(pc1.IP, pc2.IP);
                    else
                        compareResult = PCAndStatusComparer.CompareAddresses(pc2.IP, pc1.IP);
                    break;
                // Unrecognised member names sort by Name, the same as the "Name" case.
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
