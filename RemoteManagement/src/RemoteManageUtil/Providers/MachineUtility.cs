namespace RemoteManagement.RemoteManageUtil.Providers
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// Server details for restoring from another machine. The JSON names are set by JsonProperty,
    /// so renaming a property does not change the wire format.
    /// </summary>
    public class OtherRestoreServerInfo
    {
        [JsonProperty("dedup")]
        public string Dedup { get; set; }

        /// <summary> 
        /// Represents the server ip of CMD Utility Server
        /// </summary>
        [JsonProperty("cmdUtilityServerIP")]
        public string CmdUtilityServerIP { get; set; }

        /// <summary>
        /// Represents the server name of CMD Utility Server
        /// </summary>
        [JsonProperty("cmdUtilityServer")]
        public string CmdUtilityServer { get; set; }

        /// <summary>
        /// Represents the server ip of Microsoft Office 365 server
        /// </summary>
        [JsonProperty("webApiServerIP")]
        public string WebApiServerIP { get; set; }

        /// <summary>
        /// Represents the server name Microsoft Office 365 server
        /// </summary>
        [JsonProperty("webApiServer")]
        public string WebApiServer { get; set; }
    }

    /// <summary>
    /// Device credentials for restoring from another machine. PrivateKey is read from the JSON key
    /// "encryptionKey".
    /// </summary>
    public class OtherMachineRestoreDeviceInfo
    {
        /// <summary>
        /// Represents the bacup computer device id
        /// </summary>
        [JsonProperty("deviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Represents the bacup computer user name
        /// </summary>
        [JsonProperty("userName")]
        public string UserName { get; set; }

        /// <summary>
        /// Represents the bacup computer user password
        /// </summary>
        [JsonProperty("userPwd")]
        public string UserPwd { get; set; }

        /// <summary>
        /// Represents the bacup computer private key
        /// </summary>
        [JsonProperty("encryptionKey")]
        public string PrivateKey { get; set; }

        /// <summary>
        /// Represents the server info object
        /// </summary>
        [JsonProperty("server")]
        public OtherRestoreServerInfo OtherRestoreServerInfo { get; set; }
    }
}
