namespace Client.Utility
{
    /// <summary>
    /// Plain mutable holder; every property starts null until assigned and nothing here validates
    /// values.
    /// </summary>
    public class AutoLoginUserDetails
    {
        public string UserName
        {
            set;
            get;
        }

        public string Password
        {
            set;
            get;
        }

        public string PrivateEncKey
        {
            set;
            get;
        }

        public string ProfileName
        {
            set;
            get;
        }
    }
}
