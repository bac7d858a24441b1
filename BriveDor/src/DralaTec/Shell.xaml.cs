/*
 * Hosts the main application window, binding it to a shared view model and restoring its size,
 * position and state from saved user preferences. The view model raises events, possibly from
 * other threads, to ask for an OTP dialog, a QR dialog, an AdoptPC dialog or a window restore. The
 * window runs each request synchronously on the UI thread and hands any dialog result back to the
 * caller. Closing saves the window geometry and ends the process, either after a Yes/No prompt or
 * at once when the settings view model asks the application to close.
 */
using IDUserControlLib.ViewModels.MessageBoxServices;
using BriveDor.ViewModels;
using BriveDor.ViewModels.LoginProcess.AdoptPC;
using BriveDor.ViewModels.BaseViewModels;
using BriveDor.ViewModels.Utility;
using DralaTec.UserControls.ShellViews.OTPVerificationWindow;
using DralaTec.UserPreferences;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Drawing;
using System.Windows.Controls;
using System.Threading;
using System.Windows.Threading;
using DralaTec.UserControls.LoginViews;
using BriveDor.ViewModels.TCP;
using BriveDor.ViewModels.Settings;
using IDUserControlLib.ViewModels.Utility;
using Client.Utility;
using DralaTec.UserControls.ShellViews; 

namespace DralaTec
{
    public partial class Shell : Window
    {
        /// <summary>
        /// Shared view model from ShellViewModel.Instance; it also holds a reference back to this
        /// window.
        /// </summary>
        ShellViewModel viewModel;
        
        public TCPClientOperations tcp;
        /// <summary>
        /// UI context captured in the constructor; the event handlers marshal their dialog work
        /// onto it.
        /// </summary>
        SynchronizationContext _syncContext;

        

        public Shell()
        {
            this.InitializeComponent();

            // The view model gets the command-line arguments at creation and receives this window
            // through ShellWindow.
            viewModel = ShellViewModel.Instance(App.CommandLineArgs);
            viewModel.ShellWindow = this;
            this.DataContext = viewModel;
            
            //Intialize window restore properties.
            UserPreferences.UserPreferences userPreference = new UserPreferences.UserPreferences();
                      
            // The geometry is applied after InitializeComponent, so these saved values override
            // any sizes set in markup.
            this.Height = userPreference.WindowHeight;
            this.Width = userPreference.WindowWidth;
            this.Top = userPreference.WindowTop;
            this.Left = userPreference.WindowLeft;
            this.WindowState = userPreference.WindowState;

            // Removing the handler first means that if it is already attached to the shared view
            // model, it is not attached twice.
            viewModel.LaunchAdoptPC -= LaunchAdoptPCWindow;
            viewModel.OTPWindowOpenReceived += ViewModel_OTPWindowOpenRecieved;
            viewModel.BarCodeWindowOpenReceived += ViewModel_BarCodeWindowOpenReceived;
            viewModel.LaunchAdoptPC += LaunchAdoptPCWindow;
            viewModel.NormalizeWindowEvent += ViewModel_NormalizWindowEvent;

            // The constructor runs on the UI thread, so this captures the dispatcher context that
            // later calls to Send need.
            this._syncContext = SynchronizationContext.Current;

            SettingsViewModel.CloseApplicationEvent += SettingsViewModel_CloseApplicationEvent;
        }
        private void ViewModel_NormalizWindowEvent()
        {
            
            // Send blocks the raising thread until the restore has run on the UI thread.
            _syncContext.Send(x =>
            {
                RestoreWindow();

            }, null);

        }
        private void RestoreWindow()
        {
            // Only a minimized window is changed; a maximized or normal window keeps its state.
            if (mainShell.WindowState == WindowState.Minimized)
            {

                mainShell.WindowState = WindowState.Normal;

            }
        }
        private void SettingsViewModel_CloseApplicationEvent()
        {
            // A null sender tells Window_Closing to save and exit without asking the user.
            Window_Closing(null, null);
        }

