/*
 * Holds fixed names for schedule and exclude-item files and their JSON keys, along with path,
 * key-file and registry strings that the static constructor reads from the application resource
 * dictionary when the class initializes. The properties with internal setters can be reassigned
 * within this assembly, so readers get whatever value was last set. NO_VERSIONS is looked up
 * through the localization utility once, at type initialization.
 */
using IDUserControlLib.ViewModels.Utility;
using GarviNix.AppResource;

namespace BriveDor.ViewModels.Utility
{
    public static class ClientConstants
    {
        #region public constants
        #region Schedule files
        public const string IBCOMMON = "IBCOMMON";
        public const string BACKSLASH = "\\";
        public const string USERNAME = "UserName";
        public const string LocalPortableDrive = "LocalPortableDrive";
        /// <summary>
        /// The internal setter lets code in this assembly replace the file name, so readers should
        /// not cache the default.
        /// </summary>
        public static string SCHDATAFILE { get; internal set; } = "schedule.xml";
        #endregion
        #region Exclude file names
        public const string IBLOCAL_PATH_FILE_NAME = "IBLocalAppPath.txt";
        public const string IBLOCALSERVICE_PATH_FILE_NAME = "IBLocalService.txt";
        #endregion
        #region filter properties
        /// <summary>
        /// Static field initializers run once, so this text keeps the language that was active when
        /// the class first initialized.
        /// </summary>
        public static string NO_VERSIONS = LocalizationUtility.GetLocalizationString("FILTER_NO_VERSIONS");
        #endregion
        #region Exclude Items
        public static string EXCLUDEJSONFILE { get; internal set; } = "ExcludeItems.json";
        public static string DEFAULTEXCLUDEITEMSKEY { get; internal set; } = "DefaultExcludedItems";
        public static string USEREXCLUDEITEMSKEY { get; internal set; } = "UserExcludedItems";
        public static string PROPAGATEDEXCLUDEITEMSKEY { get; internal set; } = "PropagatedExcludedItems";
        public static string NONEDITABLEDEFAULTEXCLUDEITEMSKEY { get; internal set; } = "NonEditableDefaultItems";
        public static string EDITABLEDEFAULTEXCLUDEITEMSKEY { get; internal set; } = "EditableDefaultItems";
        #endregion
        #endregion
        #region variables
        /// <summary>
        /// As a const, this value is compiled into each caller, so reading it does not run the
        /// static constructor.
        /// </summary>
        public const string APPGUID = "104ed8f7-62d4-451b-bc19-fdf5b5c4fd75";
        /// <summary>
        /// These start empty. Field initializers run before the static constructor body, so the
        /// resource values read there overwrite the empty strings.
        /// </summary>
        public static string OPENFILEPATH = string.Empty;
        public static string IBWINSERVERINI = string.Empty;
        public static string IBWINIDRIVEINI = string.Empty;
        public static string ELMERAIDRIVE = string.Empty;
        public static string PVTKEY = string.Empty;
        public static string IDREGPATH = string.Empty;

        #endregion
        /// <summary>
        /// Runs once, before the first use of any non-const member. Each value is read by its
        /// resource key.
        /// </summary>
        static ClientConstants()
        {
            IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            PVTKEY = ResourceDictionary.Resources.GetResource("PvtKeyFile");
            IDREGPATH = ResourceDictionary.Resources.GetResource("IDREGPATH");
            OPENFILEPATH = ResourceDictionary.Resources.GetResource("openfilepath");

        }
    }
}
