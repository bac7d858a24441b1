using System;
using ProtoBuf;

namespace GarviNix.TCP
{
    [Serializable]
    [ProtoContract]
    public class AICDPStatusChanged : TCPMessage
    {
        /// <summary>
        /// The parameterless constructor lets protobuf-net create instances when deserializing.
        /// </summary>
        public AICDPStatusChanged()
        {

        }

        public AICDPStatusChanged(string contents): base(contents, MessageType.Command)
        {

        }

    }
}
