/*
 * Code-behind for a date-time picker that merges a newly picked date with the time already held in
 * the SnapShotViewModel data context.
 */
using System;
using System.Windows.Controls;
using BriveDor.ViewModels.Restore;
using System.Text.RegularExpressions;

namespace BriveDor.Views.CustomControls.TimerControl
{
    /// <summary>
    /// Interaction logic for DateTimePicker.xaml
    /// </summary>
    public partial class DateTimePicker : UserControl
    {
        public DateTimePicker()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The date is the first space-separated token of the sender's text, and the time is the
        /// second token of the current SelectedDate; "D 00:00:00" with "X 14:30" gives "D  14:30",
        /// then "D 14:30". The regex step keeps a double space from making the next Split(' ')[1]
        /// empty.
        /// </summary>
        private void Date_SelectedDateChanged(object sender, SelectionChangedEventArgs e)
        {
            ((SnapShotViewModel) DataContext).SelectedDate = sender.ToString().Split(' ')[0] + "  " +
                                          ((SnapShotViewModel) DataContext).SelectedDate.Split(' ')[1];
            ((SnapShotViewModel) DataContext).SelectedDate = Regex.Replace(
                ((SnapShotViewModel) DataContext).SelectedDate, @"\s+", " ");
        }

        private void PART_Popup_Closed(object sender, EventArgs e)
        {
        }
    }
}
