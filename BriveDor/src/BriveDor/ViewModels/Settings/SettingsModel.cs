/*
 * A bindable item that holds a file name and four flags, one of which is an edit marker. Each
 * setter raises a property-changed notification under the property's name. The constructor assigns
 * values through the properties, so notifications are raised during construction too.
 */
using BriveDor.ViewModels.BaseViewModels;

namespace BriveDor.ViewModels.Settings
{
    public class SettingsModel : BaseViewModel
    {

        /// <summary>
        /// The backing field for IsSelected keeps this name as written. It is exposed only through
        /// that property.
        /// </summary>
        private bool SsSelected;
        public bool IsSelected
        {
            get
            {
                return SsSelected;
            }
            set
            {
                SsSelected = value;
                RaisePropertyChanged("IsSelected");
            }
        }

        private bool isFolder;
        public bool IsFolder
        {
            get
            {
                return isFolder;
            }
            set
            {
                isFolder = value;
                RaisePropertyChanged("IsFolder");
            }
        }

        /// <summary>
        /// No setter checks its value, so FileName may be null or empty if the caller passes that.
        /// </summary>
        private string fileName;
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                fileName = value;
                RaisePropertyChanged("FileName");
            }
        }

        /// <summary>
        /// The constructor never sets this flag, so it stays false until a caller assigns it.
        /// </summary>
        private bool isUnderEdit;
        public bool IsUnderEdit
        {
            get
            {
                return isUnderEdit;
            }
            set
            {
                isUnderEdit = value;
                RaisePropertyChanged("IsUnderEdit");
            }
        }

        private bool isNonEditableExcludeItem;
        public bool IsNonEditableExcludeItem
        {
            get
            {
                return isNonEditableExcludeItem;
            }
            set
            {
                isNonEditableExcludeItem = value;
                RaisePropertyChanged("IsNonEditableExcludeItem");
            }
        }

        /// <summary>
        /// Every flag parameter is optional and defaults to false. For example, new
        /// SettingsModel("a.txt") gives a file item with all flags false, and new
        /// SettingsModel("Docs", true) marks the item as a folder.
        /// </summary>
        public SettingsModel(string fileName, bool isFolder = false, bool isSelected = false, bool isNonEditableExcludeItem = false)
        {
            // The constructor assigns through the properties rather than the backing fields, so
            // each assignment raises its notification.
            FileName = fileName;
            IsFolder = isFolder;
            IsSelected = isSelected;
            IsNonEditableExcludeItem = isNonEditableExcludeItem;
        }
    }
}
