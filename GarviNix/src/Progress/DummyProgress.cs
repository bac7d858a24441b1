/*
 * Sends a one-off progress message over the TCPIP singleton saying that a file list is being
 * prepared for a backup set. Data must be assigned before Show, since Show reads its fields.
 */
using System;
using GarviNix.TCP;
namespace GarviNix.Progress
{
    public class DummyProgress
    {
        public MessageData Data;
        private bool _isDummyProgressShown;

        public class MessageData
        {
            public string ClientId;
            public ProgressType Op;
            public OpType Type;
            public string UserName;
            public string ProfileName;
            public string CalledFrom;
        }
        #region Singleton implementation
        private static readonly object _syncLock = new object();

        private static DummyProgress _instance = null;
        public bool IsDummyProgressShown
        {
            get { return _isDummyProgressShown; }
        }
        #endregion
        public DummyProgress()
        {
        }

        public void Show(string backUpSetName)
        {
            _isDummyProgressShown = true;
            // The message text is the numeric Op value, then "::", then an XML item, for example
            // "2::<item desc="MSG_PREP_FILE_LIST" .../>". IsDummyProgressShown turns true before
            // the send.
            TCPIP.Instance.SendMessage(new ProgressResponse(Data.ClientId, (int)Data.Op + "::" + GetMessageText(backUpSetName).Trim(), Data.Type, Data.UserName, Data.CalledFrom) { ProfileName = Data.ProfileName });
        }

        private string GetMessageText(string backUpSetName)
        {
            return "<item desc=\"MSG_PREP_FILE_LIST\" username=\"" + Data.UserName + "\" bkpSetName=\"" + backUpSetName + "\"/>";
        }
    }
}
