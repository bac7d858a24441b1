/*
 * Serves both as one row of a trash list (name, size, count, date, reference id and checked state)
 * and as the owner of a paged list of such rows. AddTrashItem builds rows from TreeDetails nodes.
 * ShowPagingCollection then slices NonDedupTrashItems into CurrentPageItems for CurrentPageNumber
 * and refreshes the start, end and total counters that drive the previous and next enable flags.
 * Select-all pushes its state into every row, and each row reports check changes through a
 * delegate copied from a template instance. DeleteCheckedNodesFromList removes the checked rows
 * and pages again.
 */
using BriveDor.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;
using GarviNix.Utility;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TreeControls.Tree;

namespace BriveDor.ViewModels.Utility
{
    public class NonDedupFileInfo : BaseViewModel
    {
        #region "Variables"

        private bool selectedTrashItem;
        private bool isSelectAllChecked;

        private bool isFolder;
        private string fileName;
        private string fileSize;
        private string formattedFileSize;
        private string refId;
        private string filesCount;
        private string dateModified;
        private string fullPath;


        private bool isPrevPageEnable;
        private bool isNextPageEnabled;
        private RelayCommand prevPageCommand;
        private RelayCommand nextPageCommand;
        /// <summary>
        /// Holds every row. CurrentPageItems holds only the slice for the current page.
        /// </summary>
        private ObservableCollection<NonDedupFileInfo> nonDedupTrashItems;
        private int startPageCount;
        private int endPageCount;
        private int totalItems;
        #endregion

        #region "Constructors/Destructor"
        public NonDedupFileInfo()
        {
            NonDedupTrashItems = new ObservableCollection<NonDedupFileInfo>();
        }
        #endregion

        #region Properities

        /// <summary>
        /// Declared with new, so it hides a base member of the same name. AddTrashItem copies it
        /// from the template instance onto each row.
        /// </summary>
        public new event ListViewItemChecked IsListViewItemChecked;

        public bool SelectedTrashItem
        {
            get
            {
                return selectedTrashItem;
            }
            set
            {
                selectedTrashItem = value;
                // Invoked on every assignment, even when the value doesn't change, and before the
                // property-change notification.
                IsListViewItemChecked?.Invoke(value);
                RaisePropertyChanged("SelectedTrashItem");
            }
        }

        public bool IsSelectAllChecked
        {
            get
            {
                return isSelectAllChecked;
            }
            set
            {
                isSelectAllChecked = value;
                // Applies the value to every row in NonDedupTrashItems, not only to the rows on
                // the current page.
                NonDedupTrashSelectAllCommandExecute();
                RaisePropertyChanged("IsSelectAllChecked");
            }
        }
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
        public string FileSize
        {
            get
            {
                return fileSize;
            }
            set
            {
                fileSize = value;
                RaisePropertyChanged("FileSize");
            }
        }
        public string FormattedFileSize
        {
            get
            {
                return formattedFileSize;
            }
            set
            {
                formattedFileSize = value;
                RaisePropertyChanged("FormattedFileSize");
            }
        }
        public string RefId
        {
            get
            {
                return refId;
            }
            set
            {
                refId = value;
                RaisePropertyChanged("RefId");
            }
        }
        public string FilesCount
        {
            get
            {
                return filesCount;
            }
            set
            {
                filesCount = value;
                RaisePropertyChanged("FilesCount");
            }
        }
        public string DateModified
        {
            get
            {
                return dateModified;
            }
            set
            {
                dateModified = value;
                RaisePropertyChanged("DateModified");
            }
        }
        public string FullPath
        {
            get
            {
                return fullPath;
            }
            set
            {
                // Unlike the other properties, this setter raises no change notification.
                fullPath = value;
            }
        }
        public bool IsPrevPageEnable
        {
            get
            {

                // The getter recomputes the value from StartPageCount, so a value set through the
                // setter is replaced on the next read. For example, StartPageCount 11 gives true
                // and StartPageCount 1 gives false.
                if (StartPageCount == 1)
                {
                    isPrevPageEnable = false;

                }
                else
                {
                    isPrevPageEnable = true;
                }
                return isPrevPageEnable;
            }
            set
            {
                isPrevPageEnable = value;
                RaisePropertyChanged("IsPrevPageEnable");
            }
        }

