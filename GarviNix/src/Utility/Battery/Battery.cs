/*
 * Decides whether work should stop for low battery. IsOnLowPower reads the ConsiderBatteryLevel
 * and Power settings through the shared Util object. When the check is enabled on a machine with a
 * battery, it checks at once, then every minute on a timer while power stays sufficient. Each
 * check goes through VerifyForSufficientPower, which compares the charge level with Power only
 * while the machine runs on battery. A failed check stops the timer and writes the termination
 * file and the abort reason.
 */
using System;
using System.Timers;
using System.Windows;
using System.Windows.Forms;

namespace GarviNix.Utility.Battery
{
    class Battery
    {
        #region Private Data Members

        private Util objUtil;

        #endregion

        #region Constructor

        public Battery(Util _objUtil)
        {
            objUtil = _objUtil;
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Returns true without looking at the battery when the power line is Online or Unknown;
        /// only an Offline power line leads to the threshold comparison in IsPowerSufficient.
        /// </summary>
        internal bool VerifyForSufficientPower(string power)
        {
            if (SystemInformation.PowerStatus.PowerLineStatus == PowerLineStatus.Offline)
            {
                return IsPowerSufficient(power);
            }
            return true;
        }
        #endregion

        #region Private Methods

        private bool IsPowerSufficient(string power)
        {
            try
            {
                short p;
                // The parse result is not checked, so an empty or non-numeric threshold leaves p
                // at 0, and then only a 0% reading counts as insufficient.
                Int16.TryParse(power, out p);
                // BatteryLifePercent is a fraction from 0 to 1, so it is scaled to percent first;
                // with Power "20", a reading of 0.15 gives 15, which is at or under 20, so power
                // is reported insufficient.
                if ((SystemInformation.PowerStatus.BatteryLifePercent * 100) <= p)
                {
                    objUtil.Write_Trace("Battery insufficient\n" + Environment.NewLine + SystemInformation.PowerStatus.BatteryLifePercent.ToString());
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Battery.IsPowerSufficient: " + ex.Message + Environment.NewLine);
                return false;
            }
        }

        #endregion

        /// <summary>
        /// Returns true only if the first, immediate check finds the battery low. Checks made later
        /// by the timer run after this method has returned and act only through the files they
        /// write. Exceptions are traced and give false.
        /// </summary>
        internal bool IsOnLowPower()
        {
            bool bIsLowOnPower = false;
            try
            {
                string considerBatteryLevel = string.Empty;
                objUtil.ReadUserProfile(objUtil.APPDATA_PATH + objUtil.IBCOMMON + "\\",
                     objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "ConsiderBatteryLevel", ref considerBatteryLevel);
                // The setting must trim to exactly "1", and machines reporting NoSystemBattery are
                // never checked.
                if (considerBatteryLevel.Trim() == "1" && SystemInformation.PowerStatus.BatteryChargeStatus != BatteryChargeStatus.NoSystemBattery)
                {
                    string power = string.Empty;
                    objUtil.ReadUserProfile(objUtil.APPDATA_PATH + objUtil.IBCOMMON + "\\",
                        objUtil.IBWINIDRIVEINI, objUtil.ELMERAIDRIVE, "Power", ref power);
                    System.Timers.Timer BatteryPercentageTimer = new System.Timers.Timer(60000);        //frequency = 1 minute
                    Action checkPower = null;
                    checkPower = () =>
                    {
                        if (!VerifyForSufficientPower(power))
                        {
                            if (BatteryPercentageTimer.Enabled)
                            {
                                BatteryPercentageTimer.Stop();
                            }
                            bIsLowOnPower = true;
                            objUtil.WriteintoUTF8file(objUtil.APPDATA_PATH, AppResource.ResourceDictionary.Resources.GetResource("scheduletermfile"), "3", true);
                            objUtil.WriteAbortReason("schbackup", "32");
                            objUtil.Write_Trace("Battery.StopOperationIfBatteryLow Abort Reason written." + Environment.NewLine);
                            return;
                        }
                        // The handler is attached and the timer started only on the first passing
                        // check. Later ticks find the timer enabled, so they neither add a second
                        // handler nor restart it. With its default auto-reset the timer fires
                        // every minute until a low reading stops it.
                        if (!BatteryPercentageTimer.Enabled)
                        {
                            BatteryPercentageTimer.Elapsed += ((object s, ElapsedEventArgs e) =>
                            {
                                checkPower();
                            });
                            BatteryPercentageTimer.Start();
                        }
                    };
                    checkPower();
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_Trace("Error in Battery.GetPowerStatus: " + ex);
            }
            return bIsLowOnPower;
        }
    }
}
