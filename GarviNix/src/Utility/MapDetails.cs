namespace GarviNix.Utility
{
    /// <summary>
    /// A mapped network drive (or a Wi-Fi storage device) and the credentials to reach it. The
    /// settings screens name the fields driveletter/sharepath/username; the backup code names
    /// them LocalPath/RemotePath/UserName.
    /// </summary>
    public class MapDetails
    {
        public string driveletter;
        public string sharepath;
        public string username;
        public string Password;
        public int authenticate;
        public bool isopen;

        public MapDetails()
        {
        }

        public MapDetails(string driveLetter, string sharePath, string userName, string password, int authenticate)
        {
            this.driveletter = driveLetter;
            this.sharepath = sharePath;
            this.username = userName;
            this.Password = password;
            this.authenticate = authenticate;
        }

        public string LocalPath
        {
            get { return driveletter; }
            set { driveletter = value; }
        }

        public string RemotePath
        {
            get { return sharepath; }
            set { sharepath = value; }
        }

        public string UserName
        {
            get { return username; }
            set { username = value; }
        }

        public int Autenticate
        {
            get { return authenticate; }
            set { authenticate = value; }
        }
    }
}
