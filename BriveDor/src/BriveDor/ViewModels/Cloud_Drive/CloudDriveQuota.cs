/*
 * Produces a display string for cloud-drive storage use. The constructor reads the sync-account,
 * sync-enabled and sub-account flags from the user's profile INI and resolves the sync config and
 * app-data file paths. SetQuota asks Sync.QuotaCalculation for fresh figures, stores them in the
 * app-data file and formats them. When the figures are missing or the call throws, it falls back
 * to GetQuota, which formats the figures stored earlier. Both methods return CloudDriveQuotaData,
 * the field that UpdateTotalQuotaUsed fills.
 */
using GarviNix.AppResource;
using BriveDor.ViewModels.Utility;
using IDUserControlLib.ViewModels.Utility;
using System;
using System.IO;
using GarviNix.Utility;


namespace BriveDor.ViewModels.Cloud_Drive
{
    class CloudDriveQuota
    {
        #region Variables
        private string usedSpace;
        private string totalSpace;
        /// <summary>
        /// Result text shared by SetQuota, GetQuota and UpdateTotalQuotaUsed; it stays null until
        /// one of them assigns it.
        /// </summary>
        private string CloudDriveQuotaData;
        public bool bHasSyncAccount = false;
        public bool bIsSyncEnabled = false;
        string strSyncConfigFilePath;
        string syncAppDataFilePath;
        Util objUtil;
        string strUserName;
        bool IsSubAccount = false;
        #endregion

        public CloudDriveQuota()
        {
            string m_strData = string.Empty;
            objUtil = new Util(Util.GetLocalPath(), System.Windows.Forms.Application.StartupPath, Util.StripSpecialChars(Util.GetCurrentProfilename()));
            strUserName = new Client.Utility.GlobalOperation().sUsername;
            string strIniFile = ResourceDictionary.Resources.GetResource("IBWINSERVERINI");
            string strESec = ResourceDictionary.Resources.GetResource("ELMERAIDRIVE");
            string strCommon = ResourceDictionary.Resources.GetResource("IBCOMMON");

            // A flag is true only on an exact "1". A missing key or any other text leaves it
            // false.
            objUtil.ReadUserProfile(new Client.Utility.GlobalOperation().sAppPath + strCommon + "\\" + strUserName + "\\", strIniFile, "Sync", "HasSyncAccount", ref m_strData);
            bHasSyncAccount = (m_strData == "1");

            // Cleared between reads so that a read which leaves the ref value untouched cannot
            // pass on the previous key's value.
            m_strData = string.Empty;
            objUtil.ReadUserProfile(new Client.Utility.GlobalOperation().sAppPath + strCommon + "\\" + strUserName + "\\", strIniFile, "Sync", "SyncEnabled", ref m_strData);
            bIsSyncEnabled = m_strData == "1";

            strSyncConfigFilePath = Sync.PathEngine.GetSyncConfigFullFilePath(CurrentUserData.Username);
            syncAppDataFilePath = Sync.PathEngine.GetSyncAppDataFullFilePath(CurrentUserData.Username);

            m_strData = string.Empty;
            objUtil.ReadUserProfile(new Client.Utility.GlobalOperation().sAppPath + strCommon + "\\" + strUserName + "\\", strIniFile, strESec, "SUBACC", ref m_strData);
            // SUBACC is compared after trimming and lower-casing, so " True " counts as true.
            IsSubAccount = (m_strData.Trim().ToLowerInvariant() == "true" ? true : false);
        }

