using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.Properties
{
    /// <summary>
    /// Texts of the view models, from the message table.
    /// </summary>
    public static partial class Resources
    {
        public static string CACHE_FOLDER_SELECTION_DIALOG_TITLE
        {
            get { return LocalizationUtility.GetLocalizedMessage("CACHE_FOLDER_SELECTION_DIALOG_TITLE"); }
        }
    }
}
