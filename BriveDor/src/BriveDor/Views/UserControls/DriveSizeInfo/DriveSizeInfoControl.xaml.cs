/*
 * Creates a DriveSizeInfoViewModel, makes it the control's own DataContext and marks it not ready.
 * Each later change of the Destination dependency property is forwarded to the view model's
 * DriveSizeCommand, with the new value as the command parameter.
 */
using System.Windows;
using System.Windows.Controls;
using BriveDor.ViewModels.UserControls.DriveSizeInfo;

namespace BriveDor.Views.UserControls.DriveSizeInfo
{
    /// <summary>
    /// Interaction logic for DriveSizeInfoControl.xaml
    /// </summary>
    public partial class DriveSizeInfoControl : UserControl
    {
        /// <summary>
        /// Created once per control. The static change callback reaches it through the control
        /// instance.
        /// </summary>
        private DriveSizeInfoViewModel vm;

        public DriveSizeInfoControl()
        {
            InitializeComponent();
            vm = new DriveSizeInfoViewModel();
            DataContext = vm;
            vm.IsReady = false;
        }

        #region --ExecuteDriveSizeCommand - PUBLIC DEPENDENCY PROPERTY--

        public string Destination
        {
            get { return (string)GetValue(DestinationProperty); }
            set { SetValue(DestinationProperty, value); }
        }

        public static readonly DependencyProperty DestinationProperty =
          DependencyProperty.Register("Destination", typeof(string), typeof(DriveSizeInfoControl),
            new PropertyMetadata(string.Empty, OnDestinationChanged));

        /// <summary>
        /// Runs only when the effective value changes. Because the default is an empty string,
        /// assigning an empty string first does not execute the command.
        /// </summary>
        static void OnDestinationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Any exception thrown while executing the command is caught and discarded here.
            try
            {
                (d as DriveSizeInfoControl)?.vm.DriveSizeCommand.Execute(e.NewValue);
            }
            catch { }
        }

        #endregion
    }
}
