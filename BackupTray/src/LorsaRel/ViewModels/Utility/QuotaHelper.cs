/*
 * Tracks a user's storage quota for the tray. It reads quota values from per-user INI profiles
 * through the shared TrayHelper.objUtil reader, fills a DesktopNotifyViewModel with used space,
 * total space, a percentage and an exceeded flag, and blinks the tray icon while a quota timer
 * runs. The constructor has to run first, because it builds objUtil, resolves the resource names
 * used in every lookup and subscribes to the TCP quota timer event. That event, or
 * QuotaTimerExecute, starts and stops a four-second DispatcherTimer whose ticks switch the tray
 * icon between quota and normal variants.
 */
using GarviNix.AppResource;
using GarviNix.Utility;
using LorsaRel.ViewModels.TCP;
using LorsaRel.View_Models;
using System;
using System.Windows.Threading;

namespace LorsaRel.ViewModels.Utility
{
    public class QuotaHelper : TrayHelper
    {
        /// <summary>
        /// Ticks every 4000 ms and drives the icon blink; it is started and stopped only through
        /// Instance_QuotaTimerEvent.
        /// </summary>
        private DispatcherTimer iconAnimator;
        /// <summary>
        /// Holds which half of the blink cycle is showing: true after a tick has set a quota icon,
        /// so the next tick restores the normal one.
        /// </summary>
        private bool bOverQuotaIcon;
        /// <summary>
        /// The last computed usage percentage, truncated toward zero.
        /// </summary>
        private int percentage;
        public string IBCOMMON
        {
            get;
            private set;
        }
        public string IBWINIDRIVEINI
        {
            get;
            private set;
        }
        public string ELMERAIDRIVE
        {
            get;
            private set;
        }
        public string SCHDATAFILE
        {
            get;
            private set;
        }
        /// <summary>
        /// Static, so it is shared by all instances and overwritten each time the constructor runs.
        /// </summary>
        public static string IBWINSERVERINI
        {
            get;
            private set;
        }
        public string AppPath
        {
            get;
            private set;
        }
        public string ExePath
        {
            get;
            private set;
        }
        /// <summary>
        /// Set to true when QUOTALIMIT reads "1", by LoadIniDetails (on the service's instance) and
        /// by CheckforQuotaExceed.
        /// </summary>
        public bool bQuotaLimitExceeded
        {
            get;
            set;
        }
        public QuotaHelper()
        {
            this.iconAnimator = new DispatcherTimer
            {
                Interval = new TimeSpan(0, 0, 0, 0, 4000)
            };
            this.iconAnimator.Tick += new EventHandler(this.iconAnimator_Tick);
            // objUtil is created with these paths before any profile read, so the resource lookups
            // and later reads have a reader.
            this.AppPath = Util.GetAppDataPath();
            this.ExePath = AppDomain.CurrentDomain.BaseDirectory;
            TrayHelper.objUtil = new Util(this.AppPath, this.ExePath);
            this.IBCOMMON = ResourceDictionary.Resources.GetResource("IBCOMMON");
            this.SCHDATAFILE = ResourceDictionary.Resources.GetResource("schDataFile");
            this.IBWINIDRIVEINI = ResourceDictionary.Resources.GetResource("IBWINIDRIVEINI");
            this.ELMERAIDRIVE = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            QuotaHelper.IBWINSERVERINI = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            TCPTrayClientOperations.Instance.QuotaTimerEvent += new TCPTrayClientOperations.QuotaTimerEventHandler(this.Instance_QuotaTimerEvent);
        }
        internal void QuotaTimerExecute(bool bStart)
        {
            // Runs the same start/stop logic as the TCP event, without raising that event.
            this.Instance_QuotaTimerEvent(bStart);
        }
        private void Instance_QuotaTimerEvent(bool bStart)
        {
            // Acts only on a change of state: starts when stopped and asked to start, stops when
            // running and asked to stop. Repeated requests change nothing.
            if (!this.iconAnimator.IsEnabled && bStart)
            {
                this.iconAnimator.Start();
                this.iconAnimator.IsEnabled = bStart;
                return;
            }
            if (this.iconAnimator.IsEnabled && !bStart)
            {
                this.iconAnimator.Stop();
                this.iconAnimator.IsEnabled = bStart;
            }
        }
        /// <summary>
        /// Each tick flips bOverQuotaIcon, so with the timer running the icon shows quotatray at 4
        /// s, tray at 8 s, quotatray at 12 s, and so on.
        /// </summary>
        private void iconAnimator_Tick(object sender, EventArgs e)
        {
            if (!this.bOverQuotaIcon)
            {
                // Chooses the disabled icon variant when the scheduler reports an empty schedule
                // or no schedule event.
                if (TrayViewModelService.Instance.SchedulerHelper.GetbEmptySch || TrayViewModelService.Instance.SchedulerHelper.GetbNoSchEvent)
                {
                    TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.disablequotatray;
                }
                else
                {
                    TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.quotatray;
                }
                this.bOverQuotaIcon = true;
                return;
            }
            // Picks the normal icon with the same scheduler test, so the blink keeps the enabled
            // or disabled look.
            if (TrayViewModelService.Instance.SchedulerHelper.GetbEmptySch || TrayViewModelService.Instance.SchedulerHelper.GetbNoSchEvent)
            {
                TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.disabletray;
            }
            else
            {
                TrayViewModelService.Instance.TrayIconIndexValue = TrayViewModelService.TrayIconIndex.tray;
            }
            this.bOverQuotaIcon = false;
        }
        internal void LoadIniDetails(string sUserName)
        {
            string strQuotaLimit = "";
            // Reads QUOTALIMIT from the server INI in the user's folder under LOCALPATH and
            // IBCOMMON.
            TrayHelper.objUtil.ReadUserProfile(TrayHelper.LOCALPATH + this.IBCOMMON + "\\" + sUserName + "\\", QuotaHelper.IBWINSERVERINI, this.ELMERAIDRIVE, "QUOTALIMIT", ref strQuotaLimit);
            base.AddToIniParams("QUOTALIMIT", strQuotaLimit);
            // Sets the flag on the service's QuotaHelper, which need not be this instance.
            TrayViewModelService.Instance.QuotaHelper.bQuotaLimitExceeded = (strQuotaLimit.Trim() == "1");
        }
        public void GetQuotaValue(string UserProfile, DesktopNotifyViewModel vm)
        {
            string strTotalQuota = "";
            string strUsedSpace = "";
            string strflag = "";
            try
            {
                // Replaces the shared reader with one built from LOCALPATH and FILEPATHNAME, so
                // every later objUtil call uses this instance.
                TrayHelper.objUtil = new Util(TrayHelper.LOCALPATH, TrayHelper.FILEPATHNAME);
                strTotalQuota = "";
                TrayHelper.objUtil.ReadUserProfile(TrayHelper.LOCALPATH + this.IBCOMMON + "\\" + UserProfile.Trim() + "\\", QuotaHelper.IBWINSERVERINI, this.ELMERAIDRIVE, "TQUOTA", ref strTotalQuota);
                // An empty value becomes "0", so Convert.ToInt64 below gets a number instead of an
                // empty string.
                if (strTotalQuota.Trim() == "")
                {
                    strTotalQuota = "0";
                }
                strUsedSpace = "";
                TrayHelper.objUtil.ReadUserProfile(TrayHelper.LOCALPATH + this.IBCOMMON + "\\" + UserProfile.Trim() + "\\", QuotaHelper.IBWINSERVERINI, this.ELMERAIDRIVE, "USPACEBYTES", ref strUsedSpace);
                if (strUsedSpace.Trim() == "")
                {
                    strUsedSpace = "0";
                }
                // This SUBACC read uses the profile name without Trim, unlike the other reads
                // here.
                TrayHelper.objUtil.ReadUserProfile(string.Concat(new string[]
                {
                    TrayHelper.LOCALPATH,
                    this.IBCOMMON,
                    "\\",
                    UserProfile,
                    "\\"
                }), QuotaHelper.IBWINSERVERINI, this.ELMERAIDRIVE, "SUBACC", ref strflag);
                // For a sub-account only QuotaUsed is set, and TotalQuota keeps whatever value the
                // view model already held.
                if (strflag.Trim().ToLowerInvariant() == "true")
                {
                    vm.QuotaUsed = Util.FormatSize(Convert.ToInt64(strUsedSpace));
                }
                else
                {
                    vm.QuotaUsed = Util.FormatSize(Convert.ToInt64(strUsedSpace));
                    vm.TotalQuota = Util.FormatSize(Convert.ToInt64(strTotalQuota));
                }
                if (this.CheckforQuotaExceed(UserProfile))
                {
                    vm.QuotaExceeded = true;
                }
                else
                {
                    vm.QuotaExceeded = false;
                }
                // Produces QuotaUsed + " of " + TotalQuota + " used ", with the trailing space
                // included.
                vm.UserQuota = vm.QuotaUsed + " of " + vm.TotalQuota + " used ";
                // Reads SUBACC again with the trimmed profile name; this comparison lowercases the
                // value but does not trim it.
                TrayHelper.objUtil.ReadUserProfile(TrayHelper.LOCALPATH + this.IBCOMMON + "\\" + UserProfile.Trim() + "\\", QuotaHelper.IBWINSERVERINI, this.ELMERAIDRIVE, "SUBACC", ref strflag);
                if (strflag.ToLowerInvariant() == "true")
                {
                    vm.QuotaPercent = "";
                }
                else
                {
                    long usedBytes = Convert.ToInt64(strUsedSpace);
                    long totalBytes = Convert.ToInt64(strTotalQuota);
                    double usedValue = Convert.ToDouble(usedBytes);
                    double totalValue = Convert.ToDouble(totalBytes);
                    // For example, used 2,500,000,000 and total 10,000,000,000 give 25.0, shown as
                    // "25%". A total of 0 yields infinity or NaN instead of an exception, and the
                    // guard below turns that into 0.
                    double percentValue = usedValue / totalValue * 100.0;
                    this.percentage = totalValue > 0.0 ? (int)percentValue : 0;
                    vm.QuotaPercent = this.percentage.ToString() + "%";
                }
                // May overwrite UserQuota and QuotaPercent. It reads from AppPath rather than
                // LOCALPATH and uses the stored Username rather than the profile passed in.
                this.IsSubAccount(vm);
            }
            catch (Exception ex)
            {
                // A failure, such as a non-numeric value reaching Convert.ToInt64, is only logged
                // and can leave the view model partly updated.
                TrayHelper.objUtil.Write_TrayTrace("Error in QuotaHelper.GetQuotaValue: " + ex.Message);
            }
        }
        private void IsSubAccount(DesktopNotifyViewModel vm)
        {
            try
            {
                string strSubAcc = string.Empty;
                string strUserName = string.Empty;
                // The user name comes from the common IBWINIDRIVEINI under AppPath and then
                // selects the folder for the SUBACC read.
                TrayHelper.objUtil.ReadUserProfile(this.AppPath + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "Username", ref strUserName);
                TrayHelper.objUtil.ReadUserProfile(string.Concat(new string[]
                {
                    this.AppPath,
                    this.IBCOMMON,
                    "\\",
                    strUserName,
                    "\\"
                }), QuotaHelper.IBWINSERVERINI, this.ELMERAIDRIVE, "SUBACC", ref strSubAcc);
                // For a sub-account the summary becomes the localized label followed by the used
                // size, and the percentage is cleared.
                if (strSubAcc.Trim().ToLowerInvariant() == "true")
                {
                    vm.UserQuota = LocalizationUtility.GetLocalizationString("LBL_SPACE_USED") + vm.QuotaUsed;
                    vm.QuotaPercent = string.Empty;
                }
            }
            catch (Exception ex)
            {
                TrayHelper.objUtil.Write_TrayTrace("Error in QuotaHelper.IsSubAccount: " + ex.Message);
            }
        }
        private bool CheckforQuotaExceed(string UserProfile)
        {
            string strQuotaLimit = "";
            string strPlan = "";
            bool result;
            try
            {
                // PLAN comes from the common IBWINIDRIVEINI. Only a plan equal to "unpaid",
                // ignoring case, is checked against QUOTALIMIT.
                TrayHelper.objUtil.ReadUserProfile(TrayHelper.LOCALPATH + this.IBCOMMON + "\\", this.IBWINIDRIVEINI, this.ELMERAIDRIVE, "PLAN", ref strPlan);
                if (strPlan.Trim().ToLowerInvariant() == "Unpaid".ToLowerInvariant())
                {
                    TrayHelper.objUtil.ReadUserProfile(TrayHelper.LOCALPATH + this.IBCOMMON + "\\" + UserProfile + "\\", QuotaHelper.IBWINSERVERINI, this.ELMERAIDRIVE, "QUOTALIMIT", ref strQuotaLimit);
                    if (strQuotaLimit.Trim() == "1")
                    {
                        this.bQuotaLimitExceeded = true;
                        result = true;
                    }
                    else
                    {
                        this.bQuotaLimitExceeded = false;
                        result = false;
                    }
                }
                else
                {
                    // For any other plan the result is false and bQuotaLimitExceeded keeps its
                    // earlier value.
                    result = false;
                }
            }
            catch (Exception ex)
            {
                // Read errors are logged and reported as not exceeded, leaving bQuotaLimitExceeded
                // unchanged.
                TrayHelper.objUtil.Write_TrayTrace("Error in QuotaHelper.CheckforQuotaExceed: " + ex.Message);
                result = false;
            }
            return result;
        }
    }
}
