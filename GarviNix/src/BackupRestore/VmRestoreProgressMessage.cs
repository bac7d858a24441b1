/*
 * Turns one progress snapshot, held as strings in the Data struct, into two forms and passes both
 * to a static dispatcher: a single self-closing XML item element and a dictionary whose keys match
 * the element's attributes. SendProgressMessage builds the XML first, then the dictionary, and
 * wraps both in one ProgressResponse with the op number, operation type, user name and CalledFrom
 * value. All three methods catch every exception, so a failed or dropped message never reaches the
 * caller as an error. The remaining classes are plain data holders for virtual disks and
 * large-file restores, with no behaviour of their own.
 */
using System;
using System.Collections.Generic;
using System.Text;
using GarviNix.TCP;
using System.Net.Sockets;


namespace GarviNix.BackupRestore
{
    public class VmRestoreProgressMessage
    {
        /// <summary>
        /// All fields are strings formatted by the caller and passed through without parsing;
        /// ProfileName and CalledFrom travel only on the ProgressResponse, not in the XML or the
        /// dictionary.
        /// </summary>
        public struct Data
        {
            public string FileName;
            public string VmName;
            public string BackupSetName;
            public string BackupType;
            public string FileSize;
            public string VmSize;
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
            public string nTotTransferedSize;
            public string BackupSetSize;
        }

