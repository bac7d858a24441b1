using System.Collections.Generic;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// The exclude paths are loaded initially and refreshed on every request. If the flags are set to true, the paths will be validated.
    /// The backupset size will not consider the hidden files when the file is hiddedn and vice versa
    /// </summary>
    public  class ExcludePlanItems
    {
        /// <summary>
        /// Excluded direct fullnames of folder
        /// </summary>
        public List<string> Folders { get; set; }

        /// <summary>
        /// Excluded direct fullnames of file
        /// </summary>
        public List<string> Files { get; set; }

        /// <summary>
        /// Partially excluded paths - Deprecated
        /// </summary>
        public List<string> PartialFolders { get; set; }

        /// <summary>
        /// Partially excluded paths - Deprecated
        /// </summary>
        public List<string> PartialFiles { get; set; }

        /// <summary>
        /// Partially excluded Regex
        /// </summary>
        public List<System.Text.RegularExpressions.Regex> PartialFoldersRegex { get; set; }

        /// <summary>
        /// Partially excluded Regex
        /// </summary>
        public List<System.Text.RegularExpressions.Regex> PartialFilesRegex { get; set; }

        /// <summary>
        /// system file names which should be excluded
        /// </summary>
        public List<string> SystemFolders { get; set; }

        /// <summary>
        /// Hidden previliged folders, eg: Microsoft
        /// </summary>
        public List<string> HiddenFolders { get; set; }

        /// <summary>
        /// Hidden privileged regex - Eg: used to exclude all dirs starting with . on Users folder
        /// </summary>
        public List<System.Text.RegularExpressions.Regex> HiddenFoldersRegex { get; set; }

        /// <summary>
        /// Do not include any system files if this flag is true
        /// </summary>
        public bool IsSystemFilesExcluded { get; set; }

        /// <summary>
        /// Do not include hidden file (windows hidden attribute) if this flag is true
        /// </summary>
        public bool IsHiddenFilesExcluded { get; set; }

        /// <summary>
        /// Not covered by the summary notes; holds additional hidden folder names alongside
        /// HiddenFolders.
        /// </summary>
        public List<string> CustomHiddenFolders { get; set; }
    }
}
