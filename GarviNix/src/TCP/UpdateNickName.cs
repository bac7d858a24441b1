/*
 * Carries a user name and its new nickname as a serializable, protobuf-tagged command message.
 */
using System;
using ProtoBuf;

namespace GarviNix.TCP
{
    [Serializable]
    [ProtoContract]
    public class UpdateNickName : TCPMessage
    {
        public UpdateNickName()
        {
        }

        /// <summary>
        /// Pairs the user with the new display name.
        /// </summary>
        public UpdateNickName(string username, string nickname, string contents) : base(contents, MessageType.Command)
        {
            UserName = username;
            NickName = nickname;
        }

        /// <summary>
        /// Tags 1 and 2 fix each field's identity on the wire, so changing them breaks data that is
        /// already encoded.
        /// </summary>
        [ProtoMember(1)]
        public string UserName { get; set; }
        [ProtoMember(2)]
        public string NickName { get; set; }

    }
}
