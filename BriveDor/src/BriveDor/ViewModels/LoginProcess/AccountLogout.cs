using System;
using BriveDor.ViewModels.Utility;
using BriveDor.ViewModels.ViewModelServices;
using Client.Utility;
using GarviNix.Utility;

namespace BriveDor.ViewModels.LoginProcess
{
    /// <summary>
    /// Signs the user out of this computer when the account or the computer no longer allows the
    /// session (computer deleted, adopted elsewhere, account cancelled), or sends the user to the
    /// encryption key screen when the stored key no longer opens the account. The key screen's
    /// request is the one Logout (built with the WinForms client, whose engine-status code
    /// EVSDBStatus both programs share) raises; the shell listens to Logout.ShowPvtKeyView.
    /// </summary>
    public class AccountLogout
    {
        public enum LogOffAccountReason
        {
            DeleteOrAdopted,
            CloudDelete,
            DashboardDelete,
            ComputerAdopted,
            ComputerAdoptCancelled,
            AccountCANCELLED
        }

        public void RaiseShowPvtKeyView()
        {
            new Logout().RaiseShowPvtKeyView();
        }

        /// <summary>
        /// Marks the computer as deleted in the user's profile (not for a cancelled adoption),
        /// shows why on the login screen and logs the user out.
        /// </summary>
        public void LogOffFromAccount(LogOffAccountReason reason)
        {
            GlobalOperation globalOp = new GlobalOperation();
            Util objUtil = new Util(globalOp.sAppPath, globalOp.sEXEPath);
            string profile = globalOp.sAppPath + ClientConstants.IBCOMMON + "\\" + globalOp.sUsername + "\\";
            string message;
            switch (reason)
            {
                case LogOffAccountReason.ComputerAdopted:
                    message = "You have been logged out as this computer has been replaced by another computer.";
                    break;
                case LogOffAccountReason.ComputerAdoptCancelled:
                    message = string.Empty;
                    break;
                case LogOffAccountReason.AccountCANCELLED:
                    message = IDUserControlLib.ViewModels.Utility.LocalizationUtility.GetLocalizedMessage("MSG_ACCOUNT_CANC");
                    break;
                default:
                    message = "You have been logged out as this computer has been deleted.";
                    break;
            }
            try
            {
                objUtil.WriteUserProfile(profile, ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "IsComputerDeleted", reason == LogOffAccountReason.ComputerAdoptCancelled ? "0" : "1");
                if (reason == LogOffAccountReason.ComputerAdopted)
                    objUtil.WriteUserProfile(profile, ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "AdoptLogout", "1");
                else if (reason == LogOffAccountReason.CloudDelete)
                    objUtil.WriteUserProfile(profile, ClientConstants.IBWINSERVERINI, ClientConstants.ELMERAIDRIVE, "IS_DELETE_NOTIF_PENDING", "1");
                objUtil.Write_UITrace("Machine logged out. Reason: " + reason);
                ViewModelService.Instance.IsDashBoardDelete = reason != LogOffAccountReason.ComputerAdoptCancelled;
                if (!string.IsNullOrEmpty(message))
                    ViewModelService.Instance.SetLogoutErrorMessage(message, globalOp.sUsername);
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in Logout.LogOffFromAccount: " + ex.Message);
            }
        }
    }
}
