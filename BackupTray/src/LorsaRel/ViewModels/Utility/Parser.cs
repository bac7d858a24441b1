using GarviNix.Utility;

namespace LorsaRel.ViewModels.Utility
{
    /// <summary>
    /// One progress item of the service ("&lt;item .../&gt;", see GarviNix ProgressMessage), as the
    /// tray's progress window and scheduler menu read it.
    /// </summary>
    public class AttributeDetails
    {
        public string fName = string.Empty;
        public string fSize = string.Empty;
        public string fType = string.Empty;
        public string fDesc = string.Empty;
        public string fCumSize = string.Empty;
        public string fTottrfrate = string.Empty;
        public string fTrfrate = string.Empty;
        public string fTotpercentage = string.Empty;
        public string fTotelapse = string.Empty;
        public string fTotleft = string.Empty;
        public string fBkupstart = string.Empty;
        public string fBackUpsetName = string.Empty;
        public string fUserName = string.Empty;
        public long FileBackedupFilesCount = 0;
        public long FileRemainingFilesCount = 0;
        public string FileCompletedSize = string.Empty;
        public string FileRemainingSize = string.Empty;
        public string DiskImageCompFiles = string.Empty;
        public string DiskImageRemFiles = string.Empty;
    }

    /// <summary>
    /// Reads the attributes of a progress item into an AttributeDetails.
    /// </summary>
    public class Parser
    {
        /// <summary>
        /// False when strData is no tag ("stop", a bandwidth value); then the details stay as they
        /// were. Every kind of progress (optype) carries the same attributes; an absent one reads "".
        /// </summary>
        public bool XMLParser(string strData, ref AttributeDetails fAttributes, int optype)
        {
            if (string.IsNullOrEmpty(strData) || !strData.TrimStart().StartsWith("<"))
            {
                return false;
            }
            long count;
            fAttributes.fDesc = Util.GetAttributeValue("desc=\"", strData);
            fAttributes.fName = Util.GetAttributeValue("fname=\"", strData).Replace("&lt;", "<").Replace("&gt;", ">").Replace("&apos;", "'").Replace("&quot;", "\"").Replace("&amp;", "&");
            fAttributes.fType = Util.GetAttributeValue("type=\"", strData);
            fAttributes.fSize = Util.GetAttributeValue("fsize=\"", strData);
            fAttributes.fCumSize = Util.GetAttributeValue("cumsize=\"", strData);
            fAttributes.fTottrfrate = Util.GetAttributeValue("totrfsize=\"", strData);
            fAttributes.fTrfrate = Util.GetAttributeValue("trfrate=\"", strData);
            fAttributes.fTotpercentage = Util.GetAttributeValue("totpers=\"", strData);
            fAttributes.fTotelapse = Util.GetAttributeValue("telapse=\"", strData);
            fAttributes.fTotleft = Util.GetAttributeValue("tleft=\"", strData);
            fAttributes.fBkupstart = Util.GetAttributeValue("bckstart=\"", strData);
            fAttributes.fBackUpsetName = Util.GetAttributeValue("bkpSetName=\"", strData);
            fAttributes.fUserName = Util.GetAttributeValue("username=\"", strData);
            fAttributes.FileBackedupFilesCount = long.TryParse(Util.GetAttributeValue("backedupFilesCount=\"", strData), out count) ? count : 0;
            fAttributes.FileRemainingFilesCount = long.TryParse(Util.GetAttributeValue("remainingFilesCount=\"", strData), out count) ? count : 0;
            // Image and server jobs report their counts and sizes as text.
            fAttributes.DiskImageCompFiles = Util.GetAttributeValue("completedfiles=\"", strData);
            fAttributes.DiskImageRemFiles = Util.GetAttributeValue("remainingfiles=\"", strData);
            fAttributes.FileCompletedSize = Util.GetAttributeValue("completedsize=\"", strData);
            fAttributes.FileRemainingSize = Util.GetAttributeValue("remainingsize=\"", strData);
            return true;
        }
    }
}
