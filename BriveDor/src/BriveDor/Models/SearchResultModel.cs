using System.ComponentModel;

namespace BriveDorModels.RestoreModel
{
    public delegate void ItemSelectedEventHandler(SearchResultModel item);

    /// <summary>
    /// A row of a restore search result: a file or folder found in the backup, which the user
    /// selects (or clears) for restore or delete.
    /// </summary>
    public class SearchResultModel : INotifyPropertyChanged
    {
        private bool isSelected;

        public event PropertyChangedEventHandler PropertyChanged;
        public event ItemSelectedEventHandler ItemSelected;
        public event ItemSelectedEventHandler ItemDeSelected;

        public SearchResultModel(string name, string version, string size, string modifiedDate, string refId, string resType)
        {
            Name = name;
            Version = version;
            Size = size;
            ModifiedDate = modifiedDate;
            RefId = refId;
            ResType = resType;
        }

        /// <summary>
        /// The full path in the backup.
        /// </summary>
        public string Name { get; private set; }
        public string Version { get; private set; }
        public string Size { get; private set; }
        public string ModifiedDate { get; private set; }
        public string RefId { get; private set; }

        /// <summary>
        /// "D" for a folder, "F" for a file.
        /// </summary>
        public string ResType { get; private set; }
        public string WimIndexes { get; set; }
        public string Wlib { get; set; }

        public bool IsFolder
        {
            get { return ResType == "D"; }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected == value)
                    return;
                isSelected = value;
                if (value)
                    ItemSelected?.Invoke(this);
                else
                    ItemDeSelected?.Invoke(this);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(IsSelected)));
            }
        }
    }
}