        public bool IsNextPageEnabled
        {
            get
            {

                // Next is disabled once the last shown position equals the total. For example,
                // with 25 items on page 3, EndPageCount is 25, so the result is false.
                if (EndPageCount == TotalItems)
                {
                    isNextPageEnabled = false;

                }
                else
                {
                    isNextPageEnabled = true;
                }
                return isNextPageEnabled;
            }
            set
            {
                isNextPageEnabled = value;
                RaisePropertyChanged("IsNextPageEnabled");
            }
        }

        public RelayCommand PrevPageCommand
        {
            get
            {
                if (prevPageCommand == null)
                {
                    prevPageCommand = new RelayCommand(new System.Action<object>(PrevButtonClick));
                }
                return prevPageCommand;
            }
            set
            {
                prevPageCommand = value;
            }
        }
        /// <summary>
        /// Steps back one page, then rebuilds the slice and the counters.
        /// </summary>
        private void PrevButtonClick(object obj)
        {
            CurrentPageNumber -= 1;
            ShowPagingCollection();
        }

        public RelayCommand NextPageCommand
        {
            get
            {
                if (nextPageCommand == null)
                {
                    nextPageCommand = new RelayCommand(new System.Action<object>(NextButtonClick));
                }
                return nextPageCommand;
            }
            set
            {
                nextPageCommand = value;
            }
        }
        /// <summary>
        /// Steps forward one page, then rebuilds the slice and the counters.
        /// </summary>
        private void NextButtonClick(object obj)
        {
            CurrentPageNumber += 1;
            ShowPagingCollection();
        }
        public RelayCommand NonDedupTrashSelectAllCommand { get; set; }

        public ObservableCollection<NonDedupFileInfo> NonDedupTrashItems
        {
            get
            {
                return nonDedupTrashItems;
            }
            set
            {
                nonDedupTrashItems = value;
            }
        }

        public int PageSize
        {
            get
            {
                return _pageSize;
            }
            set
            {
                if (_pageSize != value)
                {
                    _pageSize = value;
                    RaisePropertyChanged("PageSize");
                }
            }
        }
        public int StartPageCount
        {
            get
            {
                return startPageCount;
            }
            set
            {
                startPageCount = value;
                RaisePropertyChanged("StartPageCount");
                // Raising IsPrevPageEnable here makes bindings re-read its computed getter.
                // EndPageCount does the same for IsNextPageEnabled.
                RaisePropertyChanged("IsPrevPageEnable");
            }
        }
        public int EndPageCount
        {
            get
            {
                return endPageCount;
            }
            set
            {
                endPageCount = value;
                RaisePropertyChanged("EndPageCount");
                RaisePropertyChanged("IsNextPageEnabled");
            }
        }

        public int CurrentPageNumber
        {
            get
            {
                return _currentPageNumber;
            }
            // Only this class and derived classes can change the page. Assigning the same value
            // raises no notification.
            protected set
            {
                if (_currentPageNumber != value)
                {
                    _currentPageNumber = value;
                    RaisePropertyChanged("CurrentPageNumber");
                }
            }
        }
        public int TotalPagesNumber
        {
            get
            {
                if (NonDedupTrashItems != null && PageSize > 0)
                {
                    // Ceiling division: 25 items with a page size of 10 gives 24 / 10 + 1 = 3. An
                    // empty list gives -1 / 10 + 1 = 1, because integer division truncates toward
                    // zero.
                    return (NonDedupTrashItems.Count - 1) / PageSize + 1;
                }
                return 0;
            }
        }
        public int TotalItems
        {
            get
            {
                return totalItems;
            }
            set
            {
                totalItems = value;
                RaisePropertyChanged("TotalItems");
            }
        }

        /// <summary>
        /// Paging starts on page 1 with 10 rows per page.
        /// </summary>
        private int _pageSize = 10;
        private int _currentPageNumber = 1;

        #endregion
        #region "Functions"

        private void NonDedupTrashSelectAllCommandExecute()
        {
            foreach (var item in NonDedupTrashItems)
            {
                item.SelectedTrashItem = IsSelectAllChecked;
            }
        }

        /// <summary>
        /// Any parse or conversion failure yields "0" instead of throwing.
        /// </summary>
        private string FormatSize(string bytes)
        {
            try
            {
                long i = long.Parse(Util.ConvertToType("int64", bytes));
                return Util.FormatSize(i).ToString();
            }
            catch
            {
                return "0";
            }
        }

        public delegate void ListViewItemChecked(bool isChecked);

