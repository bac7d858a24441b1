/*
 * Tells the receiver whether a backup of one backup set needs restarting, naming the user, the
 * profile and the set. It is sent as a Command message with the given contents. The flag comes
 * first in the constructor but is stored last; the order makes no difference because each
 * assignment writes a separate field.
 */
using System;

namespace GarviNix.TCP
{
    [Serializable]
    public class RestartBackupMessage : TCPMessage
    {
        string _userName;
        string _profileName;
        string _bkpsetName;        
        bool _isBackupRestartRequired;

        /// <summary>
        /// The argument order is flag, user, profile, backup set, contents. This differs from the
        /// field order, so string arguments swapped by a caller still compile without any error.
        /// </summary>
        public RestartBackupMessage(bool isBackupRestartRequired, string userName, string profileName, string bkpSetName, string contents) :
            base(contents, MessageType.Command)
        {
            this._userName = userName;
            this._profileName = profileName;
            this._bkpsetName = bkpSetName;
            _isBackupRestartRequired = isBackupRestartRequired;
           
        }

        public string UserName
        {
            get
            {
                return this._userName;
            }
            set
            {
                this._userName = value;
            }
        }
        public string BkpSetName
        {
            get
            {
                return this._bkpsetName;
            }
            set
            {
                this._bkpsetName = value;
            }
        }
        public string ProfileName
        {
            get
            {
                return this._profileName;
            }
            set
            {
                this._profileName = value;
            }
        }

        public bool IsBackupRestartRequired
        {
            get
            {
                return this._isBackupRestartRequired;
            }
            set
            {
                this._isBackupRestartRequired = value;
            }
        }
    }
}
