using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class RemoteManageAdoptionRequestCommand : TCPMessage
    {
        /// <summary>
        /// Every argument after profName is optional, so a plain adoption sends only the user and
        /// the profile.
        /// </summary>
        public RemoteManageAdoptionRequestCommand(string userName,string profName ,string oldProfName=null, string mid =null, bool isDataRequired = false, string deviceID = null, bool isThinClient = false)
        {
            CurrentProfName = profName;
            UserName = userName;
            OldMachineProfile = oldProfName;
            OldMacID = mid;
            OldDeviceID = deviceID;
            IsOldDataRequired = isDataRequired;
            // SelectedOption is not set here; callers must assign it afterwards if it is needed.
            IsThinClient = isThinClient;
        }

        /// <summary>
        /// Flag to indicate whether adopting client is Thin client or not
        /// </summary>
        public bool IsThinClient { get; set; }

        /// <summary>
        /// Flag to indicate whether to merge old data or not
        /// </summary>
        public bool IsOldDataRequired { get; set; }

        /// <summary>
        /// Current profile name
        /// </summary>
        public string CurrentProfName { get; set; }

        /// <summary>
        /// Current UserName
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// Old Machine ProfileName
        /// </summary>
        public string OldMachineProfile { get; set; }

        /// <summary>
        /// Old mac id
        /// </summary>
        public string OldMacID { get; set; }

        /// <summary>
        /// SelectedOption
        /// </summary>
        public string SelectedOption { get; set; }

        /// <summary>
        /// Old Device ID
        /// </summary>
        public string OldDeviceID { get; set; }
    }
}
