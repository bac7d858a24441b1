using System.Collections.Concurrent;
using System.ComponentModel;
using GarviNix.Utility;

namespace GarviNix.MFTEnumeration
{
    /// <summary>
    /// Backup set name will be key , because if one backup set enumeration is going on, 
    /// other request should not be sent.it will create issue while modifying records in BSET and ESET tables.
    /// </summary>
    public class OperationStatus : INotifyPropertyChanged
    {
        /// <summary>
        /// Static lock guarding creation of the single shared instance.
        /// </summary>
        private static object lockObj = new object();
        private readonly object notifyLock = new object();
        private ConcurrentDictionary<string, EnumOperationType> Status;
        private static OperationStatus instance;
        public string BackupSetName { get; set; }
        public static OperationStatus Instance
        {
            get
            {
                // Every read of Instance takes the lock, so only one instance can ever be created
                // across threads.
                lock (lockObj)
                {
                    if (instance == null)
                    {
                        instance = new OperationStatus();
                    }
                    return instance;
                }
            }
        }

        //push notification to callee if request is completed.
        public event PropertyChangedEventHandler PropertyChanged;
        private OperationStatus()
        {
            Status = new ConcurrentDictionary<string, EnumOperationType>();
        }

        public EnumOperationType GetStatus(string backupsetName)
        {
            // Unknown backup sets report None rather than throwing.
            if (Status.ContainsKey(backupsetName))
            {
                return Status[backupsetName];
            }
            return EnumOperationType.None;
        }

        public void SetStatus(string backupsetName, EnumOperationType opType)
        {
            // Check-then-set is not atomic; the status stored last wins.
            if (Status.ContainsKey(backupsetName))
            {
                Status[backupsetName] = opType;

            }
            else
            {
                Status.TryAdd(backupsetName, opType);
            }

            if (PropertyChanged != null)
            {
                // Listeners read BackupSetName to learn which set changed, since the event args
                // carry only the fixed name "OperationStatus". It is set only when a handler is
                // attached.
                lock (notifyLock)
                {
                    BackupSetName = backupsetName;
                    PropertyChanged(this, new PropertyChangedEventArgs("OperationStatus"));
                }
            }
        }
    }
}