        public string SetQuota()
        {
            try
            {
                var Quota = new Sync.QuotaCalculation().GetUsedQuota(strUserName);
                if (!string.IsNullOrEmpty(Quota.TotalQuota) && !string.IsNullOrEmpty(Quota.UsedQuota))
                {
                    // TryParse leaves 0 on non-numeric text, but the raw strings are still written
                    // to the app-data file below.
                    long.TryParse(Quota.TotalQuota, out long lTotalQuota);
                    long.TryParse(Quota.UsedQuota, out long lUsedQuota);
                    Sync.UserSettingsReaderWriter.SetConfigurationValue(syncAppDataFilePath, Sync.ConfigurationKey.TOTALQUOTA, Quota.TotalQuota);
                    Sync.UserSettingsReaderWriter.SetConfigurationValue(syncAppDataFilePath, Sync.ConfigurationKey.USEDQUOTA, Quota.UsedQuota);
                    // Written first and formatted second, so a later GetQuota can show these same
                    // figures.
                    UpdateTotalQuotaUsed(lTotalQuota, lUsedQuota);
                }
                else
                {
                    GetQuota();
                }
            }
            catch(Exception ex)
            {
                // A failing fresh lookup falls back to the stored figures instead of surfacing the
                // error.
                GetQuota();
            }
            return CloudDriveQuotaData;
        }

        public string GetQuota()
        {
            try
            {
                long lTotalQuota = 0, lUsedQuota = 0;
                // Stored figures are used only when both sync flags are set and the sync config
                // file exists. Otherwise the result is "0.00 B".
                if (bHasSyncAccount && bIsSyncEnabled && File.Exists(strSyncConfigFilePath))
                {
                    long.TryParse(Sync.UserSettingsReaderWriter.GetConfigurationValue(syncAppDataFilePath, Sync.ConfigurationKey.TOTALQUOTA), out lTotalQuota);
                    long.TryParse(Sync.UserSettingsReaderWriter.GetConfigurationValue(syncAppDataFilePath, Sync.ConfigurationKey.USEDQUOTA), out lUsedQuota);

                    // Both values at 0 means nothing is stored yet, so the localized calculating
                    // message is shown instead of a size.
                    if(lTotalQuota != 0 || lUsedQuota !=0)
                    {
                        UpdateTotalQuotaUsed(lTotalQuota, lUsedQuota);
                    }
                    else
                    {
                        CloudDriveQuotaData = LocalizationUtility.GetLocalizationString("MSG_CALCULATING");
                    }
                }
                else
                {
                    usedSpace = "0.00 B";
                    CloudDriveQuotaData = usedSpace;
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in SyncSettings.GetQuota: " + ex.Message.ToString());
            }
            return CloudDriveQuotaData;
        }

        /// <summary>
        /// Sub-accounts see only the used space. Other accounts with a positive total see "used of
        /// total", or the total alone when used is 0. A total of 0 or less gives "0.00 B".
        /// </summary>
        private void UpdateTotalQuotaUsed(long lTotalQuota, long lUsedQuota)
        {
            try
            {
                if (IsSubAccount)
                {
                    CloudDriveQuotaData = LocalizationUtility.GetLocalizationString("LBL_SPACE_USED") + Util.FormatSize(lUsedQuota);
                }
                else if (lTotalQuota > 0)
                {
                    usedSpace = Util.FormatSize(lUsedQuota);
                    totalSpace = Util.FormatSize(lTotalQuota);
                    // For example, used 0 and total 1024 gives the LBL_QUOTA text followed by the
                    // formatted 1024. Used 512 gives the MSG_OF_USED format filled with both
                    // sizes.
                    CloudDriveQuotaData = (lUsedQuota == 0) ? LocalizationUtility.GetLocalizationString("LBL_QUOTA") + totalSpace : string.Format(LocalizationUtility.GetLocalizationString("MSG_OF_USED"), usedSpace, totalSpace);
                }
                else
                {
                    lTotalQuota = 5;
                    usedSpace = Util.FormatSize(lUsedQuota);
                    totalSpace = Util.FormatSize(lTotalQuota);
                    CloudDriveQuotaData = "0.00 B";
                }
            }
            catch (Exception ex)
            {
                objUtil.Write_UITrace("Error in SyncSettings.UpdateQuota: " + ex.Message.ToString());
            }
        }
    }
}
