/*
 * Builds one XML progress record from a Data value and sends it over TCP through the shared
 * TCPClientWrapper instance. SendProgressMessage first works out the time left from the remaining
 * bytes, the elapsed time and the bytes transferred so far. It stores that time as hh:mm:ss in its
 * own copy of the struct, calls BuildXMLOutput, and sends the op number, "::" and the trimmed XML
 * as one ProgressResponse. Data is a struct passed by value, so neither method changes the
 * caller's fields.
 */
using System;
using System.Linq;
using System.Text;
using GarviNix.Utility;
using GarviNix.TCP;

namespace GarviNix.Progress
{
    public class ProgressMessage
    {
        /// <summary>
        /// Every string field is written into an XML attribute. BackupSetSize and TotalSize must
        /// also parse as Int64, or SendProgressMessage throws inside its try and nothing is sent.
        /// </summary>
        public struct Data
        {
            public string FileName;
            public string BackupSetName;
            public string BackupType;
            public string FileSize;
            public string TotalSize;
            public string BackupSetSize;
            public string TransferRate;
            public string PercentageCompleted;
            public string TimeElapsed;
            public string EstimatedTimeLeft;
            public string BackupStart;
            public string OpType;
            public string UserName;
            public string ProfileName;
            public string CalledFrom;
            public string BackedupFilesCount;
            public string RemaingFilesCount;
            //V2Requirements
            public long nTotTransferedSize;
            /// <summary>
            /// Copied unchanged into the IsEntireMachineBackupIncremental attribute.
            /// </summary>
            public string IsEntireMachineBackupIncremental;
        }

        private static int MAX_PATH_LEN = 1024;  
      
        /// <summary>
        /// Fills EstimatedTimeLeft and sends the progress XML over TCP. All exceptions, including a
        /// non-numeric size string, are swallowed, so a bad message is dropped silently.
        /// </summary>
        public static void SendProgressMessage(Data messageData, string clientId, int op, OpType type, double dTimeTaken,
            bool isWebSockEnabled = false, EstimatedTimeCalculator estCalculator = null, TimeSpan embMetaFileTsp = new TimeSpan())
        {

            try
            {
                double dTotalEsTime = 0;
                // An estimate is only made when bytes remain and some have been transferred, which
                // avoids dividing by a zero rate. Otherwise the estimate shows 00:00:00.
                if ((Convert.ToInt64(messageData.BackupSetSize) - Convert.ToInt64(messageData.TotalSize)) > 0 &&
                    messageData.nTotTransferedSize > 0)
                {
                    // The remaining bytes are the set size minus the cumulative size. For example,
                    // BackupSetSize "1000" and TotalSize "400" pass 600, along with dTimeTaken and
                    // nTotTransferedSize.
                    dTotalEsTime = Util.CalculateEstimatedTime(Convert.ToInt64(messageData.BackupSetSize) 
                        - Convert.ToInt64(messageData.TotalSize), dTimeTaken, messageData.nTotTransferedSize);
                }

                
                TimeSpan ts = TimeSpan.FromSeconds(dTotalEsTime);

                // Only hours, minutes and seconds are formatted, so days are dropped: 90000 s (25
                // h) shows as 01:00:00.
                string s = string.Format("{0:D2}:{1:D2}:{2:D2}", ts.Hours, ts.Minutes, ts.Seconds);

                // This sets only the local copy of the struct, which BuildXMLOutput then reads.
                messageData.EstimatedTimeLeft = s;

                string sXMLOutput = BuildXMLOutput(messageData);

                // The payload is the op number, "::", then the XML, for example "3::<item desc=""
                // .../>". ProfileName is set through the initializer rather than the constructor.
                TCPClientWrapper.Instance.SendMessage(new ProgressResponse(clientId, op + "::" +
                    sXMLOutput.Trim(), type, messageData.UserName, messageData.CalledFrom) { ProfileName = messageData.ProfileName });
            }
            catch (Exception)
            {
            }          
        }

