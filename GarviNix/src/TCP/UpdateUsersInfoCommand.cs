/*
 * A TCPCommand built with Commands.UpdateUsersInfoCommand and empty contents; it declares no
 * members of its own.
 */
using System;
using ProtoBuf;

namespace GarviNix.TCP
{
    [Serializable]
    [ProtoContract]
    public class UpdateUsersInfoCommand : TCPCommand
    {
        public UpdateUsersInfoCommand() : base(Commands.UpdateUsersInfoCommand, "")
        {
        }
    }
}