        /// <summary>
        /// Static and read only to size the builder's starting capacity: 1024 * 2 gives 2048 chars,
        /// and the builder still grows past that when the element is longer.
        /// </summary>
        private static int MAX_PATH_LEN = 1024;
        /// <summary>
        /// Shared by every call in the process and must be assigned before SendProgressMessage
        /// runs; with a null dispatcher the call throws inside the try and the message is dropped
        /// silently.
        /// </summary>
        public static TCPMessageDispatcher ProgressDispatcher { get; set; }
        public static void SendProgressMessage(Data messageData, int op, OpType type)
        {
            try
            {
                // Data is passed by value, so the FileName escaping inside BuildXMLOutput stays in
                // that method's copy and the dictionary built next receives the raw, unescaped
                // name.
                string xmlString = BuildXMLOutput(messageData);
                IDictionary<string, string> jsonReplyData = BuildJsonData(messageData);
                // The payload is the op number, "::" and the XML, e.g. op 2 gives "2::<item
                // desc="" .../>"; when the XML build failed on a null FileName it is just "2::".
                // The initializer sets ProfileName and UserName after the constructor has run.
                ProgressDispatcher.DispatchMessage(new ProgressResponse("", op + "::" + xmlString.Trim(), type, messageData.UserName, messageData.CalledFrom, jsonReplyData)
                {
                    ProfileName = messageData.ProfileName,
                    UserName = messageData.UserName,
                });
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Holds the same seventeen keys, in the same order, as the XML attributes, but the values
        /// are unescaped and may be null; the literal keys are all distinct, so Add cannot fail on
        /// a duplicate.
        /// </summary>
        private static IDictionary<string, string> BuildJsonData(Data messageData)
        {
            IDictionary<string, string> jsonReplyData = new Dictionary<string, string>();
            try
            {
                jsonReplyData.Add("desc", string.Empty);
                jsonReplyData.Add("fname", messageData.FileName);
                jsonReplyData.Add("vmname", messageData.VmName);
                jsonReplyData.Add("type", messageData.BackupType);
                jsonReplyData.Add("fsize", messageData.FileSize);
                jsonReplyData.Add("cumsize", messageData.nTotTransferedSize);
                jsonReplyData.Add("totrfsize", messageData.BackupSetSize);
                jsonReplyData.Add("trfrate", messageData.TransferRate);
                jsonReplyData.Add("totpers", messageData.PercentageCompleted);
                jsonReplyData.Add("telapse", messageData.TimeElapsed);
                jsonReplyData.Add("tleft", messageData.EstimatedTimeLeft);
                jsonReplyData.Add("bckstart", messageData.BackupStart);
                jsonReplyData.Add("opType", messageData.OpType);
                jsonReplyData.Add("bkpSetName", messageData.BackupSetName);
                jsonReplyData.Add("username", messageData.UserName);
                jsonReplyData.Add("backedupFilesCount", messageData.BackedupFilesCount);
                jsonReplyData.Add("remainingFilesCount", messageData.RemaingFilesCount);
            }
            catch (System.Exception) { }
            // If an Add had thrown, the entries added before it are returned rather than an empty
            // dictionary.
            return jsonReplyData;
        }

        /// <summary>
        /// FileName, BackupSetName and UserName are escaped. The other values are written raw inside
        /// double quotes, so a quote or '&lt;' in them gives malformed XML.
        /// </summary>
        public static string BuildXMLOutput(Data messageData)
        {
            StringBuilder xmlString = new StringBuilder(MAX_PATH_LEN * 2);
            try
            {
                // '&' must be replaced first. Otherwise the '&' in the entities added by the later
                // replacements would be escaped again, for example "&lt;" would become "&amp;lt;".
                messageData.FileName = messageData.FileName.Replace("&", "&amp;");
                messageData.FileName = messageData.FileName.Replace("<", "&lt;");
                messageData.FileName = messageData.FileName.Replace(">", "&gt;");
                messageData.FileName = messageData.FileName.Replace("'", "&apos;");
                // Example: a"b'c becomes a&quot;b&apos;c, so the name can sit inside the
                // double-quoted fname attribute.
                messageData.FileName = messageData.FileName.Replace("\"", "&quot;");
                // Attributes are written in a fixed order inside one tag, e.g. FileName a&b and
                // VmName vm1 give <item desc="" fname="a&amp;b" vmname="vm1" ... />; desc is
                // always empty.
                xmlString.Append("<item desc=");
                xmlString.Append("\"");
                xmlString.Append("\"");
                xmlString.Append(" fname=");
                xmlString.Append("\"");
                xmlString.Append(messageData.FileName);
                xmlString.Append("\"");
                xmlString.Append(" vmname=");
                xmlString.Append("\"");
                xmlString.Append(messageData.VmName);
                xmlString.Append("\"");
                xmlString.Append(" type=");
                xmlString.Append("\"");
                xmlString.Append(messageData.BackupType);
                xmlString.Append("\"");
                xmlString.Append(" fsize=");
                xmlString.Append("\"");
                xmlString.Append(messageData.FileSize);
                xmlString.Append("\"");
                xmlString.Append(" cumsize=");
                xmlString.Append("\"");
                xmlString.Append(messageData.nTotTransferedSize);
                xmlString.Append("\"");
                xmlString.Append(" totrfsize=");
                xmlString.Append("\"");
                xmlString.Append(messageData.BackupSetSize);
                xmlString.Append("\"");
                xmlString.Append(" trfrate=");
                xmlString.Append("\"");
                xmlString.Append(messageData.TransferRate);
                xmlString.Append("\"");
                xmlString.Append(" totpers=");
                xmlString.Append("\"");
                xmlString.Append(messageData.PercentageCompleted);
                xmlString.Append("\"");
                xmlString.Append(" telapse=");
                xmlString.Append("\"");
                xmlString.Append(messageData.TimeElapsed);
                xmlString.Append("\"");
                xmlString.Append(" tleft=");
                xmlString.Append("\"");
                xmlString.Append(messageData.EstimatedTimeLeft);
                xmlString.Append("\"");
                xmlString.Append(" bckstart=");
                xmlString.Append("\"");
                xmlString.Append(messageData.BackupStart);
                xmlString.Append("\"");
                xmlString.Append(" opType=");
                xmlString.Append("\"");
                xmlString.Append(messageData.OpType);
                xmlString.Append("\"");
                xmlString.Append(" bkpSetName=");
                xmlString.Append("\"");
                // SecurityElement.Escape replaces the same five characters (&, <, >, ' and ") with
                // entities as the manual chain used for FileName.
                xmlString.Append(System.Security.SecurityElement.Escape(messageData.BackupSetName));
                xmlString.Append("\"");
                xmlString.Append(" username=");
                xmlString.Append("\"");
                xmlString.Append(System.Security.SecurityElement.Escape(messageData.UserName));
                xmlString.Append("\"");
                xmlString.Append(" backedupFilesCount=");
                xmlString.Append("\"");
                xmlString.Append(messageData.BackedupFilesCount);
                xmlString.Append("\"");
                xmlString.Append(" remainingFilesCount=");
                xmlString.Append("\"");
                xmlString.Append(messageData.RemaingFilesCount);
                xmlString.Append("\"");
                // The tag closes itself, so no child elements or text are ever written.
                xmlString.Append("/>");
            }
            catch (Exception) { }
            // After a caught exception this returns whatever had been appended before it, which is
            // empty when FileName was null.
            return xmlString.ToString();
        }

    }

    /// <summary>
    /// Public fields with no validation or defaults: strings start null and Size starts at 0 until
    /// assigned; Size is a long, so it holds values above int.MaxValue.
    /// </summary>
    public class VmdkInfo
    {
        public string Diskname;
        public long Size;
        public string VMName;
        public string VMMoref;
        public string HostIP;
        public string vDataCentre;
        public string Datastore;
    }
    /// <summary>
    /// Same shape as VmdkInfo: fields start null or 0, and nothing here checks them or relates
    /// ParentDiskName to Diskname.
    /// </summary>
    public class VhdInfo
    {
        public string ParentDiskName;
        public string Diskname;
        public long Size;
        public string VMName;
        public string VMId;
        public string VMConfigVersion;
    }

    /// <summary>
    /// Settable properties with no checks; Size is a long like the other size values in this file.
    /// </summary>
    public class LargeFileRestoreItem
    {
        public string FileName { get; set; }
        public long Size { get; set; }
        public string CurrentSourcePath { get; set; }
    }

    /// <summary>
    /// The two parameter groups marked by the comments below sit side by side; nothing in this
    /// class requires a given group to be filled for either value of IsVcenterRestore.
    /// </summary>
    public class StreamingRestoreAsVmData
    {
        public string BackupedVmName { get; set; }
        public string RestoreVmName { get; set; }
        public bool IsVcenterRestore { get; set; }

        //Vcenter parameters
        public string ServerAddress { get; set; }
        public string UserName { get; set; }
        public string PassWord { get;  set; }
        public string DataStore { get; set; }

        //ESXI HOST parameters
        public string TargetHost{ get; set; }
        /// <summary>
        /// Held as a string, so it is not checked as a number here.
        /// </summary>
        public string TargetPort { get; set; }

        /// <summary>
        /// Has no initializer, so the list is null until assigned; code reading it must assign one
        /// or check for null first.
        /// </summary>
        public List<LargeFileRestoreItem> LargefileRestoreDumpFiles { get; set; }

    }

    /// <summary>
    /// Settable properties only; IsMappedDrive defaults to false and the paths to null until set.
    /// </summary>
    public class LargeFileEnumParams
    {
        public string CurrentSourcePath { get; set; }
        public string Destination { get; set; }
        public string Prefix { get; set; }
        public bool IsMappedDrive { get; set; }
        public string RootPath { get; set; }

    }

    /// <summary>
    /// FileSize is a long, so sizes above int.MaxValue fit.
    /// </summary>
    public class LargeFileRestoreDetails
    {
        public string DestinationDrive { get; set; }
        public long FileSize { get; set; }
    }

    /// <summary>
    /// Pairs a drive name with a 64-bit size; both are unset (null and 0) until assigned.
    /// </summary>
    public class LargeFileDriveDetails
    {
        public string Name { get; set; }
        public long Size { get; set; }
    }
}
