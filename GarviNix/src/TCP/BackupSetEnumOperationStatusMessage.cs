/*
 * Reports one backup set's enumeration state as a Command message with the given contents. The
 * state and the set name are fixed by the constructor but stay settable.
 */
using System;
using Utility = GarviNix.Utility;
namespace GarviNix.TCP
{
    [Serializable]
    public class BackupSetEnumOperationStatusMessage : TCPMessage
    {
        /// <summary>
        /// The alias at the top maps Utility to the GarviNix.Utility namespace.
        /// Utility.EnumOperationType therefore names that namespace's enum, not a member of some
        /// class.
        /// </summary>
        Utility.EnumOperationType _status;
        string _backupSetName;

        /// <summary>
        /// Reports the state of one backup set's enumeration; Status is defined in GarviNix.Utility.
        /// </summary>
        public BackupSetEnumOperationStatusMessage(string backupSetName, Utility.EnumOperationType operationStatus, string contents)
            : base(contents, MessageType.Command)
        {
            _status = operationStatus;
            _backupSetName = backupSetName;
        }

        public Utility.EnumOperationType Status
        {
            get { return _status; }
            set { _status = value; }
        }

        public string BackupSetName
        {
            get { return _backupSetName; }
            set { _backupSetName = value; }
        }
    }
}
