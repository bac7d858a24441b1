/*
 * Code-behind for the scheduler view: it builds its own SchedulerViewModel as the data context,
 * resets the scroll position when the scroll area's visibility changes, and blocks arrow keys in
 * the time picker.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DralaTec.CustomControls;
using BriveDor.ViewModels;
using BriveDor.ViewModels.Scheduler;
using IDUserControlLib.ViewModels.MessageBoxServices;

namespace DralaTec.UserControls.SchedulerViews
{
    /// <summary>
    /// Interaction logic for SchedulerMainControl.xaml
    /// </summary>
    public partial class SchedulerMainControl : UserControl
    {

        public SchedulerMainControl()
        {
            InitializeComponent();
            // The view model is created here, so any DataContext set by a parent is replaced.
            this.DataContext = new SchedulerViewModel();

        }

        private void DataGrid_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void DataGrid_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {

        }

        private void ScrollViewer_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // This runs on every visibility change, hiding as well as showing, so the view always
            // reopens at the top.
            schedulerScroll.ScrollToTop();
        }


        private void CustomTimePicker_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Up and Down are marked handled in the preview phase, so the time picker never
            // receives them.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                e.Handled = true;
            }
        }
    }
}
