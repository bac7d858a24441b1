/*
 * Answers a re-creation status request by wrapping an ArchiveCleanupDBRecreationResponse from
 * GarviNix.LDB, sent as a Command message with the given contents.
 */
using GarviNix.LDB;
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class ArchiveCleanupDBRecreationStatusResponse : TCPMessage
    {
        public ArchiveCleanupDBRecreationResponse Response;

        public ArchiveCleanupDBRecreationStatusResponse(ArchiveCleanupDBRecreationResponse response, string contents) : base(contents, MessageType.Command)
        {
            Response = response;
        }
    }
}
