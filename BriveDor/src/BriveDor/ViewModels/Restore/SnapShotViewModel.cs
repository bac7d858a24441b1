/*
 * Backs the snapshot date picker: bindable strings and flags raise PropertyChanged for the view,
 * while the picker window itself is opened by whoever subscribes to OpenSnapShotWindowEvent, whose
 * handler returns the chosen time. OpenSnapShotsView starts a fresh pick with no preset and
 * ChangeSnapshotDetails reopens it from the current endDate; both copy the result into endDate and
 * RestoreViewModelService.SnapshotSelectedDate. The change path also rebuilds the restore tree
 * unless snapshotclose is set. SetCurrentValues fills the display strings, and
 * CloseSnapshotViewCommand closes either a separate window or the embedded view.
 */
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.EVSOperations;
using BriveDor.ViewModels.ViewModelServices;
using IDUserControlLib.ViewModels.Commands;
using System;
using System.Globalization;
using System.Windows;

namespace BriveDor.ViewModels.Restore
{
    public partial class SnapShotViewModel : BaseViewModel
    {
        /// <summary>
        /// The argument is not read; this overload sets no state, and CloseSnapshotViewCommand is
        /// assigned only by the parameterless constructor.
        /// </summary>
        public SnapShotViewModel(DateTime? dateTime)
        {
        }

        #region delegates and Events
        /// <summary>
        /// Handlers receive the preset time, or null for none, and return the chosen time; callers
        /// invoke it with ?. so they get null when nobody subscribes.
        /// </summary>
        public delegate DateTime OpenSnapShotWindow(DateTime? present);
        public delegate void CloseSnapShotWindow();
        
        public event OpenSnapShotWindow OpenSnapShotWindowEvent;
        public event CloseSnapShotWindow CloseSnapShotWindowEvent;
        #endregion
        #region private members

       
        private string dateTime;
        private string snapShotDate;
        private string snapShotTime;
        private string snapShotDateTime;
        private RelayCommand changeSnapshotDetails;
        private bool isSnapshotViewVisible;
        private bool isSnapshotBackButtonEnabled;
        private bool isSnapshotChangeButtonEnabled = false;
        private bool close = false;
        private string todayDate;
        /// <summary>
        /// endDate holds the last time returned by the picker handler and is passed back as the
        /// preset on the next change.
        /// </summary>
        public DateTime? endDate;
        /// <summary>
        /// Read by ChangeSnapshotDetailsExecute to decide whether to refresh the tree; code here
        /// only ever sets it to false.
        /// </summary>
        public bool snapshotclose;
        public DateTime? startDate;
        /// <summary>
        /// Starts at DateTime.MinValue, and OpenSnapShotsView puts it back there before each fresh
        /// pick.
        /// </summary>
        private DateTime selectedsnapshotdate = DateTime.MinValue;
        #endregion

        #region properties
        public string SelectedDate
        {
            get
            {
                return dateTime;
            }
            set
            {
                dateTime = value;
                RaisePropertyChanged("SelectedDate");
            }
        }
        public DateTime SelectedSnapshotDate
        {
            get
            {
                return selectedsnapshotdate;
            }
            set
            {
                selectedsnapshotdate = value;
                RaisePropertyChanged("SelectedSnapshotDate");
            }
        }
        public string SnapShotDate
        {
            get
            {
                return snapShotDate;
            }
            set
            {
                snapShotDate = value;
                RaisePropertyChanged("SnapShotDate");
            }
        }

        public string SnapShotTime
        {
            get
            {
                return snapShotTime;
            }
            set
            {
                snapShotTime = value;
                RaisePropertyChanged("SnapShotTime");
            }
        }
        public string SnapShotDateTime
        {
            get
            {
                return snapShotDateTime;
            }
            set
            {
                snapShotDateTime = value;
                RaisePropertyChanged("SnapShotDateTime");
            }
        }
        public RelayCommand CloseSnapshotViewCommand { get; set; }
        /// <summary>
        /// Created on first read with no CanExecute predicate; the setter can replace it with
        /// another command.
        /// </summary>
        public RelayCommand ChangeSnapshotDetails
        {
            get
            {
                if (changeSnapshotDetails == null)
                {
                    changeSnapshotDetails = new RelayCommand(ChangeSnapshotDetailsExecute);
                }

                return changeSnapshotDetails;
            }
            set
            {
                changeSnapshotDetails = value;
            }
        }
        /// <summary>
        /// Unlike the other setters here, this one raises PropertyChanged only when the value
        /// actually changes.
        /// </summary>
        public bool IsSnapshotViewVisible
        {
            get
            {
                return isSnapshotViewVisible;
            }
            set
            {
                if (isSnapshotViewVisible != value)
                {
                    isSnapshotViewVisible = value;
                    RaisePropertyChanged("IsSnapshotViewVisible");
                }
            }
        }
        public bool IsSnapshotChangeButtonEnabled
        {
            get
            {
                return isSnapshotChangeButtonEnabled;
            }
            set
            {
                isSnapshotChangeButtonEnabled = value;
                RaisePropertyChanged("IsSnapshotChangeButtonEnabled");
            }
        }
        public bool IsSnapshotBackButtonEnabled
        {
            get
            {
                return isSnapshotBackButtonEnabled;
            }
            set
            {
                isSnapshotBackButtonEnabled = value;
                RaisePropertyChanged("IsSnapshotBackButtonEnabled");
            }
        }
        public bool Close
        {
            get
            {
                return close;
            }
            set
            {
                close = value;
                RaisePropertyChanged("Close");
            }
        }

