using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GarviNix.Utility;
using NetworkResourceEnumerator;

namespace IDUserControlLib.ViewModels.FolderSelection
{
    /// <summary>
    /// The computers the network browser lists ("\\NAME"), found on a worker thread.
    /// </summary>
    public class NetworkListModel
    {
        public Task<List<string>> allNetworkdrivers { get; private set; }

        public NetworkListModel(Util util)
        {
            allNetworkdrivers = Task.Run(() =>
            {
                try
                {
                    NetResourceEnum servers = new NetResourceEnum(null, ResourceScope.RESOURCE_GLOBALNET, ResourceType.RESOURCETYPE_DISK, ResourceUsage.RESOURCEUSAGE_ALL, ResourceDisplayType.RESOURCEDISPLAYTYPE_SERVER);
                    return servers.Cast<string>().Where(s => !string.IsNullOrEmpty(s)).Distinct().ToList();
                }
                catch (System.Exception ex)
                {
                    util?.Write_Trace("NetworkListModel: " + ex.Message);
                    return new List<string>();
                }
            });
        }
    }
}
