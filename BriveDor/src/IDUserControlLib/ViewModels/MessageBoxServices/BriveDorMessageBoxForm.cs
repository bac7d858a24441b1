using System;
using System.Diagnostics;
using GarviNix.AppResource;
using IDUserControlLib.ViewModels.Utility;

namespace IDUserControlLib.ViewModels.MessageBoxServices
{
    /// <summary>
    /// The program's popups: a message with an icon and title by its PopupType, and buttons. Each
    /// call waits until the user closes the popup (call it on the UI thread).
    /// </summary>
    public static class BriveDorMessageBoxForm
    {
        public enum PopupKind
        {
            Information,
            Success,
            Warning,
            Error,
            Question
        }

        /// <summary>
        /// The icon, title and buttons a PopupType stands for.
        /// </summary>
        public static PopupKind KindOf(PopupType popupType)
        {
            if (popupType >= PopupType.Ask)
                return PopupKind.Question;
            if (popupType >= PopupType.E)
                return PopupKind.Error;
            if (popupType >= PopupType.W)
                return PopupKind.Warning;
            if (popupType >= PopupType.Success)
                return PopupKind.Success;
            return PopupKind.Information;
        }

        /// <summary>
        /// A message with OK, or with Yes and No for a question (by PopupType, or a QuestionType
        /// window). True when the user chose OK or Yes.
        /// </summary>
        public static bool Show(string message, PopupType popupType, WindowType windowType = WindowType.Default, bool checkOnTop = true)
        {
            if (KindOf(popupType) == PopupKind.Question || windowType == WindowType.QuestionType)
                return ShowYesNoDialog(message, popupType, windowType);
            return MessageBoxWindow.Ask(message, popupType, windowType, checkOnTop, null, null, LocalizationUtility.GetLocalizedMessage("OK")) == 0;
        }

        /// <summary>
        /// A question with Yes and No; true for Yes.
        /// </summary>
        public static bool ShowYesNoDialog(string message, PopupType popupType, WindowType windowType = WindowType.Default)
        {
            return MessageBoxWindow.Ask(message, popupType, windowType, true, null, null,
                LocalizationUtility.GetLocalizedMessage("YES"), LocalizationUtility.GetLocalizedMessage("NO")) == 0;
        }

        /// <summary>
        /// The summary of a finished restore with OK, View log and (showLocate) Locate.
        /// </summary>
        public static PopupResult ShowRestoreSummary(string summary, PopupType popupType, WindowType windowType, bool showLocate, bool checkOnTop)
        {
            string[] buttons = showLocate
                ? new[] { LocalizationUtility.GetLocalizedMessage("OK"), LocalizationUtility.GetLocalizedMessage("VIEWLOG"), LocalizationUtility.GetLocalizedMessage("LOCATE") }
                : new[] { LocalizationUtility.GetLocalizedMessage("OK"), LocalizationUtility.GetLocalizedMessage("VIEWLOG") };
            switch (MessageBoxWindow.Ask(summary, popupType, windowType, checkOnTop, null, null, buttons))
            {
                case 1:
                    return PopupResult.ViewLog;
                case 2:
                    return PopupResult.Locate;
                case 0:
                    return PopupResult.OK;
                default:
                    return PopupResult.Cancel;
            }
        }

        /// <summary>
        /// A message with OK and a link that opens url in the browser.
        /// </summary>
        public static bool ShowWithHyperLink(string message, PopupType popupType, WindowType windowType, string linkText, string url)
        {
            return MessageBoxWindow.Ask(message, popupType, windowType, true, linkText, url, LocalizationUtility.GetLocalizedMessage("OK")) == 0;
        }

        /// <summary>
        /// Tells the user that the product's service has stopped, with the steps to restart it.
        /// </summary>
        public static void ShowServiceStopmessage(PopupType popupType, WindowType windowType = WindowType.Default)
        {
            string service = ResourceDictionary.Resources.GetResource("ServiceDisplayName");
            string message = string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_STOPPED"), ResourceDictionary.Resources.GetResource("SAppName"))
                + "\n\n" + string.Format(LocalizationUtility.GetLocalizedMessage("MSG_SERVICE_RESTART_STEPS"), service);
            MessageBoxWindow.Ask(message, popupType, windowType, true, null, null, LocalizationUtility.GetLocalizedMessage("OK"));
        }

        /// <summary>
        /// The account is full: Upgrade (true) or Continue (false).
        /// </summary>
        public static bool ShowUpgradeContinueDialog(string message, PopupType popupType, WindowType windowType)
        {
            return MessageBoxWindow.Ask(message, popupType, windowType, true, null, null,
                LocalizationUtility.GetLocalizedMessage("UPGRADE"), LocalizationUtility.GetLocalizedMessage("CONTINUE")) == 0;
        }

        /// <summary>
        /// Asks whether the computer may shut down now that the scheduled backup has ended; true
        /// for Yes.
        /// </summary>
        public static bool ShowShutdownDialog(string message, PopupType popupType, WindowType windowType)
        {
            if (string.IsNullOrEmpty(message))
                message = LocalizationUtility.GetLocalizedMessage("TT_AUTOSHUTDOWN");
            return ShowYesNoDialog(message, popupType, windowType);
        }

        /// <summary>
        /// The last message of a restore, before its screen closes.
        /// </summary>
        public static void ShowRestoreCloseMessageBox(string message, PopupType popupType, WindowType windowType)
        {
            MessageBoxWindow.Ask(message, popupType, windowType, true, null, null, LocalizationUtility.GetLocalizedMessage("OK"));
        }

        internal static void OpenLink(string url)
        {
            try
            {
                Process.Start(url);
            }
            catch (Exception)
            {
            }
        }
    }
}
