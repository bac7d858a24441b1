/*
 * Orders PcAndStatus rows by a column name and direction chosen at construction. IP addresses are
 * compared numerically byte by byte rather than as text. PCOverLanComparer reuses that address
 * comparison.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Net;

namespace AgentDynamicSetup
{
    class PCAndStatusComparer: IComparer<PcAndStatus>
    {
        string memberName = string.Empty;
        /// <summary>
        /// Only Ascending sorts forward. None and Descending both sort in reverse, because each
        /// case swaps its operands in the else branch.
        /// </summary>
        SortOrder sortOrder = SortOrder.None;

        public PCAndStatusComparer(string strMemberName, SortOrder sortingOrder)
        {
            memberName = strMemberName;
            sortOrder = sortingOrder;
        }

        internal static int CompareAddresses(string address1, string address2)
        {
            byte[] bytes1 = IPAddress.Parse(address1).GetAddressBytes();
            byte[] bytes2 = IPAddress.Parse(address2).GetAddressBytes();
            if (bytes1.Length != bytes2.Length)
                return bytes1.Length.CompareTo(bytes2.Length);
            for (int i = 0; i < bytes1.Length; i++)
            {
                if (bytes1[i] != bytes2[i])
                    return bytes1[i].CompareTo(bytes2[i]);
            }
            return 0;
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
                // The picture column sorts by the Status text, since images have no ordering of
                // their own.
                case "StatusPicture":
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = pc1.Status.CompareTo(pc2.Status);
                    else
                        compareResult = pc2.Status.CompareTo(pc1.Status);
                    break;
                case "IPAddress":
                    if (sortOrder == SortOrder.Ascending)
                        compareResult = CompareAddresses(pc1.IPAddress, pc2.IPAddress);
                    else
                        compareResult = CompareAddresses(pc2.IPAddress, pc1.IPAddress);
                    break;
                // Unknown column names fall back to sorting by Machine.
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
