using System;
using System.IO;
using System.Linq;
using IDUserControlLib.ViewModels.Utility;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// Reads the session logs of backups and restores.
    /// </summary>
    public partial class LogManager
    {
        public static LogManager Instance { get; } = new LogManager();

        /// <summary>
        /// The summary a session log ends with: the lines from its last summary heading
        /// (BKP_OPSUMMARY or REST_OPSUMMARY) on; empty when it has none.
        /// </summary>
        public string GetLogSummarySection(string sessionFile)
        {
            string[] lines = File.ReadAllLines(sessionFile);
            string[] headings = { LocalizationUtility.GetLocalizedMessage("BKP_OPSUMMARY"), LocalizationUtility.GetLocalizedMessage("REST_OPSUMMARY") };
            for (int i = lines.Length - 1; i >= 0; i--)
            {
                if (headings.Any(h => lines[i].IndexOf(h, StringComparison.OrdinalIgnoreCase) >= 0))
                    return string.Join(Environment.NewLine, lines.Skip(i));
            }
            return string.Empty;
        }
    }
}
