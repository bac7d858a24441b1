/*
 * Wraps one string value named setting.
 */
namespace RemoteManagement.RemoteManageUtil
{
    public class logchannel
    {
        public string setting { get; set; }
    }
}