        public string TodayDate
        {
            get
            {
                return todayDate;
            }
            set
            {
                todayDate = value;
                RaisePropertyChanged("TodayDate");
            }
        }
        #endregion
        #region constructor
        public SnapShotViewModel()
        {
            this.IsSnapshotViewVisible = false;
            // The command can always execute and hands its command parameter to
            // CloseSnapshotViewExecute.
            this.CloseSnapshotViewCommand = new RelayCommand(o => { this.CloseSnapshotViewExecute(o); }, o => { return true; });
        }
        #endregion
        #region public methods
        /// <summary>
        /// Both branches format SelectedDate with the invariant culture as month-day-year with
        /// 24-hour time, so the text does not depend on the user's locale; only the null branch
        /// also updates SelectedSnapshotDate.
        /// </summary>
        public void SetCurrentValues(DateTime? present)
        {
            try
            {
                if (present == null)
                {
                    SelectedDate = DateTime.Now.ToString("MM-dd-yyyy HH:mm:ss", CultureInfo.InvariantCulture);

                    SelectedSnapshotDate = DateTime.Now;
                    // TodayDate always shows the current day as day/month/year without zero
                    // padding, whatever present holds.
                    TodayDate = "Today: " + DateTime.Now.Date.Day + "/" + DateTime.Now.Month + "/" + DateTime.Now.Year;
                }
                else
                {
                    SelectedDate = ((DateTime)present).ToString("MM-dd-yyyy HH:mm:ss", CultureInfo.InvariantCulture);
                    TodayDate = "Today: " + DateTime.Now.Date.Day + "/" + DateTime.Now.Month + "/" + DateTime.Now.Year;
                }

                Close = false;
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.SetCurrentValues: " + e.Message.ToString());
            }
        }
        /// <summary>
        /// When the parameter is a Window it is closed and its owner re-enabled; any other
        /// parameter, including null, hides the embedded view through ViewModelService instead.
        /// </summary>
        private void CloseSnapshotViewExecute(object o)
        {
            try
            {
                Window window = o as Window;
                if (window != null)
                {
                    // Closing a window clears its Owner, so the owner is taken before the close.
                    Window owner = window.Owner;
                    window.Close();
                    owner.IsEnabled = true;
                }
                else
                {
                    ViewModelService.Instance.IsSnapshotViewVisible = false;
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in CloseSnapshotViewExecute: " + e.Message.ToString());
            }
        }
        /// <summary>
        /// Resets snapshotclose and returns it once the handler comes back, so the result is false
        /// unless the handler changes the public field during the call.
        /// </summary>
        public bool OpenSnapShotsView()
        {
            try
            {
                snapshotclose = false;
                SelectedSnapshotDate = DateTime.MinValue;
                // null is passed so the picker opens without a preset; with no subscriber endDate
                // becomes null.
                this.endDate = OpenSnapShotWindowEvent?.Invoke(null);
                // startDate is set to the same fixed lower bound here and in
                // ChangeSnapshotDetailsExecute.
                this.startDate = new DateTime(1980, 1, 1);
                RestoreViewModelService.Instance.SnapshotSelectedDate = this.endDate;

                ObjUtil.Write_UITrace("snapshot time : " + this.endDate.ToString());
                return snapshotclose;
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.OpenSnapShotsView: " + e.Message.ToString());

                return snapshotclose;
            }
        }
        #endregion
        #region private methods
        private void ChangeSnapshotDetailsExecute(object obj)
        {
            try
            {
                // The previous choice is passed as the preset so the picker reopens on it.
                this.endDate = OpenSnapShotWindowEvent?.Invoke(this.endDate);
                RestoreViewModelService.Instance.SnapshotSelectedDate = this.endDate;

                this.startDate = new DateTime(1980, 1, 1);
                // The tree and grid are reloaded only when snapshotclose is still false after the
                // handler returns.
                if (!snapshotclose)
                {
                    RestoreViewModelService.Instance.UpdateRestoreTree(AuthListType.SnaphotTreeview); // update tree and grid as per snapshot date changed
                }
            }
            catch (Exception e)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.ChangeSnapshotDetailsExecute: " + e.Message.ToString());
            }
        }
        #endregion
    }
}
