using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class UpdateUsersInfoCommand : TCPCommand
    {
        /// <summary>
        /// No payload; the command value alone asks for user info to be updated.
        /// </summary>
        public UpdateUsersInfoCommand() : base(Commands.UpdateUsersInfoCommand, "")
        {
        }
    }
}
