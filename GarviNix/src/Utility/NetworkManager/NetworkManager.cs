using System.Net.NetworkInformation;

namespace GarviNix.Utility.NetworkManager
{
    public delegate void NetworkConnectionStatusChangedHandler(object sender, NetworkConnectionStatusChangedArgs e);

    /// <summary>
    /// Whether this computer has a network connection, and a notice when that changes.
    /// </summary>
    public static class NetworkManager
    {
        private static NetworkConnectionStatusChangedHandler availabilityChanged;

        public static bool IsAvailable
        {
            get { return NetworkInterface.GetIsNetworkAvailable(); }
        }

        public static event NetworkConnectionStatusChangedHandler AvailabilityChanged
        {
            add
            {
                if (availabilityChanged == null)
                    NetworkChange.NetworkAvailabilityChanged += OnNetworkAvailabilityChanged;
                availabilityChanged += value;
            }
            remove
            {
                availabilityChanged -= value;
                if (availabilityChanged == null)
                    NetworkChange.NetworkAvailabilityChanged -= OnNetworkAvailabilityChanged;
            }
        }

        private static void OnNetworkAvailabilityChanged(object sender, NetworkAvailabilityEventArgs e)
        {
            availabilityChanged?.Invoke(null, new NetworkConnectionStatusChangedArgs(e.IsAvailable));
        }
    }
}
