using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;

namespace AgentDynamicSetup
{
    class PCAndStatusComparer: IComparer<PcAndStatus>
    {
        string memberName = string.Empty;
        SortOrder sortOrder = SortOrder.None;

        public PCAndStatusComparer(string strMemberName, SortOrder sortingOrder)
        {
            memberName = strMemberName;
            sortOrder = sortingOrder;
        }

        public int Compare(PcAndStatus pc1, PcAndStatus pc2)
        {
            int compareResult = 1;

            switch (memberName)
            {
                case "Machine":
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = pc1.Machine.CompareTo(pc2.Machine);
                    else
                        compareResult = pc2.Machine.CompareTo(pc1.Machine);
                    break;
                case "OS":
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = pc1.OS.CompareTo(pc2.OS);
                    else
                        compareResult = pc2.OS.CompareTo(pc1.OS);
                    break;
                case "Checked":
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = pc1.Checked.CompareTo(pc2.Checked);
                    else
                        compareResult = pc2.Checked.CompareTo(pc1.Checked);
                    break;
                case "Status":
                case "StatusPicture":
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = pc1.Status.CompareTo(pc2.Status);
                    else
                        compareResult = pc2.Status.CompareTo(pc1.Status);
                    break;
                case "IPAddress":
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = IPAddress.Parse(pc1.IPAddress).Address.CompareTo(IPAddress.Parse(pc2.IPAddress).Address);
                    else
                        compareResult = IPAddress.Parse(pc2.IPAddress).Address.CompareTo(IPAddress.Parse(pc1.IPAddress).Address);
                    break;
                default:
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = pc1.Machine.CompareTo(pc2.Machine);
                    else
                        compareResult = pc2.Machine.CompareTo(pc1.Machine);
                    break;
            }

            return compareResult;
        }
    }
}
