namespace BriveDorModels.DiskImage
{
    /// <summary>
    /// The network location of a disk image backup, for the user's data and program folders.
    /// </summary>
    public class NetworkFilepathModel
    {
        public NetworkFilepathModel(string appPath, string exePath, string profileName)
        {
            AppPath = appPath;
            ExePath = exePath;
            ProfileName = profileName;
        }

        public string AppPath { get; private set; }
        public string ExePath { get; private set; }
        public string ProfileName { get; private set; }
    }
}
