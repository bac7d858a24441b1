using System;
using System.Collections.Generic;
using GarviNix.AppResource;
using GarviNix.Utility;

namespace GarviNix
{
    /// <summary>
    /// Texts the settings screens show, by the name of the control they belong to
    /// ("Preferences.&lt;control&gt;"). The texts are the TT_ tooltip keys in the chosen language.
    /// </summary>
    public static partial class TextMessages
    {
        private const string OptimizeNetworkText =
            "Use fewer network resources during backup, so that \nother programs on the network keep working smoothly.";

        /// <summary>
        /// Control name to tooltip key. Keys whose text names the product ({0}) and whose callers
        /// do not format it are marked: they get the product name here.
        /// </summary>
        private static readonly Dictionary<string, string> ToolTipKeys = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "Preferences.CPUThrottle", "TT_CPU_THROTTLE" },
            { "Preferences.chk7DaysAlert", "TT_7DAYSALERT" },
            { "Preferences.chkAuthentication", "TT_UNCAUTHENTICATION" },
            { "Preferences.chkCDP", "TT_CDP" },
            { "Preferences.chkVSSforOPenfiles", "TT_VSSFOROPENFILES" },
            { "Preferences.chkbandwidth", "TT_AUTOPAUSECHECKBANDWIDTH" },
            { "Preferences.pictBkpLocation", "TT_BKPLOCATION" },
            { "Preferences.pictEnableAutoUpdate", "TT_AUTO_UPDATE" },
            { "Preferences.pictExclHelp", "TT_EXCLUDEHELP" },
            { "Preferences.pictFailPerc", "TT_FAIL_PERC" },
            { "Preferences.pictFailPercForMissing", "TT_FAIL_PERC_MISSING" },
            { "Preferences.pictIgnoreErrorsHelp", "TT_IGNOREPROTECTERROR" },
            { "Preferences.pictMapDriveHelp", "TT_MAPDRIVEHELP" },
            { "Preferences.pictMirrorRelative", "TT_MIRRORPATH" },
            { "Preferences.pictMultiEngineHelp", "TT_MULTIENGINE" },
            { "Preferences.pictProxy", "TT_PROXY" },
            { "Preferences.pictRestoreHelp", "TT_RESTOREHELP" },
            { "Preferences.pictStartAutoBkp", "TT_STARTAUTOBKP" },
            { "Preferences.pictVSStemppath", "TT_VSSTEMPPATH" },
            { "Preferences.pictVerifyBkpSet", "TT_VERIFY_BKPSET" },
        };

        /// <summary>The texts that fill in the product name themselves.</summary>
        private static readonly HashSet<string> ProductNamed = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "Preferences.pictIgnoreErrorsHelp",
        };

        /// <summary>
        /// The tooltip text for a settings control. The sleep mode and profile texts differ by
        /// product (ElmeRa backs up and restores, BriveDor backs up). An unknown name comes back
        /// as it is.
        /// </summary>
        public static string ToolTipMessage(string controlKey)
        {
            if (string.IsNullOrEmpty(controlKey))
                return string.Empty;

            string key;
            switch (controlKey.ToLowerInvariant())
            {
                case "preferences.pictsleepmodehelp":
                    key = IsElmeRa ? "TT_SLEEPMODEHELP_IB" : "TT_SLEEPMODEHELP_ID";
                    break;
                case "preferences.pictmultiprofilehelp":
                    key = IsElmeRa ? "TT_MULTIPROFILE_IB" : "TT_MULTIPROFILE_ID";
                    break;
                case "preferences.pictoptintwrkupdate":
                    return OptimizeNetworkText;
                default:
                    if (!ToolTipKeys.TryGetValue(controlKey, out key))
                        return controlKey;
                    break;
            }

            string text = ToolTips.GetLocalizationString(key);
            if (ProductNamed.Contains(controlKey))
                text = text.Replace("{0}", Util.ProductName);
            return text;
        }

        /// <summary>
        /// The tray's messages by number: 5, the system proxy is off (auto-detect found none).
        /// </summary>
        public static string ShowMessage(int messageId)
        {
            return messageId == 5 ? GarviNix.Localization.LocalizationResourceManager.GetLocalizedMessage(RKeys.MSG_PROXYSETTINGSDISABLED) : string.Empty;
        }

        private static bool IsElmeRa
        {
            get
            {
                return string.Equals(Util.ProductName, ResourceDictionary.Resources.GetResource("ELMERAIDRIVE"),
                    StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
