using System;
using System.Linq;
using System.Xml.Linq;
using Client.Utility;

namespace BriveDor.ViewModels.Utility
{
    /// <summary>
    /// Reads a progress message of the service: "&lt;progress type&gt;::&lt;item .../&gt;", split on
    /// "::"; the item's attributes (ProgressMessage.BuildXMLOutput), or a disk image job's JSON
    /// report, become an AttributeDetails.
    /// </summary>
    public static class ProgressParser
    {
        /// <summary>
        /// The details of the message's item, or null when it holds none.
        /// </summary>
        public static AttributeDetails GetAttributeDetailsFromXml(string[] words, string opType)
        {
            // The disk image jobs report as JSON (the disk image windows' DiskImageParserResponse).
            string json = words == null ? null : words.FirstOrDefault(w => w != null && w.TrimStart().StartsWith("{"));
            if (!string.IsNullOrEmpty(json))
            {
                global::Backup.Controls.DiskImageParserResponse report;
                try
                {
                    report = Newtonsoft.Json.JsonConvert.DeserializeObject<global::Backup.Controls.DiskImageParserResponse>(json);
                }
                catch (Exception)
                {
                    return null;
                }
                return new AttributeDetails
                {
                    fDesc = report.ProgressStatus,
                    FileName = report.SourceDrive + (string.IsNullOrEmpty(report.DestinationDrive) ? string.Empty : "  >  " + report.DestinationDrive),
                    FileTotalPercentage = report.ProgressPercentage,
                    FileTotalElapse = report.TotElapsedTime,
                    FileTotalLeft = report.TotTimeLeft
                };
            }
            string xml = words == null ? null : words.FirstOrDefault(w => w != null && w.TrimStart().StartsWith("<"));
            if (string.IsNullOrEmpty(xml))
                return null;
            XElement item;
            try
            {
                item = XElement.Parse(xml.Trim());
            }
            catch (Exception)
            {
                return null;
            }
            Func<string, string> value = name => (string)item.Attribute(name) ?? string.Empty;
            long count;
            AttributeDetails details = new AttributeDetails
            {
                fDesc = value("desc"),
                fType = value("type"),
                fBackUpsetName = value("bkpSetName"),
                fUserName = value("username"),
                FileName = value("fname"),
                FileSize = value("fsize"),
                FileCompletedSize = value("cumsize"),
                fSize = value("totrfsize"),
                fTrfrate = value("trfrate"),
                FileTotalPercentage = value("totpers"),
                FileTotalElapse = value("telapse"),
                FileTotalLeft = value("tleft"),
                fBkupstart = value("bckstart")
            };
            details.fTotpercentage = details.FileTotalPercentage;
            details.fTotelapse = details.FileTotalElapse;
            details.fTotleft = details.FileTotalLeft;
            if (long.TryParse(value("backedupFilesCount"), out count))
                details.FileBackedupFilesCount = count;
            if (long.TryParse(value("remainingFilesCount"), out count))
                details.FileRemainingFilesCount = count;
            return details;
        }
    }
}
