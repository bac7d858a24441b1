namespace CommonUtilities
{
    public static class Constants
    {
        /// <summary>The editions whose new encryption keys have their own minimum length.</summary>
        public enum APPLICATIONS
        {
            BriveDor = 1,
            ElmeRaforBusiness = 6
        }
    }
}
