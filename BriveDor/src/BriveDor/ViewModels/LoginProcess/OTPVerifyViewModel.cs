/*
 * View model for a WPF dialog that checks a one-time login code sent by email, to a mobile number,
 * or from a TOTP app. The constructor turns a numeric channel string (1 email, 2 TOTP, 3 mobile)
 * into the requested-channel flags, starts a one-second DispatcherTimer counting down from 05:00,
 * and focuses the code box. The resend commands call GetCode, which asks a TwoFAServerCallHelper
 * for a new code and, on success, restarts the countdown, shows a success message, and arms a
 * threading Timer that swaps that message for the resend hint. VerifyOtp reads the code from the
 * PasswordBox passed as the command parameter, sends it with a type string chosen from the
 * requested flags, and raises OTPWindowCloseReceived(true) on success. Error events from the
 * helper switch the view into a rate-limited state or an invalid-code state.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using BriveDor.ViewModels.BaseViewModels;
using IDUserControlLib.ViewModels.Commands;
using IDUserControlLib.ViewModels.Utility;
using IDUserControlLib.ViewModels.MessageBoxServices;
using GarviNix;
using GarviNix.Utility;

namespace BriveDor.ViewModels.LoginProcess
{
    public class OTPVerifyViewModel : BaseViewModel
    {
        /// <summary>
        /// Set true only by the helper's RateLimiter error event and cleared by a successful
        /// GetCode or by countdown expiry; while true, TickTimerRegularError leaves the messages
        /// alone.
        /// </summary>
        private bool rateLimiterError;
        public bool RateLimiterError
        {
            get => rateLimiterError;
            set
            {
                if (rateLimiterError == value) return;
                rateLimiterError = value;
                RaisePropertyChanged(nameof(RateLimiterError));
            }
        }

        private string rateLimiterErrorMessage;
        public string RateLimiterErrorMessage
        {
            get => rateLimiterErrorMessage;
            set
            {
                if (rateLimiterErrorMessage == value) return;
                rateLimiterErrorMessage = value;
                RaisePropertyChanged(nameof(RateLimiterErrorMessage));
            }
        }

        private RelayCommand verifyCommand;
        public RelayCommand VerifyCommand
        {
            get
            {
                // Each command is created on the first get and reused after that; the setter can
                // replace it.
                verifyCommand ??= new RelayCommand(VerifyOtp);
                return verifyCommand;
            }
            set => verifyCommand = value;
        }

        private RelayCommand openHelpCommand;
        public RelayCommand OpenHelpCommand
        {
            get
            {
                openHelpCommand ??= new RelayCommand(OpenHelpCommandExecute);
                return openHelpCommand;
            }
            set => openHelpCommand = value;
        }


        private void OpenHelpCommandExecute(object obj)
        {
            // Any exception from opening the help page is swallowed, so a failure to launch it
            // leaves the dialog open and working.
            try
            {
                Util.OpenHelpUrl("https://www.vendor.example/help/Windows/two_step_verification");
            }
            catch (Exception)
            {
            }
        }

        private RelayCommand cancelCommand;
        public RelayCommand CancelCommand
        {
            get
            {
                cancelCommand ??= new RelayCommand(CancelCommandExecute);
                return cancelCommand;
            }
            set => cancelCommand = value;
        }

        /// <summary>
        /// Closing with false means not verified; HandleKeyDown does the same on Escape.
        /// </summary>
        private void CancelCommandExecute(object obj)
        {
            OTPWindowCloseReceived?.Invoke(false);
        }


        private RelayCommand resendLink;
        public RelayCommand ResendLink
        {
            get
            {
                resendLink ??= new RelayCommand(ResendLinkCommand);
                return resendLink;
            }
            set => resendLink = value;
        }
        private RelayCommand resendAsMailLink;
        public RelayCommand ResendAsMailLink
        {
            get
            {
                resendAsMailLink ??= new RelayCommand(ResendAsMailLinkCommand);
                return resendAsMailLink;
            }
            set => resendAsMailLink = value;
        }
        private RelayCommand resendAsMobileCode;
        public RelayCommand ResendAsMobileCode
        {
            get
            {
                resendAsMobileCode ??= new RelayCommand(ResendAsMobileCodeCommand);
                return resendAsMobileCode;
            }
            set => resendAsMobileCode = value;
        }
        private RelayCommand resendAsTOTPCode;
        public RelayCommand ResendAsTOTPCode
        {
            get
            {
                // This command runs ResendAsBarCodeCommand, the TOTP handler.
                resendAsTOTPCode ??= new RelayCommand(ResendAsBarCodeCommand);
                return resendAsTOTPCode;
            }
            set => resendAsTOTPCode = value;
        }
        private RelayCommand trustThisComputer;
        public RelayCommand TrustThisComputer
        {
            get
            {
                trustThisComputer ??= new RelayCommand(TrustThisComputerCommand);
                return trustThisComputer;
            }
            set => trustThisComputer = value;
        }

        private RelayCommand contactSupport;
        public RelayCommand ContactSupport
        {
            get
            {
                contactSupport ??= new RelayCommand(ContactSupportCommand);
                return contactSupport;
            }
            set => contactSupport = value;
        }

        /// <summary>
        /// Does nothing unless TrustComputerEnabled is set. If the question box returns true the
        /// flag stays on; otherwise it is cleared. VerifyOtp reads this flag to choose the stored
        /// 2FA value.
        /// </summary>
        private void TrustThisComputerCommand(object obj)
        {
            if (!TrustComputerEnabled)
                return;
            var localisationpropertyValue = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_TRUST_COMPUTER"));
            if (BriveDorMessageBoxForm.Show(localisationpropertyValue, PopupType.None, WindowType.QuestionType, false))
            {
                  return;
            }
            TrustComputerEnabled = false;          
        }

        private void ContactSupportCommand(object obj)
        {
            Util.OpenHelpUrl("https://www.vendor.example/support");
        }

        private bool isPasswordFocussed;
        public bool IsPasswordFocussed
        {
            get => isPasswordFocussed;
            set
            {
                if (value == isPasswordFocussed) return;
                isPasswordFocussed = value;
                RaisePropertyChanged(nameof(IsPasswordFocussed));
            }
        }

        /// <summary>
        /// Clears the other channel flags and then asks for a code, sending isResendMail true
        /// unless the dialog was opened for email. The flag and visibility changes that follow run
        /// whether or not GetCode succeeded.
        /// </summary>
        private void ResendAsMailLinkCommand(object obj)
        {
            IsMobileIdRequested = false;
            IsBarCodeIdRequested = false;
            GetCode(false, otpType != OTPType.Email);

            IsMailIdRequested = true;
            AltEmailVisible = false;
            if (otpType == OTPType.Mobile)
            {
                PrimaryMobileVisible = true;
            }
            if (ViewModelService.Instance.AltMobileVisible)
            {
                AltMobileVisible = true;
            }
            if (otpType == OTPType.TOTP)
            {
                AltTOTPVisible = true;
            }
        }

        /// <summary>
        /// Passes isResendAsMobile as false only when the primary channel is Mobile and no
        /// alternative mobile is showing. For example, a Mobile dialog with AltMobileVisible true
        /// passes true. AltMobileVisible is read here before the next lines set it false.
        /// </summary>
        private void ResendAsMobileCodeCommand(object obj)
        {
            IsMailIdRequested = false;
            IsBarCodeIdRequested = false;
            GetCode(otpType != OTPType.Mobile || AltMobileVisible, false);
            IsMobileIdRequested = true;
            AltMobileVisible = false;
            if (otpType == OTPType.Email || ViewModelService.Instance.AltEmailVisible)
            {
                PrimaryMobileVisible = false;
                AltEmailVisible = true;
            }
            else
            if (otpType == OTPType.TOTP)
            {
                PrimaryMobileVisible = false;
                AltTOTPVisible = true;
            }
            else
        if (otpType == OTPType.Mobile && ViewModelService.Instance.AltMobileVisible)
            {
                if (PrimaryMobileVisible)
                {
                    PrimaryMobileVisible = false;
                    AltMobileVisible = true;
                }
                else
                {
                    PrimaryMobileVisible = true;
                    AltMobileVisible = false;
                }
            }
        }

        /// <summary>
        /// GetCode runs with both resend flags false. The two lines after it undo part of its
        /// effect: IsResendSuccessMsg is hidden, and setting IsBarCodeIdRequested true stops the
        /// countdown that GetCode just started.
        /// </summary>
        private void ResendAsBarCodeCommand(object obj)
        {
            IsMailIdRequested = false;
            IsMobileIdRequested = false;
            GetCode();
            IsResendSuccessMsg = false;
            IsBarCodeIdRequested = true;
            AltTOTPVisible = false;
            AltMobileVisible = ViewModelService.Instance.AltMobileVisible;
            AltEmailVisible = ViewModelService.Instance.AltEmailVisible;
        }

        /// <summary>
        /// The flags on the shared ViewModelService decide which resend parameters are sent.
        /// Example: if the service reports an alternative email and the local AltEmailVisible is
        /// false, the call is GetCode(false, true), a resend as mail. If neither alternative
        /// exists, the default channel is used.
        /// </summary>
        private void ResendLinkCommand(object obj)
        {
            if (ViewModelService.Instance.AltEmailVisible)
            {
                if (AltEmailVisible)
                {
                    GetCode(false);
                }
                else
                {
                    GetCode(false, true);
                }
            }
            else
                if (ViewModelService.Instance.AltMobileVisible)
            {
                if (AltMobileVisible)
                {
                    GetCode();
                }
                else
                {
                    GetCode(true);
                }
            }
            else
            {
                GetCode();
            }
        }

        /// <summary>
        /// The helper takes the resend flags through its initializer. The error handler is
        /// subscribed before Check2FAEnable, so errors raised during the call reach this view
        /// model. When the call returns false nothing changes here, and any feedback arrives
        /// through that event.
        /// </summary>
        private void GetCode(bool isResendAsMobile = false, bool isResendAsMail = false)
        {
            TwoFAServerCallHelper helper = new TwoFAServerCallHelper { isResendMobile = isResendAsMobile, isResendMail = isResendAsMail };
            helper.TwoFAErrorToOTPVerifyWindow += Helper_TwoFAErrortoOTPVerifyWindow;
            if (helper.Check2FAEnable())
            {
                if (RateLimiterError)
                {
                    RateLimiterError = false;
                }
                MailID = helper.MailId;
                IsResendlinkMsg = false;
                VaildErrorMsg = false;
                IsTimerPanelVisible = true;
                IsRedTimerPanelVisible = false;
                VerifyEnabled = true;
                FocusPassword();
                // The countdown restarts at 05:00, and Dispatcher_Tick decrements it once a
                // second.
                Minute = "05";
                Second = "00";
                dispatcher.Start();
                StartTimerRegularError();
                IsResendSuccessMsg = true;
            }

        }

        /// <summary>
        /// A System.Threading.Timer, so its callback runs on a thread-pool thread rather than the
        /// UI thread. Each call to StartTimerRegularError replaces the field with a new timer. The
        /// first tick comes after 10 seconds, and the period is 5 minutes.
        /// </summary>
        Timer timerRegularError;
        public void StartTimerRegularError()
        {
            //REGULAR ERROR_NOT RATE LIMITER ERROR
            timerRegularError =
                new Timer(TickTimerRegularError, null, TimeSpan.FromSeconds(10), TimeSpan.FromMinutes(5));
        }

        /// <summary>
        /// Ten seconds after a success or error message, this replaces it with the resend hint and
        /// disables the timer with Change(-1, -1). While the rate limiter is active it returns
        /// early, which leaves the timer armed to fire again after 5 minutes.
        /// </summary>
        private void TickTimerRegularError(object state)
        {
            if (RateLimiterError)
            {
                return;
            }
            IsResendSuccessMsg = false;
            IsResendlinkMsg = true;
            VaildErrorMsg = false;
            timerRegularError.Change(-1, -1);
        }

        /// <summary>
        /// Minute and Second hold two-digit strings that Dispatcher_Tick parses and rebuilds.
        /// </summary>
        private string minute;
        public string Minute
        {
            get => minute;
            set
            {
                minute = value;
                RaisePropertyChanged(nameof(Minute));
            }
        }

        private string second;
        public string Second
        {
            get => second;
            set
            {
                second = value;
                RaisePropertyChanged(nameof(Second));
            }
        }

        private string mailID;
        public string MailID
        {
            get => mailID;
            set
            {
                mailID = value;
                RaisePropertyChanged(nameof(MailID));
            }
        }

        private string mobileNumber;
        public string MobileNumber
        {
            get => mobileNumber;
            set
            {
                mobileNumber = value;
                RaisePropertyChanged(nameof(MobileNumber));
            }
        }

        /// <summary>
        /// The values match the numeric strings given to the constructor and the type strings sent
        /// by VerifyOtp: 1 email, 2 TOTP, 3 mobile.
        /// </summary>
        private enum OTPType
        {
            Email = 1,
            Mobile = 3,
            TOTP = 2
        }

        /// <summary>
        /// status is true when the code was verified, and false on cancel or Escape.
        /// </summary>
        public delegate void OTPWindowOpenHandler(bool status);

        public event OTPWindowOpenHandler OTPWindowCloseReceived;

        readonly OTPType otpType;
        /// <summary>
        /// Ticks once a second on the UI thread. It stops when the countdown reaches 00:00, on a
        /// rate-limit error, and whenever IsBarCodeIdRequested is set true.
        /// </summary>
        readonly DispatcherTimer dispatcher = new DispatcherTimer { Interval = new TimeSpan(0, 0, 1) };
        /// <summary>
        /// Expects emailID and a numeric channel string.
        /// </summary>
        public OTPVerifyViewModel(string emailID, string sOtpType)
        {

            RateLimiterError = false;
            VerifyEnabled = true;
            IsResendSuccessMsg = false;
            TrustComputerEnabled = false;
            MailID = emailID;
            IsResendlinkMsg = true;
            VaildErrorMsg = false;
            IsTimerPanelVisible = true;
            IsRedTimerPanelVisible = false;
            IsMailIdRequested = false;
            IsBarCodeIdRequested = false;
            IsMobileIdRequested = false;
            PrimaryMobileVisible = false;
            AltEmailVisible = ViewModelService.Instance.AltEmailVisible;
            AltMobileVisible = ViewModelService.Instance.AltMobileVisible;
            // The timer starts before Minute and Second are set, which is harmless because the
            // first tick comes one second later.
            dispatcher.Tick += Dispatcher_Tick;
            dispatcher.Start();
            Minute = "05";
            Second = "00";

            // If parsing fails, the value is 0, which matches no OTPType member. Then no requested
            // flag is set, and VerifyOtp falls back to type "1".
            Int32.TryParse(sOtpType, out int otpTypeValue);
            otpType = (OTPType)otpTypeValue;
            if (otpType == OTPType.Email)
            {
                IsMailIdRequested = true;
            }
            else
                if (otpType == OTPType.TOTP)
            {
                // Setting this flag stops the dispatcher started above, so a TOTP dialog opens
                // without a running countdown.
                IsBarCodeIdRequested = true;
            }
            else
            if (otpType == OTPType.Mobile)
            {
                IsMobileIdRequested = true;
            }

            FocusPassword();
        }

        private bool isTimerPanelVisible;
        public bool IsTimerPanelVisible
        {
            get => isTimerPanelVisible;
            set
            {
                isTimerPanelVisible = value;
                RaisePropertyChanged(nameof(IsTimerPanelVisible));
            }
        }

        private bool isRedTimerPanelVisible;
        public bool IsRedTimerPanelVisible
        {
            get => isRedTimerPanelVisible;
            set
            {
                isRedTimerPanelVisible = value;
                RaisePropertyChanged(nameof(IsRedTimerPanelVisible));
            }
        }

        /// <summary>
        /// Setting true stops the countdown; setting false does not restart it.
        /// </summary>
        private bool isBarCodeIdRequested;
        public bool IsBarCodeIdRequested
        {
            get => isBarCodeIdRequested;
            set
            {
                if (value)
                {
                    dispatcher.Stop();
                }
                isBarCodeIdRequested = value;
                RaisePropertyChanged(nameof(IsBarCodeIdRequested));
            }
        }

        private bool isMailIdRequested;
        public bool IsMailIdRequested
        {
            get => isMailIdRequested;
            set
            {
                isMailIdRequested = value;
                RaisePropertyChanged(nameof(IsMailIdRequested));
            }
        }

        private bool isMobileIdRequested;
        public bool IsMobileIdRequested
        {
            get => isMobileIdRequested;
            set
            {
                isMobileIdRequested = value;
                RaisePropertyChanged(nameof(IsMobileIdRequested));
            }
        }

        private bool altEmailVisible;
        public bool AltEmailVisible
        {
            get => altEmailVisible;
            set
            {
                altEmailVisible = value;
                RaisePropertyChanged(nameof(AltEmailVisible));
            }
        }

        private bool primaryMobileVisible;
        public bool PrimaryMobileVisible
        {
            get => primaryMobileVisible;
            set
            {
                primaryMobileVisible = value;
                RaisePropertyChanged(nameof(PrimaryMobileVisible));
            }
        }

        private bool altMobileVisible;
        public bool AltMobileVisible
        {
            get => altMobileVisible;
            set
            {
                altMobileVisible = value;
                RaisePropertyChanged(nameof(AltMobileVisible));
            }
        }

        private bool altTOTPVisible;
        public bool AltTOTPVisible
        {
            get => altTOTPVisible;
            set
            {
                altTOTPVisible = value;
                RaisePropertyChanged(nameof(AltTOTPVisible));
            }
        }
        private bool isResendSuccessMsg;
        public bool IsResendSuccessMsg
        {
            get => isResendSuccessMsg;
            set
            {
                isResendSuccessMsg = value;
                RaisePropertyChanged(nameof(IsResendSuccessMsg));
            }
        }

        private bool vaildErrorMsg;
        public bool VaildErrorMsg
        {
            get => vaildErrorMsg;
            set
            {
                vaildErrorMsg = value;
                RaisePropertyChanged(nameof(VaildErrorMsg));
            }
        }

        private bool isResendlinkMsg;
        public bool IsResendlinkMsg
        {
            get => isResendlinkMsg;
            set
            {
                isResendlinkMsg = value;
                RaisePropertyChanged(nameof(IsResendlinkMsg));
            }
        }

        private bool trustComputerEnabled;
        public bool TrustComputerEnabled
        {
            get => trustComputerEnabled;
            set
            {
                trustComputerEnabled = value;
                RaisePropertyChanged(nameof(TrustComputerEnabled));
            }
        }

        private bool verifyEnabled;
        public bool VerifyEnabled
        {
            get => verifyEnabled;
            set
            {
                verifyEnabled = value;
                RaisePropertyChanged(nameof(VerifyEnabled));
            }
        }

        /// <summary>
        /// Example trace: "05":"00" becomes "04":"59" through the second=="00" branch, then "58"
        /// and so on; "10" becomes "9", which is padded to "09". The "0" prefix on Minute assumes
        /// single-digit minutes, which the 05 start keeps. At "00":"00" the red panel shows, Verify
        /// is disabled and the timer stops.
        /// </summary>
        private void Dispatcher_Tick(object sender, EventArgs e)
        {
            if (minute == "00" && Second == "00")
            {
                IsTimerPanelVisible = false;
                IsRedTimerPanelVisible = true;
                VerifyEnabled = false;
                dispatcher.Stop();
                RateLimiterError = false;
                VaildErrorMsg = false;
                return;
            }

            if (second == "00")
            {
                Minute = "0" + (int.Parse(Minute) - 1);
                Second = "59";
                return;
            }

            Second = (int.Parse(Second) - 1).ToString();
            if (Second.Length == 1)
            {
                Second = "0" + Second;
            }
        }

        /// <summary>
        /// On Enter, sender is passed to VerifyOtp as its parameter, so it must be the PasswordBox.
        /// </summary>
        public void HandleKeyDown(object sender, Key key)
        {
            if (key == Key.Return)
            {
                VerifyOtp(sender);
            }

            if (key == Key.Escape)
            {
                OTPWindowCloseReceived?.Invoke(false);
            }
        }

        /// <summary>
        /// The parameter must be a PasswordBox. The cast sits before the try, so any other argument
        /// throws out of this method instead of being logged.
        /// </summary>
        private void VerifyOtp(object obj)
        {
            string otp = ((System.Windows.Controls.PasswordBox)obj).Password;
            try
            {
                // An empty code shows the validation error and arms the regular-error timer, so
                // the hint replaces the error after 10 seconds.
                if (string.IsNullOrEmpty(otp))
                {
                    IsResendSuccessMsg = false;
                    IsResendlinkMsg = false;
                    VaildErrorMsg = true;
                    FocusPassword();
                    StartTimerRegularError();
                    return;
                }
                TwoFAServerCallHelper helper = new TwoFAServerCallHelper();
                helper.TwoFAErrorToOTPVerifyWindow += Helper_TwoFAErrortoOTPVerifyWindow;
                // Defaults to "1" when no flag is set. The checks run in order, so if several
                // flags are true the last one wins; for example, mobile and bar code both true
                // send "2".
                string type = "1";
                if (IsMailIdRequested)
                {
                    type = "1";
                }

                if (IsMobileIdRequested)
                {
                    type = "3";
                }
                if (IsBarCodeIdRequested)
                {
                    type = "2";
                }

                if (helper.Validate2FAEnable(otp, type))
                {
                    // After a valid code, the current user's 2FA value is stored as "0" when the
                    // computer is trusted and "1" otherwise, before the dialog is told to close
                    // with true.
                    if (TrustComputerEnabled)
                    {
                        ObjUtil.Set2FAValue(CurrentUserData.Username, "0");
                    }
                    else
                    {
                        ObjUtil.Set2FAValue(CurrentUserData.Username, "1");
                    }

                    OTPWindowCloseReceived?.Invoke(true);
                }
                else
                {
                    // On a failed check only the resend messages are hidden. The invalid-code
                    // message comes from the helper's InvalidCode event, and this return skips the
                    // unsubscribe below.
                    IsResendSuccessMsg = false;
                    IsResendlinkMsg = false;
                    return;
                }
                helper.TwoFAErrorToOTPVerifyWindow -= Helper_TwoFAErrortoOTPVerifyWindow;
            }
            catch (Exception ex)
            {
                ObjUtil.Write_UITrace($"Error in OTPVerifyViewModel.VerifyOtp: {ex.Message}");
            }
        }

        /// <summary>
        /// A RateLimiter response containing the attempts-exceeded text is replaced with the
        /// localized label, with a newline added except in bar-code mode. Any other RateLimiter
        /// text is shown as received. The rate-limited state disables Verify, hides both timer
        /// panels and stops the countdown. InvalidCode shows the error and arms the 10-second hint
        /// timer. Other error values are ignored.
        /// </summary>
        private void Helper_TwoFAErrortoOTPVerifyWindow(TwoFAServerCallHelper.ErrorMessage errorMessage, string scriptResponse)
        {
            if (errorMessage == TwoFAServerCallHelper.ErrorMessage.RateLimiter)
            {
                if (scriptResponse.Contains("exceeded the number of attempts"))
                {
                    scriptResponse = LocalizationUtility.GetLocalizationString("LBL_OTPVERIFY_RATELIMITER");
                    if (!IsBarCodeIdRequested)
                        scriptResponse = scriptResponse + Environment.NewLine;
                }
                RateLimiterErrorMessage = scriptResponse;
                RateLimiterError = true;
                IsTimerPanelVisible = false;
                IsRedTimerPanelVisible = false;
                VerifyEnabled = false;
                dispatcher.Stop();
            }
            else if (errorMessage == TwoFAServerCallHelper.ErrorMessage.InvalidCode)
            {
                VaildErrorMsg = true;
                FocusPassword();
                StartTimerRegularError();
            }
        }

        /// <summary>
        /// The IsPasswordFocussed setter ignores equal values, so when it is already true it is
        /// cleared and set again to raise a fresh change notification. Both branches leave
        /// VerifyEnabled and IsPasswordFocussed true.
        /// </summary>
        public void FocusPassword()
        {
            if (IsPasswordFocussed)
            {
                VerifyEnabled = false;
                VerifyEnabled = true;
                IsPasswordFocussed = false;
                IsPasswordFocussed = true;
            }
            else
            {
                VerifyEnabled = true;
                IsPasswordFocussed = true;
            }
        }
    }
}
