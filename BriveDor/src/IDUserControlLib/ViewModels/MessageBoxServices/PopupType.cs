namespace IDUserControlLib.ViewModels.MessageBoxServices
{
    /// <summary>
    /// Kind of message: decides the icon, the title and, for the questions, the Yes/No buttons
    /// (see BriveDorMessageBoxForm.KindOf). The screens were written against several spellings.
    /// </summary>
    public enum PopupType
    {
        // information
        None, Normal, I, Info, INFO, information, Information, INFORMATION, InfoMessage,
        InformationMessage, InformationPopup, INFO_POPUP, Notification, Notify, OKOption, okmsg,
        Status, ADVERTISEMENT,
        // success
        Success, SuccessMessageAlert,
        // warning
        W, W0007, Warning, WARNING, PopupWarning, WarningPopup, WarningMessageAlert, Exclamation,
        // error
        E, E0001, Error, ERROR, ERROR_DIALOG, ERROR_POPUP, ErrorMessage, InfoError, Failed, SaveFailed,
        DeviceErrorPopup,
        // questions (Yes / No)
        Ask, Question, QUESTION, YesNo, YES_NO, WARNING_YES_NO, Confirmation, OkCancel, Delete,
        ENABLE_SCHEDULED_BACKUP, UnSavedTask, Button_StopSchedulePopUp, SystemShutdown, Upgrade
    }

    /// <summary>
    /// Error popups named by their cause; cast to PopupType.
    /// </summary>
    public enum PopupType_Error
    {
        NETWORK_CONNECTIVITY = PopupType.Error
    }

    /// <summary>
    /// Information popups named by their cause; cast to PopupType.
    /// </summary>
    public enum PopupType_Information
    {
        SIGN_IN_CANCEL = PopupType.Question
    }

    /// <summary>
    /// Where and how the popup stands; Tray and TOPMOST popups stay above other windows, and a
    /// QuestionType popup asks Yes / No.
    /// </summary>
    public enum WindowType
    {
        Default, DEFAULT, DefaultWindow, NotSet, NotSpecified, Normal, NORMAL, REGULAR, STANDARD,
        Common, GenericWindow, Application, Main, MAINWINDOW, MessageBox, MESSAGE_BOX, MessgeBox,
        MessageWindow, Modal, Modern, Single, Pop, Popup, MINIMAL_POPUP, UserControlPopup,
        ConfirmationPopup, Confirm, QuestionType, OK, OKONLY, OK_ONLY, Int, Localize, FormSize,
        Danger, ERROR, Error, Warning, Notify, Tray, TOPMOST, RotatingLoader, VIEWLOGTIP,
        ErrorReportWindow, Backup, BackupRestore, Restore, Schedule, Scheduler, Settings,
        SettingView, Preferences, TileView, FormSize24NoHeader
    }

    /// <summary>
    /// Window types named by their use; cast to WindowType.
    /// </summary>
    public enum WindowType_Information
    {
        NORMAL = WindowType.NORMAL
    }

    /// <summary>
    /// The button that closed a popup. On the summary popups the View log button answers
    /// ViewLog, which the screens also read as SummaryViewLogClick, LinkButton or RESULT_BUTTON_YES.
    /// </summary>
    public enum PopupResult
    {
        OK,
        Cancel,
        Locate,
        ViewLog,
        SummaryViewLogClick = ViewLog,
        LinkButton = ViewLog,
        RESULT_BUTTON_YES = ViewLog
    }
}
