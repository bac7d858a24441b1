/*
 * Declares four plain data classes made only of public get/set auto-properties, with no
 * constructors, validation or methods. Unset strings and objects stay null and unset flags stay
 * false.
 */
using System;
using Newtonsoft.Json;

namespace RemoteManagement.RemoteManageUtil
{
    /// <summary>
    /// Pairs a ChannelType in DataType with a string Data payload and an untyped content object.
    /// The Boolean flags qualify the payload and are independent of one another.
    /// </summary>
    public class WebManageDataDetails
    {
        public String Username { get; set; }
        public String ProfileName { get; set; }
        public ChannelType DataType { get; set; }
        public String Data { get; set; }
        /// <summary>
        /// Typed as Object, so it can carry any value. Readers must cast or inspect it themselves.
        /// </summary>
        public Object content { get; set; }
        public Boolean IsPropData { get; set; }
        public String BkpPlanID { get; set; }
        public Boolean IsDBData { get; set; }
        /// <summary>
        /// The settings of an adopted computer, applied to this one.
        /// </summary>
        public Boolean IsAdoptionData { get; set; }
    }

    public class ChannelParams
    {
        public String AppPath { get; set; }
        public String ExePath { get; set; }
        public String Username { get; set; }
        public String UsernameforChannel { get; set; }
        public String ProfileName { get; set; }
        public String ServerIP { get; set; }
        /// <summary>
        /// The port is held as text, so nothing here checks that it is numeric or in range.
        /// </summary>
        public String PortNo { get; set; }
        public String SytemUUID { get; set; }
        public String MachineName { get; set; }
        public ServerTime TokenServerTime { get; set; }
        public Boolean IsWebSock { get; set; }
        public String UserPassword { get; set; }
        public String UnitID { get; set; }
        public String DBServerIP { get; set; }

    }

    public class AdoptedBrowserInfo
    {
        public String BrowserID { get; set; }
        public String Stage { get; set; }
        /// <summary>
        /// Stored as free text; no time format is enforced.
        /// </summary>
        public String Time { get; set; }
    }

    public class AdoptedDeviceInfo
    {
        public String DeviceID { get; set; }
        public String MacID { get; set; }
        public String Profile { get; set; }
        public String SelectedOption { get; set; }
    }
}
