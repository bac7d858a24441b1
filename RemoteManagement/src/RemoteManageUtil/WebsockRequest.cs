/*
 * Describes one channel request: its profile, its user, the request text and an optional content
 * object.
 */
namespace RemoteManagement.RemoteManageUtil
{
    public class WebsockRequest
    {


        public ChannelType channeltype { get; set; }

        public string profilename { get; set; }

        public string username { get; set; }

        public string request { get; set; }

        public object JObjectContent { get; set; }
    }
}