        private bool ViewModel_OTPWindowOpenRecieved(string mailid,string status)
        {
            bool _status=false;
            // Send is synchronous, so _status already holds the dialog's result when it is
            // returned below.
            _syncContext.Send(x =>
            {
                _status= OtpWindowDialouge(mailid,status); 

            }, null);
            return _status; 
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Null sender path: save the preferences and end the process here, so the prompt below
            // is not reached.
            if (sender == null)
            {
                UserPreferences.UserPreferences userPreference = new UserPreferences.UserPreferences();
                userPreference.WindowHeight = this.Height;
                userPreference.WindowWidth = this.Width;
                userPreference.WindowTop = this.Top;
                userPreference.WindowLeft = this.Left;
                userPreference.WindowState = this.WindowState;
                userPreference.StartUpLocation = this.WindowStartupLocation;
                userPreference.Save();

                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            // On Yes, save the geometry, including the startup location, and kill the process; on
            // No, cancel the close and the window stays open.
            if (BriveDorMessageBoxForm.Show(LocalizationUtility.GetLocalizedMessage("CLOSEAPPLICATION"), PopupType.YesNo, WindowType.MessgeBox))
            {
                UserPreferences.UserPreferences userPreference = new UserPreferences.UserPreferences();
                userPreference.WindowHeight = this.Height;
                userPreference.WindowWidth = this.Width;
                userPreference.WindowTop = this.Top;
                userPreference.WindowLeft = this.Left;
                userPreference.WindowState = this.WindowState;
                userPreference.StartUpLocation =this.WindowStartupLocation;
                userPreference.Save();
                
                System.Diagnostics.Process.GetCurrentProcess().Kill();
            }
            else
            {
                e.Cancel = true;
            }
        }
  

        private void Grid_MouseDown(object sender, MouseButtonEventArgs e)
        {
            MessageBox.Show("Disk Image Backup clicked");
        }
        /// <summary>
        /// Shows the OTP window modally, centred over this window, and returns its _status after
        /// the user closes it.
        /// </summary>
        bool OtpWindowDialouge(string mailid,string status)
        {
            DralaTec.UserControls.ShellViews.OTPVerificationWindow.OTPVerifyWindow otpWindow = new DralaTec.UserControls.ShellViews.OTPVerificationWindow.OTPVerifyWindow(mailid,status);
            otpWindow.Owner = this;
            otpWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            otpWindow.ShowDialog();
            return otpWindow._status;
        }

        private bool ViewModel_BarCodeWindowOpenReceived()
        {
            bool _status = false;
            // As with the OTP request, the QR dialog runs on the UI thread and the caller waits
            // for its result.
            _syncContext.Send(x =>
            {
                _status = QRWindowDialouge();

            }, null);
            return _status;
        }
        bool QRWindowDialouge()
        {
            var otpWindow = new DralaTec.UserControls.ShellViews.OTPVerificationWindow.QRVerificationWindow();
            otpWindow.Owner = this;
            otpWindow.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            otpWindow.ShowDialog();
            return otpWindow._status;
        }
        /// <summary>
        /// Launch AdoptPC Windoow
        /// </summary>
        void LaunchAdoptPCWindow(BaseViewModel windowViewModel)
        {
            Client.Utility.GlobalOperation globalVariables = new Client.Utility.GlobalOperation();
            GarviNix.Utility.Util LogCreation = new GarviNix.Utility.Util(globalVariables.sLogPath, globalVariables.sEXEPath, GarviNix.Utility.Util.StripSpecialChars(GarviNix.Utility.Util.GetCurrentProfilename()));
            try
            {
                // A null view model is logged with its stack trace in the catch block and then
                // rethrown to the caller.
                if (windowViewModel == null)
                    throw new ArgumentNullException("windowViewModel");

                // Invoke runs the modal dialog on the UI thread. The view model's Close event is
                // wired to the window so the view model can dismiss it.
                this.Dispatcher.Invoke(() =>
                {
                    UserControls.ShellViews.AdoptPCWindow adoptPCWindow = new UserControls.ShellViews.AdoptPCWindow();
                    adoptPCWindow.DataContext = windowViewModel;
                    (windowViewModel as AdoptPCWindowViewModel).Close += adoptPCWindow.Close;
                    adoptPCWindow.ShowDialog();
                });
            }
            catch (Exception e)
            {
                LogCreation.Write_Trace("LaunchAdoptPCWindow: " + e.StackTrace); 
                throw;
            }
        }

        /// <summary>
        /// The view models find the main window among the application's windows by this name.
        /// </summary>
        public override string ToString()
        {
            return "BriveDor.Shell";
        }
    }
}
