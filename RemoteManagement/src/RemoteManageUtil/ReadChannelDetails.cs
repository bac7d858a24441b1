namespace RemoteManagement.RemoteManageUtil
{
    /// <summary>
    /// One websocket frame as RemoteUtil.ParseReadData reads it: the channel, its JSON content
    /// (JObject, JArray, or the plain value), the browser id that asked and the backup plan id.
    /// </summary>
    public class ReadChannelDetails
    {
        public ChannelType channeltype { get; set; }

        public object content { get; set; }

        public string bid { get; set; }

        public string bckpid { get; set; }
    }

    /// <summary>
    /// An entry of the server's list/connected/closed message: the websocket path of a browser,
    /// "/ws/evsnotify/&lt;unit&gt;/&lt;user&gt;/&lt;profile&gt;/&lt;browser id&gt;".
    /// </summary>
    public class ConnectedChannelList
    {
        public string path { get; set; }
    }
}
