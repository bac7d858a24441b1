/*
 * Runs the snapshot date picker for a VMware restore. Opening the picker goes through
 * OpenSnapShotWindowEvent, whose handler returns the chosen DateTime; the result is kept in
 * endDate and copied to RestoreViewModelService.Instance.SnapshotSelectedDate. OpenSnapShotsView
 * opens the picker with no preset, while ChangeSnapshotDetails reopens it on the previous endDate
 * and then refreshes VMWareViewModel.Instance.VMwareRestoreVM and disables its Next button.
 * CloseSnapshotViewCommand either closes a passed Window and re-enables its owner, or hides the
 * inline snapshot view. Each of these methods catches exceptions and writes them to
 * ObjUtil.Write_UITrace instead of rethrowing.
 */
using System;
using IDUserControlLib.ViewModels;
using IDUserControlLib.ViewModels.Commands;
using System.Windows;
using System.Windows.Media.Animation;
using BriveDor.Views;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.ViewModels.ServerBackup.VMWare;
using System.Windows.Threading;
using BriveDor.ViewModels.BaseViewModels;


namespace BriveDor.ViewModels.ServerBackup.VMWare
{
    public class VmSnapShotViewModel : BaseViewModel
    {
        /// <summary>
        /// Backs SelectedDate, which holds a formatted string rather than a DateTime.
        /// </summary>
        private string dateTime;
        private bool isSnapshotChangeButtonEnabled;
        private bool close;
        private string todayDate;
        private string snapShotDate;
        private string snapShotTime;
        private string snapShotDateTime;
        private RelayCommand changeSnapshotDetails;
        private bool isSnapshotViewVisible;
        private bool isSnapshotBackButtonEnabled;
        /// <summary>
        /// Holds the date returned by the picker; it becomes null when no handler is subscribed to
        /// OpenSnapShotWindowEvent, because the null-conditional invoke yields DateTime?.
        /// </summary>
        public DateTime? endDate;
        /// <summary>
        /// This class only ever sets it to false, before each dialog opens; OpenSnapShotsView
        /// returns whatever value it holds once the handler returns.
        /// </summary>
        public bool snapshotclose;
        /// <summary>
        /// Set to 1 January 1980 each time the picker is opened.
        /// </summary>
        public DateTime? startDate;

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
        /// <summary>
        /// DateTime.MinValue is the value OpenSnapShotsView resets this to before each opening.
        /// </summary>
        DateTime selectedsnapshotdate = DateTime.MinValue;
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
        /// <summary>
        /// Does nothing with its argument; CloseSnapshotViewCommand is assigned only by the
        /// parameterless constructor.
        /// </summary>
        public VmSnapShotViewModel(DateTime? dateTime)
        {

        }
        /// <summary>
        /// When present is null, SelectedDate and SelectedSnapshotDate both take the current time;
        /// otherwise SelectedDate is formatted from present and SelectedSnapshotDate is left
        /// unchanged.
        /// </summary>
        public void SetCurrentValues(DateTime? present)
        {
            try
            {
                if (present == null)
                {
                    // The invariant culture keeps the "MM-dd-yyyy HH:mm:ss" text the same on every
                    // machine locale.
                    SelectedDate = DateTime.Now.ToString("MM-dd-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    SelectedSnapshotDate = DateTime.Now;
                    // TodayDate is built day/month/year with no zero padding, a different order
                    // and separator from SelectedDate.
                    TodayDate = "Today: " + DateTime.Now.Date.Day.ToString() + "/" + DateTime.Now.Date.Month.ToString() + "/" + DateTime.Now.Date.Year.ToString();
                }
                else
                {
                    SelectedDate = present.Value.ToString("MM-dd-yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture);
                    TodayDate = "Today: " + DateTime.Now.Date.Day.ToString() + "/" + DateTime.Now.Date.Month.ToString() + "/" + DateTime.Now.Date.Year.ToString();

                }
                Close = false;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.SetCurrentValues: " + ex.Message.ToString()); 
            }
        }
        public event OpenSnapShotWindow OpenSnapShotWindowEvent;
        public event CloseSnapShotWindow CloseSnapShotWindowEvent;
        /// <summary>
        /// The argument is the date the picker should start on (null for none), and the handler's
        /// DateTime result becomes endDate.
        /// </summary>
        public delegate DateTime OpenSnapShotWindow(DateTime? present);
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
            get { return snapShotDateTime; }
            set
            {
                snapShotDateTime = value;
                RaisePropertyChanged("SnapShotDateTime");
            }
        }
        public delegate void CloseSnapShotWindow();


        public RelayCommand CloseSnapshotViewCommand { get; set; }

        public VmSnapShotViewModel()
        {
            IsSnapshotViewVisible = false;

            // The can-execute predicate always returns true, so the close command is never
            // disabled.
            CloseSnapshotViewCommand = new RelayCommand(o => this.CloseSnapshotViewExecute(o), o => true);
            

        }
        /// <summary>
        /// The command parameter decides the mode: a Window is closed as a dialog, and anything
        /// else, null included, hides the inline view.
        /// </summary>
        private void CloseSnapshotViewExecute(object o)
        {
            try
            {
                Window win = o as Window;
                if (win != null)
                {
                    // The owner is read before Close so it can be re-enabled after the dialog is
                    // gone.
                    Window owner = win.Owner;
                    win.Close();
                    owner.IsEnabled = true;
                }
               else
                {
                    // Both this model and the restore model carry their own IsSnapshotViewVisible
                    // flag, so both are cleared, and Next is disabled because no snapshot was
                    // confirmed.
                    VMWareViewModel.Instance.VMwareRestoreVM.IsSnapshotViewVisible = false;
                    IsSnapshotViewVisible = false;
                    VMWareViewModel.Instance.VMwareRestoreVM.NextButtonEnabled = false;

                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in CloseSnapshotViewExecute: " + ex.Message.ToString());
            }
        }
        public RelayCommand ChangeSnapshotDetails
        {
            get
            {
                // Created lazily on first read; the setter can replace it with another command.
                if (changeSnapshotDetails == null)
                {
                    changeSnapshotDetails = new RelayCommand(new Action<object>(ChangeSnapshotDetailsExecute));
                }
                return changeSnapshotDetails;
            }
            set
            {
                changeSnapshotDetails = value;
            }
        }
        public bool IsSnapshotViewVisible
        {
            get { return isSnapshotViewVisible; }
            set
            {
                // Raises the change event only when the value actually changes.
                if (!Equals(isSnapshotViewVisible, value))
                {
                    isSnapshotViewVisible = value;
                    RaisePropertyChanged("IsSnapshotViewVisible");
                }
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
        public bool OpenSnapShotsView()
        {
            try
            {
                snapshotclose = false;
                // Resets to the sentinel so a value left over from an earlier pick is not shown.
                SelectedSnapshotDate = DateTime.MinValue;

                // Null tells the handler to open with no preset date; the call blocks until the
                // handler returns its chosen date.
                endDate = OpenSnapShotWindowEvent?.Invoke(null);
                startDate = new DateTime(1980, 1, 1);
                // Publishes the pick, or null when no handler ran, to the shared restore service
                // that other view models read.
                RestoreViewModelService.Instance.SnapshotSelectedDate = endDate;
                ObjUtil.Write_UITrace("snapshot time : "+ endDate.ToString());
                return snapshotclose;      

            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.OpenSnapShotsView: " + ex.Message.ToString());
                return snapshotclose;
            }

        }     

        private void ChangeSnapshotDetailsExecute(object obj)
        {
            try
            {
                snapshotclose = false;
                // Passing the current endDate reopens the picker on the previous choice rather
                // than with no preset.
                endDate = OpenSnapShotWindowEvent?.Invoke(endDate);
                RestoreViewModelService.Instance.SnapshotSelectedDate = endDate;
                startDate = new DateTime(1980, 1, 1);
                // snapshotclose is reset before the dialog opens, so only a true set during this
                // call skips updating the restore view model.
                if (!snapshotclose)
                {
                    // Lets the restore model react to the new snapshot date, then disables Next
                    // until the user confirms again.
                    VMWareViewModel.Instance.VMwareRestoreVM.ChangeSnapshotDetailsExecute();
                    VMWareViewModel.Instance.VMwareRestoreVM.NextButtonEnabled = false;
                }
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace("Error in RestoreGridViewModel.ChangeSnapshotDetailsExecute: " + ex.Message.ToString());
            }
        }
    }
}
