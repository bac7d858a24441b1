namespace GarviNix.Utility
{
    /// <summary>
    /// One backup location (bucket) of the account as the device lists show it: its id, nick name
    /// and server root from the engine's device list, the adopt screens' details, and the text and
    /// value the lists display.
    /// </summary>
    public class ComboBoxItemDeviceID
    {
        public string Text { get; set; }
        public string Value { get; set; }
        public string SubText { get; set; }
        public string ID { get; set; }
        public string Name { get; set; }
        public bool IsChecked { get; set; }
        public string DeviceID { get; set; }
        public string NickName { get; set; }
        public string ServerRoot { get; set; }
        public string OperatingSystem { get; set; }
        public string BucketCreationTime { get; set; }
        public string IpAddress { get; set; }
        public string Location { get; set; }
        public string UID { get; set; }
        public bool IsDesktopBucket { get; set; }

        public override string ToString()
        {
            return Text ?? NickName ?? string.Empty;
        }
    }
}