        private ObservableCollection<NonDedupFileInfo> _currentPageItems;
        public ObservableCollection<NonDedupFileInfo> CurrentPageItems
        {
            get { return _currentPageItems; }
            private set
            {
                if (_currentPageItems != value)
                {
                    _currentPageItems = value;
                    RaisePropertyChanged("CurrentPageItems");
                }
            }
        }

        /// <summary>
        /// Keeps rows whose index lies from upperLimit - PageSize through upperLimit - 1. For
        /// example, page 2 with size 10 gives upperLimit 20 and keeps indexes 10 to 19. Each row's
        /// index is looked up with IndexOf, which returns the first occurrence.
        /// </summary>
        protected void Calculate(int pageNumber)
        {
            int upperLimit = pageNumber * this.PageSize;
            CurrentPageItems = new ObservableCollection<NonDedupFileInfo>(NonDedupTrashItems.Where(x => NonDedupTrashItems.IndexOf(x) > upperLimit - (PageSize + 1) && NonDedupTrashItems.IndexOf(x) < (upperLimit)));

        }

        public void DeleteCheckedNodesFromList()
        {
            // CheckedItems is a separate list, so removing from NonDedupTrashItems during the loop
            // doesn't disturb enumeration. CheckedItems is null for an empty list, which the ??
            // covers. CurrentPageItems must already be set by ShowPagingCollection.
            foreach (var item in CheckedItems ?? new List<NonDedupFileInfo>())
            {
                NonDedupTrashItems.Remove(item);
                if (CurrentPageItems.Contains(item))
                {
                    CurrentPageItems.Remove(item);
                }
            }

            // When the page becomes short, the page number is clamped to the last page and the
            // slice is rebuilt. For example, with 25 items on page 3, deleting rows 21 to 25
            // leaves 20 items and 2 pages, so the view moves to page 2 with indexes 10 to 19.
            if (CurrentPageItems.Count < PageSize)
            {
                if (CurrentPageNumber > TotalPagesNumber)
                {
                    CurrentPageNumber = TotalPagesNumber;
                }
                ShowPagingCollection();
            }
            else
            {
                CalculatePagenationCount();
            }

        }

        public List<NonDedupFileInfo> CheckedItems
        {
            get
            {
                // Returns null, not an empty list, when there are no rows.
                if (NonDedupTrashItems.Count == 0)
                {
                    return null;
                }
                return NonDedupTrashItems.ToList().Where(x => x.SelectedTrashItem).ToList(); ;
            }
        }
        public void AddTrashItem(TreeDetails details, NonDedupFileInfo dummyNonDedupFileInfo)
        {
            NonDedupFileInfo item = new NonDedupFileInfo();
            // Only the display name has its slashes replaced. FullPath is stored as given.
            item.FileName = details.Name.Replace("/", "\\");
            item.FullPath = details.FullPath;
            // Every resource type other than File is treated as a folder.
            item.IsFolder = !details.ResType.Equals(TreeDetails.ResourceType.File) ? true : false;
            item.FileSize = details.Size;
            item.FormattedFileSize = this.FormatSize(details.Size);
            // The node's Version value is stored as FilesCount.
            item.FilesCount = details.Version;
            item.DateModified = details.ModifiedDate;
            item.RefId = details.RefId;
            item.IsListViewItemChecked = dummyNonDedupFileInfo.IsListViewItemChecked;
            // Adding a row does not re-page. ShowPagingCollection must be called for
            // CurrentPageItems and the counters to include it.
            NonDedupTrashItems.Add(item);
        }
        internal void ShowPagingCollection()
        {
            Calculate(CurrentPageNumber);
            CalculatePagenationCount();

        }

        /// <summary>
        /// For example, 25 items on page 3 with size 10 gives a start of 21. Since 21 - 1 + 10 = 30
        /// is more than 25, the end is 25. An empty list on page 1 gives a start of 1 and an end of
        /// 0, so both buttons are disabled.
        /// </summary>
        private void CalculatePagenationCount()
        {
            TotalItems = NonDedupTrashItems.Count();
            StartPageCount = ((CurrentPageNumber - 1) * PageSize) + 1;
            if ((StartPageCount - 1 + PageSize) > TotalItems)
            {
                EndPageCount = TotalItems;
            }
            else
            {
                EndPageCount = StartPageCount - 1 + PageSize;
            }
        }
        #endregion
    }

}
