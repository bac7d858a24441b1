/*
 * Extracts progress values from a raw message string by attribute name: construct it with the
 * message, then call PraseData to fill the properties.
 */
using System;
using GarviNix.Utility;

namespace BriveDor.ViewModels.ServerBackup.Office365
{
    public class Office365ResponseParser
    {
        string strMsgArr;
        public Office365ResponseParser(string strMsgArr)
        {
            this.strMsgArr = strMsgArr;
        }
        public int ProgressStatus { get; set; }
        public string ProgressPercentage { get; set; }
        public string TotElapsedTime { get; set; }
        public string TotTimeLeft { get; set; }
        public bool IsIncrementalBackup { get; set; }
        public int CompletedFiles { get; set; }
        public int RemainingFiles { get; set; }
        internal void PraseData()
        {
            // Convert.ToInt32 throws on non-numeric text and the exception leaves PraseData, while
            // the TryParse calls below leave a property unchanged when its value does not parse.
            ProgressStatus = Convert.ToInt32(Util.GetAttributeValue("totpers=\"", strMsgArr));
            int intCompletedFiles;
            if (int.TryParse(Util.GetAttributeValue("totpers=\"", strMsgArr), out intCompletedFiles))
                CompletedFiles = intCompletedFiles;

            // The elapsed and remaining times are kept as the raw attribute text without parsing.
            TotElapsedTime = Util.GetAttributeValue("telapse=\"", strMsgArr);
            TotTimeLeft = Util.GetAttributeValue("tleft=\"", strMsgArr);

            int CompletedFilesResult;
            if (int.TryParse(Util.GetAttributeValue("completedfiles=\"", strMsgArr), out CompletedFilesResult))
                CompletedFiles = CompletedFilesResult;

            int remainingResult;
            if (int.TryParse(Util.GetAttributeValue("remainingfiles=\"", strMsgArr), out remainingResult))
                RemainingFiles = remainingResult;
        }
    }
}
