namespace IDUserControlLib.ViewModels.Utility
{
    /// <summary>
    /// Fixed texts of the folder windows.
    /// </summary>
    public static class StringResources
    {
        /// <summary>
        /// The name a new folder is given.
        /// </summary>
        public const string DefaultFolderName = "New folder";
    }
}
