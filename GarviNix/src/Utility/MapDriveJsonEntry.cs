/*
 * Holds one mapped drive as read from or written to JSON with Newtonsoft.Json. Each property binds
 * to the key in its JsonProperty attribute, spelled exactly as given, and a null IsOpen is left
 * out when serializing.
 */
using Newtonsoft.Json;

namespace GarviNix.Utility
{
    public class MapDriveJsonEntry
    {
        [JsonProperty("drive")]
        public string Drive { get; set; }

        [JsonProperty("unc")]
        public string Unc { get; set; }

        [JsonProperty("authunticate")]
        public string Authunticate { get; set; }

        [JsonProperty("isopen", NullValueHandling = NullValueHandling.Ignore)]
        public string IsOpen { get; set; }

        [JsonProperty("machine")]
        public string Machine { get; set; }

        [JsonProperty("username")]
        public string UserName { get; set; }

        [JsonProperty("password")]
        public string Password { get; set; }
    }
}