        /// <summary>
        /// Returns a single self-closing item element whose attributes come in a fixed order, with
        /// desc always empty. If FileName is null, the first Replace throws, the catch swallows it,
        /// and an empty string is returned.
        /// </summary>
        public static string BuildXMLOutput(Data messageData)
        {
            // The StringBuilder starts at 2048 characters, which is only an initial size; it grows
            // as needed.
            StringBuilder sProgressData = new StringBuilder(MAX_PATH_LEN * 2);
            try
            {
                // "&" must be replaced first, or the "&" inside the later entities would be
                // escaped again. FileName is escaped here; BackupSetName and UserName are escaped
                // where appended; the other fields go in raw.
                messageData.FileName = messageData.FileName.Replace("&", "&amp;");
                // Each special character becomes its predefined XML entity, so a name such as
                // a<b.txt cannot break the attribute.
                messageData.FileName = messageData.FileName.Replace("<", "&lt;");
                messageData.FileName = messageData.FileName.Replace(">", "&gt;");
                messageData.FileName = messageData.FileName.Replace("'", "&apos;");
                // Escaping the double quote matters most here, since the value sits inside double
                // quotes.
                messageData.FileName = messageData.FileName.Replace("\"", "&quot;");

                sProgressData.Append("<item desc=");
                sProgressData.Append("\"");
                sProgressData.Append("\"");
                sProgressData.Append(" fname=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.FileName);
                sProgressData.Append("\"");
                sProgressData.Append(" type=");
                sProgressData.Append("\"");
                // BackupType and the size, rate, percent and time fields below are appended
                // without escaping. They must not contain quotes or angle brackets.
                sProgressData.Append(messageData.BackupType);
                sProgressData.Append("\"");
                sProgressData.Append(" fsize=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.FileSize);
                sProgressData.Append("\"");
                sProgressData.Append(" cumsize=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.TotalSize);
                sProgressData.Append("\"");
                sProgressData.Append(" totrfsize=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.BackupSetSize);
                sProgressData.Append("\"");
                sProgressData.Append(" trfrate=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.TransferRate);
                sProgressData.Append("\"");
                sProgressData.Append(" totpers=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.PercentageCompleted);
                sProgressData.Append("\"");
                sProgressData.Append(" telapse=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.TimeElapsed);
                sProgressData.Append("\"");
                sProgressData.Append(" tleft=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.EstimatedTimeLeft);
                sProgressData.Append("\"");
                sProgressData.Append(" bckstart=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.BackupStart);
                sProgressData.Append("\"");
                sProgressData.Append(" opType=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.OpType);
                sProgressData.Append("\"");
                sProgressData.Append(" bkpSetName=");
                sProgressData.Append("\"");
                // SecurityElement.Escape replaces the same five characters as the FileName
                // replacements above.
                sProgressData.Append(System.Security.SecurityElement.Escape(messageData.BackupSetName));
                sProgressData.Append("\"");
                                
                sProgressData.Append(" username=");
                sProgressData.Append("\"");
                sProgressData.Append(System.Security.SecurityElement.Escape(messageData.UserName));
                sProgressData.Append("\"");

                sProgressData.Append(" backedupFilesCount=");
                sProgressData.Append("\"");
                // Count strings are written as given, so an unset field (null) appends nothing and
                // leaves an empty attribute.
                sProgressData.Append(messageData.BackedupFilesCount);
                sProgressData.Append("\"");

                sProgressData.Append(" remainingFilesCount=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.RemaingFilesCount);
                sProgressData.Append("\"");

                //V2Requirement: Appending the messasage to indicate the type of Entire Machine Backup
                sProgressData.Append(" IsEntireMachineBackupIncremental=");
                sProgressData.Append("\"");
                sProgressData.Append(messageData.IsEntireMachineBackupIncremental);
                sProgressData.Append("\"");

                // The element is closed with "/>", so the record has no child content.
                sProgressData.Append("/>");
            }
            catch (Exception)
            {
            }
            // Whatever was appended before an exception is still returned, so a failure partway
            // through produces truncated XML.
            return sProgressData.ToString();
        }

    }


}
