/*
 * Tells the receiver that a backup set's contents changed. It names the user and the set, says
 * whether the set is on a mapped drive, and gives the kind of change and the affected items. It is
 * sent as a Command message carrying the given contents string. EnumerationRequestSource records
 * where the enumeration request came from.
 */
using System;
using System.Collections.Generic;
using GarviNix.MFTEnumeration;

namespace GarviNix.TCP
{
    [Serializable]
    public class BackupSetContentChanged : TCPMessage
    {
        string _userName;
        string _bkpsetName;
        bool _isMappedDrive;
        BackupSetChangeType _bkpSetChangeType;
        List<string> _lstChangedItems;
        EnumRequestSource _enumRequestSource;

        /// <summary>
        /// enumRequestSource is optional. Callers that pass only six arguments get
        /// EnumRequestSource.Others, so any other source has to be passed explicitly.
        /// </summary>
        public BackupSetContentChanged(string userName, string bkpSetName, bool isMappedDrive, BackupSetChangeType bkpSetChangeType, List<string> lstChangedItems, string contents, EnumRequestSource enumRequestSource = EnumRequestSource.Others)
            : base(contents, MessageType.Command)
        {
            this._userName = userName;
            this._bkpsetName = bkpSetName;
            this._isMappedDrive = isMappedDrive;
            this._enumRequestSource = enumRequestSource;
            this._bkpSetChangeType = bkpSetChangeType;
            // The caller's list is kept by reference, not copied. Changes the sender makes to that
            // list before the message is serialized therefore show up in ChangedItems.
            this._lstChangedItems = lstChangedItems;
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
        public bool IsMappedDrive
        {
            get
            {
                return this._isMappedDrive;
            }
            set
            {
                this._isMappedDrive = value;
            }
        }
        /// <summary>
        /// To skip 3rd Party device enumeration when enumeration is called from other than auto backup 
        /// </summary>
        public EnumRequestSource EnumerationRequestSource
        {
            get
            {
                return this._enumRequestSource;
            }
            set
            {
                this._enumRequestSource = value;
            }
        }

        public BackupSetChangeType BkpSetChangeType
        {
            get
            {
                return this._bkpSetChangeType;
            }
            set
            {
                this._bkpSetChangeType = value;
            }
        }
        public List<string>ChangedItems
        {
            get
            {
                return this._lstChangedItems;
            }
            set
            {
                this._lstChangedItems = value;
            }
        }
    }
}
