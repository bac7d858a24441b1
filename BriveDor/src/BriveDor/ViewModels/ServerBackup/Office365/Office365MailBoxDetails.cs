using System.ComponentModel;

namespace BriveDor.ViewModels.ServerBackup.Office365
{
    /// <summary>
    /// A mailbox of the Microsoft 365 tenant as the backup and restore lists show it: its address
    /// (the sign-in's list) and whether it is checked for backup.
    /// </summary>
    public class Office365MailBoxDetails : INotifyPropertyChanged
    {
        private bool ischecked;

        public event PropertyChangedEventHandler PropertyChanged;

        public Office365MailBoxDetails(string mailBoxName)
        {
            MailBoxName = mailBoxName;
        }

        public string MailBoxName { get; private set; }

        public bool Ischecked
        {
            get { return ischecked; }
            set
            {
                ischecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("Ischecked"));
            }
        }

        public override string ToString()
        {
            return MailBoxName;
        }
    }
}
