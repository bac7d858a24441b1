/*
 * Sends a DeletionData describing archive cleanup data to clear, as a Command message with empty
 * contents.
 */
using System;
using GarviNix.MFTEnumeration;

namespace GarviNix.TCP
{
    [Serializable]
    public class ClearArchiveCleanupDB : TCPMessage
    {
        public DeletionData ArchiveCleanupData { get; set; }
        public ClearArchiveCleanupDB(DeletionData data) : base("", MessageType.Command)
        {
            ArchiveCleanupData = data;
        }
    }
}
