using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class UpdateNickName : TCPMessage
    {
        /// <summary>
        /// Pairs the user with the new display name.
        /// </summary>
        public UpdateNickName(string username, string nickname, string contents) : base(contents, MessageType.Command)
        {
            UserName = username;
            NickName = nickname;
        }

        public string UserName { get; set; }
        public string NickName { get; set; }

    }
}
