/*
 * Describes one outgoing item: the profile and user it belongs to, its channel, the text to send,
 * data to write and optional content.
 */
namespace RemoteManagement.RemoteManageUtil
{
    public class SendDataDetails
    {
        public string profilename { get; set; }

        public string username { get; set; }

        public ChannelType channeltype { get; set; }

        public string datatosend { get; set; }

        public object datatowrite { get; set; }

        public object JObjectContent { get; set; }

        public bool isProgress { get; set; }
    }
}
