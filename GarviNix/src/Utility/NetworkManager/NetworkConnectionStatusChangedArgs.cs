/*
 * Event data carrying one read-only flag that tells handlers whether the network connection became
 * available (true) or unavailable (false) after a status change.
 */
using System;
using System.Net.NetworkInformation;

namespace GarviNix.Utility.NetworkManager
{
    #region NetworkConnectionStatusChangedArgs

    /// <summary>
    /// NetworkConnectionStatusChangedArgs: EventArgument class
    /// </summary>
    public class NetworkConnectionStatusChangedArgs : EventArgs
    {
        private bool isAvailable;
        public NetworkConnectionStatusChangedArgs(bool isAvailable)
        {
            this.isAvailable = isAvailable;
        }
        public bool IsAvailable
        {
            get { return isAvailable; }
        }
    }
    #endregion
        
}
